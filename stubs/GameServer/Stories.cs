// Stand-in for the game server: stories and their read counts, event stories, backstage gifts (story_data/*, event_story/*, backstage/*).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	static partial class Api
	{
		// DramaData.STORY_TYPE -> master table of that story kind.
		static readonly Dictionary<int, int> storyTables = new Dictionary<int, int> { { 1, 80100 }, { 2, 80102 }, { 3, 80105 }, { 4, 80103 }, { 5, 80101 } };

		static bool StoryOpen(Player p, int type, Row s)
		{
			switch (type)
			{
				case 1: return s.I("index") <= 1 || p.storyReads.ContainsKey(s.I("story_mst_id") - 1);
				case 2: return p.cards.Any(k => k.characterId == s.I("character_mst_id") && k.rarity >= 2);
				case 4: { CharaRec c; return p.charas.TryGetValue(s.I("character_mst_id"), out c) && c.lovelyLvNum > s.I("index"); }
				case 5: return p.cards.Any(k => k.characterId == s.I("character_mst_id"));
				case 3: return ActiveEvent() != null;
			}
			return false;
		}

		internal static int UnreadStories(Player p)
		{
			int n = 0;
			foreach (var kv in storyTables) foreach (var s in Master.Table(kv.Value)) if (StoryOpen(p, kv.Key, s) && !p.storyReads.ContainsKey(s.I("story_mst_id"))) n++;
			return n;
		}

		static object Episode(Player p, int type, Row s, int cardId = 0)
		{
			int n; p.storyReads.TryGetValue(s.I("story_mst_id"), out n);
			return new { readCount = n, id = StoryOpen(p, type, s) ? s.I("story_mst_id") : 0, cardId = cardId, title = s.S("title"), subtitle = s.S("flavor_text"), image = s.S("thumbnail"), override_story_type = type };
		}

		static Row Story(int type, int id)
		{
			int t;
			var s = storyTables.TryGetValue(type, out t) ? Master.Table(t).FirstOrDefault(x => x.I("story_mst_id") == id) : null;
			if (s == null) throw new ApiError(Err.NOT_FOUND, "ストーリーがありません。");
			return s;
		}

		static object GiftResultOf(int result, int tb, int ta, CharaRec c, int lb, int up, List<string> stories)
		{
			return new
			{
				result = result, tension_before = tb, tension_after = ta, love_before = lb, love_after = c.lovelyLvNum, love_up = up,
				lovelyExp = c.lovelyExp, lovelyExpMax = c.lovelyExpMax, lovelyExpTotal = c.lovelyExpTotal, lovelyLvMax = c.lovelyLvMax, lovelyLvNum = c.lovelyLvNum,
				love_storyList = stories, result_script_id = c.characterId * 1000 + result + 1	// the reaction script's id (pd_ in the drama CPK)
			};
		}

		static void Stories()
		{
			Add("story_data/get_story_data_list", c =>
			{
				var p = c.P;
				var main = Master.Table(80100).GroupBy(s => s.I("chapter_mst_id")).OrderBy(g => g.Key).Select(g => new
				{
					number = g.Key, text = "第" + g.Key + "章", image = "story_chapter_" + g.Key, Episode = g.OrderBy(s => s.I("index")).Select(s => Episode(p, 1, s)).ToList()
				}).ToList();
				var ev = ActiveEvent();
				var evd = ev == null ? new List<object>() : new List<object> { new { number = 1, text = ev.S("title"), image = ev.S("img"), Episode = Master.Table(80105).Where(s => s.I("event_mst_id") == ev.I("id")).Select(s => Episode(p, 3, s)).ToList() } };
				var charas = p.charas.Keys.OrderBy(x => x).Select(ch => new
				{
					// Per character, only the episodes the player holds: love (80103), cast/member (80102, with the character's rarity-2 card), newbie (80101).
					MainEpisode = Master.Table(80103).Where(s => s.I("character_mst_id") == ch && StoryOpen(p, 4, s)).OrderBy(s => s.I("index")).Select(s => Episode(p, 4, s)).ToList(),
					SubEpisode = Master.Table(80102).Where(s => s.I("character_mst_id") == ch && StoryOpen(p, 2, s)).Select(s => Episode(p, 2, s, Master.Table(10000).Where(k => k.I("character_mst_id") == ch && k.I("rarity") == 2).Select(k => k.I("card_mst_id")).FirstOrDefault())).ToList(),
					ExtEpisode = Master.Table(80101).Where(s => s.I("character_mst_id") == ch && StoryOpen(p, 5, s)).Select(s => Episode(p, 5, s)).ToList()
				}).ToList();
				return new { dramaList = new { MainDrama = main, EventDrama = evd, MainCharaDrama = charas, OtherCharaDrama = new { MainEpisode = new List<object>(), SubEpisode = new List<object>(), ExtEpisode = new List<object>() } } };
			});
			Add("story_data/start_story", c =>
			{
				var p = c.P;
				int type = c.Int("story_type"), id = c.Int("story_id");
				var s = Story(type, id);
				if (!StoryOpen(p, type, s)) throw new ApiError(Err.INVALID, "まだ読めません。");
				int n; p.storyReads.TryGetValue(id, out n);
				p.storyPlaying = id;
				var rw = Master.Table(80200).FirstOrDefault(x => x.I("story_clear_reward_mst_id") == s.I("clear_reward_mst_id"));
				return new { orderDramaStart = new { readNum = n, isFirst = n == 0, asset = rw == null || n > 0 ? null : Asset(rw.I("asset_type"), rw.I("asset_id"), rw.I("asset_num")) } };
			});
			Add("story_data/finish_story", c =>
			{
				var p = c.P;
				int type = c.Int("story_type"), id = c.Int("story_id");
				var s = Story(type, id);
				p.storyPlaying = 0;
				int n; p.storyReads.TryGetValue(id, out n);
				p.storyReads[id] = ++n;
				if (n == 1)
				{
					var rw = Master.Table(80200).FirstOrDefault(x => x.I("story_clear_reward_mst_id") == s.I("clear_reward_mst_id"));
					if (rw != null) Grant(p, rw.I("asset_type"), rw.I("asset_id"), rw.I("asset_num"));
					Progress(p, "story");
				}
				return new { orderDramaFinish = new { readNum = n } };
			});
			Add("story_data/get_commercial_story_data", c => { var p = c.P; int t; var s = storyTables.TryGetValue(200, out t) ? Master.Table(t).FirstOrDefault(x => !p.storyReads.ContainsKey(x.I("story_mst_id"))) : null; return new { id = s == null ? 0 : s.I("story_mst_id") }; }); // commercial stories (type 200): none in the masters
			Add("event_story/get_contents_list", c =>
			{
				var p = c.P;
				var ev = Master.Table(120000).FirstOrDefault(x => x.I("id") == c.Int("event_id"));
				var contents = Master.Table(120007).Where(x => ev != null && ev.I("config_type") == 1 && x.I("config_mst_id") == ev.I("config_mst_id")).OrderBy(x => x.I("index")).ToList();
				var stories = Master.Table(80105).ToList();
				var list = contents.Select((x, i) =>
				{
					var st = i < stories.Count ? stories[i] : null;
					bool read = st != null && p.storyReads.ContainsKey(st.I("story_mst_id"));
					// Open (clearFlg) once its terms are met: the event points, and a story read where the terms name one (3013).
					var terms = Master.Table(120010).FirstOrDefault(t => t.I("terms_mst_id") == x.I("clear_terms_mst_id"));
					bool clear = terms == null || p.eventPoint >= terms.I("value_1") && (terms.I("type_2") != 3013 || p.storyReads.ContainsKey(terms.I("value_2")));
					var rw = Master.Table(120008).FirstOrDefault(r => r.I("id") == x.I("clear_reward_mst_id"));
					return new
					{
						name = st == null ? "" : st.S("title"), contentsId = x.I("id"), termsText = "イベントポイントを集めよう",
						assets = rw == null ? new List<object>() : new List<object> { Asset(rw.I("asset_type_1"), rw.I("asset_id_1"), rw.I("asset_num_1")) },
						rewardSendFlg = read, clearFlg = clear, newFlg = !read
					};
				}).ToList();
				// The ending's reward once every story is read.
				bool done = list.Count > 0 && list.All(x => !x.newFlg);
				return new { contents = list, completeReward = done ? new List<object> { Asset(Assets.MONEY, 0, 50) } : null, completeFlg = done };
			});

			Add("backstage/update_backstage_status", c =>
			{
				var p = c.P;
				return p.charas.Values.OrderBy(x => x.characterId).Select(x =>
				{
					var ch = Master.Find(Master.CHARA, "character_mst_id", x.characterId);
					var talk = ch?.Rows("talk").Where(t => t.I("lovely_lv") <= x.lovelyLvNum).LastOrDefault();
					return new { characterId = x.characterId, message = talk == null ? "" : talk.S("text"), voice = talk == null ? "" : talk.S("voice"), faceType = talk == null ? 0 : talk.I("face") };
				}).ToList();
			});
			Add("backstage/get_present_list", c =>
			{
				var p = c.P;
				return Master.Table(40100).Select(g =>
				{
					int id = g.I("backstage_present_mst_id");
					var sv = Master.Find(Master.GIFT, "stdId", id);
					var fav = (sv?.N("fav") as System.Text.Json.Nodes.JsonArray)?.Select(n => (int)n).ToList() ?? new List<int>();
					int num; p.items.TryGetValue(GiftItemId(id), out num);
					return new
					{
						stdId = id, uid = id, newbie = false, salable = g.I("sale_flg") != 0, isopen = true, name = g.S("name"), iconType = id, unlockText = "",
						price = g.I("price"), tension = g.I("tension"), favList = fav.Select(ch => new { charaID = ch, type = 3, value = 2.0 }).ToList(), num = num,
						sendCharaIDs = p.giftsSent.Where(kv => kv.Value.Contains(id)).Select(kv => kv.Key).ToList()
					};
				}).ToList();
			});
			Add("backstage/is_new_present", c => HasNewPresent(c.P));
			Func<Ctx, bool, object> send = (c, tutorial) =>
			{
				var p = c.P;
				int ch = c.Int("char_id"), id = c.Int("present_id"), num = Math.Max(1, c.Int("num", 1));
				var g = Master.Table(40100).FirstOrDefault(x => x.I("backstage_present_mst_id") == id);
				CharaRec cr;
				if (g == null || !p.charas.TryGetValue(ch, out cr)) throw new ApiError(Err.NOT_FOUND, "プレゼントがありません。");
				int tb = p.tension;
				if (!tutorial)
				{
					int have; p.items.TryGetValue(GiftItemId(id), out have);
					if (have >= num) AddItem(p, GiftItemId(id), -num);
					else { if (p.emotional < g.I("price") * num) throw new ApiError(Err.NOT_ENOUGH, "EPが足りません。"); p.emotional -= g.I("price") * num; }
					if (p.giftSendNum <= 0) throw new ApiError(Err.NOT_ENOUGH, "プレゼントできる回数がありません。");
					p.giftSendNum--;
				}
				p.tension = Math.Min(Sys("tension_limit", 500), p.tension + g.I("tension") * num);
				var sv = Master.Find(Master.GIFT, "stdId", id);
				bool fav = (sv?.N("fav") as System.Text.Json.Nodes.JsonArray)?.Any(n => (int)n == ch) ?? false;
				int roll = Store.Rnd.Next(100);
				int result = fav ? 3 : roll < 10 ? 1 : roll < 70 ? 0 : 2;
				int lb = cr.lovelyLvNum, up = g.I("lovely") * num * (result == 3 ? 2 : result == 1 ? 0 : 1);
				AddLovely(cr, up);
				cr.presentNum++;
				if (!p.giftsSent.ContainsKey(ch)) p.giftsSent[ch] = new HashSet<int>();
				p.giftsSent[ch].Add(id);
				Progress(p, "gift");
				var stories = Master.Table(80103).Where(s => s.I("character_mst_id") == ch && s.I("index") >= lb && s.I("index") < cr.lovelyLvNum).Select(s => s.S("story_mst_id")).ToList();
				return GiftResultOf(result, tb, p.tension, cr, lb, up, stories);
			};
			Add("backstage/send_present", c => send(c, false));
			Add("backstage/send_present_tutorial", c => send(c, true));
		}

		// Gift items the player holds are kept among items under 8000 + the present's id.
		static int GiftItemId(int id) { return 8000 + id; }
	}
}
