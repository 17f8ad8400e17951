using UnityEngine;

/// <summary>SHELL (issue 6).</summary>
public class YakController : MonoBehaviour
{
	public class Stats
	{
		public int wipeouts;
		public int dashes;
		public int flips;
		public int jumps;
	}

	public static Signal ON_STATS_UPDATED = new Signal(typeof(Stats));
	public static Signal ON_YAK_AIRTIME_UPDATED = new Signal(typeof(float));
	public static Signal ON_YAK_FLIPPED_SIGNAL = new Signal(typeof(int));
	public static Signal ON_YAK_CHARGE_SIGNAL = new Signal(typeof(bool));
	public static Signal ON_YAK_AIRDRIFT_SIGNAL = new Signal(typeof(int));
}
