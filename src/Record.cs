/// <summary>
/// A leaderboard entry: the racer's id, time, place and facebook id.
/// </summary>
public class Record
{
	public int id;
	public float time;
	public int rank;
	public string fbid;

	public Record(int ID, float Time, int Rank, string FBID)
	{
		id = ID;
		time = Time;
		rank = Rank;
		fbid = FBID;
	}
}
