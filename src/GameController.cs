using UnityEngine;

/// <summary>
/// Runs the race: it dresses the rider, starts when the count-in completes, takes the rider off on a
/// death and puts it back on a tap where it last touched down, and ends at the finish.
/// </summary>
public class GameController : MonoBehaviour
{
	public static bool IsPlaying;
	public static bool HasFinished;
	public static Signal ON_GAME_START_SIGNAL = new Signal();
	public static Signal ON_DEATH_SIGNAL = new Signal(typeof(Death));
	public static Signal ON_RESPAWN_SIGNAL = new Signal();
	public static Signal ON_PLAYER_FINISH_SIGNAL = new Signal();

	[SerializeField] private PlayerPhysicsController Player;
	[SerializeField] private DeathAnimationController DeathAnimation;

	private Vector3 _spawnPosition;

	void Awake()
	{
		// The Play scene is loaded again for each race.
		IsPlaying = false;
		HasFinished = false;
		_spawnPosition = Player.transform.position;

		CountIn.OnCountInCompleteSignal.Add(gameObject, "OnCountInComplete");
		ON_DEATH_SIGNAL.Add(gameObject, "OnPlayerDeath");
		Player.OnYakGroundedSignal.Add(gameObject, "OnYakGrounded");
	}

	void Start()
	{
		Player.GetComponentInChildren<SpineSkinController>().ApplySkin(PlayerModel.skin, PlayerModel.hairColor, PlayerModel.skinColor, PlayerModel.furColor, PlayerModel.boneColor);
	}

	void OnCountInComplete()
	{
		IsPlaying = true;
		ON_GAME_START_SIGNAL.Dispatch();
	}

	void OnYakGrounded(bool grounded)
	{
		if(grounded) _spawnPosition = Player.transform.position;
	}

	/// <summary>
	/// The crash bodies start where the rider was; a touch begun after the death respawns on its
	/// release, so a touch held through the death does not.
	/// </summary>
	void OnPlayerDeath(Death d)
	{
		PlayerModel.AddDeath(d);
		PlaceAtRider(DeathAnimation.rider);
		PlaceAtRider(DeathAnimation.yak);
		Player.OnDeath();
		DeathAnimation.Init(Player.body);
		if(!HasFinished) InputManager.ON_TOUCH_START.AddOnce(gameObject, "OnRespawnTouch");
	}

	void PlaceAtRider(GameObject go)
	{
		go.transform.position = new Vector3(Player.transform.position.x, Player.transform.position.y, go.transform.position.z);
	}

	void OnRespawnTouch()
	{
		InputManager.ON_TOUCH_END.AddOnce(gameObject, "Respawn");
	}

	void Respawn()
	{
		Player.Spawn(_spawnPosition);
		DeathAnimation.Reset();
		ON_RESPAWN_SIGNAL.Dispatch();
	}

	public static void Finish()
	{
		IsPlaying = false;
		HasFinished = true;
		ON_PLAYER_FINISH_SIGNAL.Dispatch();
	}
}
