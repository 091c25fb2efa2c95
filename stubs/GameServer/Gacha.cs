// Stand-in for the game server: gacha list and draws from a seeded System.Random (gacha/*).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Api
	{
		static List<Row> Settings(Row g) { return (g.N("settings") as JsonArray)?.OfType<JsonObject>().Select(o => new Row(o)).ToList() ?? new List<Row>(); }

		static Dictionary<int, int> Rates(Row g)
		{
			var r = new Dictionary<int, int>();
			if (g.N("rates") is JsonObject o) foreach (var kv in o) r[int.Parse(kv.Key)] = (int)kv.Value;
			return r;
		}

		static object Setting(Player p, Row g, Row s)
		{
			if (s == null) return null;
			int used; p.gachaDraws.TryGetValue(s.I("gachaSettingId"), out used);
			int t = s.I("ticketId");
			return new
			{
				gachaSettingId = s.I("gachaSettingId"), costCP = s.I("costCP"), drawCounts = s.I("drawCounts"), canPlayCounts = s.I("limit") > 0 ? Math.Max(0, s.I("limit") - used) : -1,
				addItemCounts = 0, addItemKinds = 0, ticketId = t, costTicket = s.I("costTicket"), startTime = 0UL, endTime = 0UL, message = g.S("title"),
				ticketMessage = t == 0 ? "" : AssetName(Assets.ITEM, t) + "を" + s.I("costTicket") + "枚使用"
			};
		}

		static void Gacha()
		{
			Add("gacha/get_gacha_list", c =>
			{
				var p = c.P;
				return Master.Rows(Master.GACHA).Select(g =>
				{
					var ss = Settings(g);
					var rates = Rates(g);
					var once = ss.FirstOrDefault(s => s.I("drawCounts") == 1);
					var times = ss.FirstOrDefault(s => s.I("drawCounts") > 1);
					var pool = Master.Table(10000).Where(k => rates.ContainsKey(k.I("rarity"))).Select(k => k.I("card_mst_id")).ToList();
					return new
					{
						gachaID = g.I("gachaID"), bannerImage = g.S("bannerImage"), title = g.S("title"), type = g.I("type"), costP = g.I("costP"), costCP = g.I("costCP"),
						drawType = times != null ? 3 : 1, settingDataOnce = Setting(p, g, once), settingDataTimes = Setting(p, g, times), tab_type = g.I("tab_type"),
						cardList = pool, defaultRateList = rates.Select(kv => new { rarity = kv.Key, rate = (float)kv.Value }).ToList(), specialRateList = new List<object>(),
						isFirst = false, startTime = 0UL, endTime = 0UL, selectGachaSettingId = once == null ? 0 : once.I("gachaSettingId"),
						used_rare_ticket = false, use_rare_ticket = 0, banner_asset_name = g.S("bannerImage")
					};
				}).ToList();
			});
			Add("gacha/draw_gacha", c =>
			{
				var p = c.P;
				var g = Master.Find(Master.GACHA, "gachaID", c.Int("gacha_id"));
				if (g == null) throw new ApiError(Err.NOT_FOUND, "ガチャがありません。");
				var ss = Settings(g);
				int sid = c.Has("gachaSettingId") ? c.Int("gachaSettingId") : c.Int("lineup_id");
				int count = Math.Max(1, c.Int("draw_count", 1));
				var s = ss.FirstOrDefault(x => x.I("gachaSettingId") == sid && x.I("drawCounts") == count) ?? ss.FirstOrDefault(x => x.I("drawCounts") == count) ?? ss.FirstOrDefault(x => x.I("gachaSettingId") == sid) ?? ss.FirstOrDefault();
				if (s != null && g.I("costP") <= 0) count = s.I("drawCounts"); // a points gacha draws the count asked
				int used; p.gachaDraws.TryGetValue(s == null ? 0 : s.I("gachaSettingId"), out used);
				if (s != null && s.I("limit") > 0 && used >= s.I("limit")) throw new ApiError(Err.INVALID, "このガチャはもう引けません。");
				var usedAssets = new List<object>();
				int usedPt = 0;
				int ticket = s == null ? 0 : s.I("ticketId");
				int have = 0; if (ticket != 0) p.items.TryGetValue(ticket, out have);
				if (ticket != 0 && have >= s.I("costTicket")) { AddItem(p, ticket, -s.I("costTicket")); usedAssets.Add(Asset(Assets.ITEM, ticket, s.I("costTicket"))); }
				else if (g.I("costP") > 0)
				{
					usedPt = g.I("costP") * count;
					if (p.gachaPt < usedPt) throw new ApiError(Err.NOT_ENOUGH, "ガチャptが足りません。");
					p.gachaPt -= usedPt;
				}
				else
				{
					int cost = s == null ? g.I("costCP") * count : s.I("costCP");
					// The jewels spent, as the client takes them off: its jewel items, free (1002) first, then bought (1001).
					int free = g.I("type") == 3 ? 0 : Math.Min(p.jewelFree, cost);
					if (g.I("type") == 3) { if (p.jewelBuy < cost) throw new ApiError(Err.NOT_ENOUGH, "有料夢石が足りません。"); p.jewelBuy -= cost; }
					else Spend(p, cost);
					if (free > 0) usedAssets.Add(Asset(Assets.ITEM, 1002, free));
					if (cost > free) usedAssets.Add(Asset(Assets.ITEM, 1001, cost - free));
				}
				if (s != null) p.gachaDraws[s.I("gachaSettingId")] = used + 1;
				var rates = Rates(g);
				int total = rates.Values.Sum();
				var boxes = new List<object>();
				var drawn = new List<ulong>();
				for (int i = 0; i < count; i++)
				{
					int roll = Store.Rnd.Next(Math.Max(1, total)), rar = rates.Keys.First();
					foreach (var kv in rates) { if (roll < kv.Value) { rar = kv.Key; break; } roll -= kv.Value; }
					var pool = Master.Table(10000).Where(k => k.I("rarity") == rar).ToList();
					var m = pool[Store.Rnd.Next(pool.Count)];
					bool isNew = !p.cardPictorial.ContainsKey(m.I("card_mst_id"));
					bool toBox = p.cards.Count >= p.cardMax + p.cardAdd;
					object card;
					if (toBox) { Gift(p, Assets.CARD, m.I("card_mst_id"), 1, g.S("title")); card = FullCard(new CardRec { mstId = m.I("card_mst_id"), characterId = m.I("character_mst_id"), levelMax = m.I("max_level"), toughness = m.I("def_toughness"), performance = m.I("def_performance") }); }
					else { var k = NewCard(p, m.I("card_mst_id")); drawn.Add(k.dataId); card = FullCard(k); }
					boxes.Add(new { index = i, card = card, isNew = isNew, isGotoPresentBox = toBox });
				}
				p.gachaCount += count;
				p.gachaResults.Add(drawn);
				Progress(p, "gacha");
				return new { type = g.I("type"), message = g.S("title"), getBox = boxes, usedAssets = usedAssets, usedGachaPt = usedPt, canPlayCount = s != null && s.I("limit") > 0 ? s.I("limit") - used - 1 : -1 };
			});
		}
	}
}
