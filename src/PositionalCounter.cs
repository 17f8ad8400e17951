using UnityEngine;
using System.Linq;

/// <summary>
/// At the finish, the rider's place among the raced ghosts: one behind each ghost that finished
/// sooner (its last snapshot's time).
/// </summary>
public class PositionalCounter : MonoBehaviour
{
	public static Signal ON_FINISH_POSITION_UPDATED = new Signal(typeof(int));

	void Awake()
	{
		Timer.OnTimerFinishSignal.Add(gameObject, "OnRaceFinish");
	}

	void OnRaceFinish(float time)
	{
		int place = 1;
		foreach(GhostData ghost in GhostController.Ghosts)
		{
			if(ghost.snapshots.Keys.Max() < time) place++;
		}
		ON_FINISH_POSITION_UPDATED.Dispatch(place);
	}
}
