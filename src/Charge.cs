using UnityEngine;

/// <summary>SHELL (issue 7).</summary>
public class Charge : MonoBehaviour
{
	public static bool ChargeEnabled;
}
