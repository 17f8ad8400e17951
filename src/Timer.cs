using UnityEngine;

/// <summary>SHELL (issue 6).</summary>
public class Timer : MonoBehaviour
{
	public static Signal OnTimerFinishSignal = new Signal(typeof(float));
}
