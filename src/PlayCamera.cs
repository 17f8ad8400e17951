using UnityEngine;

/// <summary>
/// The camera that shows the race.
/// </summary>
public class PlayCamera : MonoBehaviour
{
	private static Camera _camera;

	void Awake()
	{
		_camera = GetComponent<Camera>();
	}

	public static bool IsObjectOnCamera(Transform t)
	{
		Vector3 p = _camera.WorldToViewportPoint(t.position);
		return p.x >= 0 && p.x <= 1 && p.y >= 0 && p.y <= 1;
	}
}
