using System.Text;
using System.Threading;

/// <summary>
/// Compresses a recording's snapshot JSON with LZMA on its own thread; IsDone turns true when
/// compressedData is ready.
/// </summary>
public class GhostCompressor
{
	public JSONObject data;
	public byte[] compressedData;
	public volatile bool IsDone;

	public void Start()
	{
		new Thread(Compress).Start();
	}

	private void Compress()
	{
		compressedData = LZMAtools.CompressByteArrayToLZMAByteArray(Encoding.UTF8.GetBytes(data.print(false)));
		IsDone = true;
	}
}
