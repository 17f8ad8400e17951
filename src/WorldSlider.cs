/*
 * Holds one world's slider: the World it stands for, and whether it is drawn as locked.
 */
using UnityEngine;

public class WorldSlider : MonoBehaviour {

	[SerializeField] private World world;
	[SerializeField] private tk2dSprite LockedBackgroundSprite;
	[SerializeField] private tk2dSprite PadlockSprite;
	private bool _isLocked;
	public World World {
		get {
			return world;
		}
	}

	/// <summary>
	/// True shows both the locked background and the padlock; false hides both. The flag is only
	/// stored here.
	/// </summary>
	public void isLocked(bool status) {
		_isLocked = status;
		LockedBackgroundSprite.GetComponent<Renderer>().enabled = status;
		PadlockSprite.GetComponent<Renderer>().enabled = status;
	}
}
