// Stand-in for the game server: the master table set (GameServer.master.json) and common/get_master_recode.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	class Row
	{
		public JsonObject O;
		public Row(JsonObject o) { O = o; }
		public int I(string k, int d = 0) { var n = O[k]; if (n == null) return d; double f; return double.TryParse(n.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) ? (int)f : (n.ToString() == "true" ? 1 : d); }
		public string S(string k, string d = "") { var n = O[k]; return n == null ? d : (n is JsonValue v && v.TryGetValue(out string s) ? s : n.ToJsonString()); }
		public JsonNode N(string k) { return O[k]; }
		// A list of rows under the key (none when absent), e.g. a character's talk lines.
		public List<Row> Rows(string k) { return (O[k] as JsonArray)?.OfType<JsonObject>().Select(o => new Row(o)).ToList() ?? new List<Row>(); }
	}

	static partial class Api
	{
		static void Masters()
		{
			Add("common/get_master_recode", c => { var p = c.P; return Master.Recode(c.Int("master_mst_id")); });
			AddInt("arpg/MasterData/load", c => Master.Columns(c.Str("t"), c.Longs("i"), c.Str("k", "id")));
		}
	}

	static class Master
	{
		// Server-side tables (not sent as master records).
		public const string CHARA = "characters", ITEM = "items", GACHA = "gachas", GOODS = "goods_shop", ITEM_SHOP = "item_shop", AVATAR = "avatars",
			BINGO = "bingo_cards", GIFT = "gift_items", QUEST = "quests", STAMP = "cheer_stamps", TOURING = "touring", BANNER = "banners", PURCHASE = "purchase_products";
		static JsonObject root;

		public static void Load(string path) { root = JsonNode.Parse(File.ReadAllText(path)) as JsonObject; }

		public static IEnumerable<Row> Rows(string key)
		{
			var a = root?["server"]?[key] as JsonArray;
			if (a == null) return Enumerable.Empty<Row>();
			return a.OfType<JsonObject>().Select(o => new Row(o)).ToList();
		}

		public static Row Find(string key, string idField, int id) { return Rows(key).FirstOrDefault(r => r.I(idField) == id); }

		public static JsonObject Tables { get { return root["tables"] as JsonObject; } }

		public static IEnumerable<Row> Table(int id)
		{
			var t = Tables[id.ToString()]?["rows"] as JsonArray;
			if (t == null) return Enumerable.Empty<Row>();
			return t.OfType<JsonObject>().Select(o => new Row(o)).ToList();
		}

		// arpg/MasterData/load: a server table (a language table such as lang_adv_jp) as its columns "k" and rows "v" of strings, all of
		// them or those with the ids asked for, in that order; a table it does not hold answers 1 (no table).
		public static object Columns(string table, List<long> ids, string idKey)
		{
			List<Row> rows = Rows(table).ToList();
			if (rows.Count == 0) throw new ApiError(1, "no table " + table);
			List<string> keys = rows.SelectMany(r => r.O.Select(p => p.Key)).Distinct().ToList();
			if (ids.Count > 0) rows = ids.Select(i => rows.FirstOrDefault(r => r.I(idKey) == i)).Where(r => r != null).ToList();
			return new { k = keys, v = rows.Select(r => keys.Select(k => r.O.ContainsKey(k) ? r.S(k) : null).ToList()).ToList() };
		}

		public static int Revision { get { return root["version_mst_revision"]?.GetValue<int>() ?? 1; } }

		// common/get_master_recode: master_mst_id 1 gives the version list, others the table's rows.
		public static object Recode(int id)
		{
			if (id == 1)
			{
				var list = new List<object> { new { id = 1, name = "version_master", revision = Revision } };
				foreach (var kv in Tables) list.Add(new { id = int.Parse(kv.Key), name = kv.Value["name"]?.ToString() ?? "", revision = kv.Value["revision"]?.GetValue<int>() ?? 1 });
				return list;
			}
			var rows = Tables[id.ToString()]?["rows"] as JsonArray;
			return rows == null ? new JsonArray() : rows.DeepClone();
		}
	}
}
