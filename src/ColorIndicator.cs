using UnityEngine;

/// <summary>
/// Shows the colour of the swatch chosen in its SwatchController and reports it.
/// </summary>
public class ColorIndicator : MonoBehaviour
{
	public static Signal ON_COLOR_UPDATE = new Signal(typeof(Color));

	[SerializeField] private SwatchController Swatches;

	private void Awake()
	{
		Swatches.ON_SWATCH_SELECTED.Add(gameObject, "OnSwatchSelected");
	}

	private void OnSwatchSelected(SwatchController swatches)
	{
		GetComponent<tk2dSprite>().color = swatches.selectedColor;
		ON_COLOR_UPDATE.Dispatch(swatches.selectedColor);
	}
}
