// Stand-in for Unity's WWW and WWWForm (UnityEngine): real HTTP through System.Net.Http on a background task, file:// reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<string> mNames = new List<string>();
		readonly List<byte[]> mValues = new List<byte[]>();
		readonly List<string> mFiles = new List<string>();
		readonly List<string> mTypes = new List<string>();
		readonly Dictionary<string, string> mHeaders = new Dictionary<string, string>();
		readonly string mBoundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);
		bool mMultipart;
		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e) { mNames.Add(fieldName); mValues.Add(e.GetBytes(value ?? "")); mFiles.Add(null); mTypes.Add("text/plain; charset=\"utf-8\""); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			mMultipart = true;
			mNames.Add(fieldName); mValues.Add(contents ?? new byte[0]); mFiles.Add(fileName ?? fieldName + ".dat"); mTypes.Add(mimeType ?? "application/octet-stream");
		}
		public Dictionary<string, string> headers
		{
			get { mHeaders["Content-Type"] = mMultipart ? "multipart/form-data; boundary=\"" + mBoundary + "\"" : "application/x-www-form-urlencoded"; return mHeaders; }
		}
		public byte[] data
		{
			get
			{
				var ms = new MemoryStream();
				if (!mMultipart)
				{
					for (int i = 0; i < mNames.Count; i++)
					{
						if (i > 0) ms.WriteByte((byte)'&');
						byte[] b = Encoding.ASCII.GetBytes(WWW.EscapeURL(mNames[i]) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(mValues[i])));
						ms.Write(b, 0, b.Length);
					}
					return ms.ToArray();
				}
				for (int i = 0; i < mNames.Count; i++)
				{
					string head = "--" + mBoundary + "\r\nContent-Type: " + mTypes[i] + "\r\nContent-disposition: form-data; name=\"" + mNames[i] + "\"" + (mFiles[i] != null ? "; filename=\"" + mFiles[i] + "\"" : "") + "\r\n\r\n";
					byte[] h = Encoding.UTF8.GetBytes(head);
					ms.Write(h, 0, h.Length); ms.Write(mValues[i], 0, mValues[i].Length); ms.Write(new byte[] { 13, 10 }, 0, 2);
				}
				byte[] end = Encoding.UTF8.GetBytes("--" + mBoundary + "--\r\n");
				ms.Write(end, 0, end.Length);
				return ms.ToArray();
			}
		}
	}

	public sealed class WWW : IDisposable, IWaitable
	{
		static readonly HttpClient sClient = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
		readonly string mUrl;
		volatile bool mDone;
		byte[] mBytes = new byte[0];
		string mError;
		Dictionary<string, string> mResponseHeaders = new Dictionary<string, string>();
		AssetBundle mBundle;
		Texture2D mTexture;
		bool mDisposed;

		public WWW(string url) : this(url, null, null, false) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers, true) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, postData != null) { }
		WWW(string url, byte[] postData, Dictionary<string, string> headers, bool post)
		{
			mUrl = url;
			Task.Run(() => Fetch(post ? postData ?? new byte[0] : null, headers));
		}
		/// <summary>
		/// This stub ignores the version and caches nothing, so every call downloads again; Unity
		/// keeps the bundle in its cache and reuses it for the same version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		void Fetch(byte[] post, Dictionary<string, string> headers)
		{
			try
			{
				if (mUrl.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = Uri.UnescapeDataString(mUrl.Substring(7));
					if (File.Exists(path)) mBytes = File.ReadAllBytes(path); else mError = "Couldn't open file " + path;
					return;
				}
				var msg = new HttpRequestMessage(post != null ? HttpMethod.Post : HttpMethod.Get, mUrl);
				if (post != null) msg.Content = new ByteArrayContent(post);
				if (headers != null)
					foreach (var kv in headers)
					{
						if (kv.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) { if (msg.Content != null) msg.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value); }
						else if (!msg.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && msg.Content != null) msg.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
					}
				using (HttpResponseMessage res = sClient.SendAsync(msg).GetAwaiter().GetResult())
				{
					var h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					h["STATUS"] = "HTTP/" + res.Version.ToString(2) + " " + (int)res.StatusCode + " " + res.ReasonPhrase;
					foreach (var kv in res.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					foreach (var kv in res.Content.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
					mBytes = res.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					mResponseHeaders = h;
					if ((int)res.StatusCode >= 400) mError = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e) { mError = (e.InnerException ?? e).Message; }
			finally { mDone = true; }
		}

		public string url { get { return mUrl; } }
		public bool isDone { get { return mDone; } }
		bool IWaitable.IsDone { get { return mDone; } }
		/// <summary>
		/// Progress here jumps straight from 0 to 1 when the fetch ends, unlike Unity, which
		/// reports the fraction downloaded so far.
		/// </summary>
		public float progress { get { return mDone ? 1f : 0f; } }
		public string error { get { return mDone ? mError : null; } }
		public byte[] bytes { get { return mDone ? mBytes : new byte[0]; } }
		public string text { get { return mDone ? Encoding.UTF8.GetString(mBytes) : ""; } }
		public Dictionary<string, string> responseHeaders { get { return mDone ? mResponseHeaders : new Dictionary<string, string>(); } }
		public Texture2D texture
		{
			get
			{
				if (mTexture == null) { mTexture = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(mUrl) }; if (mDone) mTexture.LoadImage(mBytes); }
				return mTexture;
			}
		}
		public AssetBundle assetBundle
		{
			get
			{
				if (!mDone || mError != null) return null;
				string n = Path.GetFileNameWithoutExtension(new Uri(mUrl, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(mUrl).AbsolutePath : mUrl);
				return mBundle ??= new AssetBundle(n, mBytes);
			}
		}
		/// <summary>
		/// Dispose here only sets a flag and the background fetch still runs to its end, unlike
		/// Unity, which aborts a download still in progress.
		/// </summary>
		public void Dispose() { mDisposed = true; }

		public static string EscapeURL(string s)
		{
			if (s == null) return null;
			var sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s))
			{
				char c = (char)b;
				if (c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z' || c >= '0' && c <= '9' || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
				else if (c == ' ') sb.Append('+');
				else sb.Append('%').Append(((int)b).ToString("x2"));
			}
			return sb.ToString();
		}
		public static string UnEscapeURL(string s)
		{
			if (s == null) return null;
			var bytes = new List<byte>();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '+') bytes.Add((byte)' ');
				else if (c == '%' && i + 2 < s.Length && Uri.IsHexDigit(s[i + 1]) && Uri.IsHexDigit(s[i + 2])) { bytes.Add(Convert.ToByte(s.Substring(i + 1, 2), 16)); i += 2; }
				else bytes.AddRange(Encoding.UTF8.GetBytes(c.ToString()));
			}
			return Encoding.UTF8.GetString(bytes.ToArray());
		}
	}
}
