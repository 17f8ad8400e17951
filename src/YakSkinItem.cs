/// <summary>
/// The market's items. SHELL: the catalog is written with the market (issue 9).
/// </summary>
public enum YakSkinItem
{
	PlayerHead_Default = 1,
	PlayerEyes_Default = 41,
	Item104 = 104,
	Item108 = 108,
	Item118 = 118,
	Item124 = 124,
	Item126 = 126,
	Item128 = 128,
	Item129 = 129,
	Item136 = 136,
	Item139 = 139,
	Item188 = 188
}
