/// <summary>
/// The four worlds, in the order they unlock.
/// </summary>
public enum World
{
	Grass = 0,
	Snow,
	Sand,
	Magma
}
