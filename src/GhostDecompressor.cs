using System.Text;
using System.Threading;

/// <summary>
/// Decompresses a downloaded ghost (LZMA) to its snapshot JSON on its own thread; IsDone turns true
/// when uncompressedData is ready.
/// </summary>
public class GhostDecompressor
{
	public byte[] compressedData;
	public string uncompressedData;
	public volatile bool IsDone;

	public void Start()
	{
		new Thread(Decompress).Start();
	}

	private void Decompress()
	{
		uncompressedData = Encoding.UTF8.GetString(LZMAtools.DecompressLZMAByteArrayToByteArray(compressedData));
		IsDone = true;
	}
}
