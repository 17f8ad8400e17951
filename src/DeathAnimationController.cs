/*
 * Runs the rider-and-yak death tumble. Awake records both bodies' starting positions, and Start
 * skins them from PlayerModel. Init turns them into visible physics bodies that inherit the
 * caller's velocity, get a random spin and an outward push, and play the impact sounds. Reset
 * freezes and hides them and returns them to the recorded positions, so the tumble can be played
 * again.
 */
using UnityEngine;
using Spine;

public class DeathAnimationController : MonoBehaviour {

	[SerializeField] private GameObject Player;
	[SerializeField] private GameObject Yak;
	private Vector3 _initialPlayerPos;
	private Vector3 _initialYakPos;

	/// <summary>
	/// Captured once, before Init moves anything, so every Reset restores the placement the objects
	/// had in the scene.
	/// </summary>
	private void Awake(){
		_initialPlayerPos = Player.transform.position;
		_initialYakPos = Yak.transform.position;
	}

	private void Start(){
		ApplySkin();
	}

	void ApplySkin(){
		// With no loaded player model there is nothing to copy, so both characters keep their
		// default look.
		if(PlayerModel.instance == null)
			return;
		
		SpineSkinController SpineSkin = Player.GetComponent<SpineSkinController>();
		SpineSkin.ApplySkin(PlayerModel.skin, PlayerModel.hairColor, PlayerModel.skinColor,  PlayerModel.furColor, PlayerModel.boneColor, SpineSkinController.SkinType.Full);
		// Each eye is put into its blink attachment after skinning, which SpineSkinController's
		// blinking treats as a blink in progress.
		SpineSkin.UpdateSlot("slot_rider_eye", "rider_eye_BLINK");
		
		SpineSkin = Yak.GetComponent<SpineSkinController>();
		SpineSkin.ApplySkin(PlayerModel.skin, PlayerModel.hairColor, PlayerModel.skinColor,  PlayerModel.furColor, PlayerModel.boneColor, SpineSkinController.SkinType.Full);
		SpineSkin.UpdateSlot("slot_eye", "blink");
	}
	
	
	public GameObject rider{
		get{return Player;}
	}
	
	public GameObject yak{
		get{return Yak;}
	}

	/// <summary>
	/// The caller's body supplies the starting velocity, so the tumble carries on the motion it
	/// replaces. The rider gets a wider random torque (up to 250 either way) than the yak (up to
	/// 100).
	/// </summary>
	public void Init(Rigidbody2D InherentBody){
		Rigidbody2D PlayerBody = Player.GetComponent<Rigidbody2D>();
		Rigidbody2D YakBody = Yak.GetComponent<Rigidbody2D>();
		
		PlayerBody.isKinematic = false;
		YakBody.isKinematic = false;

		PlayerBody.velocity = InherentBody.velocity;
		YakBody.velocity = InherentBody.velocity;
		
		PlayerBody.AddTorque(Random.Range(-250, 250));
		YakBody.AddTorque(Random.Range(-100, 100));
		
		Rigidbody2DExtension.AddExplosionForce(PlayerBody, 150f, PlayerBody.transform.position, 100f);
		Rigidbody2DExtension.AddExplosionForce(YakBody, 150f, YakBody.transform.position, 100f);

		Player.GetComponent<Renderer>().enabled = true;
		Yak.GetComponent<Renderer>().enabled = true;

		Sound.PlayFX(FX.Yak_Ravine, 1f, false);
		Sound.PlayFX(FX.Yak_Impact_Stone, 1f, false);
		Sound.PlayFX(FX.Land, 1f, false);
	}

	public void Reset(){
		Rigidbody2D PlayerBody = Player.GetComponent<Rigidbody2D>();
		Rigidbody2D YakBody = Yak.GetComponent<Rigidbody2D>();
		
		PlayerBody.velocity = Vector2.zero;
		YakBody.velocity = Vector2.zero;
		
		PlayerBody.angularVelocity = 0f;
		YakBody.angularVelocity = 0f;
		
		// The bodies are made kinematic again before they are moved back, so physics no longer
		// drives them after the reset.
		PlayerBody.isKinematic = true;
		YakBody.isKinematic = true;
		
		Player.GetComponent<Renderer>().enabled = false;
		Yak.GetComponent<Renderer>().enabled = false;
		
		Player.transform.rotation = Quaternion.identity;
		Player.transform.position = _initialPlayerPos;
		
		Yak.transform.position = _initialYakPos;
		Yak.transform.rotation = Quaternion.identity;
	}
}
