/// <summary>
/// The sound effects.
/// </summary>
public enum FX
{
	/// <summary>
	/// Each member names one sound effect; the five WheelClick members are consecutive, so their
	/// values run in order from WheelClick_1.
	/// </summary>
	Button_3,
	Coin,
	CashRegister,
	ChangeAppearance,
	FinishSuccess,
	FinishFailure,
	Land,
	Yak_Ravine,
	Yak_Impact_Stone,
	BalloonPopAlt,
	Sloth_Powerup,
	EagleEye_Powerup,
	Magnet_Powerup,
	Cat_Powerup,
	Skull_Powerup,
	WheelClick_1,
	WheelClick_2,
	WheelClick_3,
	WheelClick_4,
	WheelClick_5
}
