/// <summary>
/// A place on a mountain's leaderboard.
/// </summary>
public class Rank
{
	public int rank;
	public Mountain mountain;

	public Rank(int place, Mountain m)
	{
		rank = place;
		mountain = m;
	}
}
