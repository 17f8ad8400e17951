// Stand-in for the engine (UnityEngine): renderers, cameras, textures, audio and particles. Nothing
// is drawn or heard: each holds its state.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Draws its object when enabled. Its box is centred on the object, of the size the host gives.</summary>
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		public Vector3 size;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale)); } }
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
	}

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	public class Canvas : Behaviour { }

	/// <summary>An orthographic camera; with the default size one world unit is one screen pixel.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = Screen.height / 2f;
		public RenderTexture targetTexture;

		public static Camera main
		{
			get
			{
				var cams = Host.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled).ToList();
				return cams.FirstOrDefault(c => c.tag == "MainCamera") ?? cams.FirstOrDefault();
			}
		}

		float Scale { get { return orthographicSize * 2f / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * Scale, c.y + (p.y - Screen.height / 2f) * Scale, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / Scale + Screen.width / 2f, (p.y - c.y) / Scale + Screen.height / 2f, p.z - c.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 s = WorldToScreenPoint(p);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}

		public void Render() { }
	}

	public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

	public class RenderTexture : Object
	{
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth) { }
	}

	/// <summary>A texture of the given size; its pixels stay blank.</summary>
	public class Texture2D : Object
	{
		public readonly int width, height;
		public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGB24, bool mipmap = true) { this.width = width; this.height = height; }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }

		/// <summary>A valid PNG of the texture's size, every pixel black.</summary>
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
				for (int y = 0; y < height; y++) z.Write(new byte[1 + width * 3]);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", Concat(BigEndian(width), BigEndian(height), new byte[] { 8, 2, 0, 0, 0 }));
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte[] Concat(params byte[][] parts) { return parts.SelectMany(p => p).ToArray(); }
		static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] body = Concat(System.Text.Encoding.ASCII.GetBytes(type), data);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			s.Write(BigEndian(data.Length));
			s.Write(body);
			s.Write(BigEndian((int)~crc));
		}
	}

	/// <summary>A sound (art: a blank placeholder named by the host).</summary>
	public class AudioClip : Object
	{
	}

	/// <summary>Plays clips: holds what it plays and whether it is playing.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }
		/// <summary>The clips played once through PlayOneShot, in order.</summary>
		public readonly List<AudioClip> oneShots = new List<AudioClip>();

		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip c, float volumeScale = 1f) { oneShots.Add(c); }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	/// <summary>The device's on-screen keyboard.</summary>
	public class TouchScreenKeyboard
	{
		public bool active = true;
		public bool done;
		public string text = "";
	}
}
