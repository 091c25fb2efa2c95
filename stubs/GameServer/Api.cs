// Stand-in for the game server: method table, request context and session lookup.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	class Ctx
	{
		public JsonObject Req;
		Player p;
		public Player P
		{
			get
			{
				if (p != null) return p;
				string sid = Str("sid");
				p = Store.BySid(sid);
				if (p == null) throw new ApiError(Err.LOGIN_SID, "セッションが無効です。");
				return p;
			}
		}
		public bool Has(string k) { return Req.ContainsKey(k) && Req[k] != null; }
		public string Str(string k, string d = "") { var n = Req[k]; return n == null ? d : (n is JsonValue v && v.TryGetValue(out string s) ? s : n.ToJsonString().Trim('"')); }
		public long Long(string k, long d = 0) { var n = Req[k]; if (n == null) return d; long r; return long.TryParse(n.ToString(), out r) ? r : (double.TryParse(n.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? (long)f : d); }
		public int Int(string k, int d = 0) { return (int)Long(k, d); }
		public List<long> Longs(string k)
		{
			var r = new List<long>();
			var n = Req[k];
			if (n is JsonArray a) { foreach (var e in a) if (e != null && long.TryParse(e.ToString(), out var x)) r.Add(x); }
			else if (n is JsonObject o) { foreach (var e in o) if (e.Value != null && long.TryParse(e.Value.ToString(), out var x)) r.Add(x); }
			else if (n != null) { foreach (var s in n.ToString().Trim('[', ']').Split(',', StringSplitOptions.RemoveEmptyEntries)) if (long.TryParse(s.Trim(' ', '"'), out var x)) r.Add(x); }
			return r;
		}
	}

	// Error codes: the first group as Ralnezo.Error.Code numbers them (src/Ralnezo/CmnAccount.cs); the rest are plain
	// game errors the client shows in an OK dialog.
	static class Err
	{
		public const int INPUT_MISTAKE = 1001, LOGIN_SID = 1004, MAINTENANCE = 1005;
		public const int NOT_ENOUGH = 2001, NOT_FOUND = 2002, INVALID = 2003, UNKNOWN_METHOD = 2004;
	}

	static partial class Api
	{
		static readonly Dictionary<string, Func<Ctx, object>> map = new Dictionary<string, Func<Ctx, object>>();
		static readonly HashSet<string> intErr = new HashSet<string>(), raw = new HashSet<string>(), rsa = new HashSet<string> { "ralnezo/connector", "purchase/receive_android" };

		static Api()
		{
			Account(); Users(); Masters(); Presents(); Cards(); Friends(); Musical(); Stories(); Gacha(); Shops(); Events(); Theatre(); Purchases();
		}

		static void Add(string m, Func<Ctx, object> f) { map[m] = f; }
		static void AddInt(string m, Func<Ctx, object> f) { map[m] = f; intErr.Add(m); }
		public static bool Has(string m) { return map.ContainsKey(m); }
		static void AddRaw(string m, Func<Ctx, object> f) { map[m] = f; raw.Add(m); }
		public static bool IntErr(string m) { return intErr.Contains(m); }
		public static bool Raw(string m) { return raw.Contains(m); }
		public static bool Rsa(string m) { return rsa.Contains(m); }

		public static object Call(string m, JsonObject req)
		{
			Func<Ctx, object> f;
			if (!map.TryGetValue(m, out f)) throw new ApiError(Err.UNKNOWN_METHOD, "不明なメソッド: " + m);
			return f(new Ctx { Req = req });
		}

		internal static int Now() { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
	}
}
