/// <summary>
/// A stored racer, by id.
/// </summary>
public class PlayerObj
{
	public int id;

	public PlayerObj(int ID)
	{
		id = ID;
	}
}
