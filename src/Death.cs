/// <summary>
/// What killed the rider.
/// </summary>
public enum Death
{
	HitHead,
	Deathpoint,
	BoxCollision
}
