/*
 * On each yak flip, picks a random word and puts one letter attachment into each numbered Spine
 * slot. It then plays the "wave" animation once and hides the renderer again when Spine reports
 * completion. Attachments are named by the character itself, so each character used must exist as
 * an attachment in its slot.
 */
using UnityEngine;
using Spine;

public class TextFeedbackController : MonoBehaviour {
	
	private SkeletonAnimation _animation;	
	/// <summary>
	/// Every word is five characters, so each flip fills slot_character1 through slot_character5
	/// and no slot keeps a letter from the previous word; "NICE!" is listed twice, so it is drawn
	/// twice as often.
	/// </summary>
	private string[] flipwords = new string[] {"NICE!", "GREAT", "COOL!", "SWEET", "FLIP!", "WOAH!", "DUDE!", "BOOM!", "RAD!!", "YES!!", 
	                                            "GOOD!", "GEEZ!", "WOW!!", "WOOH!", "NICE!", "YEHAW", "PRO!!", "WOOOH", "WEEE!", "SPIN!", 
	                                             "FRESH", "DOPE!", "SICK!", "WHUT!", "KAPOW", "BOSS!", "ACE!!", "SUPER", "ZING!", "OOOSH", 
	                                              "FLY!!", "PENG!", "DENCH", "NUTS!", "CRAZY", "SOLID", "SWELL", "NEAT!", "NEATO", "MEAN!",
	                                              "SLICK", "TURBO", "SKILL", "CUTE!", "FETCH"};
		
	// Use this for initialization
	void Awake () {
		_animation = this.GetComponent<SkeletonAnimation>();
		_animation.state.Complete += new Spine.AnimationState.CompleteDelegate(OnWordShowComplete);
		
		YakController.ON_YAK_FLIPPED_SIGNAL.Add(gameObject, "OnFlipped");
	}
	
	void OnFlipped() {
		DisplayWord(flipwords[Random.Range(0,flipwords.Length)]);
	}
		
	void DisplayWord(string word) {
		string[] chars = new string[word.Length];
		for (var i = 0; i < word.Length;++i) {
			chars[i] = word[i].ToString();
		}
		
		for (int i = 0; i < chars.Length; ++i) {
			// Character i goes to slot i+1: in "COOL!" the '!' lands in slot_character5.
			_animation.skeleton.SetAttachment("slot_character" + (i + 1), chars[i]);
		}
		
		gameObject.GetComponent<Renderer>().enabled = true;
		_animation.state.SetAnimation(0, "wave", false);
	}
	
	public void OnWordShowComplete(Spine.AnimationState state, int trackIndex, int loopCount) {
		gameObject.GetComponent<Renderer>().enabled = false;
	}
}
