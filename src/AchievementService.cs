/*
 * Turns gameplay, shop and leaderboard events into Google Play Games achievements. Start registers
 * handlers with game signals and activates the Play Games platform. Each handler tests its own
 * threshold and calls SubmitAchievement. SubmitAchievement skips achievements already flagged in
 * PlayerPrefs and reports 100% progress only while the local user is authenticated. It writes the
 * PlayerPrefs flag only when the report succeeds, so an award earned while signed out is attempted
 * again the next time its event fires.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class AchievementService : MonoBehaviour
{
	public static string PlayerAlias = "Logged Out";
	/// <summary>
	/// Holds a copy of the most recent skin list so each update is judged on the full current
	/// outfit.
	/// </summary>
	List<YakSkinItem> _skin = new List<YakSkinItem>();

	/// <summary>
	/// Maps each achievement to the ID passed to Social.ReportProgress; any value passed to
	/// SubmitAchievement needs an entry here, or the lookup throws when the user is authenticated.
	/// </summary>
	private static readonly Dictionary<Achievements, string> AchievementIDs = new Dictionary<Achievements, string>()
	{
		{Achievements.LPlates, "ACHIEVEMENT_ID_01"},
		{Achievements.Rookie, "ACHIEVEMENT_ID_02"},
		{Achievements.FrontRunner, "ACHIEVEMENT_ID_03"},
		{Achievements.MountainMaster, "ACHIEVEMENT_ID_04"},
		{Achievements.GoldRush, "ACHIEVEMENT_ID_05"},
		{Achievements.SnowUnlocked, "ACHIEVEMENT_ID_06"},
		{Achievements.SandUnlocked, "ACHIEVEMENT_ID_07"},
		{Achievements.MagmaUnlocked, "ACHIEVEMENT_ID_08"},
		
		{Achievements.BaseJumper, "ACHIEVEMENT_ID_09"},
		{Achievements.HeadBanger, "ACHIEVEMENT_ID_10"},
		{Achievements.CruiseControl, "ACHIEVEMENT_ID_11"},
		{Achievements.DashAHolic, "ACHIEVEMENT_ID_12"},
		{Achievements.Unbreakable, "ACHIEVEMENT_ID_13"},
		{Achievements.HornsOfGlory, "ACHIEVEMENT_ID_14"},
		{Achievements.HangTime, "ACHIEVEMENT_ID_15"},
		{Achievements.PancakeDay, "ACHIEVEMENT_ID_16"},
		{Achievements.Kamakazi, "ACHIEVEMENT_ID_17"},
		
		{Achievements.WildBill, "ACHIEVEMENT_ID_18"},
		{Achievements.Shinobi, "ACHIEVEMENT_ID_19"},
		{Achievements.SuitYourself, "ACHIEVEMENT_ID_20"},
		{Achievements.LittlePrincess, "ACHIEVEMENT_ID_21"},
		
		{Achievements.RobotSquad, "ACHIEVEMENT_ID_22"},
		{Achievements.PussInBoots, "ACHIEVEMENT_ID_23"},
		
		{Achievements.GoldDigger, "ACHIEVEMENT_ID_24"},
		{Achievements.ImpulseBuy, "ACHIEVEMENT_ID_25"},
		{Achievements.DoubleBagIt, "ACHIEVEMENT_ID_26"},
		
		{Achievements.JumpingYaks, "ACHIEVEMENT_ID_27"},
		
		{Achievements.OneFlip, "ACHIEVEMENT_ID_28"},
		{Achievements.TwoFlip, "ACHIEVEMENT_ID_29"},
		{Achievements.ThreeFlip, "ACHIEVEMENT_ID_30"},
		{Achievements.FourFlip, "ACHIEVEMENT_ID_31"}
	};

	/// <summary>
	/// Handlers are registered by name as strings, which must match the method names in this class.
	/// </summary>
	private void AddListeners()
	{
		GameController.ON_PLAYER_FINISH_SIGNAL.Add(gameObject, "OnRaceComplete");
		FinishPanelController.NEW_MEDAL_ACHEIVED.Add(gameObject, "OnMedalAchieved");
		FinishPanelController.NEW_MOUNTAIN_UNLOCKED.Add(gameObject, "OnMountainUnlocked");
		FinishPanelController.ON_GAME_COMPLETE.Add(gameObject, "OnGameComplete");
		LeaderboardService.ON_RANK_FETCHED.Add(gameObject, "OnRankFetched");
		GameController.ON_DEATH_SIGNAL.Add(gameObject, "OnPlayerDeath");
		YakController.ON_STATS_UPDATED.Add(gameObject, "OnStatsUpdated");
		YakController.ON_YAK_AIRTIME_UPDATED.Add(gameObject, "OnAirTimeUpdated");
		YakController.ON_YAK_FLIPPED_SIGNAL.Add(gameObject, "OnYakFlipped");
		CoinCounter.ON_COIN_STATS_UPDATED.Add(gameObject, "OnCoinStatsReceived");
		MarketController.ON_PRODUCT_PURCHASED.Add(gameObject, "OnProductPurchased");
		MarketController.ON_SKIN_UPDATED.Add(gameObject, "OnSkinUpdated");
		MarketController.ON_TRANSACTION_COMPLETE.Add(gameObject, "OnTransactionComplete");
	}

	private void OnYakFlipped(int count)
	{
		// Math.Abs lets negative counts count too, so -3 awards ThreeFlip; counts of 0 or above 4
		// award nothing.
		if(System.Math.Abs(count) == 1)
			SubmitAchievement(Achievements.OneFlip);

		if(System.Math.Abs(count) == 2)
			SubmitAchievement(Achievements.TwoFlip);

		if(System.Math.Abs(count) == 3)
			SubmitAchievement(Achievements.ThreeFlip);

		if(System.Math.Abs(count) == 4)
			SubmitAchievement(Achievements.FourFlip);


	}

	private void OnTransactionComplete(int cost)
	{
		// Thresholds are strict and independent, so a cost of 4500 awards both, while exactly 2000
		// awards neither.
		if(cost > 2000)
			SubmitAchievement(Achievements.ImpulseBuy);

		if(cost > 4000)
			SubmitAchievement(Achievements.DoubleBagIt);
	}

	private void OnCoinStatsReceived(CoinCounter.Stats stats)
	{
		// Exact equality is required; with a total of 0, a collected count of 0 also matches.
		if(stats.collected == stats.total)
			SubmitAchievement(Achievements.GoldDigger);
	}

	private void OnSkinUpdated(List<YakSkinItem> skin)
	{
		// Replacing the contents rather than appending keeps items removed since the last update
		// from counting.
		_skin.Clear();
		foreach (YakSkinItem s in skin) _skin.Add(s);

		// Every check below runs, so one outfit change can award several achievements.
		if(_skin.Contains(YakSkinItem.PlayerTop_Suit) && _skin.Contains(YakSkinItem.PlayerBottom_Suit))
			SubmitAchievement(Achievements.SuitYourself);

		if(_skin.Contains(YakSkinItem.PlayerHead_Cowboy) && _skin.Contains(YakSkinItem.PlayerFaceDetail_Moustache))
			SubmitAchievement(Achievements.WildBill);

		if(_skin.Contains(YakSkinItem.PlayerTop_Ninja) && _skin.Contains(YakSkinItem.PlayerBottom_Ninja) && _skin.Contains(YakSkinItem.PlayerHead_Ninja))
			SubmitAchievement(Achievements.Shinobi);

		if(_skin.Contains(YakSkinItem.PlayerHead_Tiara) && _skin.Contains(YakSkinItem.PlayerEyes_Lashes))
			SubmitAchievement(Achievements.LittlePrincess);


		if(_skin.Contains(YakSkinItem.PlayerGear_RobotBoots) && _skin.Contains(YakSkinItem.YakHead_Robot))
			SubmitAchievement(Achievements.RobotSquad);

		if(_skin.Contains(YakSkinItem.PlayerGear_RobotBoots))
			SubmitAchievement(Achievements.PussInBoots);
	}

	private void OnAirTimeUpdated(float value)
	{
		if(value > 4f)
		{
			SubmitAchievement(Achievements.HangTime);
		}
	}

	private void OnStatsUpdated(YakController.Stats stats)
	{
		if(stats.dashes > 65)
			SubmitAchievement(Achievements.DashAHolic);

		if(stats.flips > 20)
			SubmitAchievement(Achievements.PancakeDay);

		if(stats.jumps > 40)
			SubmitAchievement(Achievements.JumpingYaks);

		Debug.Log("JUMPS: " + stats.jumps);

		// Needs exactly one dash and no jumps; the counts above are strict, so 66 dashes is the
		// first count to award DashAHolic.
		if(stats.dashes == 1 && stats.jumps == 0)
			SubmitAchievement(Achievements.CruiseControl);

	}

	private void OnPlayerDeath(Death d)
	{
		// Only the cause of the current death is tested, and its stored count must exceed 20, so
		// the 21st such death is the first to qualify.
		if(d == Death.HitHead && PlayerModel.PlayerDeaths(Death.HitHead) > 20)
			SubmitAchievement(Achievements.HeadBanger);

		if(d == Death.Deathpoint && PlayerModel.PlayerDeaths(Death.Deathpoint) > 20)
			SubmitAchievement(Achievements.BaseJumper);

		if(d == Death.BoxCollision && PlayerModel.PlayerDeaths(Death.BoxCollision) > 20)
			SubmitAchievement(Achievements.Kamakazi);
	}

	void OnRaceComplete()
	{
		if(ProgressModel.CurrentMountain == Mountain.Tutorial)
			SubmitAchievement(Achievements.LPlates);
	}

	void OnRankFetched(Rank rank)
	{
		if(rank.rank == 1)
			SubmitAchievement(Achievements.HornsOfGlory);
	}

	void OnMedalAchieved(Medal m)
	{
		SubmitAchievement(Achievements.Rookie);
		if(m == Medal.Gold) SubmitAchievement(Achievements.FrontRunner);
	}

	void OnMountainUnlocked(Mountain m)
	{
		if(m == Mountain.Fox) SubmitAchievement(Achievements.SnowUnlocked);
		else if (m == Mountain.Scarab) SubmitAchievement(Achievements.SandUnlocked);
		else if (m == Mountain.Gecko) SubmitAchievement(Achievements.MagmaUnlocked);
	}

	void OnGameComplete(int state)
	{
		// States 2 and 3 are exclusive; Unbreakable is checked separately on any completion state.
		if(state == 2)
			SubmitAchievement(Achievements.MountainMaster);
		else if(state == 3)
			SubmitAchievement(Achievements.GoldRush);

		if(PlayerModel.TotalDeaths() == 0)
			SubmitAchievement(Achievements.Unbreakable);
	}

	void Start()
	{
		// Listeners are attached before the platform is activated; PlayGamesPlatform.Activate
		// makes the Social API route Authenticate and ReportProgress to Play Games.
		AddListeners();
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();
	}
	
	void OnEnable()
	{
	}
	
	public static void SignIn()
	{
		Debug.Log("Sign in?");
		
		// Authentication is asynchronous; the achievements screen opens only from the callback and
		// only on success.
		Social.localUser.Authenticate((bool success) => 
		                              {
			Debug.Log("Authenticated?");
			
			if (success)
			{
				Debug.Log("User is Authenticated: Show Achievments!");
				Social.ShowAchievementsUI();
			}
		});
	}
	
	public static void SubmitAchievement(Achievements a)
	{
		// The PlayerPrefs flag short-circuits repeat reports, so once saved an achievement is
		// never reported again.
		if(AchievementDone(a)) return;

		if(Social.localUser.authenticated)
		{
			string sId = AchievementIDs[a];
			
			// Progress of 100 marks it fully unlocked; the local flag is written inside the
			// callback, so a failed report leaves it eligible for a later retry.
			Social.ReportProgress(sId, 100, (bool success) => {
				if(success)
				{
					Debug.Log("COMPLETE! Save Local Achievement: " + a);
					SaveLocalAchievement(a);
				}
			});
		}
	}
	
	//=========RESPONSES TO ACHIEVMENT EVENTS
	void ScoreSubmitted(string leaderboardId, string error)
	{
		Debug.Log("score submitted with id " + leaderboardId + " and error= " + error);
	}
	
	void AchievementSubmitted(string achId, string error)
	{
		Debug.Log("On Achievement Submitted: "+achId + " and error= " + error);
		
		// A null or empty error counts as success; the ID must be the decimal text of an
		// Achievements member's numeric value, which is cast straight to the enum.
		if(error == null || error.Length == 0)
		{
			int i = int.Parse(achId);
			Achievements a = (Achievements)i;
			Debug.Log("Save Local Achievement: " + a);
			SaveLocalAchievement(a);
		}
		
	}
	
	void AchivementsReset(string error)
	{
		Debug.Log("Achievement reset with error= " + error);
	}
	
	//LOCAL STORAGE
	static void SaveLocalAchievement(Achievements a)
	{
		// The key is the enum member's name, so renaming a member loses its saved state.
		PlayerPrefs.SetInt(a.ToString(), 1);
	}
	
	static bool AchievementDone(Achievements a)
	{
		// Only the key's presence is checked, not its stored value.
		return PlayerPrefs.HasKey(a.ToString());
	}
}
