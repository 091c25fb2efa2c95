// Stand-in for the game server: musicals (rhythm play), their rankings and the event battle lists (musical/*, event_battle/*).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	class MusicalRec { public int highScore, maxCombo, plays, clears, clearRank, comboStatus, lastDeck; public int[] deckMst = new int[7]; }

	static partial class Api
	{
		static int playLog = 1;

		static object Reward(int type, int id, int num, int rarity = 1) { return new { name = AssetName(type, id), type = type, num = num, rarity = rarity, mstId = id }; }

		static object MusicalGame(Player p, Row m, int playingLogId = 0, object tension = null)
		{
			int id = m.I("perform_publicly_mst_id"), lv = m.I("level"), notes = m.I("note_max", 200);
			MusicalRec r; p.musicals.TryGetValue(id, out r);
			bool open = m.I("rank") <= 1 || (p.musicals.ContainsKey(id - 10) && p.musicals[id - 10].clears > 0);
			int[] rankBorder = { notes * 300, notes * 500, notes * 700, notes * 900 };
			int[] comboBorder = { notes / 4, notes / 2, notes * 3 / 4, notes };
			return new
			{
				mm_storyList = new[] { new { m_type = m.I("story_type_1"), m_id = m.I("story_mst_id_1") }, new { m_type = m.I("story_type_2"), m_id = m.I("story_mst_id_2") }, new { m_type = m.I("story_type_3"), m_id = m.I("story_mst_id_3") } },
				mm_rankBorderList = rankBorder,
				mm_rankRewardList = new[] { Reward(Assets.MONEY, 0, 5), Reward(Assets.ITEM, 2001, 1), Reward(Assets.MONEY, 0, 10), Reward(Assets.CARD, 10001 + (id % 7), 1) },
				mm_comboBorderList = comboBorder,
				mm_comboRewardList = comboBorder.Select((b, i) => Reward(Assets.GACHA, 0, 50 * (i + 1))).ToArray(),
				mm_friendPointList = new[] { 1, 2, 3, 4, 5 }, mm_lovePointList = new[] { 5, 10, 15, 20, 30 },
				mm_mstID = id, mm_title = m.S("title"), mm_groupID = m.I("perform_publicly_musical_group_mst_id"), mm_type = Math.Max(1, m.I("type")),
				mm_jacketFilePath = m.S("unityasset"), mm_attribute = m.I("attribute"), mm_sortIndex = id, mm_rank = m.I("rank"), mm_level = lv,
				mm_segment = Math.Max(1, m.I("segment")), mm_needAP = m.I("cost"), mm_damageList = new[] { 0, m.I("boo_damage_value"), m.I("bad_damage_value"), 0, 0, 0 },
				mm_allComboRewardList = new[] { Reward(Assets.MONEY, 0, 10) }, mm_playNumBorderList = new[] { 1, 10 },
				mm_playNumRewardList = new[] { Reward(Assets.GACHA, 0, 100), Reward(Assets.MONEY, 0, 10) },
				mm_mcReward = Reward(Assets.EMOTIONAL, 0, 50), mm_fullComboReward = Reward(Assets.MONEY, 0, 5), mm_perfectComboReward = Reward(Assets.MONEY, 0, 10),
				mm_addExp = 10 * lv, mm_addGacha = 10 * lv, mm_addMoney = 100 * lv, mm_termsByRank = 0,
				mm_unlockText = open ? "" : "ひとつ下の難易度をクリアすると解放されます。", mm_isHitEvent = ActiveEvent() != null && m.I("type") == 3 ? "1" : "0",
				md_playStatus = !open ? 1 : r == null || r.plays == 0 ? 2 : r.clears == 0 ? 3 : 4,
				md_clearRank = r == null ? 0 : r.clearRank, md_comboStatus = r == null ? 1 : Math.Max(1, r.comboStatus),
				md_highScore = r == null ? 0 : r.highScore, md_maxCombo = r == null ? 0 : r.maxCombo, md_totalPlayNum = r == null ? 0 : r.plays,
				md_totalClearNum = r == null ? 0 : r.clears, md_playingLogId = playingLogId,
				md_tensionBonusResult = tension,
				md_getComboRewardFlag = r == null ? 0 : r.maxCombo >= notes ? 15 : r.maxCombo >= notes * 3 / 4 ? 7 : r.maxCombo >= notes / 2 ? 3 : r.maxCombo >= notes / 4 ? 1 : 0,
				md_ranking_manager_id = id
			};
		}

		static Row Perform(int id)
		{
			var m = Master.Table(60000).FirstOrDefault(x => x.I("perform_publicly_mst_id") == id);
			if (m == null) throw new ApiError(Err.NOT_FOUND, "公演がありません。");
			return m;
		}

		static object RankingEntry(Player me, Player o, MusicalRec r, int rank)
		{
			var d = r.deckMst;
			return new
			{
				m_rank = rank, m_user_id = (int)o.id, m_score = r.highScore, m_combo = r.maxCombo,
				m_deck_index_1 = d[0], m_deck_index_2 = d[1], m_deck_index_3 = d[2], m_deck_index_4 = d[3], m_deck_index_5 = d[4], m_deck_index_6 = d[5], m_deck_index_7 = d[6],
				m_friend_card = 0, Friend = FriendData(me, o)
			};
		}

		// The running score battle's (config_type 2) event_battle_config row; null while none runs.
		static Row Battle() { var ev = ActiveEvent(); return ev == null || ev.I("config_type") != 2 ? null : Master.Table(120011).FirstOrDefault(b => b.I("id") == ev.I("config_mst_id")); }

		static decimal Magni(Row b, string k) { return decimal.Parse(b.S(k, "1"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture); }

		static object FinishResult(List<string> loveStories, bool toBox, int evPt, int tickets = 0)
		{
			return new
			{
				loveStoryList = loveStories, memberStoryList = new List<string>(), isGotoPresentBox = toBox, battleOrder = 0,
				addEventTicket = tickets, addEventPoint = evPt, addRankBonusRatio = 1.0f, addItemBonusRatio = 1.0f, addEventBoostStartTime = 0,
				addEventBoostStartPoint = 0f, addEventBoostStartTicket = 0f, addEventBoostActivePoint = 0f, addEventBoostActiveTicket = 0f,
				addBaseEventPoint = evPt, addRankBreakBonusRatio = 1.0f
			};
		}

		static void Musical()
		{
			Add("musical/get_musical_list", c => { var p = c.P; return new { musicalGameDataList = Master.Table(60000).Select(m => MusicalGame(p, m)).ToList() }; });
			Add("musical/spend_by_musical", c =>
			{
				var p = c.P;
				var m = Perform(c.Int("musical_id"));
				HealSp(p);
				bool tutorial = c.Int("main_tutorial_id") != 0;
				p.musicalAp = 0;
				// While a score battle runs, its event chart (type 3) spends the event's tickets instead of AP.
				if (m.I("type") == 3 && Battle() != null)
				{
					if (p.eventTicket < m.I("cost")) throw new ApiError(Err.NOT_ENOUGH, "チケットが足りません。");
					p.eventTicket -= m.I("cost");
				}
				else if (!tutorial)
				{
					if (p.Sp < m.I("cost")) throw new ApiError(Err.NOT_ENOUGH, "APが足りません。");
					if (p.Sp >= p.SpMax) p.SpTime = Now();
					p.Sp -= m.I("cost"); p.musicalAp = m.I("cost");
				}
				object tension = null;
				if (c.Str("is_use_tension") == "true" || c.Int("is_use_tension") != 0)
				{
					if (p.tension < Sys("tension_used", 100)) throw new ApiError(Err.NOT_ENOUGH, "テンションが足りません。");
					p.tension -= Sys("tension_used", 100);
					tension = new { lotteryEffect = new[] { new { type = 1 + Store.Rnd.Next(4), value = 10 * (1 + Store.Rnd.Next(5)) } }, lotterySkillData = (object)null };
				}
				p.musicalPlaying = m.I("perform_publicly_mst_id"); p.musicalLog = playLog++;
				p.musicalDeck = c.Int("deck_index"); p.musicalFriend = c.Long("friend_id");
				return new { playerState = State(p), musicalGameDataList = new[] { MusicalGame(p, m, p.musicalLog, tension) } };
			});
			Add("musical/retry_by_musical", c =>
			{
				var p = c.P;
				var m = Perform(c.Int("musical_id"));
				if (p.musicalPlaying != m.I("perform_publicly_mst_id")) throw new ApiError(Err.INVALID, "公演中ではありません。");
				Spend(p, Master.Table(60001).FirstOrDefault()?.I("retry_used_jewel_num", 10) ?? 10);
				return new { itemStock = Master.Rows(Master.ITEM).Select(r => Item(p, r)).ToList(), playerState = State(p) };
			});
			Add("musical/finish_by_musical", c =>
			{
				var p = c.P;
				// A solo play without a spend (the first tutorial play) reports musical 0: nothing to record.
				if (c.Int("musical_id") == 0) return new { musicalFinishResult = FinishResult(new List<string>(), false, 0), mainQuestClearInfoList = new List<object>() };
				var m = Perform(c.Int("musical_id"));
				int id = m.I("perform_publicly_mst_id");
				if (p.musicalPlaying != id || c.Int("playing_log_id") != p.musicalLog) throw new ApiError(Err.INVALID, "公演中ではありません。");
				p.musicalPlaying = 0;
				MusicalRec r;
				if (!p.musicals.TryGetValue(id, out r)) p.musicals[id] = r = new MusicalRec();
				int score = c.Int("score"), rank = c.Int("rank"), combo = c.Int("combo"), cs = c.Int("combo_status");
				r.plays++;
				bool clear = rank > 0;
				if (clear) { r.clears++; Progress(p, "musical"); }
				r.clearRank = Math.Max(r.clearRank, rank); r.comboStatus = Math.Max(r.comboStatus, cs); r.maxCombo = Math.Max(r.maxCombo, combo);
				DeckRec deck = p.decks.FirstOrDefault(x => x.index == p.musicalDeck) ?? p.decks.FirstOrDefault(x => x.mainFlg == 1);
				var cards = deck == null ? new List<CardRec>() : deck.cardList.Select(x => p.cards.FirstOrDefault(k => k.dataId == x.cardDataId)).Where(k => k != null).ToList();
				if (score > r.highScore) { r.highScore = score; r.deckMst = Enumerable.Range(0, 7).Select(i => i < cards.Count ? cards[i].mstId : 0).ToArray(); }
				int lv = m.I("level");
				var loveStories = new List<string>();
				if (clear)
				{
					AddExp(p, 10 * lv); p.money += 10 * lv;
					foreach (var k in cards)
					{
						k.friendlyNum = Math.Min(k.friendlyMax, k.friendlyNum + 1);
						CharaRec ch;
						if (p.charas.TryGetValue(k.characterId, out ch))
						{
							int before = ch.lovelyLvNum;
							AddLovely(ch, 5 * rank);
							if (ch.lovelyLvNum > before) loveStories.AddRange(Master.Table(80103).Where(s => s.I("character_mst_id") == ch.characterId && s.I("index") > before - 1 && s.I("index") <= ch.lovelyLvNum - 1).Select(s => s.S("story_mst_id")));
						}
					}
					if (rank >= 4) Gift(p, Assets.MONEY, 0, 5, m.S("title") + " Sランク報酬");
				}
				int evPt = 0;
				var ev = ActiveEvent();
				// (Every finished play earns event points, a D rank (0) too: the battle config gives each rank, D's too, a point ratio.)
				if (ev != null) { evPt = score / 1000 + 10 * rank; p.eventPoint += evPt; }
				// A score battle's tickets: item_send_num for each AP the play spent, times its difficulty's magni (and the full combo's), rounded down.
				var b = Battle();
				string diff = new[] { "item_easy_magni", "item_normal_magni", "item_hard_magni", "item_extra_magni" }[Math.Clamp(m.I("rank"), 1, 4) - 1];
				int tickets = b == null ? 0 : (int)Math.Floor(b.I("item_send_num") * p.musicalAp * Magni(b, diff) * (cs >= 2 ? Magni(b, "item_full_magni") : 1));
				p.eventTicket += tickets;
				var f = Store.ById(p.musicalFriend);
				if (f != null && f != p) f.gachaPt += p.friends.Contains(f.id) ? 10 : 5;
				return new { musicalFinishResult = FinishResult(loveStories, clear && rank >= 4, evPt, tickets), mainQuestClearInfoList = new List<object>() };
			});
			Add("musical/get_ranking_data", c =>
			{
				var p = c.P;
				int id = c.Int("ranking_manager_id");
				var all = Store.All.Where(x => x.musicals.ContainsKey(id) && x.musicals[id].highScore > 0).OrderByDescending(x => x.musicals[id].highScore).ToList();
				var list = all.Take(100).Select((x, i) => RankingEntry(p, x, x.musicals[id], i + 1)).ToList();
				var fr = all.Where(x => x == p || p.friends.Contains(x.id)).Select(x => RankingEntry(p, x, x.musicals[id], all.IndexOf(x) + 1)).ToList();
				return new { rankingList = list, rankingFriendData = fr };
			});
			Add("musical/find_friend_actor_list", c =>
			{
				var p = c.P;
				var fr = p.friends.Select(Store.ById).Where(x => x != null).OrderByDescending(x => x.lastLogin);
				var others = Store.All.Where(x => x != p && !p.friends.Contains(x.id) && x.name.Length > 0).OrderBy(x => Math.Abs(x.level - p.level)).Take(10);
				return fr.Concat(others).Take(20).Select(x => FriendData(p, x)).ToList();
			});
			Add("event_battle/get_battle_user_list", c =>
			{
				var p = c.P;
				int id = c.Int("musical_id");
				// The player's opponents with a leader card, three at most (the client shows the player itself first, from its own state).
				var users = Store.All.Where(x => x != p && x.name.Length > 0 && x.cards.Any(k => k.dataId == x.leaderCardDataId)).OrderBy(x => Math.Abs(x.eventPoint - p.eventPoint)).Take(3);
				return new
				{
					musicalMatchingMusicalMstId = id,
					musicalMatchingUserInfoList = users.Select((x, i) => new
					{
						name = x.name, level = x.level, leaderCard = FullCard(x.cards.FirstOrDefault(k => k.dataId == x.leaderCardDataId)), agreeMstId = 0,
						totalEventPoint = x.eventPoint, resultScore = 0, resultCombo = 0, order = i + 2, isMine = false
					}).ToList()
				};
			});
			Add("event_battle/get_char_vote_list", c =>
			{
				var p = c.P;
				var pts = new Dictionary<int, int>();
				foreach (var x in Store.All) if (x.leaderCharacter > 0) { int v; pts.TryGetValue(x.leaderCharacter, out v); pts[x.leaderCharacter] = v + x.eventPoint; }
				var order = p.charas.Values.OrderByDescending(x => pts.ContainsKey(x.characterId) ? pts[x.characterId] : 0).ThenBy(x => x.characterId).ToList();
				return order.Select((x, i) => { var d = CharaData(p, x) as object; return new { characterId = x.characterId, name = x.name, eventPoint = pts.ContainsKey(x.characterId) ? pts[x.characterId] : 0, eventRank = i + 1, lovelyLvNum = x.lovelyLvNum, lovelyLvMax = x.lovelyLvMax }; }).ToList();
			});
		}
	}
}
