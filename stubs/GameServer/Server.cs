// Stand-in for the game server: HTTP listener on loopback, request decryption (X_OR/RSA), answer envelope.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	public static class Server
	{
		static HttpListener listener;
		static Thread thread;
		static byte[] xorKey;
		static RSA rsa;
		internal static int Port;
		internal static string Dir;
		internal static readonly object Lock = new object();
		internal static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public static void Start(int port, string dataFile = null)
		{
			Stop();
			string dir = AppContext.BaseDirectory;
			string asmDir = Path.GetDirectoryName(typeof(Server).Assembly.Location);
			if (!string.IsNullOrEmpty(asmDir) && File.Exists(Path.Combine(asmDir, "private.pem"))) dir = asmDir;
			xorKey = File.ReadAllBytes(Path.Combine(dir, "public.txt"));
			rsa = RSA.Create();
			rsa.ImportFromPem(File.ReadAllText(Path.Combine(dir, "private.pem")));
			Dir = dir;
			Master.Load(Path.Combine(dir, "GameServer.master.json"));
			Store.Reset();
			Store.Open(dataFile);
			maintenance = false;
			Port = port;
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			var l = listener;
			thread = new Thread(() => Loop(l)) { IsBackground = true, Name = "GameServer" };
			thread.Start();
		}

		public static void Stop()
		{
			if (listener == null) return;
			lock (Lock) { Store.Save(); }
			try { listener.Stop(); listener.Close(); } catch (Exception) { }
			listener = null;
			thread = null;
		}

		/// <summary>Test-only: marks a player's pending purchase of a product as paid (billing stand-in answers unpaid otherwise).</summary>
		public static void SetPurchasePaid(string uuid, string productId)
		{
			lock (Lock) { Store.MarkPaid(uuid, productId); }
		}

		/// <summary>Test-only: puts the server in maintenance. The connector and account calls then answer HTTP 503,
		/// every other method the maintenance error (Ralnezo.Error.Code.PLAYER_SERVER_MAINTENANCE).</summary>
		public static void SetMaintenance(bool on)
		{
			lock (Lock) { maintenance = on; }
		}

		static bool maintenance;

		/// <summary>Test-only: the next request for a file of this name (e.g. "drama.cpk") is refused (HTTP 404), once.</summary>
		public static string RefuseOnce;

		static void Loop(HttpListener l)
		{
			while (l.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = l.GetContext(); } catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
			}
		}

		static void Handle(HttpListenerContext ctx)
		{
			byte[] body = Array.Empty<byte>();
			int status = 200;
			try
			{
				string raw = ctx.Request.RawUrl ?? "/";
				int q = raw.IndexOf('?');
				if (q >= 0) raw = raw.Substring(0, q);
				string path = Uri.UnescapeDataString(raw);
				// Symfony's front controller, or its dev one (app_dev.php) the developer scene uses: the same routes.
				string app = path.StartsWith("/symfony/web/app_dev.php/", StringComparison.Ordinal) ? "/symfony/web/app_dev.php/" : "/symfony/web/app.php/";
				if (path.StartsWith(app, StringComparison.Ordinal))
				{
					string rest = path.Substring(app.Length).Trim('/');
					while (rest.Contains("//")) rest = rest.Replace("//", "/");
					int cut = rest.LastIndexOf('/');
					string method = cut < 0 ? rest : rest.Substring(0, cut);
					string payload = cut < 0 ? "" : rest.Substring(cut + 1);
					if (cut >= 0 && !Api.Has(method) && Api.Has(rest)) { method = rest; payload = ""; }
					lock (Lock)
					{
						if (maintenance && (Api.IntErr(method) || Api.Raw(method))) status = 503;
						else body = Encoding.UTF8.GetBytes(Answer(method, payload));
						Store.Save();
					}
				}
				else if (RefuseOnce != null && path.EndsWith("/" + RefuseOnce, StringComparison.Ordinal)) { RefuseOnce = null; status = 404; }
				// Anything else (contents/asset/..., cpk/, hca/, drama/, music/, AssetBundles): a file of that name (Files.cs).
				else body = Files.Get(path);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("GameServer: " + e);
				status = 500;
			}
			try
			{
				ctx.Response.StatusCode = status;
				ctx.Response.ContentLength64 = body.Length;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
				ctx.Response.Close();
			}
			catch (Exception) { }
		}

		static string Answer(string method, string payload)
		{
			bool intErr = Api.IntErr(method);
			object data = null;
			object err = null;
			try
			{
				string json = payload.Length == 0 ? "{}" : (Api.Rsa(method) ? Rsa(payload) : Xor(payload));
				var req = JsonNode.Parse(json) as JsonObject ?? new JsonObject();
				if (maintenance) throw new ApiError(Err.MAINTENANCE, "ただ今メンテナンス中です。") { Title = "メンテナンス" };
				data = Api.Call(method, req);
				if (Api.Raw(method)) return Wrap(JsonSerializer.Serialize(data, Json));
			}
			catch (ApiError e)
			{
				data = null;
				err = intErr ? (object)e.Code : new { code = e.Code, type = e.Type, title = e.Title, msg = e.Msg };
			}
			var env = new Dictionary<string, object> { { "data", data }, { "err", err } };
			return Wrap(JsonSerializer.Serialize(env, Json));
		}

		internal static string Wrap(string json)
		{
			byte[] b = Encoding.UTF8.GetBytes(json);
			for (int i = 0; i < b.Length; i++) b[i] ^= xorKey[i % xorKey.Length];
			return Convert.ToBase64String(b).Replace("/", "_");
		}

		static string Xor(string s)
		{
			byte[] b = Convert.FromBase64String(s.Replace("_", "/").Replace(' ', '+'));
			for (int i = 0; i < b.Length; i++) b[i] ^= xorKey[i % xorKey.Length];
			return Encoding.UTF8.GetString(b);
		}

		static string Rsa(string s)
		{
			byte[] b = Convert.FromBase64String(s.Replace("_", "/").Replace(' ', '+'));
			var sb = new StringBuilder();
			for (int i = 0; i < b.Length; i += 128)
			{
				byte[] blk = new byte[Math.Min(128, b.Length - i)];
				Array.Copy(b, i, blk, 0, blk.Length);
				sb.Append(Encoding.UTF8.GetString(rsa.Decrypt(blk, RSAEncryptionPadding.Pkcs1)));
			}
			return sb.ToString();
		}
	}

	class ApiError : Exception
	{
		public int Code, Type;
		public string Title, Msg;
		public ApiError(int code, string msg = "", int type = 0) : base(msg) { Code = code; Msg = msg; Title = "エラー"; Type = type; }
	}
}
