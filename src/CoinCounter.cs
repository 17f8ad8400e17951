using UnityEngine;

/// <summary>SHELL (issue 7).</summary>
public class CoinCounter : MonoBehaviour
{
	public class Stats
	{
		public int collected;
		public int total;
	}

	public static Signal ON_COIN_STATS_UPDATED = new Signal(typeof(Stats));
}
