/*
 * Drives the mountain picker: a horizontal scroll of MountainClickable entries, a head marker
 * showing the player's rank, a footer, and play and back buttons. Awake wires the clicks, locks
 * each mountain unless a medal was earned on the one before it, and skins the head. Start
 * re-selects the current mountain without a tween, while Update snaps the selection to the entry
 * nearest the scroll position during a swipe.
 */
using UnityEngine;
using System.Collections.Generic;

using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class MountainSelectController : MonoBehaviour 
{
	[SerializeField]
	private GameObject MountainContainer;
	[SerializeField]
	private ClickButton PlayButton;
	[SerializeField]
	private ClickButton BackButton;
	[SerializeField]
	private FooterController Footer;
	[SerializeField]
	private tk2dUIScrollableArea ScrollArea;

	[SerializeField]
	private PlayerHeadSelector PositionalHead;

	[SerializeField]
	private float ScrollBush = 390;

	private MountainClickable[] _clickables;

	private Vector3 CameraPosition = Vector3.zero;

	private List<MountainClickable> Mountains = new List<MountainClickable>();

	private float ClickTweenTime = 0.5f;

	private const float DEFAULT_TWEEN_TIME = 0.5f;

	void Awake()
	{
		BackButton.ON_CLICK.Add(gameObject,"OnBack");
		PlayButton.ON_CLICK.Add(gameObject,"OnPlayClicked");

		_clickables = MountainContainer.GetComponentsInChildren<MountainClickable>();
		foreach(MountainClickable m in _clickables)
		{
			m.ON_SELECTED.Add(gameObject,"OnMountainSelected");
			Mountains.Add(m);

			// The tutorial is always open. Every other mountain unlocks only when the player's
			// record on the previous mountain earns a medal other than None.
			if(m.Mountain == Mountain.Tutorial)
			{
				m.locked = false;
				continue;
			}

			Mountain prevMountain = ProgressModel.GetPreviousMountain(m.Mountain);

			m.locked = FlagBearerModel.GetMedalFromTime(prevMountain,PlayerModel.GetRecord(prevMountain)) == Medal.None? true:false;

		}


		SpineSkinController spineSkin = PositionalHead.GetComponentInChildren<SpineSkinController>();


		spineSkin.ApplySkin(PlayerService.GetSkin(PlayerModel.id),PlayerService.GetHairColor(PlayerModel.id),PlayerService.GetSkinColor(PlayerModel.id),PlayerService.GetFurColor(PlayerModel.id),PlayerService.GetBoneColor(PlayerModel.id),SpineSkinController.SkinType.Head);

	}

	void OnBack()
	{
		SceneManager.ChangeScene("Stable");
	}

	void Start()
	{
		foreach(MountainClickable m in Mountains)
		{

			if(m.Mountain == ProgressModel.CurrentMountain)
			{
				// A zero tween time makes the first scroll jump into place, and OnMountainSelected
				// restores the default time after use.
				ClickTweenTime = 0;
				m.OnClicked();
			}
		}

	}

	void OnPlayClicked()
	{
		SceneManager.ChangeScene("Leaderboard");
	}

	void OnMountainSelected(MountainClickable clickable)
	{
		ProgressModel.CurrentMountain = clickable.Mountain;
		Footer.UpdateFooter(clickable.Mountain);
		
		// Auto-scrolling is skipped while the area is moving, so Update's nearest-entry selection
		// drives it instead.
		if(ScrollArea.swipeCurrVelocity == 0)
		{
			// The entry's x plus ScrollBush becomes a fraction of ContentLength. For example, x
			// 500, bush 390 and length 2000 give 0.445.
			float scrollValue = (clickable.gameObject.transform.localPosition.x + ScrollBush)/ScrollArea.ContentLength;
			HOTween.To(ScrollArea,ClickTweenTime,"Value",scrollValue);
		}


		PositionalHead.transform.position = new Vector3(clickable.gameObject.transform.position.x,clickable.gameObject.transform.position.y + 130,0f);
		PositionalHead.SetRank(clickable.Mountain);

		ClickTweenTime = DEFAULT_TWEEN_TIME;



		

	}

	void Update()
	{
		// While the list moves, the unlocked entry nearest the scroll position is selected. If the
		// nearest entry is locked or already selected, nothing changes.
		if(Mathf.Abs(ScrollArea.swipeCurrVelocity) > 0)
		{
			float currentBush = (ScrollArea.ContentLength * ScrollArea.Value) - 420; //420 is the distance between the centre points of the first item on each side of screen

			float smallest = 99999;
			MountainClickable closest = null;

			foreach(MountainClickable m in _clickables)
			{
				
				float distance = Mathf.Abs(currentBush - m.gameObject.transform.localPosition.x);
				if(distance <	 smallest)
				{
					smallest = distance;
					closest = m;

				}
			}

			if(closest != null && !closest.isSelected && !closest.locked) closest.OnClicked();
		}
	}
}
