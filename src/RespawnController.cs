/*
 * Shows a death overlay of background, skull and tap animation when the player dies, and hides it
 * on respawn. Both happen only while GameController.HasFinished is false. The death listener is
 * added with AddOnce, so each respawn re-adds it to catch the next death.
 */
using UnityEngine;

public class RespawnController : MonoBehaviour {
	
	[SerializeField] tk2dTiledSprite Background;
	[SerializeField] tk2dSpriteAnimator Skull;
	[SerializeField] tk2dSpriteAnimator Tap;
	
	// Use this for initialization
	void Awake () {
		Background.GetComponent<Renderer>().enabled = false;
		Skull.gameObject.GetComponent<Renderer>().enabled = false;
		Tap.gameObject.GetComponent<Renderer>().enabled = false;
		
		GameController.ON_DEATH_SIGNAL.AddOnce(gameObject, "OnPlayerDeath");
		GameController.ON_RESPAWN_SIGNAL.Add(gameObject, "OnPlayerRespawn");
	}
	
	void OnPlayerDeath(Death d){
		//if this is a final death, ignore
		if (GameController.HasFinished) return;
		
		
		Background.GetComponent<Renderer>().enabled = true;
		Skull.gameObject.GetComponent<Renderer>().enabled = true;
		Tap.gameObject.GetComponent<Renderer>().enabled = true;
		Skull.Play();
		Tap.Play();
	}
	
	void OnPlayerRespawn(){
		// Once finished, the death listener is not re-added, so no later overlay appears.
		if (GameController.HasFinished) return;
		
		GameController.ON_DEATH_SIGNAL.AddOnce(gameObject, "OnPlayerDeath");
		
		Background.GetComponent<Renderer>().enabled = false;
		Skull.gameObject.GetComponent<Renderer>().enabled = false;
		Tap.gameObject.GetComponent<Renderer>().enabled = false;
		Skull.Stop();
		Tap.Stop();
	}
}
