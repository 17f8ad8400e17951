using UnityEngine;

/// <summary>SHELL (issue 9).</summary>
public class AdWarningController : MonoBehaviour
{
	public static Signal ON_WARNING_CONFIRMED = new Signal();
}
