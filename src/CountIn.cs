/*
 * On LevelLoader's loaded signal a coroutine signals the count-in's start, waits three seconds of
 * scaled game time, then signals its completion.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Counts the race in once the level is loaded.
/// </summary>
public class CountIn : MonoBehaviour
{
	public static Signal OnCountInStartSignal = new Signal();
	public static Signal OnCountInCompleteSignal = new Signal();

	private const float COUNT_IN_TIME = 3f;

	void Awake()
	{
		LevelLoader.ON_LEVEL_LOADED.Add(gameObject, "OnLevelLoaded");
	}

	void OnLevelLoaded()
	{
		StartCoroutine(Count());
	}

	IEnumerator Count()
	{
		OnCountInStartSignal.Dispatch();
		yield return new WaitForSeconds(COUNT_IN_TIME);
		// GameController listens for this signal to set IsPlaying and start the race.
		OnCountInCompleteSignal.Dispatch();
	}
}
