// Stand-in for the engine (UnityEngine): web requests (WWW, WWWForm), done for real over HTTP.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	/// <summary>
	/// An HTTP request that runs in the background. With the setting HostOverride (the environment
	/// variable HOST_OVERRIDE, e.g. "127.0.0.1:8080") every request goes to that host and port instead,
	/// so the game's server addresses reach the server stand-in.
	/// </summary>
	public class WWW
	{
		static readonly HttpClient Client = new HttpClient(new HttpClientHandler { UseProxy = false });
		static int _pending;
		public static string HostOverride = Environment.GetEnvironmentVariable("HOST_OVERRIDE");
		internal static int Pending { get { return _pending; } }

		volatile bool _done;
		byte[] _bytes = new byte[0];

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			if (!string.IsNullOrEmpty(HostOverride))
			{
				var uri = new Uri(url);
				url = uri.Scheme + "://" + HostOverride + uri.PathAndQuery;
			}
			Interlocked.Increment(ref _pending);
			var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (form != null) request.Content = form.Content();
			Client.SendAsync(request).ContinueWith(t =>
			{
				try
				{
					HttpResponseMessage response = t.Result;
					_bytes = response.Content.ReadAsByteArrayAsync().Result;
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e) { error = (e.InnerException ?? e).Message; }
				Interlocked.Decrement(ref _pending);
				_done = true;
			});
		}

		public bool isDone { get { return _done; } }
		public string error { get; private set; }
		public byte[] bytes { get { return _done ? _bytes : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
	}

	/// <summary>Form fields for a POST; with binary data it is sent as multipart/form-data.</summary>
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
		readonly List<(string name, byte[] data, string file, string mime)> _files = new List<(string, byte[], string, string)>();

		public void AddField(string name, string value) { _fields.Add(new KeyValuePair<string, string>(name, value)); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
		public void AddBinaryData(string name, byte[] data, string fileName = "file.dat", string mimeType = "application/octet-stream") { _files.Add((name, data, fileName, mimeType)); }

		internal HttpContent Content()
		{
			if (_files.Count == 0) return new FormUrlEncodedContent(_fields);
			var multi = new MultipartFormDataContent();
			foreach (var f in _fields) multi.Add(new StringContent(f.Value), "\"" + f.Key + "\"");
			foreach (var f in _files)
			{
				var part = new ByteArrayContent(f.data);
				part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.mime ?? "application/octet-stream");
				multi.Add(part, "\"" + f.name + "\"", f.file ?? "file.dat");
			}
			return multi;
		}
	}
}
