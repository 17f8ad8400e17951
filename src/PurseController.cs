/*
 * Shows the player's coin total. _lastCoins is the shown value. A coins-added signal raises it at
 * once and plays a bounce tween. Update resyncs to PlayerModel whenever no tween is running.
 * Nothing is shown or subscribed unless PlayerModel is initiated at Start.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Enums;

public class PurseController : MonoBehaviour {

	[SerializeField]
	private tk2dTextMesh 	TextField;

	private float _lastCoins 		= 0;
	private bool 	_isIncrementing = false;

	/*******
 	*
 	* 	PUBLIC METHODS
 	*
 	*
	********/

	void Start () {
		if(PlayerModel.initiated) {
			TextField.text = FormatCoins(PlayerModel.coins);
			PlayerModel.ON_COINS_INCREASED.Add(gameObject, "OnCoinsAdded");
		}
	}

	void OnCoinsAdded (int count) {
		// The display goes up by the added amount straight away, and the sound plays for every
		// addition, even during a bounce.
		_lastCoins += count;
		TextField.text = FormatCoins(_lastCoins);
		Sound.PlayFX(FX.Coin);

		// A bounce already running is not restarted. Later additions only update the text.
		if(_isIncrementing) return;

		_isIncrementing = true;

		Vector3 pos = TextField.transform.localPosition;

		// Moves up 35 units and back: two yoyo loops of 0.4 s each. OnComplete then clears the
		// guard.
		HOTween.To(
			TextField.transform,
			0.4f,
			new TweenParms()
				.Prop("localPosition", new Vector3(pos.x, pos.y + 35, pos.z))
				.Ease(EaseType.EaseInBounce)
				.OnComplete(OnCoinsIncremented)
				.Loops(2, LoopType.Yoyo)
		);
	}

	void OnCoinsIncremented () {
		_isIncrementing = false;
	}

	void Update() {
		if(!PlayerModel.initiated) return;

		// Resync waits until the bounce ends. Any drift between the added counts and the model is
		// then corrected.
		if(!_isIncrementing && _lastCoins != PlayerModel.coins){
			_lastCoins = PlayerModel.coins;
			TextField.text = FormatCoins(_lastCoins);
		}
	}

	/*******
 	*
 	* 	UTILITY METHODS
 	*
 	*
	********/

   string FormatCoins(float coins)
    {
        string s = coins.ToString();
        // Adds one thousands separator by string length. "1234" gives "1,234", "12345" gives
        // "12,345" and "123456" gives "123,456". Shorter or longer strings come back unchanged.
        if (s.Length == 4)
        {
            return s.Insert(1, ",");
        }
        if (s.Length == 5)
        {
            return s.Insert(2, ",");
        }
        if (s.Length == 6)
        {
            return s.Insert(3, ",");
        }
        return s;

    }
}
