using UnityEngine;
using System.Collections;

/// <summary>
/// Changes scenes through the instance that BootSequence makes from its prefab; the instance stays
/// across scenes.
/// </summary>
public class SceneManager : MonoBehaviour
{
	public static Signal ON_SCENE_CHANGE = new Signal(typeof(string));
	public static Signal ON_ASYNC_SCENE_SELECT = new Signal(typeof(bool));

	public static string PreviousScene = "";

	private static SceneManager _instance;

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// PreviousScene becomes the level loaded now; ON_ASYNC_SCENE_SELECT brackets the load and
	/// ON_SCENE_CHANGE follows it.
	/// </summary>
	public static void ChangeScene(string name)
	{
		PreviousScene = Application.loadedLevelName;
		ON_ASYNC_SCENE_SELECT.Dispatch(true);
		_instance.StartCoroutine(LoadScene(name));
	}

	private static IEnumerator LoadScene(string name)
	{
		yield return Application.LoadLevelAsync(name);

		ON_SCENE_CHANGE.Dispatch(name);
		ON_ASYNC_SCENE_SELECT.Dispatch(false);
	}
}
