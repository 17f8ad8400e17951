using UnityEngine;
using System;
using System.IO;
using System.Text;

public static class Helpers
{
	private const string _chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
	private static readonly System.Random _rng = new System.Random();

	/// <summary>
	/// Clamps the angle.
	/// </summary>
	/// <returns>The angle.</returns>
	/// <param name="angle">Angle.</param>
	/// <param name="min">Minimum.</param>
	/// <param name="max">Max.</param>
	public static float ClampAngle(float angle, float min, float max) {
	    // Only angles below 90 or above 270 are shifted into -180..180, so a range such as 350..10
	    // clamps across zero instead of being empty.
	    if (angle<90 || angle>270){       // if angle in the critic region...
	        if (angle>180) angle -= 360;  // convert all angles to -180..+180
	        if (max>180) max -= 360;
	        if (min>180) min -= 360;
	    }    
	    angle = Mathf.Clamp(angle, min, max);
	    // Clamped negatives are mapped back to 0..360, e.g. -10 returns as 350.
	    if (angle<0) angle += 360;  // if angle negative, convert to 0..360
	    return angle;
	}

	/// <summary>
	/// Round the specified value and digits.
	/// </summary>
	/// <param name="value">Value.</param>
	/// <param name="digits">Digits.</param>
	public static float Round(float value, int digits)
	{
		// digits 2 gives mult 100, so 3.14159 becomes round(314.159)/100 = 3.14.
		float mult = Mathf.Pow(10.0f, (float)digits);
		return Mathf.Round(value * mult) / mult;
	}
	
	/// <summary>
	/// Formats the time stamp.
	/// </summary>
	/// <returns>The time stamp.</returns>
	/// <param name="time">Time.</param>
	public static string FormatTimeStamp(float time)
	{
		int minutes = Mathf.FloorToInt(time / 60f);
		int seconds = Mathf.FloorToInt(time % 60f);
		if(seconds == 60) seconds = 0;
		// The third field is hundredths, not milliseconds: 75.256 gives 01:15:25.
		int milliseconds = Mathf.FloorToInt((time * 100) % 100);
		if(milliseconds == 100) milliseconds = 0;
		return string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, milliseconds);
	}

	/// <summary>
	/// Randoms the string.
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="size">Size.</param>
	public static string RandomString (int size)
	{
		char[] buffer = new char[size];
		
		for (int i = 0; i < size; i++)
		{
			// Letters come only from the uppercase A-Z set; the shared Random is not thread-safe.
			buffer[i] = _chars[_rng.Next(_chars.Length)];
		}
		return new string(buffer);
	}

	/// <summary>
	/// Remap the specified value, from1, to1, from2 and to2.
	/// </summary>
	/// <param name="value">Value.</param>
	/// <param name="from1">From1.</param>
	/// <param name="to1">To1.</param>
	/// <param name="from2">From2.</param>
	/// <param name="to2">To2.</param>
	public static float Remap(float value, float from1, float to1, float from2, float to2)
	{
		// Linear map, e.g. 5 from 0..10 onto 100..200 gives 150. Equal from1 and to1 divides by
		// zero.
		return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
	}

	/// <summary>
	/// Gets the distance between two points.
	/// </summary>
	/// <returns>The distance between two points.</returns>
	/// <param name="x1">X1.</param>
	/// <param name="x2">X2.</param>
	/// <param name="y1">Y1.</param>
	/// <param name="y2">Y2.</param>
	public static float DistanceBetweenTwoPoints(float x1, float x2, float y1, float y2)
	{
		float a = (x1 - x2);
		float b = (y1 - y2);
		return Mathf.Sqrt(a * a + b * b);
	}

	/// <summary>
	/// Gets the first digit of number.
	/// </summary>
	/// <returns>The first digit.</returns>
	/// <param name="i">The index.</param>
	public static int GetFirstDigit(int i)
	{
		// Negative input returns unchanged, since the loop needs i >= 10.
		for (; i >= 10; i /= 10);
		
		return i;
	}

	/// <summary>
	/// Gets the child game object by name.
	/// </summary>
	/// <returns>The child game object by name.</returns>
	/// <param name="fromGameObject">From game object.</param>
	/// <param name="withName">With name.</param>
	public static GameObject GetChildGameObjectByName(GameObject fromGameObject, string withName) {
		// The search includes the root itself and inactive children are skipped, so the first
		// match in hierarchy order wins.
		var ts = fromGameObject.transform.GetComponentsInChildren<Transform>();
		foreach (Transform t in ts) if (t.gameObject.name == withName) return t.gameObject;
		return null;
	}

	/// <summary>
	///  compression utilities
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="s">S.</param>
	public static byte[] CompressString(string s) {
		return CLZF2.Compress(Encoding.UTF8.GetBytes(s));
	}
	
	public static string DecompressString(byte[] bytes) {
		return Encoding.UTF8.GetString(CLZF2.Decompress(bytes));
	}

	public static string DecompressString(string s) {
		return Encoding.ASCII.GetString(LZMAtools.DecompressLZMAByteArrayToByteArray(Encoding.ASCII.GetBytes(s)));
	}

	public static string DecompressStringOld(string s) {
		s = s.Replace("\\/","/");
	
		// Deserializer
		MemoryStream deMemStr = new MemoryStream(Convert.FromBase64String(s));
		// Reads the layout CompressStringOld writes: 17 header bytes, a record byte (6 string, 10
		// null), an int id, then a length-prefixed string.
		BinaryReader reader = new BinaryReader(deMemStr, Encoding.UTF8);

		// Skip the serialization header record
		reader.ReadBytes(17);
		byte record = reader.ReadByte();
		if (record == 10) return null;
		if (record != 6) throw new FormatException("The data does not hold a serialized string.");
		reader.ReadInt32();
	
		// Read the string record
		string c = reader.ReadString();
	
		// Convert result to string
		return c;
	}

	/// <summary>
	/// The 17-byte header is one byte plus four ints, matching the skip in DecompressStringOld.
	/// </summary>
	public static byte[] CompressStringOld(string s) {
		MemoryStream memStr = new MemoryStream();
		
		// Writer object
		BinaryWriter writer = new BinaryWriter(memStr, Encoding.UTF8);
		
		// Serialization header record
		writer.Write((byte)0);
		writer.Write(1);
		writer.Write(-1);
		writer.Write(1);
		writer.Write(0);

		// String record
		if (s == null) {
			writer.Write((byte)10);
		} else {
			writer.Write((byte)6);
			writer.Write(1);
			writer.Write(s);
		}

		// Message end record
		writer.Write((byte)11);
		writer.Flush();
		
		// Return serialized memorystream
		return memStr.ToArray();
	}

	/// <summary>
	/// Copies to.
	/// </summary>
	/// <param name="src">Source.</param>
	/// <param name="dest">Destination.</param>
	public static void CopyTo(Stream src, Stream dest) {
		byte[] bytes = new byte[4096];
		
		int cnt;
		
		// Read returning 0 marks end of stream; partial reads copy only cnt bytes.
		while ((cnt = src.Read(bytes, 0, bytes.Length)) != 0) {
			dest.Write(bytes, 0, cnt);
		}
	}
}
