// Stand-in for the game server: goods and item shops, missions, SD commercials (goods_shop/*, item_shop/*, quest/*, common/sdcommercial/*).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Api
	{
		static object AssetOf(JsonNode n) { var a = n as JsonArray; return a == null ? null : Asset((int)a[0], (int)a[1], (int)a[2]); }
		static void GrantOf(Player p, JsonNode n, int times = 1) { var a = n as JsonArray; if (a != null) Grant(p, (int)a[0], (int)a[1], (int)a[2] * times); }
		static List<JsonNode> ListOf(JsonNode n) { return (n as JsonArray)?.ToList() ?? new List<JsonNode>(); }

		static int Left(Dictionary<int, int> bought, Row r, string idField = "id")
		{
			int b; bought.TryGetValue(r.I(idField), out b);
			return Math.Max(0, r.I("tradeNum") - b);
		}

		static object Goods(Player p, Row r)
		{
			return new { id = r.I("id"), price = r.I("price"), tradeNum = Left(p.goodsBought, r), asset = AssetOf(r.N("asset")), startDate = "2015-01-01 00:00:00", endDate = "2037-12-31 23:59:59", img = r.S("img") };
		}

		static object ShopItem(Player p, Row r)
		{
			return new
			{
				id = r.I("id"), sale_type = r.I("sale_type"), buy_type = r.I("buy_type"), price = r.I("price"), trade_type = r.I("trade_type"), tradeNum = Left(p.itemsBought, r),
				asset = ListOf(r.N("asset")).Select(AssetOf).ToList(), lineup_text = r.S("lineup_text"), detail_text = r.S("detail_text"),
				startDate = "2015-01-01 00:00:00", endDate = "2037-12-31 23:59:59", img = r.S("img")
			};
		}

		static int QuestCount(Player p, string target) { int v; p.counters.TryGetValue(target, out v); return v; }

		static void Shops()
		{
			Add("goods_shop/get_goods_list", c => { var p = c.P; return Master.Rows(Master.GOODS).Where(r => r.I("commercial") == 0).Select(r => Goods(p, r)).ToList(); });
			Add("goods_shop/get_commercial_list", c => { var p = c.P; return Master.Rows(Master.GOODS).Where(r => r.I("commercial") != 0).Select(r => Goods(p, r)).ToList(); });
			Add("goods_shop/buy_goods", c =>
			{
				var p = c.P;
				var r = Master.Find(Master.GOODS, "id", c.Int("id"));
				int num = Math.Max(1, c.Int("num", 1));
				if (r == null || Left(p.goodsBought, r) < num || p.ticket < r.I("price") * num) return false;
				p.ticket -= r.I("price") * num;
				int b; p.goodsBought.TryGetValue(r.I("id"), out b); p.goodsBought[r.I("id")] = b + num;
				GrantOf(p, r.N("asset"), num);
				return true;
			});
			Add("item_shop/get_item_list", c => { var p = c.P; return Master.Rows(Master.ITEM_SHOP).Where(r => r.I("commercial") == 0).Select(r => ShopItem(p, r)).ToList(); });
			Add("item_shop/get_commercial_list", c => { var p = c.P; return Master.Rows(Master.ITEM_SHOP).Where(r => r.I("commercial") != 0).Select(r => ShopItem(p, r)).ToList(); });
			Add("item_shop/buy_item", c =>
			{
				var p = c.P;
				var r = Master.Find(Master.ITEM_SHOP, "id", c.Int("id"));
				int num = Math.Max(1, c.Int("num", 1)), sum = r == null ? 0 : r.I("price") * num;
				if (r == null || Left(p.itemsBought, r) < num) return false;
				if (r.I("buy_type") == 1) { if (p.jewelBuy < sum) return false; p.jewelBuy -= sum; }
				else { if (p.jewelFree + p.jewelBuy < sum) return false; Spend(p, sum); }
				int b; p.itemsBought.TryGetValue(r.I("id"), out b); p.itemsBought[r.I("id")] = b + num;
				foreach (var a in ListOf(r.N("asset"))) GrantOf(p, a, num);
				return true;
			});

			Add("quest/get_reward_quest", c =>
			{
				var p = c.P;
				var q = Master.Rows(Master.QUEST).FirstOrDefault(x => !p.questsRewarded.ContainsKey(x.I("manager_mst_id")) || ListOf(x.N("status")).Count > p.questsRewarded[x.I("manager_mst_id")]) ?? Master.Rows(Master.QUEST).LastOrDefault();
				if (q == null) return new { manager_mst_id = 0, status_list = new List<object>() };
				int mid = q.I("manager_mst_id");
				var st = ListOf(q.N("status")).OfType<JsonObject>().Select(o => new Row(o)).Select(s => new
				{
					mst_id = s.I("mst_id"), title = s.S("title"), target = s.S("target"), scene_id = s.I("scene_id"),
					is_clear = QuestCount(p, s.S("counter")) >= s.I("count"), is_get = p.questsGot.Contains(mid * 1000 + s.I("mst_id")), reward = AssetOf(s.N("reward"))
				}).ToList();
				return new
				{
					manager_mst_id = mid, name = q.S("name"), sub_name = q.S("sub_name"), flavor_text = q.S("flavor_text"), is_next_quest = false, next_flavor_text = "",
					complete_reward = AssetOf(q.N("complete_reward")), status_list = st
				};
			});
			Add("quest/order_reward_quest_get", c =>
			{
				var p = c.P;
				int mid = c.Int("manager_mst_id"), sid = c.Int("mst_id");
				var q = Master.Find(Master.QUEST, "manager_mst_id", mid);
				var s = q == null ? null : ListOf(q.N("status")).OfType<JsonObject>().Select(o => new Row(o)).FirstOrDefault(x => x.I("mst_id") == sid);
				if (s == null || p.questsGot.Contains(mid * 1000 + sid) || QuestCount(p, s.S("counter")) < s.I("count")) return false;
				p.questsGot.Add(mid * 1000 + sid);
				GrantOf(p, s.N("reward"));
				int got; p.questsRewarded.TryGetValue(mid, out got); p.questsRewarded[mid] = ++got;
				var a = q.N("complete_reward") as JsonArray;
				if (got == ListOf(q.N("status")).Count && a != null) Gift(p, (int)a[0], (int)a[1], (int)a[2], q.S("name") + " 達成報酬");
				return true;
			});

			Add("common/sdcommercial/list", c =>
			{
				var p = c.P;
				return p.charas.Values.Where(x => !p.sdSeen.Contains(x.characterId)).OrderBy(x => x.characterId).Take(1)
					.Select(x => new { master_id = (long)x.characterId, script_list = new List<string> { x.name + "「劇場へようこそ！」" } }).ToList();
			});
			Add("common/sdcommercial/end", c => { var p = c.P; p.sdSeen.Add(c.Int("master_id")); return true; });
		}
	}
}
