/*
 * Shows a country's flag by picking the sprite named after the Country enum value.
 */
using UnityEngine;

public class CountryIndicatorView : MonoBehaviour 
{
	[SerializeField]
	private tk2dSprite FlagSprite;

	public void SetCountry(Country c)
	{
		FlagSprite.SetSprite(c.ToString());
	}
}
