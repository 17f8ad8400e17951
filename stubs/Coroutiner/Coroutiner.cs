// Stand-in for Coroutiner (a helper that runs coroutines for code that is not a MonoBehaviour).
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines on a hidden persistent object (kept across level loads), made on first use and
/// again after it has been destroyed (e.g. by Host.Reset).
/// </summary>
public static class Coroutiner
{
	static Runner _runner;

	public static Coroutine StartCoroutine(IEnumerator routine)
	{
		if (_runner == null)
		{
			var go = new GameObject("Coroutiner");
			Object.DontDestroyOnLoad(go);
			_runner = go.AddComponent<Runner>();
		}
		return _runner.StartCoroutine(routine);
	}

	sealed class Runner : MonoBehaviour { }
}
