/*
 * Runs the ending scene as a state machine stepped in FixedUpdate. It waits one second, then pans
 * the main camera down until its y reaches 0. Next it fires the confetti and scrolls the credits
 * upward. Two seconds into the scroll it starts the music and the characters' dance loops, and
 * tweens the skip button back from where Awake parked it. Which congratulation banner shows
 * depends on PlayerModel.HasSeenEnding being 2 or 3; other values leave both as the scene has
 * them.
 */
using UnityEngine;
using Holoville;
using Holoville.HOTween;

public class GameCompleteController : MonoBehaviour {
	enum State { Wait, Pan, Scroll };
	[SerializeField] GameObject MainCam;
	[SerializeField] float initialCamY;
	[SerializeField] GameObject Credits;

	[SerializeField] ParticleSystem[] confettiEmitters;
	
	/// <summary>
	/// Units per fixed step, not per second; the pan moves at twice this speed.
	/// </summary>
	static float SCROLL_SPEED = 0.1f;
	
	State _state;
	float _waitElapsed = 0f;
	bool _musicPlaying = false;
	
	[SerializeField] ClickButton SkipButton;
	
	[SerializeField] GameObject Congrats_1;
	[SerializeField] GameObject Congrats_2;
	
	[SerializeField] SpineSkinController PlayerSpine;
	
	Vector3 _buttonPosition = Vector3.zero;
	
	[SerializeField] SpineAnimationController GrassMan;
	[SerializeField] SpineAnimationController MagmaMan;
	[SerializeField] SpineAnimationController SandMan;
	[SerializeField] SpineAnimationController SnowMan;
	
	Vector3 _pos = Vector3.zero;
	// Use this for initialization
	void Awake () {
		if (PlayerModel.HasSeenEnding == 2) {
			Debug.Log("Set Active False 9");
			Congrats_1.SetActive(true);
			Congrats_2.SetActive(false);
		} else if (PlayerModel.HasSeenEnding == 3) {
			Debug.Log("Set Active False 10");
			Congrats_1.SetActive(false);
			Congrats_2.SetActive(true);
		}

		_buttonPosition = SkipButton.transform.position;
		// Parks the button 25 units to the right of its spot; UpdateScroll tweens it back to the
		// saved position.
		SkipButton.transform.position = new Vector3(_buttonPosition.x+25, _buttonPosition.y, _buttonPosition.z);
		
		_state = State.Wait;
		SkipButton.ON_CLICK.Add(gameObject, "OnSkip");
	}

	void Start () {
		PlayerSpine.ApplySkin(PlayerModel.skin, PlayerModel.hairColor, PlayerModel.skinColor, PlayerModel.furColor, PlayerModel.boneColor, SpineSkinController.SkinType.Full);
	}
	
	void OnSkip() {
		SceneManager.ChangeScene("MountainSelect");
	}
	
	/// <summary>
	/// These are separate ifs rather than else-ifs, so a state that changes in one step also runs
	/// its successor in that same step.
	/// </summary>
	void FixedUpdate() {
		if ( _state == State.Wait )
			UpdateWait();
		if (_state == State.Pan)
			UpdatePan();
		if (_state == State.Scroll)
			UpdateScroll();
	}
	
	void UpdateWait() {
		_waitElapsed += Time.fixedDeltaTime;
		if (_waitElapsed > 1f) {
			// Seeding _pos from the camera means the pan only changes y.
			_pos = MainCam.transform.position;
			_state = State.Pan;
		}
	}
	
	void UpdatePan() {
		// Tests the camera's actual y, so the last step can overshoot below 0 by less than 0.2.
		if (MainCam.transform.position.y > 0) {
			_pos.y -= SCROLL_SPEED * 2;
			MainCam.transform.position = _pos;
		} else {
			//switch to show credits
			_waitElapsed = 0f;
			Boom();
			
			// _pos is reused to drive the credits, starting from their current position.
			_pos = Credits.transform.position;

			_state = State.Scroll;
		}
	}
	
	void UpdateScroll() {
		_pos.y += SCROLL_SPEED;
		Credits.transform.position = _pos;
		
		// _waitElapsed was reset when this state began, so this fires about 2 seconds into the
		// scroll; after that the else branch just keeps counting.
		if (_waitElapsed > 2f && !_musicPlaying) {
			_musicPlaying = true;
			Sound.PlayMusic(Music.Disco_Loop, false);
			TurnOnDancing();
			HOTween.To(SkipButton.transform, 1.5f, new TweenParms().Prop("position", _buttonPosition).Ease(EaseType.EaseOutElastic));
		} else {
			_waitElapsed += Time.fixedDeltaTime;
		}
		
	}
	
	void TurnOnDancing() {
		GrassMan.UpdateState("cheer2",true, true, 0f);
		MagmaMan.UpdateState("cheer",true, true, 0f);
		SandMan.UpdateState("wave",true, true, 0f);
		SnowMan.UpdateState("cheer3",true, true, 0f);
	}
	
	void Boom() {		
		foreach(ParticleSystem emitter in confettiEmitters) {
			emitter.Play ();
		}
		
		Sound.PlayLoopedFX(FX.BalloonPopAlt, 1f, 2, .2f);
	}
}
