// Stand-in for the CLZF2 library (LZF byte-array compression). It hands on to Deflate instead, so its output is not LZF.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;

/// <summary>
/// Byte-array compression: the uncompressed length as a 4-byte little-endian integer, then a
/// Deflate stream.
/// </summary>
public static class CLZF2
{
	public static byte[] Compress(byte[] data)
	{
		MemoryStream ms = new MemoryStream();
		byte[] len = new byte[4];
		BinaryPrimitives.WriteInt32LittleEndian(len, data.Length);
		ms.Write(len, 0, 4);
		using (DeflateStream d = new DeflateStream(ms, CompressionLevel.Optimal, true))
			d.Write(data, 0, data.Length);
		return ms.ToArray();
	}

	public static byte[] Decompress(byte[] data)
	{
		byte[] result = new byte[BinaryPrimitives.ReadInt32LittleEndian(data)];
		using (DeflateStream d = new DeflateStream(new MemoryStream(data, 4, data.Length - 4), CompressionMode.Decompress))
			d.ReadExactly(result);
		return result;
	}
}
