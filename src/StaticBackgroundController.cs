using UnityEngine;

public class StaticBackgroundController : MonoBehaviour {

	private tk2dSprite bg;

	void Awake () {
		bg = GetComponent<tk2dSprite>();
		// Grass uses an underscore in its sky sprite name while the others use a hyphen.
		string suffix = ( ProgressModel.CurrentWorld == World.Grass ) ? "-level_sky" : "-level-sky" ;
		bg.SetSprite( ProgressModel.CurrentWorld.ToString().ToLower() + suffix );
	}
}
