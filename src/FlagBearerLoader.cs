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

	private void Load()
	{
		if(FlagBearers == null) FlagBearers = new Dictionary<Mountain, Dictionary<Medal, GhostData>>();

		foreach(KeyValuePair<string, string> file in inData)
		{
			string[] name = file.Key.Split('_');
			Mountain m = (Mountain)Enum.Parse(typeof(Mountain), name[0], true);
			Medal medal = (Medal)Enum.Parse(typeof(Medal), name[1], true);

			if(!FlagBearers.ContainsKey(m)) FlagBearers[m] = new Dictionary<Medal, GhostData>();

			// Gold, Silver and Bronze are the last three medals: ids -1, -2 and -3.
			FlagBearers[m][medal] = new GhostData(medal - Medal.Gold - 1, GhostService.ProcessUncompressedData(file.Value));
		}

		IsDone = true;
	}
}
