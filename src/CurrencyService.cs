/*
 * Keeps the market's currency packs filled, first from PlayerPrefs (seeded from a bundled resource
 * when nothing usable is stored) and then from the server. A usable server reply replaces the list
 * and dispatches ON_CURRENCY_FETCHED.
 */
using UnityEngine;
using System.Collections;

public class CurrencyService : MonoBehaviour
{
	private const string GET_CURRENCY = "getcurrency.php";
	public static Signal ON_CURRENCY_FETCHED = new Signal();

	void Awake()
	{
		new MarketConstants();

		//INTIAL LOCAL STORE FIRST
		if(PlayerPrefs.GetString("currency").Length < 10)
		{
			Debug.Log("Saving initial local currency");
			// Any stored string shorter than 10 characters is treated as absent and replaced by
			// the bundled copy.
			TextAsset bindata = Resources.Load("currency/currency") as TextAsset;
			PlayerPrefs.SetString("currency", bindata.text);
		}

		AddToModel(PlayerPrefs.GetString("currency"));

		//FETCH FROM SERVER TO PUT INTO STROAGE
		StartCoroutine("FetchCurrencyFromServer");
	}

	void AddToModel(string data)
	{
		JSONObject j = new JSONObject(data, false);

		if(j.type == JSONObject.Type.NULL)
		{
			return;
		}

		// Each entry's id and coins arrive as strings and are parsed with int.Parse.
		foreach(JSONObject c in j.list)
		{
			var curr = new Currency(int.Parse(c.GetField("id").str), c.GetField("identifier").str, int.Parse(c.GetField("coins").str));
			MarketConstants.AddCurrency(curr);
		}
	}

	IEnumerator FetchCurrencyFromServer()
	{
		Debug.Log("FETCH CURRENCY FROM SERVER");
		
		string URL = Constants.SERVER + GET_CURRENCY;
		
		WWW hs_post = new WWW(URL);
		yield return hs_post;
		
		if (hs_post.error != null)
		{
			Debug.Log("Server error: " + hs_post.error);
			Debug.Log("Using locally stored currency");
		}
		else
		{
			JSONObject parsed = new JSONObject(hs_post.text, false);

			// A reply of "0", or text that parses as a NULL JSON value, leaves the locally loaded
			// list in place.
			if(hs_post.text != "0" && parsed.type != JSONObject.Type.NULL)
			{
				Debug.Log("Getting Currency from Server");
				PlayerPrefs.SetString("currency", hs_post.text);
				
				MarketConstants.ClearCurrencies();
				AddToModel(hs_post.text);
				ON_CURRENCY_FETCHED.Dispatch();
			}
			else
			{
				Debug.Log("Using Locally Loaded Products");
			}
		}
	}
}
