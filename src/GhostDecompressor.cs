/// <summary>SHELL (issue 5).</summary>
public class GhostDecompressor
{
	public byte[] compressedData;
	public string uncompressedData;
	public bool IsDone;
	public void Start() { }
}
