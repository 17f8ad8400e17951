using System;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Turns flag-bearer run files (asset name such as "eagle_gold" → snapshot JSON) into ghosts on its
/// own thread, added to FlagBearers beside the mountains loaded before; IsDone turns true after.
/// </summary>
public class FlagBearerLoader
{
	public static Dictionary<Mountain, Dictionary<Medal, GhostData>> FlagBearers;
	public Dictionary<string, string> inData;
	public volatile bool IsDone;

	public void Start()
	{
		new Thread(Load).Start();
	}

	/// <summary>
	/// The table is replaced whole at the end, so a mountain counts as loaded only with all its
	/// medals.
	/// </summary>
	private void Load()
	{
		var loaded = FlagBearers == null ? new Dictionary<Mountain, Dictionary<Medal, GhostData>>() : new Dictionary<Mountain, Dictionary<Medal, GhostData>>(FlagBearers);

		foreach(KeyValuePair<string, string> file in inData)
		{
			string[] parts = file.Key.Split('_');
			Mountain m = (Mountain)Enum.Parse(typeof(Mountain), parts[0], true);
			Medal medal = (Medal)Enum.Parse(typeof(Medal), parts[1], true);

			if(!loaded.ContainsKey(m)) loaded[m] = new Dictionary<Medal, GhostData>();

			// Gold, Silver and Bronze are the last three medals: ids -1, -2 and -3.
			loaded[m][medal] = new GhostData(medal - Medal.Gold - 1, GhostService.ProcessUncompressedData(file.Value));
		}

		FlagBearers = loaded;
		IsDone = true;
	}
}
