using UnityEngine;

/// <summary>SHELL (issue 6).</summary>
public class SpineAnimationController : MonoBehaviour
{
	public void UpdateState(string state, bool loop = false, bool queue = false, float delay = 0f) { }
}
