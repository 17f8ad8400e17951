// Stand-in for the game's server: leaderboard, ghost, currency and player endpoints, kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace GameServer
{
	/// <summary>
	/// HTTP server on 127.0.0.1:Port answering the game's *.php endpoints from in-memory tables.
	/// </summary>
	public class Server : IDisposable
	{
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
		readonly HttpListener listener = new HttpListener();
		readonly object gate = new object();
		readonly Dictionary<(int id, int m), (float t, byte[] data)> ghosts = new();
		readonly Dictionary<int, Dictionary<string, string>> players = new();
		int lastPlayer;

		public Server(int port)
		{
			Port = port;
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		}

		public int Port { get; }

		/// <summary>The currency list text answered by getcurrency.php; null or empty answers "0".</summary>
		public string Currency { get; set; }

		/// <summary>Called with one line ("METHOD path") per request.</summary>
		public Action<string> Log { get; set; }

		public void Start()
		{
			listener.Start();
			Task.Run(async () =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext c;
					try { c = await listener.GetContextAsync(); }
					catch { return; }
					_ = Task.Run(() => Serve(c));
				}
			});
		}

		public void Dispose()
		{
			try { listener.Close(); } catch { }
		}

		void Serve(HttpListenerContext c)
		{
			var res = c.Response;
			try
			{
				Log?.Invoke(c.Request.HttpMethod + " " + c.Request.Url.AbsolutePath);
				byte[] body = Handle(c.Request, out int status, out string type);
				res.StatusCode = status;
				res.ContentType = type;
				res.ContentLength64 = body.Length;
				res.OutputStream.Write(body, 0, body.Length);
			}
			catch (Exception e)
			{
				Log?.Invoke("error: " + e.Message);
				try { res.StatusCode = 500; } catch { }
			}
			finally
			{
				try { res.Close(); } catch { }
			}
		}

		byte[] Handle(HttpListenerRequest q, out int status, out string type)
		{
			status = 200;
			type = "text/plain; charset=utf-8";
			var f = new Dictionary<string, string>();
			byte[] data = null;
			Form(q.Url.Query.TrimStart('?'), f);
			if (q.HasEntityBody)
			{
				var ms = new MemoryStream();
				q.InputStream.CopyTo(ms);
				data = Body(ms.ToArray(), q.ContentType ?? "", f);
			}
			string name = q.Url.AbsolutePath.TrimEnd('/');
			name = name.Substring(name.LastIndexOf('/') + 1);
			string text;
			lock (gate)
			{
				switch (name)
				{
					case "getranktph2.php": text = Rank(f); break;
					case "getrecordtph.php": text = Records(f); break;
					case "getfacebookfriends.php": text = Friends(f); break;
					case "saveghosttph.php":
					case "saveflagbearer.php": text = Save(f, data); break;
					case "getghosttph.php":
						type = "application/octet-stream";
						return Int(f, "id", out int gid) && Int(f, "mountain", out int gm) && ghosts.TryGetValue((gid, gm), out var g) ? g.data : Array.Empty<byte>();
					case "getcurrency.php": text = string.IsNullOrEmpty(Currency) ? "0" : Currency; break;
					case "createplayer.php":
						var p = new Dictionary<string, string> { ["id"] = (++lastPlayer).ToString(Inv) };
						foreach (var kv in f) if (kv.Key != "id") p[kv.Key] = kv.Value;
						players[lastPlayer] = p;
						text = p["id"];
						break;
					case "updateplayer.php":
						if (Int(f, "id", out int uid) && players.TryGetValue(uid, out var up))
						{
							foreach (var kv in f) if (kv.Key != "id") up[kv.Key] = kv.Value;
							text = "success";
						}
						else text = "error: unknown player";
						break;
					case "getplayer.php":
						text = Int(f, "id", out int pid) && players.TryGetValue(pid, out var pl) ? Obj(pl) : "0";
						break;
					default: status = 404; text = "not found"; break;
				}
			}
			return Encoding.UTF8.GetBytes(text);
		}

		string Save(Dictionary<string, string> f, byte[] data)
		{
			if (!Int(f, "id", out int id)) return "error: missing id";
			if (!Int(f, "mountain", out int m)) return "error: missing mountain";
			if (!Float(f, "time", out float t)) return "error: missing time";
			if (data == null || data.Length == 0) return "error: missing data";
			if (!ghosts.TryGetValue((id, m), out var old) || t < old.t) ghosts[(id, m)] = (t, data);
			return "success";
		}

		/// <summary>The mountain's racers' best times (flag bearers' negative ids left off), sorted ascending (ties by id).</summary>
		List<(int id, float t)> Board(Dictionary<string, string> f)
		{
			Int(f, "mountain", out int m);
			return ghosts.Where(g => g.Key.m == m && g.Key.id >= 0).Select(g => (g.Key.id, g.Value.t)).OrderBy(e => e.t).ThenBy(e => e.id).ToList();
		}

		string Rank(Dictionary<string, string> f)
		{
			if (!Float(f, "record", out float r)) return "-1";
			Int(f, "id", out int id);
			return (Board(f).Count(e => e.t < r && e.id != id) + 1).ToString(Inv);
		}

		string Records(Dictionary<string, string> f)
		{
			var b = Board(f);
			if (!Float(f, "record", out float r)) r = float.MaxValue;
			int place = b.Count(e => e.t < r) + 1;
			return List(b, i => Math.Abs(i + 1 - place) <= 5);
		}

		string Friends(Dictionary<string, string> f)
		{
			var b = Board(f);
			f.TryGetValue("friends", out string fr);
			f.TryGetValue("playerid", out string me);
			var set = new HashSet<string>((fr ?? "").Split(',').Select(s => s.Trim()).Where(s => s != ""));
			return List(b, i => set.Contains(Fb(b[i].id)) || b[i].id.ToString(Inv) == me?.Trim());
		}

		string List(List<(int id, float t)> b, Func<int, bool> keep)
		{
			var rows = Enumerable.Range(0, b.Count).Where(keep).Select(i => Obj(new Dictionary<string, string>
			{
				["id"] = b[i].id.ToString(Inv),
				["time"] = b[i].t.ToString("R", Inv),
				["rank"] = (i + 1).ToString(Inv),
				["fbid"] = Fb(b[i].id),
			})).ToList();
			return rows.Count == 0 ? "0" : "[" + string.Join(",", rows) + "]";
		}

		string Fb(int id) => players.TryGetValue(id, out var p) && p.TryGetValue("fbid", out var v) ? v : "";

		static bool Int(Dictionary<string, string> f, string k, out int v)
		{
			v = 0;
			return f.TryGetValue(k, out var s) && int.TryParse(s.Trim(), NumberStyles.Integer, Inv, out v);
		}

		static bool Float(Dictionary<string, string> f, string k, out float v)
		{
			v = 0;
			return f.TryGetValue(k, out var s) && float.TryParse(s.Trim(), NumberStyles.Float, Inv, out v) && float.IsFinite(v);
		}

		static string Obj(Dictionary<string, string> d) => "{" + string.Join(",", d.Select(kv => Str(kv.Key) + ":" + Str(kv.Value))) + "}";

		static string Str(string s)
		{
			var b = new StringBuilder("\"");
			foreach (char ch in s ?? "")
			{
				if (ch == '"' || ch == '\\') b.Append('\\').Append(ch);
				else if (ch < ' ') b.Append("\\u").Append(((int)ch).ToString("x4"));
				else b.Append(ch);
			}
			return b.Append('"').ToString();
		}

		static void Form(string s, Dictionary<string, string> f)
		{
			foreach (var pair in s.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int i = pair.IndexOf('=');
				string k = WebUtility.UrlDecode(i < 0 ? pair : pair.Substring(0, i));
				f[k] = i < 0 ? "" : WebUtility.UrlDecode(pair.Substring(i + 1));
			}
		}

		/// <summary>Reads a urlencoded or multipart body into f; returns the file part's bytes, if any.</summary>
		static byte[] Body(byte[] body, string ct, Dictionary<string, string> f)
		{
			var m = Regex.Match(ct, "boundary=\"?([^\";]+)");
			if (!ct.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) || !m.Success)
			{
				Form(Encoding.UTF8.GetString(body), f);
				return null;
			}
			byte[] data = null;
			foreach (var part in Encoding.Latin1.GetString(body).Split("--" + m.Groups[1].Value))
			{
				int h = part.IndexOf("\r\n\r\n");
				var n = Regex.Match(part.Substring(0, Math.Max(h, 0)), "\\bname=\"([^\"]*)\"");
				if (h < 0 || !n.Success) continue;
				string v = part.Substring(h + 4);
				if (v.EndsWith("\r\n")) v = v.Substring(0, v.Length - 2);
				byte[] raw = Encoding.Latin1.GetBytes(v);
				if (n.Groups[1].Value == "data" || part.Substring(0, h).Contains("filename=")) data = raw;
				else f[n.Groups[1].Value] = Encoding.UTF8.GetString(raw);
			}
			return data;
		}
	}
}
