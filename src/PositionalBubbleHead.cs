/*
 * Sets up one head marker on a position board. The board's own player is tinted green. Ids -1, -2
 * and -3 are medal posts: their Spine head is hidden and they show gold, silver or bronze. Every
 * other id gets its player's skin and colours from PlayerService. Every marker ends with its
 * animation frozen and blinking off.
 */
using UnityEngine;

public class PositionalBubbleHead : MonoBehaviour {

	[SerializeField]
	private SpineSkinController	SpineHead;

	[SerializeField]
	private PositionalBubbleMedal MedalController;

	private int _id;

	public void Init (int id) {
		if( id == PlayerModel.id) {
			tk2dSprite sprite = GetComponent<tk2dSprite>();
			// The tint marks the local player's own marker.
			sprite.color = new Color(0.4f, 0.8f, 0.25f);
		}

		_id = id;

		// Only ids other than the three post ids are looked up in PlayerService.
		if( id != -1 && id != -2 && id != -3) {
			//Apply skin
			SpineHead.ApplySkin( 				
				PlayerService.GetSkin(id),
				PlayerService.GetHairColor(id),
				PlayerService.GetSkinColor(id),
				PlayerService.GetFurColor(id),
				PlayerService.GetBoneColor(id),
				SpineSkinController.SkinType.Head
			);	
		} else {

			//disable spiner head
			SpineHead.GetComponent<Renderer>().enabled = false;
			// Both the renderer and the component are turned off, so the head neither draws nor
			// updates.
			SpineHead.enabled = false;
			
			//set the medal on the post
			if( id == -3 ) MedalController.SetMedal = Medal.Bronze;
			if( id == -2 ) MedalController.SetMedal = Medal.Silver;
			if( id == -1 ) MedalController.SetMedal = Medal.Gold;

		}

		//Freeze mouth on talk idle
		var animation = GetComponentInChildren<SkeletonAnimation>();
		// This step runs for posts and players alike and expects a SkeletonAnimation in the
		// children.
		animation.freeze = true;
		SpineHead.blinkEnabled = false;
	}

	public int id {
		get {
			return _id;
		}
	}
}
