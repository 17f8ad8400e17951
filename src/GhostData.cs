using System.Collections.Generic;

/// <summary>
/// A racer's recorded run: snapshots by time.
/// </summary>
public class GhostData
{
	public int id;
	public Dictionary<float, Snapshot> snapshots;

	public GhostData(int ID, Dictionary<float, Snapshot> Snapshots)
	{
		id = ID;
		snapshots = Snapshots;
	}
}
