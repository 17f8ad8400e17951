using UnityEngine;

/// <summary>SHELL (issue 6).</summary>
public class CountIn : MonoBehaviour
{
	public static Signal OnCountInStartSignal = new Signal();
	public static Signal OnCountInCompleteSignal = new Signal();
}
