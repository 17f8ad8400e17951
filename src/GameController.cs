using UnityEngine;

/// <summary>SHELL (issue 6).</summary>
public class GameController : MonoBehaviour
{
	public static bool IsPlaying;
	public static bool HasFinished;
	public static Signal ON_GAME_START_SIGNAL = new Signal();
	public static Signal ON_DEATH_SIGNAL = new Signal(typeof(Death));
	public static Signal ON_RESPAWN_SIGNAL = new Signal();
	public static Signal ON_PLAYER_FINISH_SIGNAL = new Signal();
}
