/// <summary>
/// The game server's base address.
/// </summary>
public static class Constants
{
	public const string SERVER = "http://scores.example/";
}
