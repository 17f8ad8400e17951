/*
 * A clickable country tile that shows the flag sprite and the display name. On release it
 * dispatches ON_SELECTED with the country last set. Its width and height come from the renderer
 * bounds and are used for the grid layout.
 */
using UnityEngine;

public class CountrySelectView : Clickable 
{
	private Country _country;

	private tk2dSprite _sprite;

	[SerializeField]
	private tk2dTextMesh CountryNameText;



	public Signal ON_SELECTED = new Signal(typeof(Country));

	void Awake()
	{
		_sprite = gameObject.GetComponent<tk2dSprite>();

		ON_RELEASE.Add(gameObject,"OnSelected");
	}

	void OnSelected()
	{
		ON_SELECTED.Dispatch(_country);
	}

	public void SetCountry(Country c)
	{
		// The sprite is fetched lazily so SetCountry works even if it runs before Awake has cached
		// it.
		if (_sprite == null) 
		{
			_sprite = gameObject.GetComponent<tk2dSprite> ();
		}
		
		_sprite.SetSprite(c.ToString());

		CountryNameText.text = CountryConstants.GetCountryName(c);

		_country = c;
	}

	public float width{get{return _sprite.GetComponent<Renderer>().bounds.size.x;}}
	public float height{get{return _sprite.GetComponent<Renderer>().bounds.size.y;}}


	
}
