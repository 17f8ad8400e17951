/*
 * Turns Country enum values into display text and picks one at random.
 */
using UnityEngine;

public enum Country {British_Isles,
	Bulgaria,
	France,
	Germany,
	Italy,
	Mongolia,
	America,
	Norway,
	Spain,
	Switzerland
}



public class CountryConstants
{

	public CountryConstants ()
	{

	}

	/// <summary>
	/// Returns the same text as GetCountryName: the enum name with underscores as spaces, so
	/// British_Isles gives "British Isles".
	/// </summary>
	public static string GetCountryFlag(Country country) {
		return country.ToString().Replace("_", " ");
	}

	public static string GetCountryName(Country country) {
		return country.ToString().Replace("_", " ");
	}

	public static Country GetRandomCountry() {
		System.Array values = System.Enum.GetValues(typeof(Country));
		// The integer Random.Range excludes its maximum, so the index covers 0 to Length-1.
		Country country = (Country)values.GetValue(UnityEngine.Random.Range(0, values.Length));
		return country;
	}

}
