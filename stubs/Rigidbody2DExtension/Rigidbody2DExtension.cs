// Stand-in for Rigidbody2DExtension (a helper giving 2D bodies the engine's 3D explosion force).
using UnityEngine;

/// <summary>Explosion force for 2D bodies.</summary>
public static class Rigidbody2DExtension
{
	/// <summary>
	/// Pushes the body away from position, through AddForce, by force * (1 - distance / radius):
	/// nothing beyond the radius; a body right at the position is pushed straight up at full force.
	/// </summary>
	public static void AddExplosionForce(this Rigidbody2D body, float force, Vector3 position, float radius)
	{
		Vector2 away = (Vector2)body.transform.position - (Vector2)position;
		float distance = away.magnitude;
		if (distance > radius) return;
		Vector2 direction = distance > 0 ? away / distance : new Vector2(0, 1);
		body.AddForce(direction * (force * (radius > 0 ? 1 - distance / radius : 1)));
	}
}
