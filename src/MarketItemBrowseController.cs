/*
 * Turns the right and left arrow buttons into ON_ITEM_BROWSE steps of +1 and -1, which
 * MarketController adds to its wrapping item index.
 */
using UnityEngine;

public class MarketItemBrowseController : MonoBehaviour 
{
	public Signal ON_ITEM_BROWSE = new Signal(typeof(int));

	[SerializeField]
	private ClickButton RightButton;


	[SerializeField]
	private ClickButton LeftButton;

	void Awake()
	{
		RightButton.ON_CLICK.Add(gameObject,"OnNext");
		LeftButton.ON_CLICK.Add(gameObject,"OnPrevious");
	}

	void OnNext()
	{
		ON_ITEM_BROWSE.Dispatch(1);
	}

	void OnPrevious()
	{
		ON_ITEM_BROWSE.Dispatch(-1);
	}

}
