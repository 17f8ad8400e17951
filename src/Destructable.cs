using UnityEngine;

/// <summary>SHELL (issue 7).</summary>
public class Destructable : MonoBehaviour
{
	public static Signal ON_PLAYER_COLLIDE_DEATH = new Signal();
}
