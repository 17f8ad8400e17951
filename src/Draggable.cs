using UnityEngine;

/// <summary>SHELL (issue 6).</summary>
public class Draggable : MonoBehaviour
{
	public static Signal ON_DRAG = new Signal(typeof(bool));
}
