using System;

/// <summary>
/// The mountain being played and its neighbours in the enum's order.
/// </summary>
public class ProgressModel
{
	private static Mountain _currentMountain = Mountain.Tutorial;

	public static Mountain CurrentMountain
	{
		get { return _currentMountain; }
		set { _currentMountain = value; }
	}

	/// <summary>
	/// The mountain's first digit is its world plus one.
	/// </summary>
	public static World CurrentWorld
	{
		get { return (World)(Helpers.GetFirstDigit((int)_currentMountain) - 1); }
	}

	/// <summary>
	/// The last mountain has no next one and answers itself.
	/// </summary>
	public static Mountain GetNextMountain()
	{
		Mountain[] mountains = (Mountain[])Enum.GetValues(typeof(Mountain));
		int i = Array.IndexOf(mountains, _currentMountain);
		return mountains[Math.Min(i + 1, mountains.Length - 1)];
	}

	/// <summary>
	/// The first mountain has no previous one and answers itself.
	/// </summary>
	public static Mountain GetPreviousMountain(Mountain m)
	{
		Mountain[] mountains = (Mountain[])Enum.GetValues(typeof(Mountain));
		int i = Array.IndexOf(mountains, m);
		return mountains[Math.Max(i - 1, 0)];
	}
}
