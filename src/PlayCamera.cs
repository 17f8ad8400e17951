using UnityEngine;

/// <summary>SHELL (issue 6).</summary>
public class PlayCamera : MonoBehaviour
{
	public static bool IsObjectOnCamera(Transform t) { return false; }
}
