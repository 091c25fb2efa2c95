// Stand-in for the game server: cards, decks, items and characters (card_data/*, card_deck/*, item_data/*, character_data/*).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	static partial class Api
	{
		const int CARD_PAGE = 100;

		internal static Row CardMst(int id) { return Master.Table(10000).FirstOrDefault(x => x.I("card_mst_id") == id); }

		internal static CardRec NewCard(Player p, int mstId)
		{
			var m = CardMst(mstId);
			if (m == null) throw new ApiError(Err.NOT_FOUND, "カードがありません。");
			var c = new CardRec
			{
				dataId = p.nextCardId++, uid = (int)p.id, mstId = mstId, characterId = m.I("character_mst_id"), levelMax = m.I("max_level", 1),
				friendlyMax = m.I("max_kizuna"), toughness = m.I("def_toughness"), performance = m.I("def_performance"), rarity = m.I("rarity"),
				createDateTime = (ulong)Now(), expMax = CardExpMax(m.I("grow_type"), 1)
			};
			p.cards.Add(c);
			int[] pic;
			if (!p.cardPictorial.TryGetValue(mstId, out pic)) p.cardPictorial[mstId] = pic = new int[3];
			pic[0]++;
			return c;
		}

		static Row Grow(int growType, int level) { return Master.Table(10002).FirstOrDefault(x => x.I("grow_type") == growType && x.I("level") == level); }

		// Exp from the current level to the next (CardGrowType.exp of the next level), 0 at the top.
		static int CardExpMax(int growType, int level) { var r = Grow(growType, level + 1); return r == null ? 0 : r.I("exp"); }

		static Row Fusion() { return Master.Table(10004).FirstOrDefault(); }

		// Levels a card the way CardMainCalcUtil computes it: each next level costs its grow row's exp; stats follow
		// MergGrowCardData (default + (max - default) * grow% / 100).
		static void CardExp(Player p, CardRec c, int exp)
		{
			var m = CardMst(c.mstId);
			int g = m.I("grow_type");
			c.expTotal += exp; c.expNum += exp;
			while (c.levelNum < c.levelMax)
			{
				int need = CardExpMax(g, c.levelNum);
				if (need <= 0 || c.expNum < need) break;
				c.expNum -= need; c.levelNum++;
			}
			if (c.levelNum >= c.levelMax) { c.expNum = 0; p.cardPictorial[c.mstId][1] = Math.Max(p.cardPictorial[c.mstId][1], 1); }
			c.expMax = c.levelNum >= c.levelMax ? 0 : CardExpMax(g, c.levelNum);
			var gr = Grow(g, c.levelNum);
			float tp = gr == null ? 0 : float.Parse(gr.S("toughness"), System.Globalization.CultureInfo.InvariantCulture);
			float pp = gr == null ? 0 : float.Parse(gr.S("performance"), System.Globalization.CultureInfo.InvariantCulture);
			c.toughness = m.I("def_toughness") + (int)((m.I("max_toughness") - m.I("def_toughness")) * tp / 100.0f);
			c.performance = m.I("def_performance") + (int)((m.I("max_performance") - m.I("def_performance")) * pp / 100.0f);
		}

		// A card with its master fields filled, for answers the client stores as a whole CardData.
		internal static object FullCard(CardRec k)
		{
			if (k == null) return null;
			var m = CardMst(k.mstId);
			return new
			{
				uid = k.uid, nameMain = m.S("name"), nameSub = m.S("sub_name"), sdCharaAssetName = "sd_" + k.characterId, dataId = k.dataId, mstId = k.mstId, characterId = k.characterId,
				levelNum = k.levelNum, levelMax = k.levelMax, expNum = k.expNum, expMax = k.expMax, expTotal = k.expTotal, toughness = k.toughness, performance = k.performance,
				toughnessMax = m.I("max_toughness"), performanceMax = m.I("max_performance"), attribute = m.I("attribute"), rarity = m.I("rarity"), awake = m.I("awake"),
				friendlyNum = k.friendlyNum, friendlyMax = k.friendlyMax, cost = 0, mergExp = m.I("merg_exp"), price = m.I("price_point"), ticket = m.I("price_ticket"),
				awakeAfterId = m.I("awaking_id"), awakeOriginalId = m.I("awaking_original_id"), storyNewbieMstId = m.I("story_newbie_mst_id"), storyMemberMstId = m.I("story_member_mst_id"),
				growType = m.I("grow_type"), cardType = m.I("card_type"), flavorText = "", illustratorName = "", cvName = "",
				offset_s_x = m.I("offset_s_x"), offset_s_y = m.I("offset_s_y"), offset_l_x = m.I("offset_l_x"), offset_l_y = m.I("offset_l_y"),
				createDateTime = k.createDateTime, isLock = k.isLock, showType = k.showType, seriesMstId = m.I("series_mst_id")
			};
		}

		static CardRec Card(Player p, long dataId)
		{
			var c = p.cards.FirstOrDefault(x => x.dataId == (ulong)dataId);
			if (c == null) throw new ApiError(Err.NOT_FOUND, "カードがありません。");
			return c;
		}

		static bool InDeck(Player p, ulong id) { return p.decks.Any(d => d.cardList.Any(x => x.cardDataId == id)) || p.leaderCardDataId == id; }

		static void RemoveCards(Player p, IEnumerable<CardRec> cs)
		{
			foreach (var c in cs.ToList())
			{
				if (c.isLock != 0 || InDeck(p, c.dataId)) throw new ApiError(Err.INVALID, "使用中または保護中のカードです。");
				p.cards.Remove(c);
			}
		}

		static DeckRec Deck(Player p, int index)
		{
			var d = p.decks.FirstOrDefault(x => x.index == index);
			if (d == null) throw new ApiError(Err.NOT_FOUND, "デッキがありません。");
			return d;
		}

		static void Rank(Player p, DeckRec d)
		{
			var cs = d.cardList.Select(x => p.cards.FirstOrDefault(c => c.dataId == x.cardDataId)).Where(c => c != null).ToList();
			d.performanceRank = cs.Sum(c => c.performance) / 1000 + (cs.Count > 0 ? 1 : 0);
			d.toughnessRank = cs.Sum(c => c.toughness) / 1000 + (cs.Count > 0 ? 1 : 0);
		}

		static void EnsureDecks(Player p)
		{
			for (int i = p.decks.Count; i < 7; i++) p.decks.Add(new DeckRec { index = i + 1, name = "ユニット" + (i + 1), mainFlg = i == 0 ? 1 : 0 });
			// Seven slots a deck, an empty one holding card 0.
			foreach (var d in p.decks) for (int i = 1; i <= 7; i++) if (!d.cardList.Any(x => x.index == i)) d.cardList.Insert(i - 1, new DeckDetail { index = i });
		}

		static object Item(Player p, Row r)
		{
			int n; p.items.TryGetValue(r.I("mstId"), out n);
			if (r.I("mstId") == 1001 || r.I("mstId") == 1002) n = r.I("mstId") == 1001 ? p.jewelBuy : p.jewelFree;	// the jewel items (ItemData.JEWEL_MST) count the jewels
			return new { mstId = r.I("mstId"), group = r.I("group"), name = r.S("name"), type = r.I("type"), listUsedFlg = r.I("listUsedFlg") != 0, flavorText = r.S("flavorText"), unit = r.S("unit"), value = r.I("value"), num = n };
		}

		static void Cards()
		{
			Add("card_data/get_card_list", c =>
			{
				var p = c.P;
				return p.cards.OrderBy(x => x.dataId).Skip(c.Int("index") * CARD_PAGE).Take(CARD_PAGE).ToList();
			});
			Add("card_data/pictorial_data", c =>
			{
				var p = c.P;
				return p.cardPictorial.Select(kv => new { user_id = (int)p.id, card_mst_id = kv.Key, total_num = kv.Value[0], level_max_num = kv.Value[1], kizuna_max_num = kv.Value[2] }).ToList();
			});
			Add("card_data/merg_card_list", c =>
			{
				var p = c.P;
				var b = Card(p, c.Long("base_id"));
				var mats = c.Longs("ids").Select(id => Card(p, id)).Where(x => x != b).Distinct().ToList();
				if (mats.Count == 0) throw new ApiError(Err.INVALID, "素材がありません。");
				var f = Fusion();
				var bm = CardMst(b.mstId);
				float attrBonus = f == null ? 1f : float.Parse(f.S("merg_attribute_exp_bonus"), System.Globalization.CultureInfo.InvariantCulture);
				int exp = 0;
				foreach (var x in mats)
				{
					var m = CardMst(x.mstId);
					bool same = m.I("attribute") == bm.I("attribute") || m.I("attribute") == 4;
					exp += (int)((m.I("merg_exp") + x.expTotal / 2) * (same ? attrBonus : 1f));
				}
				int cost = f != null && f.I("merg_cash_using_flg") != 0 ? f.I("merg_level_up_cash_base") * b.levelNum * mats.Count : 0;
				if (p.money < cost) throw new ApiError(Err.NOT_ENOUGH, "お金が足りません。");
				RemoveCards(p, mats);
				p.money -= cost;
				int ws = f == null ? 1 : f.I("merg_result_success"), wg = f == null ? 0 : f.I("merg_result_great"), wp = f == null ? 0 : f.I("merg_result_perfect");
				int roll = Store.Rnd.Next(Math.Max(1, ws + wg + wp)), result = roll < ws ? 1 : roll < ws + wg ? 2 : 3;
				string bonus = result == 1 ? "merg_bonus_success" : result == 2 ? "merg_bonus_great" : "merg_bonus_perfect";
				exp = (int)(exp * (f == null ? 1f : float.Parse(f.S(bonus, "1"), System.Globalization.CultureInfo.InvariantCulture)));
				CardExp(p, b, exp);
				Progress(p, "card");
				return new { afterCard = FullCard(b), exp = exp, money = cost, result = result, isStoryOpen = false, storyMemberMstId = bm.I("story_member_mst_id") };
			});
			Add("card_data/awake_card_list", c =>
			{
				var p = c.P;
				var b = Card(p, c.Long("base_id"));
				var f = Card(p, c.Long("fusion_id"));
				var m = CardMst(b.mstId);
				int after = m.I("awaking_id");
				if (after == 0 || f == b || f.mstId != b.mstId || CardMst(after) == null) throw new ApiError(Err.INVALID, "覚醒できません。");
				var fu = Fusion();
				int cost = fu != null && fu.I("awake_cash_using_flg") != 0 ? fu.I("awake_level_up_cash_base") * m.I("rarity", 1) : 0;
				if (p.money < cost) throw new ApiError(Err.NOT_ENOUGH, "お金が足りません。");
				RemoveCards(p, new[] { f });
				p.money -= cost;
				// Base and material are used up; a new card of the awaking_id master takes the base's place in decks and as leader.
				var n = NewCard(p, after);
				foreach (var d in p.decks) foreach (var x in d.cardList) if (x.cardDataId == b.dataId) x.cardDataId = n.dataId;
				if (p.leaderCardDataId == b.dataId) p.leaderCardDataId = n.dataId;
				p.cards.Remove(b);
				return new { afterCard = FullCard(n), money = cost };
			});
			Add("card_data/change_protected", c => { var k = Card(c.P, c.Long("data_id")); k.isLock = c.Str("flg") == "true" || c.Int("flg") != 0 ? 1 : 0; return true; });
			Add("card_data/change_showtype", c => { var k = Card(c.P, c.Long("data_id")); k.showType = c.Str("type") == "true" ? 1 : c.Int("type"); return true; });
			Add("card_data/buy_card_list", c =>
			{
				var p = c.P;
				var cs = c.Longs("ids").Select(id => Card(p, id)).Distinct().ToList();
				RemoveCards(p, cs);
				foreach (var k in cs) { var m = CardMst(k.mstId); p.gachaPt += m.I("price_point"); p.ticket += m.I("price_ticket"); }
				return State(p);
			});

			Add("card_deck/get_deck_list", c => { var p = c.P; EnsureDecks(p); return p.decks; });
			Add("card_deck/create_starter", c =>
			{
				var p = c.P;
				EnsureDecks(p);
				int ch = c.Int("char_id");
				if (p.cards.Count == 0)
				{
					// The starter unit: the chosen character's N card first, then the other characters' N cards.
					var starters = Master.Table(10000).Where(x => x.I("starter") != 0).OrderBy(x => x.I("character_mst_id") == ch ? 0 : 1).ThenBy(x => x.I("character_mst_id")).ToList();
					var d = p.decks[0];
					int i = 0;
					foreach (var s in starters.Take(7)) d.cardList[i++].cardDataId = NewCard(p, s.I("card_mst_id")).dataId;
					if (i > 0) p.leaderCardDataId = d.cardList[0].cardDataId;
					if (ch > 0) p.leaderCharacter = ch;
					Rank(p, d);
				}
				return p.decks;
			});
			Add("card_deck/change_deck_name", c => { var d = Deck(c.P, c.Int("index")); d.name = c.Str("name"); return d; });
			Add("card_deck/change_deck_card", c =>
			{
				var p = c.P;
				var d = Deck(p, c.Int("index"));
				var ids = c.Longs("ids");
				d.cardList.Clear();
				int i = 1;
				foreach (var id in ids) { if (id != 0) Card(p, id); d.cardList.Add(new DeckDetail { cardDataId = (ulong)id, index = i++ }); }
				while (i <= 7) d.cardList.Add(new DeckDetail { index = i++ });
				Rank(p, d);
				return d;
			});
			Add("card_deck/set_main_deck", c =>
			{
				var p = c.P;
				var d = Deck(p, c.Int("index"));
				foreach (var x in p.decks) x.mainFlg = x == d ? 1 : 0;
				return p.decks;
			});
			Add("card_deck/reset_deck", c => { var p = c.P; var d = Deck(p, c.Int("index")); foreach (var x in d.cardList) x.cardDataId = 0; Rank(p, d); return d; });
			Add("card_deck/auto_deck", c =>
			{
				var p = c.P;
				var d = Deck(p, c.Int("index"));
				int type = c.Int("type");
				// DeckData.AUTO: 1-3 prefer cards of that attribute (card_mst attribute; 4 = all fits any), 4 the strongest overall.
				Func<CardRec, int> key = k => { int at = CardMst(k.mstId).I("attribute"); return (type >= 1 && type <= 3 && (at == type || at == 4) ? 1 << 20 : 0) + k.performance + k.toughness; };
				var best = p.cards.GroupBy(k => k.characterId).Select(g => g.OrderByDescending(key).First()).OrderByDescending(key).Take(7).ToList();
				d.cardList = Enumerable.Range(1, 7).Select(i => new DeckDetail { cardDataId = i <= best.Count ? best[i - 1].dataId : 0, index = i }).ToList();
				Rank(p, d);
				return d;
			});

			Add("item_data/get_list", c => { var p = c.P; return Master.Rows(Master.ITEM).Where(r => r.I("type") != 99).Select(r => Item(p, r)).ToList(); });
			Add("item_data/use_item", c =>
			{
				var p = c.P;
				int id = c.Int("item_id"), num = Math.Max(1, c.Int("num", 1));
				var r = Master.Find(Master.ITEM, "mstId", id);
				if (r == null) throw new ApiError(Err.NOT_FOUND, "アイテムがありません。");
				AddItem(p, id, -num);
				HealSp(p);
				switch (r.I("effect"))
				{
					case 1: p.Sp += (p.SpMax * r.I("value") + 99) / 100 * num; break;	// a percentage of the AP maximum, rounded up (ItemSelectMain's preview)
					case 2: p.tension += r.I("value") * num; break;
					case 3: p.giftSendNum += r.I("value") * num; break;
					case 4: p.emotional += r.I("value") * num; break;
				}
				return State(p);
			});
			Add("item_shop/add_card_having", c =>
			{
				var p = c.P; int n = Sys("add_card_having_num", 5);
				if (p.cardMax + p.cardAdd + n > Sys("card_limit", 300)) throw new ApiError(Err.INVALID, "キャスト所持枠が制限数を超えてしまう為拡張できません");
				Spend(p, Sys("add_card_having_price", 50)); p.cardAdd += n; return true;
			});

			Add("character_data/get_character_data_list", c => c.P.charas.Values.OrderBy(x => x.characterId).Select(x => CharaData(c.P, x)).ToList());
			Add("character_data/watch_character_profile", c => { var p = c.P; return true; });
			Add("character_data/get_character_data_theatre_talk", c =>
			{
				int id = c.Int("character_mst_id");
				CharaRec cr; c.P.charas.TryGetValue(id, out cr);
				return Talk(id, cr == null ? 1 : cr.lovelyLvNum);
			});
		}

		internal static object CharaData(Player p, CharaRec x)
		{
			return new
			{
				characterId = x.characterId, name = x.name, flavorText = x.flavorText, illustratorName = x.illustratorName, cvName = x.cvName,
				lovelyExp = x.lovelyExp, lovelyExpMax = x.lovelyExpMax, lovelyExpTotal = x.lovelyExpTotal, lovelyLvNum = x.lovelyLvNum, lovelyLvMax = x.lovelyLvMax,
				presentNum = x.presentNum, eventPoint = x.eventPoint, eventRank = x.eventRank, theatreTalk = Talk(x.characterId, x.lovelyLvNum)
			};
		}

		// A character's theatre talk from the masters: the lines its lovely level has reached.
		static List<object> Talk(int id, int lovelyLv)
		{
			var ch = Master.Find(Master.CHARA, "character_mst_id", id);
			if (ch == null) return new List<object>();
			return ch.Rows("talk").Where(t => t.I("lovely_lv") <= lovelyLv).Select(t => (object)new { talkText = t.S("text"), voice = t.S("voice"), faceType = t.I("face") }).ToList();
		}
	}
}
