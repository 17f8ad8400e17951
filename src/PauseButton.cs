using UnityEngine;

/// <summary>SHELL (issue 6).</summary>
public class PauseButton : MonoBehaviour
{
	public static Signal ON_PAUSE_TOGGLE = new Signal(typeof(bool));
}
