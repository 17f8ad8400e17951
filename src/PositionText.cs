using UnityEngine;

/// <summary>SHELL (issue 8).</summary>
public class PositionText : MonoBehaviour
{
	public void SetPosition(int place) { }
}
