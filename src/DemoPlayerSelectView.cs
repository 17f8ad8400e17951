/*
 * One row of the player list. Init fills in the name, country and head-only skin for a player ID,
 * and marks the local player's own row as "you" and unclickable. Clicking any other row dispatches
 * ON_SELECTED with that row's ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class DemoPlayerSelectView : MonoBehaviour {

	[SerializeField] private tk2dTextMesh NameField;
	[SerializeField] private CountryIndicatorView CountryView;
	[SerializeField] private SpineSkinController SpineSkin;
	private ClickButton _button;
	private tk2dSprite _backgroundSprite;
	private int _id;
	private List<YakSkinItem> _skin = new List<YakSkinItem>();
	public enum State{
		You,
		Them,
		Selected,
	}
	/// <summary>
	/// Carries the row's player ID; DemoPlayerSelectController listens for it to select that
	/// player.
	/// </summary>
	public Signal ON_SELECTED = new Signal(typeof(int));

	private void Awake(){
		_backgroundSprite = GetComponent<tk2dSprite>();
		_button = GetComponent<ClickButton>();
		_button.ON_CLICK.Add(gameObject, "OnClick");
	}

	private void OnClick(){
		ON_SELECTED.Dispatch(_id);
	}

	public void Init(int ID){
		if(ID==PlayerModel.id){
			SetState(State.You);
			_button.isClickable = false;
		}
		else{
			SetState(State.Them);
			_button.isClickable = true;
		}
		

		_id = ID;

		NameField.text = PlayerService.GetRiderName (ID) + " + " + PlayerService.GetYakName(ID);
		CountryView.SetCountry(PlayerService.GetNationality(ID));

		SpineSkin.ApplySkin(PlayerService.GetSkin(ID), PlayerService.GetHairColor(ID), PlayerService.GetSkinColor(ID), PlayerService.GetFurColor(ID), PlayerService.GetBoneColor(ID), SpineSkinController.SkinType.Head);
	}


	/// <summary>
	/// Each state maps to one background sprite. Init only ever uses You and Them, so Selected
	/// appears only when a caller sets it directly.
	/// </summary>
	public void SetState(State state){
		if(state == State.You){
			_backgroundSprite.SetSprite("leaderboard_plaque_you");
		}
		if(state == State.Selected){
			_backgroundSprite.SetSprite("leaderboard_plaque_selected");
		}
		if(state == State.Them){
			_backgroundSprite.SetSprite("leaderboard_plaque_them");
		}
	}


}
