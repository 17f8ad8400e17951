using System.Collections.Generic;

/// <summary>SHELL (issue 5).</summary>
public class FlagBearerLoader
{
	public static Dictionary<Mountain, Dictionary<Medal, GhostData>> FlagBearers;
	public Dictionary<string, string> inData;
	public bool IsDone;
	public void Start() { }
}
