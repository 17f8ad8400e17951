/*
 * Shows the player's leaderboard rank for a mountain on a text field and its shadow. Ranks are
 * cached per mountain. Uncached ones with a nonzero record are requested from LeaderboardService,
 * and ON_RANK_FETCHED fills the cache but updates the text only if that mountain is still current.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerHeadSelector : MonoBehaviour 
{
	[SerializeField]
	private tk2dTextMesh RankField;

	[SerializeField]
	private tk2dTextMesh RankFieldShadow;

	private Dictionary<Mountain,int> Ranks = new Dictionary<Mountain, int>();

	private Mountain _currentMountain;

	void Awake()
	{
		LeaderboardService.ON_RANK_FETCHED.Add(gameObject,"OnRankFetched");
		LeaderboardService.ON_RANK_FETCH_FAIL.Add(gameObject,"OnRankFetchFailed");
	}

	void SetRankText(string txt)
	{
		RankField.text = RankFieldShadow.text = txt;
	}
	public void SetRank(Mountain mountain)
	{
		_currentMountain = mountain;
		if(Ranks.ContainsKey(mountain))
		{
			SetRankText("#." + Ranks[mountain].ToString());
		}
		else if(PlayerModel.GetRecord(mountain) != 0f)
		{
			// The text stays blank while the fetch runs; a record of exactly 0 falls through to
			// Unranked.
			SetRankText(string.Empty);
			LeaderboardService.GetRank(PlayerModel.GetRecord(mountain), mountain,PlayerModel.id);
		}
		else
		{
			SetRankText("Unranked");
		}

	}
	
	/// <summary>
	/// A failed fetch hides both text renderers, and only ShowRank turns them back on.
	/// </summary>
	private void OnRankFetchFailed(int i)
	{
		HideRank();
	}

	private void OnRankFetched(Rank rank)
	{

		Ranks[rank.mountain] = rank.rank;

		if(rank.mountain == _currentMountain)
		{
			SetRankText("#." + Ranks[rank.mountain].ToString());
		}
	}

	public void HideRank()
	{
		RankField.GetComponent<Renderer>().enabled = RankFieldShadow.GetComponent<Renderer>().enabled = false;
	}

	public void ShowRank()
	{
		RankField.GetComponent<Renderer>().enabled = RankFieldShadow.GetComponent<Renderer>().enabled = true;
	}
}
