using UnityEngine;

/// <summary>
/// On the scene's camera: publishes the camera's position every frame as CamPos.
/// </summary>
public class DefaultCamera : MonoBehaviour
{
	public static Vector3 CamPos;

	private void Update()
	{
		CamPos = transform.position;
	}
}
