/*
 * Plays a full-screen powerup announcement while the game is paused. StartSequence sets timeScale
 * to 0, fades in a dark overlay and starts the icon growing. The explosion clip plays next, and
 * its completion reveals the icon and starts the lightning clip. The lightning's completion
 * switches to Outro, which fades the overlay out and restores timeScale. Update moves the fades
 * and animators forward by Time.fixedDeltaTime, which is not changed by setting timeScale to 0.
 * The start and the end are broadcast through two static signals.
 */
using UnityEngine;

public class PowerupSequenceController : MonoBehaviour {

	[SerializeField] private tk2dTiledSprite Overlay;
	[SerializeField] private tk2dSpriteAnimator Explosion;
	[SerializeField] private tk2dSpriteAnimator Lightning;
	[SerializeField] private tk2dSprite IconSprite;
	[SerializeField] private Transform PlayerCenterPoint;

	private State _state;
	private Vector3 _vec3;
	private Vector3 _scale;
	private bool _explosionComplete;
	private bool _lightningComplete;
	/// <summary>
	/// Target colour of the overlay: black at alpha 0.5. The fade-in stops once the overlay's alpha
	/// reaches this value.
	/// </summary>
	private static Color ORIGINAL_COLOR = new Color(0f, 0f, 0f, 0.5f);
	private Color _dynamicColor = new Color(1f, 1f, 1f, 1f);
	enum State{
		Idle,
		Active,
		Outro
	}

	public static Signal ON_POWERUP_SEQUENCE_STARTED = new Signal();
	public static Signal ON_POWERUP_SEQUENCE_ENDED = new Signal();

	/// <summary>
	/// Visibility is read from the overlay alone; setting it turns the overlay, icon, lightning and
	/// explosion renderers on or off together.
	/// </summary>
	private bool isShowing{
		get{return Overlay.GetComponent<Renderer>().enabled;}
		set{
			Renderer rend = Overlay.GetComponent<Renderer>();
			IconSprite.GetComponent<Renderer>().enabled = value;
			Lightning.GetComponent<Renderer>().enabled = value;
			Explosion.GetComponent<Renderer>().enabled = value;
			rend.enabled = value;
		}
	}

	private void Awake(){
		_vec3 = new Vector3(1.0f, 1.0f, 1.0f);
		_scale = new Vector3(0.1f, 0.1f, 0.1f);
		_state = State.Idle;
		isShowing = false;
		Explosion.AnimationCompleted = delegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip){
			OnAnimationComplete(sprite, clip);
		};
		Lightning.AnimationCompleted = delegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip){
			OnAnimationComplete(sprite, clip);
		};
	}


	public void StartSequence(PowerupType type){
		// Only acts when Idle, so a call made while a sequence is running or fading out does
		// nothing.
		if(_state == State.Idle){
			SelectIcon(type);
			Time.timeScale = 0f;
			_explosionComplete = false;
			_lightningComplete = false;
			_state = State.Active;
			_dynamicColor.r = ORIGINAL_COLOR.r;
			_dynamicColor.b = ORIGINAL_COLOR.b;
			_dynamicColor.g = ORIGINAL_COLOR.g;
			// Alpha starts at 0 so the overlay fades in from transparent.
			_dynamicColor.a = 0.0f;
			Overlay.color = _dynamicColor;
			Overlay.GetComponent<Renderer>().enabled = true;
			isShowing = true;
			// isShowing switched every renderer on, so the explosion and lightning are hidden
			// again until the fade-in and OnAnimationComplete reveal them.
			Explosion.GetComponent<Renderer>().enabled = false;
			Lightning.GetComponent<Renderer>().enabled = false;
			ON_POWERUP_SEQUENCE_STARTED.Dispatch();
		}
	}

	private void SelectIcon(PowerupType type){
		IconSprite.SetSprite("icons_" + type.ToString().ToLower());
		// The icon starts at zero scale, and Update grows it.
		_scale.x = 0f;
		_scale.y = 0f;
		_scale.z = 0f;
		IconSprite.transform.localScale = _scale;
	}

	private void StopSequence(){
		Time.timeScale = 1f;
		_state = State.Idle;
		isShowing = false;
		ON_POWERUP_SEQUENCE_ENDED.Dispatch();
	}

	private void Update () {
		// With a fixed step of 0.02, speed is 0.08 per frame. The overlay reaches 0.5 alpha in
		// about 7 frames, while the icon grows 0.04 per frame and needs about 25 frames to reach
		// full size.
		float speed = 4f * Time.fixedDeltaTime;
		UpdateSpritePositions();
		if(_state == State.Active){
		 // Animate icon size 0 to 1 at 1/2  the speed of overlay alpha
			if(_scale.x < 1.0f && IconSprite.GetComponent<Renderer>().enabled==true){
				_scale.x += speed/2;
				_scale.y += speed/2;
				_scale.z += speed/2;
				IconSprite.transform.localScale = _scale;
			}

			if(_dynamicColor.a < ORIGINAL_COLOR.a){
				 _dynamicColor.a += speed;
				Overlay.color = _dynamicColor;
			}
			else{
				// once semi transparent animate the explosion
				if(Explosion.Playing == false && _explosionComplete == false){
					Explosion.GetComponent<Renderer>().enabled = true;
					Explosion.Play();
				}
				
				if(_explosionComplete == false){
					Explosion.UpdateAnimation(Time.fixedDeltaTime);
				}
				
				if(_lightningComplete == false){
					Lightning.UpdateAnimation(Time.fixedDeltaTime);
				}
			}
		}
		else if(_state == State.Outro){
			// The last step can take alpha slightly below zero; StopSequence then runs on the next
			// frame.
			if(_dynamicColor.a > 0f){
				_dynamicColor.a -= speed;
				Overlay.color = _dynamicColor;
			}
			else{
				StopSequence();
			}
		}
	}

	private void UpdateSpritePositions(){
		// this repositions the sprite animations so that they appear to be
		// attached to the player.
		_vec3.x = PlayerCenterPoint.position.x;
		_vec3.y = PlayerCenterPoint.position.y;
		
		_vec3.z = Explosion.gameObject.transform.position.z;
		Explosion.gameObject.transform.position = _vec3;
		
		_vec3.z = Lightning.gameObject.transform.position.z;
		Lightning.gameObject.transform.position  = _vec3;
		
		_vec3.z = IconSprite.gameObject.transform.position.z;
		IconSprite.gameObject.transform.position = _vec3;
	}

	void OnAnimationComplete(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip){
		// When explosion complete
		if(clip.name == "PowerupExplosion"){
			_explosionComplete = true;
			Explosion.GetComponent<Renderer>().enabled = false;
			Explosion.Stop();

			IconSprite.GetComponent<Renderer>().enabled = true;
			Lightning.GetComponent<Renderer>().enabled = true;

			Lightning.Play();
		}

		// When lightning complete
		if(clip.name == "PowerupLightening"){
			_lightningComplete = true;
			Lightning.GetComponent<Renderer>().enabled = false;
			Lightning.Stop();

			_state = State.Outro;
		}
	}

}
