using UnityEngine;

/// <summary>SHELL (issue 6).</summary>
public class CountRotations : MonoBehaviour
{
	public int nrOfRotations;
}
