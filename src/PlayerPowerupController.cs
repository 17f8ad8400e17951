/*
 * Runs the powerup chosen on the powerup wheel. OnPowerupSelected stores the choice, its duration
 * and the button type. The button's signal plays the reveal sequence, and the sequence's end calls
 * Activate. Activate publishes the type and starts a countdown, which updates the button mask and
 * then calls Deactivate to clear everything. Active and Selected are static so any code can read
 * ActivePowerup; Awake resets them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public enum PowerupType { 
	Empty,
	Shield,
	Sloth, 
	Eagle, 
	Magnet, 
	Doubler, 
	Skull, 
	Cat,
	Coins,
	FreeSpin
}



public class PlayerPowerupController : MonoBehaviour {

	/*******
 	*
 	* 	PUBLIC SIGNALS
 	*
 	*
	********/

	public static Signal ON_POWERUP_ACTIVATED 	= new Signal(typeof(PowerupType));
	public static Signal ON_POWERUP_DEACTIVATED = new Signal(typeof(PowerupType));
	

	/*******
 	*
 	* 	PRIVATE VARS
 	*
 	*
	********/

	[SerializeField] 
	private PowerupSequenceController	Sequence;
	[SerializeField] 
	private PowerupButton 				Button;
	
	/// <summary>
	/// Static, so it is shared by all instances. Awake resets both to Empty, so a new scene does
	/// not keep the last powerup.
	/// </summary>
	private static PowerupType			Active 			= PowerupType.Empty;
	private static PowerupType			Selected 		= PowerupType.Empty;
	private float						_powerupTime 	= 0;
	private float						_totalTime		= 0;
	private bool						_isSequencePlaying = false;

	private const float SHIELD_TIME	= 15.0f;
	private const float SLOTH_TIME	= 10.0f;
	public const float	SLOTH_SPEED	= 0.5f;
	private const float EAGLE_TIME	= 30.0f;
	private const float MAGNET_TIME	= 20.0f;
	private const float CAT_TIME	= 30.0f;
	private const float DOUBLER_TIME = 30.0f;

	//coin powerups
	public const int COINS_REWARD	= 100;


	/*******
 	*
 	* 	PUBLIC METHODS
 	*
 	*
	********/

	void Awake () {
		Active = PowerupType.Empty;
		Selected = PowerupType.Empty;

		PowerupSequenceController.ON_POWERUP_SEQUENCE_ENDED.Add(gameObject, "OnSequenceEnded");
		PowerupWheelController.ON_POWERUP_SELECTED_SIGNAL.Add(gameObject, "OnPowerupSelected");
		Button.OnPowerupActiveSignal.Add(gameObject, "StartPowerupSequence");
		
	}

	//Start the time for the powerup
	public void Activate () {
		// Activate copies whatever was last selected. If nothing was selected, it does nothing.
		Active = Selected;

		//start the powerup countdown
		if (Active != PowerupType.Empty) {
			// Zero-duration types such as Skull and Coins are announced but get no countdown.
			// Active stays on them until something calls Deactivate.
			if( _powerupTime > 0 ) {
				StartCoroutine("PowerTime");
			}

			Debug.Log("Activate Powerup: " + Active.ToString());
			ON_POWERUP_ACTIVATED.Dispatch(Active);
		}
	}

	private void Deactivate (PowerupType type) {
	
		// The type is dispatched before clearing, so listeners still receive which powerup ended.
		ON_POWERUP_DEACTIVATED.Dispatch(type);
		Active = PowerupType.Empty;
		Selected = PowerupType.Empty;

		Button.type = PowerupType.Empty;
	}

	//Set the type and play some SFX/set the timings
	private void OnPowerupSelected (PowerupType type) {
		Selected = type;

		if (type == PowerupType.Sloth){
			_powerupTime = SLOTH_TIME;
			Sound.PlayFX(FX.Sloth_Powerup);
		} else if ( type == PowerupType.Shield ) {
			_powerupTime = SHIELD_TIME;
		} else if ( type == PowerupType.Eagle ) {
			_powerupTime = EAGLE_TIME;
			Sound.PlayFX(FX.EagleEye_Powerup);
		} else if ( type == PowerupType.Magnet ) {
			_powerupTime = MAGNET_TIME;	
			Sound.PlayFX(FX.Magnet_Powerup);
		} else if ( type == PowerupType.Cat ) {
			_powerupTime = CAT_TIME;
			Sound.PlayFX(FX.Cat_Powerup);
		} else if ( type == PowerupType.Doubler ) {
			_powerupTime = DOUBLER_TIME;
		} else if ( type == PowerupType.Skull ) {
			_powerupTime = 0.0f;
			Sound.PlayFX(FX.Skull_Powerup);
		} else if (type == PowerupType.Coins) {
			_powerupTime = 0.0f;
			Sound.PlayLoopedFX(FX.Coin, 0.2f, 20, 0.1f);
			// Coins skip the sequence and activate at once.
			Activate();
		} else {
			// Shield through Doubler set their own duration; every other type has none.
			_powerupTime = 0.0f;
		}

		//For probress bar start/end time split
		_totalTime = _powerupTime;
		Button.type = type;
	}

	private void StartPowerupSequence () {
		Sequence.StartSequence(Selected);
	}

	private void OnSequenceEnded () {
		Activate();
	}

	IEnumerator PowerTime () {
		
		float timer = _powerupTime;

		// Counts down by each frame's game time, so the duration holds at any frame rate.
		while(timer >= 0) {
			// The mask shows the remaining share as a percentage. For example, 15 s left of a 30 s
			// Eagle gives 50.
			Button.UpdateMask( (timer / _powerupTime) * 100f );
			yield return 0;
			timer -= Time.deltaTime;
		}
		
		Deactivate(Active);
	}
	

	/*******
 	*
 	* 	MUTATORS
 	*
 	*
	********/

	public static PowerupType ActivePowerup {
		get {
			return Active;
		}
	}
}
