/// <summary>
/// The ground under the rider: ice changes how it jumps and drives.
/// </summary>
public enum TerrainType
{
	Regular,
	Ice
}
