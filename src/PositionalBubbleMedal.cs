/*
 * Medal and flag staff for a post marker. Both sprites are hidden on Awake and shown only once
 * SetMedal is assigned.
 */
using UnityEngine;

public class PositionalBubbleMedal : MonoBehaviour {

	[SerializeField]
	private tk2dSprite MedalSpr;

	[SerializeField]
	private tk2dSprite StaffSpr;

	private void Awake () {
		MedalSpr.GetComponent<Renderer>().enabled = false;
		StaffSpr.GetComponent<Renderer>().enabled = false;
	}

	/// <summary>
	/// Write-only. Bronze, silver and gold each set a matching medal and staff sprite. Any other
	/// value only shows the renderers with whatever sprites they already hold.
	/// </summary>
	public Medal SetMedal {
		set {
			if( value == Medal.Bronze) {
				MedalSpr.SetSprite("LS_bronze");
				StaffSpr.SetSprite("miniflag_bronze");
			} else if( value == Medal.Silver ){
				MedalSpr.SetSprite("LS_silver");
				StaffSpr.SetSprite("miniflag_silver");
			} else if( value == Medal.Gold ){
				MedalSpr.SetSprite("LS_gold");
				StaffSpr.SetSprite("miniflag_gold");
			}

			MedalSpr.GetComponent<Renderer>().enabled = true;
			StaffSpr.GetComponent<Renderer>().enabled = true;
		}
	}
}
