using UnityEngine;
using System.Linq;

/// <summary>
/// At the finish, the rider's place among the raced ghosts: one behind each ghost that finished
/// sooner (its last snapshot's time). Shows a head for the rider and each ghost in finishing order,
/// the flag bearers' as their medal posts.
/// </summary>
public class PositionalCounter : MonoBehaviour
{
	public static Signal ON_FINISH_POSITION_UPDATED = new Signal(typeof(int));

	[SerializeField] private PositionalBubbleHead HeadPrefab;
	[SerializeField] private Transform HeadContainer;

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

		// The rider goes first, so it stays ahead of a ghost with the same time.
		var finishers = new[] { new { id = PlayerModel.id, time = time } }.Concat(GhostController.Ghosts.Select(g => new { id = g.id, time = g.snapshots.Keys.Max() }));
		foreach(var finisher in finishers.OrderBy(f => f.time))
		{
			PositionalBubbleHead head = (PositionalBubbleHead)Instantiate(HeadPrefab);
			head.transform.parent = HeadContainer;
			head.Init(finisher.id);
		}
	}
}
