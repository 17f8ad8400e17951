/*
 * Loads race data before switching to the Play scene. It first loads flag-bearer data for the
 * current mountain if none has been loaded, then the skins of the race players, then all ghosts.
 * Each stage's completion signal leads back into LoadGhosts, which re-checks the skin cache before
 * asking for ghosts.
 */
using UnityEngine;
using System.Collections.Generic;

public class PreRaceController : MonoBehaviour {

	void Start()
	{
		Init();
	}

	private void Init()
	{
		if(!FlagBearerModel.HasLoadedData(ProgressModel.CurrentMountain))
		{
			LoadFlagBearers();
		}
		else
		{
			LoadGhosts();
		}
	}

	private void LoadFlagBearers()
	{
		FlagBearerModel.ON_LOAD_END.Add(gameObject,"LoadGhosts");
		FlagBearerModel.Load(ProgressModel.CurrentMountain);
	}

	void LoadGhosts()
	{
		if(!allSkinsLoaded(GhostService.GetRacePlayers))
		{
			// When the request queue completes, OnSkinsLoaded re-runs this check, so any skin
			// still uncached triggers another request.
			PlayerService.ON_PLAYER_REQUEST_QUEUE_COMPLETED.Add(gameObject,"OnSkinsLoaded");
			PlayerService.GetPlayers(GhostService.GetRacePlayers);
		}
		else
		{
			GhostService.ON_ALL_GHOSTS_DOWNLOADED.Add(gameObject,"OnGhostsLoaded");
			GhostService.GetGhosts();
		}
	}

	void OnSkinsLoaded()
	{
		LoadGhosts();
	}

	private bool allSkinsLoaded(List<int> players)
	{
		foreach(int id in players)
		{
			if(!PlayerService.isCached(id))
			{
				return false;
			}
		}

		return true;
	}

	void OnGhostsLoaded()
	{
		SceneManager.ChangeScene("Play");
	}
}
