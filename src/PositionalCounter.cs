using UnityEngine;

/// <summary>SHELL (issue 7).</summary>
public class PositionalCounter : MonoBehaviour
{
	public static Signal ON_FINISH_POSITION_UPDATED = new Signal(typeof(int));
}
