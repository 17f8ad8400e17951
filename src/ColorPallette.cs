/*
 * Shared static colour values for the game's sprites and text, read straight off the class; the
 * fields are public and not readonly, so any code may reassign them.
 */
using UnityEngine;

public class ColorPallette : MonoBehaviour
{
	public static Color ORANGE_COLOR = new Color(0.97f, 0.47f, 0.19f, 1f); //F77930
	public static Color RED_COLOR = new Color (1f, 0.3f, 0.21f, 1f);// FF4D37
	public static Color DARK_RED_COLOR = new Color(0.76f, 0.22f, 0.16f);//C23828
	public static Color GREEN_COLOR = new Color(0.38f, 0.84f, 0.22f, 1f);
	public static Color DARK_GREEN_COLOR = new Color(0f, 0.64f, 0f); // 00A300
	public static Color WHITE = new Color(1f, 1f, 1f, 1f); //FFFFFF
	/// <summary>
	/// White with zero alpha, so tweening between it and WHITE changes only opacity.
	/// </summary>
	public static Color INVISIBLE = new Color(1f, 1f, 1f, 0f); //FFFFFF
}
