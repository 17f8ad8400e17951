/*
 * Start asks LeaderboardService for the current mountain's records near the racer's stored best,
 * passing the racer's id too. On success, the racer of every record other than the racer itself
 * goes to GhostService as a rival; on failure, the racers are only cleared. Both paths show the
 * pre-race and start the loading modal, which completes when GhostService signals all ghosts
 * downloaded.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The leaderboard screen: the racers of the records around the racer's best are the race's rivals;
/// then the pre-race starts.
/// </summary>
public class LeaderboardController : MonoBehaviour
{
	[SerializeField]
	private PreRaceController PreRace;
	[SerializeField]
	private GhostLoadingModalController LoadingModal;

	void Awake()
	{
		LeaderboardService.ON_RECORDS_FETCHED.Add(gameObject,"OnRecordsFetched");
		LeaderboardService.ON_RECORDS_FETCH_FAIL.Add(gameObject,"OnRecordsFetchFail");
		GhostService.ON_ALL_GHOSTS_DOWNLOADED.Add(gameObject,"OnGhostsLoaded");
	}

	void Start()
	{
		LeaderboardService.GetRecords(ProgressModel.CurrentMountain,PlayerModel.GetRecord(ProgressModel.CurrentMountain),PlayerModel.id);
	}

	void OnRecordsFetched(JSONObject records)
	{
		List<int> rivals = new List<int>();
		foreach(JSONObject record in records.list)
		{
			// Each record's id comes as a JSON string and is parsed here, so a non-numeric id
			// throws.
			int id = int.Parse(record.GetField("id").str);
			if(id != PlayerModel.id) rivals.Add(id);
		}

		GhostService.ClearRacers();
		GhostService.AddPlayersToRace(rivals);
		StartPreRace();
	}

	void OnRecordsFetchFail()
	{
		GhostService.ClearRacers();
		StartPreRace();
	}

	void StartPreRace()
	{
		PreRace.gameObject.SetActive(true);
		LoadingModal.StartLoad();
	}

	void OnGhostsLoaded()
	{
		LoadingModal.OnLoadComplete();
	}
}
