public enum TerrainType
{
	Regular,
	Ice
}
