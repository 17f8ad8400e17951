using UnityEngine;

/// <summary>SHELL (issue 7).</summary>
public class GhostController : MonoBehaviour
{
	public static Signal ON_NEW_RECORD_SET = new Signal(typeof(bool));
}
