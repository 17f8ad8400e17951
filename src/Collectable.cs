using UnityEngine;

/// <summary>SHELL (issue 7).</summary>
public class Collectable : MonoBehaviour
{
	public Signal OnCollected = new Signal();
}
