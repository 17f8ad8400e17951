/*
 * Shows a powerup icon once a caller assigns a type, scaling it in from zero. On a click it
 * disables the button's collider and dispatches OnPowerupActiveSignal. UpdateMask clips the icon's
 * height to a percentage.
 */
using UnityEngine;
using Holoville.HOTween;

public class PowerupButton : MonoBehaviour {
	tk2dClippedSprite ButtonSprite;
	[SerializeField] ClickButton Button;
	Rect _clipRect = new Rect(0f, 0, 1, 1);
	
	public Signal OnPowerupActiveSignal = new Signal();
	
	
	// Use this for initialization
	void Awake () {
		Button.ON_CLICK.Add(gameObject, "OnButtonClicked");
		ButtonSprite = Button.gameObject.GetComponent<tk2dClippedSprite>();
		ButtonSprite.GetComponent<Renderer>().enabled = false;
	}
	
	void OnButtonClicked() {
		// Turning the collider off stops further clicks from dispatching again; this class never
		// turns it back on.
		Button.GetComponent<Collider2D>().enabled = false;
		OnPowerupActiveSignal.Dispatch();
	}
	
	public PowerupType type {
		set {
			// Only these six kinds get a button; any other value deactivates the whole object.
			if (value == PowerupType.Cat || value == PowerupType.Doubler || value == PowerupType.Eagle 
				||value == PowerupType.Magnet || value == PowerupType.Shield || value == PowerupType.Sloth)
			{
				SkinGraphics(value);
				AnimateIn();
			} else {
				Debug.Log("Set Active False 8");
				gameObject.SetActive(false);
			}
		}
	}
	
	public void UpdateMask(float percent){
		// Percent is divided by 100, so 50 gives a clip height of 0.5 and 100 shows the full
		// sprite.
		_clipRect.height = percent/100f;
		ButtonSprite.ClipRect = _clipRect;
	}
	
	void SkinGraphics(PowerupType type){
		// Sprite names are the lowercased enum name with an "icons_" prefix.
		ButtonSprite.SetSprite("icons_"+type.ToString().ToLower());
		ButtonSprite.GetComponent<Renderer>().enabled = true;
	}
	
	
	void AnimateIn(){
		gameObject.transform.localScale = new Vector3(0,0,0);
		HOTween.To(gameObject.transform, 0.6f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseOutQuad));
	}
}
