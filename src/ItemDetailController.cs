/*
 * Keeps a text label in step with the market's current item class. It listens to the static
 * MarketController.ON_ITEM_CLASS_SWITCHED signal and writes a readable heading for each class.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dTextMesh))]
public class ItemDetailController : MonoBehaviour 
{
	private tk2dTextMesh DetailText;

	void Awake()
	{
		DetailText = gameObject.GetComponent<tk2dTextMesh>();

		// The handler is bound by its method name as a string, so the private method's name must
		// stay the same as this string.
		MarketController.ON_ITEM_CLASS_SWITCHED.Add(gameObject,"OnItemClassSwitched");
	}

	private void OnItemClassSwitched(YakSkinItemClass iClass)
	{
		// Any class without a case below leaves this default text.
		string label = "No Detail";
		switch(iClass)
		{
			case YakSkinItemClass.PlayerBottom:
				label = "Bottoms";
				break;
			case YakSkinItemClass.PlayerEyes:
				label = "Eyes";
				break;
			case YakSkinItemClass.PlayerFaceDetail:
				label = "Facial Detail";
				break;
			case YakSkinItemClass.PlayerGear:
				label = "Gear";
				break;
			// The PlayerHead class is labelled "Hair", while YakHead keeps the label "Yak Head".
			case YakSkinItemClass.PlayerHead:
				label = "Hair";
				break;
			case YakSkinItemClass.PlayerNose:
				label = "Nose";
				break;
			case YakSkinItemClass.PlayerSpecial:
				label = "Special";
				break;
			case YakSkinItemClass.PlayerTop:
				label = "Top";
				break;
			case YakSkinItemClass.YakEyes:
				label = "Yak Eyes";
				break;
			case YakSkinItemClass.YakHead:
				label = "Yak Head";
				break;
			case YakSkinItemClass.YakHooves:
				label = "Hooves";
				break;
			case YakSkinItemClass.YakHorns:
				label = "Horns";
				break;
			case YakSkinItemClass.YakJewell:
				label = "Yak Jewell";
				break;
			case YakSkinItemClass.YakSaddle:
				label = "Saddle";
				break;
		}

		DetailText.text = label;
	}
}
