// Stand-in for the LZMAtools library (LZMA byte-array helpers). The coding is handed on to SharpCompress.
using System;
using System.Buffers.Binary;
using System.IO;
using SharpCompress.Compressors.LZMA;

/// <summary>
/// LZMA in the classic .lzma layout: 5 bytes of coder properties, the uncompressed length as an
/// 8-byte little-endian integer, then the compressed data.
/// </summary>
public static class LZMAtools
{
	public static byte[] CompressByteArrayToLZMAByteArray(byte[] data)
	{
		MemoryStream body = new MemoryStream();
		byte[] props;
		using (LzmaStream lz = new LzmaStream(new LzmaEncoderProperties(), false, body))
		{
			props = lz.Properties;
			lz.Write(data, 0, data.Length);
		}
		byte[] packed = body.ToArray();
		byte[] result = new byte[13 + packed.Length];
		props.CopyTo(result, 0);
		BinaryPrimitives.WriteInt64LittleEndian(result.AsSpan(5), data.Length);
		packed.CopyTo(result, 13);
		return result;
	}

	/// <summary>A length of -1 (unknown) reads up to the end marker.</summary>
	public static byte[] DecompressLZMAByteArrayToByteArray(byte[] data)
	{
		byte[] props = data.AsSpan(0, 5).ToArray();
		long size = BinaryPrimitives.ReadInt64LittleEndian(data.AsSpan(5, 8));
		if (size == 0) return new byte[0]; // SharpCompress rejects an empty stream
		MemoryStream input = new MemoryStream(data, 13, data.Length - 13);
		MemoryStream output = new MemoryStream();
		using (LzmaStream lz = new LzmaStream(props, input, data.Length - 13, size))
			lz.CopyTo(output);
		return output.ToArray();
	}
}
