/// <summary>
/// The classes of the market's items; the colour classes (PlayerSkin, PlayerHair, YakFur, YakBones)
/// have slots but no items.
/// </summary>
public enum YakSkinItemClass
{
	PlayerHead,
	PlayerEyes,
	PlayerFaceDetail,
	PlayerFace,
	PlayerNose,
	PlayerHat,
	PlayerTop,
	PlayerBottom,
	PlayerGear,
	PlayerSpecial,
	PlayerSkin,
	PlayerHair,
	YakHead,
	YakEyes,
	YakHorns,
	YakHooves,
	YakSaddle,
	YakJewell,
	YakFur,
	YakBones
}
