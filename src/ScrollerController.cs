/*
 * Wraps a tk2d scrollable area and scrollbar. It relays scroll events through the static
 * ON_SCROLLING signal, sets the content length from the measured content, and enables or disables
 * the whole scroller, including child colliders and sprite tints.
 */
using UnityEngine;

public class ScrollerController : MonoBehaviour 
{
	[SerializeField] private tk2dUIScrollbar ScrollBar;
	[SerializeField] private tk2dSlicedSprite NuggetDown;
	[SerializeField] private tk2dSlicedSprite NuggetUp;
	[SerializeField] private tk2dSlicedSprite Nugget;
	[SerializeField] private tk2dUIScrollableArea ScrollableArea;

	private static Color INVISIBLE = new Color(1, 1, 1, 0);
	private static Color VISIBLE = new Color(1, 1, 1, 1);
	private static Color FADED = new Color(1, 1, 1, 0.5f);

	

	/// <summary>
	/// Static, so listeners hear scrolling from every scroller, not just one.
	/// </summary>
	public static Signal ON_SCROLLING = new Signal();

	private void Awake()
	{

	}

	public void OnScroll(tk2dUIScrollableArea scroller)
	{
		ON_SCROLLING.Dispatch();
	}

	public void UpdateContent(float extrapadding = 0)
	{
		// Content length is a quarter of the measured length plus padding; a measured 800 with
		// padding 20 gives 220.
		ScrollableArea.ContentLength = ScrollableArea.MeasureContentLength()/4 + extrapadding;
	}

	public bool IsEnabled
	{
		set
		{
			ScrollBar.enabled = value;
			ScrollableArea.enabled = value;
			
			BoxCollider[] colliders = GetComponentsInChildren<BoxCollider>();
			foreach(var collider in colliders)
			{
				collider.enabled = value;
			}
			
			tk2dSlicedSprite[] sprites = GetComponentsInChildren<tk2dSlicedSprite>();
			
			//Really ghetto, should fade spinner but this is easier.
			if (!value)
			{
				foreach(var sprite in sprites)
				{
					sprite.color = FADED;
				}
				NuggetUp.color = INVISIBLE;
				Nugget.color = INVISIBLE;
				NuggetDown.color = INVISIBLE;
			}
			else
			{
				NuggetUp.color = VISIBLE;
				Nugget.color = VISIBLE;
				NuggetDown.color = VISIBLE;
				foreach(var sprite in sprites)
				{
					sprite.color = VISIBLE;
				}
			}
		}
	}
}
