using UnityEngine;

/// <summary>SHELL (issue 3).</summary>
public class ColorIndicator : MonoBehaviour
{
	public static Signal ON_COLOR_UPDATE = new Signal(typeof(Color));
}
