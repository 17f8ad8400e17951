/// <summary>
/// The music loops.
/// </summary>
public enum Music
{
	Disco_Loop
}
