/*
 * A clickable colour swatch that passes its press on as ON_SELECTED carrying itself. It shows
 * selection by swapping the swatch shadow for the border sprites and reports its size from the
 * border renderer's bounds.
 */
using UnityEngine;

public class SwatchView : Clickable
{
	[SerializeField] private tk2dSprite BorderSprite;
	[SerializeField] private tk2dSprite BorderShadowSprite;
	[SerializeField] private tk2dSprite SwatchSprite;
	[SerializeField] private tk2dSprite SwatchShadow;

	private Color _color;
	public Signal ON_SELECTED = new Signal(typeof(SwatchView));

	private void Awake()
	{
		ON_PRESS.Add(gameObject,"OnSelected");
	}

	private void OnSelected()
	{
		ON_SELECTED.Dispatch(this);
	}

	public bool selected
	{
		set
		{
			// Selected shows the border and border shadow and hides the swatch shadow; unselected
			// is the reverse.
			SwatchShadow.GetComponent<Renderer>().enabled = !value;
			BorderSprite.GetComponent<Renderer>().enabled = value;
			BorderShadowSprite.GetComponent<Renderer>().enabled = value;
		}
	}

	public Color color
	{
		get
		{
			return _color;
		}

		set
		{
			_color = value;
			SwatchSprite.color = value;
		}
	}

	public float width
	{
		get
		{
			// These are world-space bounds, and SwatchController uses them as the grid cell size.
			return BorderSprite.GetComponent<Renderer>().bounds.size.x;
		}
	}

	public float height
	{
		get
		{
			return BorderSprite.GetComponent<Renderer>().bounds.size.y;
		}
	}
}
