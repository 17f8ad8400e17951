using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The profile screen: a new racer's names, country and colours in the default skin, made on Done.
/// Its Awake runs before the swatch indicators' (the screen's parts are its children), so a group's
/// slot is named on the preview before the group's colour reaches it.
/// </summary>
public class ProfileController : MonoBehaviour
{
	[SerializeField] private tk2dUITextInput RiderNameInput;
	[SerializeField] private tk2dUITextInput YakNameInput;
	[SerializeField] private ClickButton FlagButton;
	[SerializeField] private CountryIndicatorView CountryIndicator;
	[SerializeField] private CountrySelectController CountrySelect;
	[SerializeField] private SwatchController[] Swatches;
	[SerializeField] private CustomiseYakView Preview;
	[SerializeField] private ClickButton DoneButton;

	private Country _country;
	private List<YakSkinItem> _skin = new List<YakSkinItem>();

	private void Awake()
	{
		// Each class's first item is its free default.
		foreach(YakSkinItemClass c in Enum.GetValues(typeof(YakSkinItemClass)))
		{
			_skin.AddRange(MarketConstants.GetAllItemsInClass(c, 1));
		}

		foreach(SwatchController s in Swatches)
		{
			s.ON_SWATCH_SELECTED.Add(gameObject, "OnSwatchSelected");
		}

		FlagButton.ON_CLICK.Add(gameObject, "OnFlag");
		CountrySelect.ON_COUNTRY_SELECTED.Add(gameObject, "OnCountrySelected");
		CountrySelect.ON_COUNTRY_PANEL_CLOSED.Add(gameObject, "OnCountryPanelClosed");
		DoneButton.ON_CLICK.Add(gameObject, "OnDone");
		CountrySelect.gameObject.SetActive(false);
	}

	/// <summary>
	/// The random colours wait a frame, until every swatch group has selected its first swatch.
	/// </summary>
	private IEnumerator Start()
	{
		OnCountrySelected(CountryConstants.GetRandomCountry());
		yield return null;
		foreach(SwatchController s in Swatches)
		{
			s.SetToRandom();
		}
	}

	private void OnFlag()
	{
		CountrySelect.gameObject.SetActive(true);
	}

	private void OnCountrySelected(Country c)
	{
		_country = c;
		CountryIndicator.SetCountry(c);
		OnCountryPanelClosed();
	}

	private void OnCountryPanelClosed()
	{
		CountrySelect.gameObject.SetActive(false);
	}

	/// <summary>
	/// Names the first of the group's slots that the skin dresses, with what it puts there (else the
	/// first slot, with what the art already draws there), so the group's colour tints that part.
	/// </summary>
	private void OnSwatchSelected(SwatchController group)
	{
		List<SkinSlot> slots = MarketConstants.GetClassSlots(group.associatedClass);
		foreach(SkinSlot slot in slots)
		{
			foreach(YakSkinItem item in _skin)
			{
				SkinSlot worn = MarketConstants.GetClassSlots(MarketConstants.GetSkinItemClass(item)).Find(s => s.slotName == slot.slotName);
				if(worn != null)
				{
					Preview.UpdateSlot(worn.slotName, worn.GetAttachment(item));
					return;
				}
			}
		}
		Spine.Attachment drawn = Preview.GetComponentInChildren<SkeletonAnimation>().skeleton.FindSlot(slots[0].slotName).attachment;
		Preview.UpdateSlot(slots[0].slotName, drawn == null ? null : drawn.Name);
	}

	private void OnDone()
	{
		if(RiderNameInput.text.Length == 0 || YakNameInput.text.Length == 0) return;

		Dictionary<YakSkinItemClass, Color> colors = new Dictionary<YakSkinItemClass, Color>();
		foreach(SwatchController s in Swatches)
		{
			colors[s.associatedClass] = s.selectedColor;
		}
		PlayerService.CreateNewPlayer(RiderNameInput.text, YakNameInput.text, _country, _skin, colors);
		SceneManager.ChangeScene("Stable");
	}
}
