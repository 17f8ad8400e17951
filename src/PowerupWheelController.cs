/*
 * Runs the powerup wheel. Start skins SpineMan for the current world and arms the spin button.
 * Spin releases the kinematic wheel with a random angular velocity of 600 to 999 and disarms the
 * button. Once the spin drops below 1, FixedUpdate takes the pointer's last target: FreeSpin arms
 * the wheel again, and any other type is broadcast through ON_POWERUP_SELECTED_SIGNAL.
 */
using UnityEngine;

public class PowerupWheelController : MonoBehaviour {

	[SerializeField] private Rigidbody2D WheelBody;
	[SerializeField] private PowerupPointer Pointer;
	[SerializeField] private SpinButton Button;
	[SerializeField] private SpineSkinController SpineMan;
	[SerializeField] private FlashingText SpinText;

	public static Signal ON_POWERUP_SELECTED_SIGNAL = new Signal(typeof(PowerupType));
	
	private bool _isSpinning;

	private void Awake(){	
		// Starts the wheel at a random rotation between 0 and 360 degrees.
		WheelBody.transform.localEulerAngles = new Vector3(0f, 0f, Random.Range(0f, 360f));
	}

	private void Start(){
		SpineMan.ApplySkin(ProgressModel.CurrentWorld.ToString().ToLower());
		Reset();
	}

	private void Reset(){
		_isSpinning = false;
		WheelBody.isKinematic = true;
		Button.ON_SPIN.Add(gameObject, "Spin");
	}


	private void Spin(){
		SpinText.isEnabled = false;
		WheelBody.isKinematic = false;
		// All handlers are removed, so the button cannot start another spin mid-spin; Reset adds
		// Spin back.
		Button.ON_SPIN.RemoveAll();
		WheelBody.angularVelocity = Random.Range(600, 1000);
		_isSpinning = true;
	}

	private void FixedUpdate(){
		if(WheelBody.angularVelocity < 1f && _isSpinning){
			PowerupWheelItem target = PowerupPointer.target;
			SelectItem(target);
			_isSpinning = false;
		}
	}

	private void SelectItem(PowerupWheelItem item){
		Debug.Log("Select Item: " + item);
		if(item != null){
			PowerupType type = item.type;
			
			if(type == PowerupType.FreeSpin){
				SpinText.isEnabled = true;
				Reset();
			}
			else{
				Debug.Log("ON POWERUP SELECTED");
				ON_POWERUP_SELECTED_SIGNAL.Dispatch(type);
			}
		}
	}
}
