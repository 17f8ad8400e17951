/// <summary>SHELL (issue 5).</summary>
public class GhostCompressor
{
	public JSONObject data;
	public byte[] compressedData;
	public bool IsDone;
	public void Start() { }
}
