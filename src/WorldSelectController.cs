/*
 * Drives the world selection screen. The world sliders sit side by side in WorldContainer, and the
 * left and right buttons tween the container one scrollWidth at a time. Each scroll moves index,
 * dispatches OnWorldSelectSignal with that slider's World and shows the world's name. Start
 * dispatches the first world and fills the rider preview from PlayerModel. Enter and Back change
 * scenes.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;

public class WorldSelectController : MonoBehaviour {
	
	/// <summary>
	/// Target x of WorldContainer; starts at 0 and moves by whole scrollWidth steps.
	/// </summary>
	private float curScrollPos;

	[SerializeField] private List<WorldSlider> sliders = new List<WorldSlider>();
	private float scrollWidth;
	[SerializeField] private tk2dTextMesh WorldNameText;
	
	[SerializeField] private ClickButton LeftButton;
	[SerializeField] private ClickButton RightButton;
	[SerializeField] private ClickButton EnterButton;
	[SerializeField] private ClickButton BackButton;
	
	[SerializeField] private tk2dTextMesh RiderNameText;
	[SerializeField] private tk2dTextMesh YakNameText;

	[SerializeField] private SpineSkinController SpineSkin;
	[SerializeField] private GameObject WorldContainer;

	public static Signal OnWorldSelectSignal = new Signal(typeof(World));
	
	void Awake() {
		// Horizontal distance between neighbouring sliders.
		scrollWidth = 1024f;
		foreach(WorldSlider slider in sliders){
		}

		LeftButton.ON_CLICK.Add(gameObject, "ScrollLeft");
		RightButton.ON_CLICK.Add(gameObject, "ScrollRight");
		EnterButton.ON_CLICK.Add(gameObject, "OnEnter");
		BackButton.ON_CLICK.Add(gameObject, "OnBack");
	}

	void OnBack() {
		SceneManager.ChangeScene("Stable");
	}


	
	void Start () {
		// index is still 0 here, so listeners get the first slider's world before any scroll;
		// sliders must not be empty.
		OnWorldSelectSignal.Dispatch(sliders[index].World);
		
		SpineSkin.ApplySkin(PlayerModel.skin, PlayerModel.hairColor, PlayerModel.skinColor, PlayerModel.furColor, PlayerModel.boneColor, SpineSkinController.SkinType.Full);
		RiderNameText.text = PlayerModel.riderName;
		YakNameText.text = PlayerModel.yakName;
	}
	
	void OnEnter() {
		SceneManager.ChangeScene("MountainSelect");
	}
	
	/// <summary>
	/// Position in sliders of the shown world, kept between 0 and sliders.Count-1 by the scroll
	/// guards.
	/// </summary>
	private int index;
	
	void ScrollLeft() {
		
		if(index > 0){
			Vector3 pos = WorldContainer.transform.position;
			// Target comes from curScrollPos rather than the container's current x, so a scroll
			// during a tween still lands on a slot: from index 2 (-2048) left goes to -1024.
			curScrollPos += scrollWidth;
			pos.x = curScrollPos;
			
			index--;
			
			// Half-second eased move to the new slot.
			HOTween.To(WorldContainer.transform, .5f, "position", pos).easeType = EaseType.EaseInOutCubic;

			OnWorldSelectSignal.Dispatch(sliders[index].World);

			// Shows the World enum name as-is.
			WorldNameText.text = sliders[index].World.ToString();

		}
	}
	
	void ScrollRight() {
		
		// Stops at the last slider, so index never goes past sliders.Count-1.
		if(index < sliders.Count-1){
			Vector3 pos = WorldContainer.transform.position;
			curScrollPos -= scrollWidth;
			pos.x = curScrollPos;

			index++;
			
			HOTween.To(WorldContainer.transform, .5f, "position", pos).easeType = EaseType.EaseInOutCubic;

			OnWorldSelectSignal.Dispatch(sliders[index].World);

			WorldNameText.text = sliders[index].World.ToString();
		}
	}

}
