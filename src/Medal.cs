/// <summary>
/// The order is the rank: a higher value is a better medal.
/// </summary>
public enum Medal
{
	None,
	Unearned,
	Participation,
	Finished,
	Bronze,
	Silver,
	Gold
}
