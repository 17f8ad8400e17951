using UnityEngine;

/// <summary>
/// Times the race from the start to the finish; scaled time, so a pause stops it.
/// </summary>
public class Timer : MonoBehaviour
{
	public static Signal OnTimerFinishSignal = new Signal(typeof(float));

	private float _time;

	void Awake()
	{
		GameController.ON_PLAYER_FINISH_SIGNAL.Add(gameObject, "OnPlayerFinish");
	}

	void Update()
	{
		if(GameController.IsPlaying) _time += Time.deltaTime;
	}

	void OnPlayerFinish()
	{
		OnTimerFinishSignal.Dispatch(_time);
	}
}
