/*
 * Sets up the race start. Awake subscribes to the count-in signals and adds a SpineOptimiser to
 * both animated objects. Start skins the count-in character and the gate man for the current
 * world. When the count-in starts, the countdown plays and the gate opens before switching to
 * idleopen; when it completes, the count-in character returns to idle.
 */
using UnityEngine;
using Spine;

public class StartSequence : MonoBehaviour {

	[SerializeField] private SpineAnimationController CountInAnimation;
	[SerializeField] private SpineSkinController ManSkinController;
	[SerializeField] private SpineAnimationController GateAnimation;
	[SerializeField] private SpineSkinController GateManSkinController;

	void Awake(){
		CountIn.OnCountInStartSignal.Add(gameObject, "OnCountInStart");
		CountIn.OnCountInCompleteSignal.Add(gameObject, "OnCountInComplete");
		
		CountInAnimation.gameObject.AddComponent<SpineOptimiser>();
		GateAnimation.gameObject.AddComponent<SpineOptimiser>();
	}

	void Start(){
		SkinCharacters(ProgressModel.CurrentWorld);
		CountInAnimation.UpdateState("idle", true);
		GateAnimation.UpdateState("idleclosed", true);
	}
	
	void SkinCharacters(World w){
		Debug.Log("SKIN CHARACTERS " + w.ToString().ToLower());
		ManSkinController.ApplySkin(w.ToString().ToLower());
		GateManSkinController.ApplySkin(w.ToString().ToLower());
	}

	private void OnCountInStart(){
		CountInAnimation.UpdateState("countdown");
		GateAnimation.UpdateState("open");
		GateAnimation.UpdateState("idleopen", true, true);
	}
	
	private void OnCountInComplete(){
		CountInAnimation.UpdateState("idle", true, true);
	}
}
