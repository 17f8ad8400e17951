/// <summary>
/// The member name is also the key of the local flag that marks it done.
/// </summary>
public enum Achievements
{
	LPlates,
	Rookie,
	FrontRunner,
	MountainMaster,
	GoldRush,
	SnowUnlocked,
	SandUnlocked,
	MagmaUnlocked,

	BaseJumper,
	HeadBanger,
	CruiseControl,
	DashAHolic,
	Unbreakable,
	HornsOfGlory,
	HangTime,
	PancakeDay,
	Kamakazi,

	WildBill,
	Shinobi,
	SuitYourself,
	LittlePrincess,

	RobotSquad,
	PussInBoots,

	GoldDigger,
	ImpulseBuy,
	DoubleBagIt,

	JumpingYaks,

	OneFlip,
	TwoFlip,
	ThreeFlip,
	FourFlip
}
