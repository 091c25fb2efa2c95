// Stand-in for UniWeb's HTTP client (namespace HTTP): Request/Response doing real HTTP with System.Net.Http.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
	public class Headers
	{
		internal readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public void Set(string name, string value) { values[name] = value; }
	}

	public class Response
	{
		public int status;
		public byte[] Bytes;
	}

	public class Request
	{
		static readonly HttpClient client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		public string method;
		public Uri uri;
		public byte[] bytes;
		public float timeout;
		public Headers headers = new Headers();
		public Response response;
		public Exception exception;
		volatile bool done;
		volatile float progress;

		public Request(string method, string uri)
		{
			this.method = method;
			this.uri = new Uri(uri);
		}

		public Request(string uri, WWWForm form) : this("POST", uri)
		{
			bytes = form.data;
			foreach (KeyValuePair<string, string> h in form.headers) headers.Set(h.Key, h.Value);
		}

		public bool isDone { get { return done; } }

		public float Progress { get { return progress; } }

		public void Send()
		{
			done = false;
			progress = 0f;
			response = null;
			exception = null;
			HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method), uri);
			if (bytes != null && method != "GET") msg.Content = new ByteArrayContent(bytes);
			foreach (KeyValuePair<string, string> h in headers.values)
			{
				if (msg.Headers.TryAddWithoutValidation(h.Key, h.Value)) continue;
				if (msg.Content == null) msg.Content = new ByteArrayContent(new byte[0]);
				msg.Content.Headers.Remove(h.Key);
				msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			float limit = timeout;
			Task.Run(async () =>
			{
				try
				{
					using (var cts = limit > 0 ? new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(limit)) : new System.Threading.CancellationTokenSource())
					using (HttpResponseMessage res = await client.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead, cts.Token))
					{
						long? length = res.Content.Headers.ContentLength;
						MemoryStream body = new MemoryStream();
						using (Stream s = await res.Content.ReadAsStreamAsync(cts.Token))
						{
							byte[] buf = new byte[8192];
							int n;
							while ((n = await s.ReadAsync(buf, 0, buf.Length, cts.Token)) > 0)
							{
								body.Write(buf, 0, n);
								if (length > 0) progress = (float)body.Length / length.Value;
							}
						}
						response = new Response { status = (int)res.StatusCode, Bytes = body.ToArray() };
					}
				}
				catch (Exception e)
				{
					exception = e;
				}
				finally
				{
					msg.Dispose();
					progress = 1f;
					done = true;
				}
			});
		}
	}
}
