/*
 * Builds a grid of pooled country tiles under this object, one per Country enum value, and relays
 * the player's choice and the panel closing through its own signals. Each tile's ON_SELECTED and
 * the close button's ON_CLICK are routed by method name to the private handlers, which re-dispatch
 * them as ON_COUNTRY_SELECTED and ON_COUNTRY_PANEL_CLOSED.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CountrySelectController : MonoBehaviour 
{
	public Signal ON_COUNTRY_SELECTED = new Signal(typeof(Country));
	public Signal ON_COUNTRY_PANEL_CLOSED = new Signal();

	[SerializeField]
	private CountrySelectView CountryPrefab;

	[SerializeField]
	private ClickButton CloseButton;

	Country[] countries;

	public int Columns = 5;

	public float Padding = 100;

	private List<CountrySelectView> _countries = new List<CountrySelectView>();

	void Awake()
	{
		countries = (Country[])Enum.GetValues(typeof(Country));

		CloseButton.ON_CLICK.Add(gameObject,"OnClose");

		ObjectPool.CreatePool<CountrySelectView>(CountryPrefab);
		int column = 0;

		float x = 0;
		float y = 0;

		for(int i = 0; i < countries.Length; i++)
		{

		

			CountrySelectView s = ObjectPool.Spawn<CountrySelectView>(CountryPrefab);
			s.SetCountry(countries[i]);

			// The column cycles from 0 to Columns-1 and the row is i/Columns, with rows growing
			// downward. For example, with Columns 5, index 7 is column 2, row 1, so it sits one
			// tile height plus Padding below the first row.
			x = (s.width + Padding) * column;

			y = -((s.height + Padding) * Mathf.FloorToInt(i/Columns));

			s.gameObject.transform.position = new Vector3(gameObject.transform.position.x + x,gameObject.transform.position.y + y,gameObject.transform.position.z);
			s.gameObject.transform.parent = gameObject.transform;
			s.transform.name = "Country Item " + i.ToString();

			s.ON_SELECTED.Add(gameObject,"OnCountrySelected");

			_countries.Add(s);

			column ++;
			if(column >= Columns)
			{
				column = 0;
			}
		}

	}

	private void OnClose()
	{
		ON_COUNTRY_PANEL_CLOSED.Dispatch();
	}

	private void OnCountrySelected(Country c)
	{
		ON_COUNTRY_SELECTED.Dispatch(c);
	}
	
}
