/// <summary>
/// Two-digit values: the first digit is the world plus one, the rest the mountain's place in its
/// world (LevelLoader turns 12 into "Grass_2").
/// </summary>
public enum Mountain
{
	Tutorial = 11,
	Eagle = 12,
	Elk = 13,
	Tiger = 14,
	Dragon = 15,

	Fox = 21,
	Owl = 22,
	Wolf = 23,
	Bear = 24,

	Scarab = 31,
	Scorpion = 32,
	Spider = 33,
	Jackal = 34,

	Gecko = 41,
	Snake = 42,
	Raptor = 43,
	Rex = 44
}
