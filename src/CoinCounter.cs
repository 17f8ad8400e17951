using UnityEngine;

/// <summary>
/// Counts the level's coins and the race's collected ones, puts them in the racer's purse (two a coin
/// while the Doubler is active) with the Coins power-up's reward, and sends the Stats at the finish.
/// </summary>
public class CoinCounter : MonoBehaviour
{
	public class Stats
	{
		public int collected;
		public int total;
	}

	public static Signal ON_COIN_STATS_UPDATED = new Signal(typeof(Stats));

	private Stats _stats = new Stats();

	void Awake()
	{
		CoinCollectable.ON_COIN_INITIATED.Add(gameObject, "OnCoinInitiated");
		CoinCollectable.ON_COIN_COLLECTED.Add(gameObject, "OnCoinCollected");
		PlayerPowerupController.ON_POWERUP_ACTIVATED.Add(gameObject, "OnPowerupActivated");
		GameController.ON_PLAYER_FINISH_SIGNAL.Add(gameObject, "OnPlayerFinish");
	}

	void OnCoinInitiated()
	{
		_stats.total++;
	}

	void OnCoinCollected()
	{
		_stats.collected++;
		PlayerModel.AddCoins(PlayerPowerupController.ActivePowerup == PowerupType.Doubler ? 2 : 1);
	}

	void OnPowerupActivated(PowerupType type)
	{
		if(type == PowerupType.Coins) PlayerModel.AddCoins(PlayerPowerupController.COINS_REWARD);
	}

	void OnPlayerFinish()
	{
		ON_COIN_STATS_UPDATED.Dispatch(_stats);
	}
}
