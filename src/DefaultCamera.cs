using UnityEngine;

/// <summary>SHELL (issue 5/6).</summary>
public class DefaultCamera : MonoBehaviour
{
	public static Vector3 CamPos;
}
