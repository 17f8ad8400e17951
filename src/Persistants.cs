using UnityEngine;

public class Persistants : MonoBehaviour
{
	/// Awake
	void Awake()
	{	// Make this gameobject persistent so it's available at designated times
		// Keeps this object and its children alive across scene changes.
		DontDestroyOnLoad(this.gameObject);
	}
}
