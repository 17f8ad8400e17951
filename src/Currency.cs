/// <summary>
/// A fixed record of an id, an identifier and a coin amount, set by the constructor and exposed
/// read-only.
/// </summary>
public class Currency
{
	private string _identifier;
	private int _coins;
	private int _id;
	public string identifier {
		get{ return _identifier;}
	}
	public int coins {
		get{ return _coins; }
	}
	public int id {
		get{ return _id; }
	}
	public Currency (int Id, string Identifier, int Coins)
	{
		_identifier = Identifier;
		_coins = Coins;
		_id = Id;
	}
}
