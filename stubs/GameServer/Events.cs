// Stand-in for the game server: the event, its rankings and bingo card, touring theatre, collection tree (event_common/*, bingocard/*, touring/*, collectiontree/*).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	static partial class Api
	{
		static int MasterTime(string s) { DateTime d; return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out d) ? (int)new DateTimeOffset(d, TimeSpan.Zero).ToUnixTimeSeconds() : 0; }
		static string MasterDate(int t) { return DateTimeOffset.FromUnixTimeSeconds(t).UtcDateTime.ToString("yyyy-MM-dd HH:mm:ss"); }

		internal static Row ActiveEvent()
		{
			int now = Now();
			return Master.Table(120000).FirstOrDefault(e => e.I("active_flg") != 0 && MasterTime(e.S("start_date")) <= now && now <= MasterTime(e.S("end_date")));
		}

		internal static int EventRank(Player p)
		{
			if (p.eventPoint <= 0) return 0;
			return Store.All.Count(x => x.eventPoint > p.eventPoint) + 1;
		}

		// A ranked player: its place among those ranked with it (by the points of its plays), its player rank (level) and leader card.
		static object ScoreEntry(Player x, List<Player> all)
		{
			return new { name = x.name, mstId = x.id, rank = x.level, evPt = x.eventPoint, ranking = all.Count(o => o.eventPoint > x.eventPoint) + 1, leaderCard = FullCard(x.cards.FirstOrDefault(k => k.dataId == x.leaderCardDataId)) };
		}

		static IEnumerable<Player> Ranked(int charId)
		{
			return Store.All.Where(x => x.eventPoint > 0 && (charId == 0 || x.leaderCharacter == charId)).OrderByDescending(x => x.eventPoint).ThenBy(x => x.id);
		}

		static Row Bingo(int id) { var b = Master.Find(Master.BINGO, "manager_mst_id", id); if (b == null) throw new ApiError(Err.NOT_FOUND, "ビンゴカードがありません。"); return b; }
		static List<Row> Cells(Row b) { return ListOf(b.N("cells")).OfType<JsonObject>().Select(o => new Row(o)).ToList(); }

		// Progress of a cell: counted from the first time the player saw the card.
		static (bool clear, bool got, int have, int need) Cell(Player p, Row b, int i)
		{
			var cell = Cells(b)[i];
			int key = b.I("manager_mst_id") * 100 + i, need = cell.I("count", 1);
			string target = cell.S("target");
			int have;
			if (target == "login") have = 1;
			else
			{
				if (!p.bingoBase.ContainsKey(key)) p.bingoBase[key] = QuestCount(p, target);
				have = QuestCount(p, target) - p.bingoBase[key];
			}
			return (have >= need, p.bingoOpened.Contains(key), Math.Min(have, need), need);
		}

		static object CellStatus(Player p, Row b, int i)
		{
			var cell = Cells(b)[i];
			var st = Cell(p, b, i);
			int cols = b.I("column_max", 3);
			return new
			{
				index_line = i / cols + 1, index_column = i % cols + 1, category = 0, button_type = 2, scene_id = cell.I("scene_id"), target = cell.S("term_text"),
				progress_str = st.have + "/" + st.need, term_text = "イベント期間中", is_open = 1, is_clear = st.clear ? 1 : 0, is_get = st.got ? 1 : 0
			};
		}

		static bool LineDone(Player p, Row b, int type, int index)
		{
			int lines = b.I("line_max", 3), cols = b.I("column_max", 3), id = b.I("manager_mst_id");
			return type == 1 ? Enumerable.Range(0, cols).All(j => p.bingoOpened.Contains(id * 100 + (index - 1) * cols + j))
				: Enumerable.Range(0, lines).All(j => p.bingoOpened.Contains(id * 100 + j * cols + index - 1));
		}

		static object LineReward(Player p, Row b, int type, int index)
		{
			int key = b.I("manager_mst_id") * 100 + 50 + type * 10 + index;
			return new { index_type = type, index = index, is_get = p.bingoRewarded.Contains(key) ? 1 : 0, reward = new List<object> { AssetOf(b.N("line_reward")) } };
		}

		static List<object> Lines(Player p, Row b)
		{
			var r = new List<object>();
			for (int i = 1; i <= b.I("line_max", 3); i++) r.Add(LineReward(p, b, 1, i));
			for (int i = 1; i <= b.I("column_max", 3); i++) r.Add(LineReward(p, b, 2, i));
			return r;
		}

		static void Events()
		{
			Add("event_common/get_user_ranking_top", c =>
			{
				var p = c.P;
				var all = Ranked(0).ToList();
				return all.Skip(c.Int("offset")).Take(Math.Max(1, c.Int("limit", 20))).Select(x => ScoreEntry(x, all)).ToList();
			});
			Add("event_common/get_user_ranking_user", c =>
			{
				var p = c.P;
				var all = Ranked(0).ToList();
				int at = Math.Max(0, all.IndexOf(p)), lim = Math.Max(1, c.Int("limit", 20));
				return all.Skip(Math.Max(0, at - lim / 2)).Take(lim).Select(x => ScoreEntry(x, all)).ToList();
			});
			Add("event_common/get_char_ranking_top", c =>
			{
				var p = c.P;
				var all = Ranked(c.Int("char_id")).ToList();
				return all.Skip(c.Int("offset")).Take(Math.Max(1, c.Int("limit", 20))).Select(x => ScoreEntry(x, all)).ToList();
			});
			Add("event_common/get_char_ranking_user", c =>
			{
				var p = c.P;
				var all = Ranked(c.Int("char_id")).ToList();
				int at = Math.Max(0, all.IndexOf(p)), lim = Math.Max(1, c.Int("limit", 20));
				return all.Skip(Math.Max(0, at - lim / 2)).Take(lim).Select(x => ScoreEntry(x, all)).ToList();
			});
			Add("event_common/get_char_ranking_char", c =>
			{
				var p = c.P;
				return Enumerable.Range(1, 7).Select(ch => new { charaId = ch, evPt = Store.All.Where(x => x.leaderCharacter == ch).Sum(x => x.eventPoint) }).OrderByDescending(x => x.evPt).ToList();
			});

			Add("bingocard/get_active_bingo_card_list", c =>
			{
				var p = c.P;
				var ev = ActiveEvent();
				return Master.Rows(Master.BINGO).Where(b => ev != null && b.I("event_manager_mst_id") == ev.I("id")).Select(b =>
				{
					int n = Enumerable.Range(0, Cells(b).Count).Count(i => { var s = Cell(p, b, i); return s.clear && !s.got; });
					return new { manager_mst_id = b.I("manager_mst_id"), type = 0, line_max = b.I("line_max", 3), column_max = b.I("column_max", 3), badge_num = n, terms_end = ev.S("end_date") };
				}).ToList();
			});
			Add("bingocard/get_bingo_card_data", c =>
			{
				var p = c.P;
				var b = Bingo(c.Int("manager_mst_id"));
				int id = b.I("manager_mst_id");
				bool all = Enumerable.Range(0, Cells(b).Count).All(i => p.bingoOpened.Contains(id * 100 + i));
				return new
				{
					manager_mst_id = id, banner_name = b.S("banner_name"), flavor_text = b.S("flavor_text"), is_clear = all ? 1 : 0, line_max = b.I("line_max", 3), column_max = b.I("column_max", 3),
					complete_reward = ListOf(b.N("complete_reward")).Select(AssetOf).ToList(), content_list = Enumerable.Range(0, Cells(b).Count).Select(i => CellStatus(p, b, i)).ToList(),
					line_reward_list = Lines(p, b)
				};
			});
			Add("bingocard/order_reward_bingo_card_get", c =>
			{
				var p = c.P;
				var b = Bingo(c.Int("managerMstId"));
				int id = b.I("manager_mst_id"), cols = b.I("column_max", 3), line = c.Int("indexLine"), col = c.Int("indexColumn");
				int i = (line - 1) * cols + col - 1;
				if (i < 0 || i >= Cells(b).Count) throw new ApiError(Err.NOT_FOUND, "マスがありません。");
				var st = Cell(p, b, i);
				if (!st.clear || st.got) throw new ApiError(Err.INVALID, "まだ受け取れません。");
				p.bingoOpened.Add(id * 100 + i);
				var lines = new List<object>();
				foreach (var (type, index) in new[] { (1, line), (2, col) })
				{
					int key = id * 100 + 50 + type * 10 + index;
					if (LineDone(p, b, type, index) && p.bingoRewarded.Add(key)) { GrantOf(p, b.N("line_reward")); lines.Add(LineReward(p, b, type, index)); }
				}
				var complete = new List<object>();
				if (Enumerable.Range(0, Cells(b).Count).All(k => p.bingoOpened.Contains(id * 100 + k)) && p.bingoRewarded.Add(id * 100 + 99))
					foreach (var a in ListOf(b.N("complete_reward"))) { GrantOf(p, a); complete.Add(AssetOf(a)); }
				return new { manager_mst_id = id, complete_reward = complete, content_reward = CellStatus(p, b, i), line_reward_list = lines };
			});

			Add("touring/list", c =>
			{
				var p = c.P;
				var terms = Master.Rows(Master.TOURING).ToList();
				int rid = 0;
				var rewards = terms.SelectMany(t => ListOf(t.N("reward"))).Select(a => new { reward_mst_id = (long)++rid, asset_type_id = (int)a[0], asset_id = (int)a[1], asset_num = (int)a[2] }).ToList();
				return new
				{
					touring_list = new[] { new { title = "地方公演", start_date = "2015-01-01 00:00:00", end_date = "2037-12-31 23:59:59", terms_list = terms.Select(t => new
					{
						terms_id = (long)t.I("terms_id"), asset_type_id = t.I("asset_type_id"), asset_id = t.I("asset_id"), asset_num = t.I("asset_num"), touring_span = t.I("touring_span"),
						tuoring_limit = t.I("tuoring_limit"), reward_group_mst_id_1 = (long)t.I("terms_id"), reward_group_mst_id_2 = 0L, reward_group_mst_id_3 = 0L, text = t.S("text"),
						start_date = "2015-01-01 00:00:00", end_date = "2037-12-31 23:59:59"
					}).ToList() } },
					reward_groupe_list = terms.Select((t, i) => new { reward_group_mst_id = (long)t.I("terms_id"), reward_array = rewards.Select(r => r.reward_mst_id).ToList() }).ToList(),
					reward_list = rewards, toruing_user_data = TouringUser(p, 0)
				};
			});
			Add("touring/start", c =>
			{
				var p = c.P;
				var t = Master.Find(Master.TOURING, "terms_id", c.Int("terms_id"));
				if (t == null || p.touringId != 0) throw new ApiError(Err.INVALID, "ツアーを開始できません。");
				var used = new List<object>();
				if (t.I("asset_num") > 0) { Spend(p, t.I("asset_num")); used.Add(Asset(t.I("asset_type_id"), t.I("asset_id"), t.I("asset_num"))); }
				p.touringId = t.I("terms_id"); p.touringStart = Now(); p.touringDeck = c.Int("deck_index");
				return TouringResult(p, used);
			});
			Add("touring/check", c => TouringResult(c.P, new List<object>()));
			Func<Ctx, bool, object> endTour = (c, cancel) =>
			{
				var p = c.P;
				var t = Master.Find(Master.TOURING, "terms_id", p.touringId);
				if (t == null) throw new ApiError(Err.INVALID, "ツアー中ではありません。");
				bool done = Now() >= p.touringStart + t.I("touring_span");
				if (!cancel && !done) throw new ApiError(Err.INVALID, "まだ戻っていません。");
				int status = cancel ? 1 : 3;
				if (!cancel) foreach (var a in ListOf(t.N("reward"))) GrantOf(p, a);
				var u = TouringUser(p, status);
				p.touringId = 0;
				return new { toruing_user_data = u.FirstOrDefault() };
			};
			Add("touring/end", c => endTour(c, false));
			Add("touring/cancel", c => endTour(c, true));

			Add("collectiontree/user", c => new { collection_asset_mst_id = c.P.treeUnlocked.Select(x => (long)x).ToList() });
			Add("collectiontree/unlock", c =>
			{
				var p = c.P;
				var r = Master.Table(150000).FirstOrDefault(x => x.I("group_id") == c.Int("group_id") && x.I("group_id_index") == c.Int("group_id_index") && x.I("tree_index") == c.Int("index"))
					?? Master.Table(150000).FirstOrDefault(x => x.I("group_id") == c.Int("group_id") && x.I("group_id_index") == c.Int("group_id_index"));
				if (r == null || p.treeUnlocked.Contains(r.I("collection_asset_mst_id"))) return false;
				// The cell's locks: a level (main_lock_type 1) and up to three keys, which the unlock uses up.
				if (r.I("main_lock_type") == 1 && p.level < r.I("main_lock_value")) throw new ApiError(Err.INVALID, "ランクが足りません。");
				// A drama lock (1 NEWBIE, 2 CAST) counts the held stories of that kind over all characters, as the tree screen does.
				int dl = r.I("drama_lock_type");
				if (dl == 1 || dl == 2)
				{
					int t = dl == 1 ? 5 : 2;
					if (Master.Table(storyTables[t]).Count(s => StoryOpen(p, t, s)) < r.I("drama_lock_num")) throw new ApiError(Err.INVALID, "ドラマが足りません。");
				}
				for (int k = 1; k <= 3; k++)
					if (r.I("key_lock_id_" + k) != 0) { int have; p.items.TryGetValue(r.I("key_lock_id_" + k), out have); if (have < r.I("key_lock_num_" + k)) throw new ApiError(Err.NOT_ENOUGH, "鍵が足りません。"); }
				for (int k = 1; k <= 3; k++) if (r.I("key_lock_id_" + k) != 0) AddItem(p, r.I("key_lock_id_" + k), -r.I("key_lock_num_" + k));
				return p.treeUnlocked.Add(r.I("collection_asset_mst_id"));
			});
		}

		static List<object> TouringUser(Player p, int status)
		{
			var t = Master.Find(Master.TOURING, "terms_id", p.touringId);
			if (t == null) return new List<object>();
			return new List<object> { new
			{
				terms_id = (long)p.touringId, deck_index = p.touringDeck, start_date = MasterDate(p.touringStart), return_date = MasterDate(p.touringStart + t.I("touring_span")),
				result_status = status, result_status_mess = status == 3 ? "成功" : status == 1 ? "キャンセル" : "",
				result_reward_list = status == 3 ? ListOf(t.N("reward")).Select(a => new { asset_type_id = (int)a[0], asset_id = (int)a[1], asset_num = (int)a[2] }).ToList<object>() : new List<object>()
			} };
		}

		static object TouringResult(Player p, List<object> used)
		{
			var t = Master.Find(Master.TOURING, "terms_id", p.touringId);
			return new
			{
				terms_id = (long)p.touringId, start_date = t == null ? "" : MasterDate(p.touringStart), return_date = t == null ? "" : MasterDate(p.touringStart + t.I("touring_span")),
				usedAssets = used, toruing_user_data = TouringUser(p, 0), playerState = State(p), playerBasic = Basic(p)
			};
		}
	}
}
