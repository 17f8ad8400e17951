using UnityEngine;

/// <summary>
/// A pick-up: OnCollected when the rider touches it.
/// </summary>
public class Collectable : MonoBehaviour
{
	public Signal OnCollected = new Signal();

	void OnTriggerEnter2D(Collider2D col)
	{
		if(col.tag == "Player") OnCollected.Dispatch();
	}
}
