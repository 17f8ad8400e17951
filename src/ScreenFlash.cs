/*
 * Flashes the white tiled sprite on death or on a yak flip, fading its alpha from 1 to 0 over
 * FlashTime. HOTween animates the public FadeAlpha field, and Update copies it into the sprite's
 * color every frame.
 */
using UnityEngine;
using Holoville;
using Holoville.HOTween;

public class ScreenFlash : MonoBehaviour {
	
	[SerializeField] float FlashTime = .6f;//in seconds
	
	tk2dTiledSprite FlashSprite;
	Color FadeColor = new Color(1f, 1f, 1f, 1f);
	public float FadeAlpha = 1f;
	
	// Use this for initialization
	void Awake () {
		FlashSprite = gameObject.GetComponent<tk2dTiledSprite>();
		
		GameController.ON_DEATH_SIGNAL.Add(gameObject, "OnDeath");
		YakController.ON_YAK_FLIPPED_SIGNAL.Add(gameObject, "Flash");
	}
	
	void OnDeath(Death d) {
		Flash();
	}
	
	void Flash(){
		
		// A flash already showing is not restarted; the renderer stays on until the tween
		// completes.
		if (FlashSprite.GetComponent<Renderer>().enabled) return;
		
		FlashSprite.GetComponent<Renderer>().enabled = true;
		FadeAlpha = 1f;
		HOTween.To(this, FlashTime, new TweenParms().Prop("FadeAlpha", 0).OnComplete(OnFadeComplete));
	}
	
	void OnFadeComplete(){
		FlashSprite.GetComponent<Renderer>().enabled = false;
	}
	
	
	
	// Update is called once per frame
	void Update () {
		FadeColor.a = FadeAlpha;
		FlashSprite.color = FadeColor;
	}
}
