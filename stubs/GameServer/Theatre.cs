// Stand-in for the game server: theatre avatars and decks, visitors (spectators), friend visits and cheers (theatre_avatar/*, theatre_visitor/*, theatre_friend/*).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	/// <summary>
	/// Serves the theatre requests from in-memory player state and avatar table 30000.
	/// EnsureTheatre gives a player who has no avatars every avatar with zero price and zero jewel
	/// cost, and builds deck 1 from the first owned piece of each type; AvatarLists and DeckOf call
	/// it before they read deck 1. Visitors adds visitors lazily, one for each 600 seconds since
	/// harvestTime and at most five, each in the lowest free seat index and named after a random
	/// friend when there is one; harvesting grants each due visitor's reward and restarts its
	/// timer. A deck change first buys the listed avatars with jewels or EP, then rejects any piece
	/// the player does not own. A cheer adds a stamp to the friend's theatre, once per target, and
	/// awards gacha points.
	/// </summary>
	class TheatreDeckRec { public int stageId, wallId, floorId, chairId; public int[] interiorId = new int[0]; }
	class VisitorRec { public int id, index, spectatorUserId, rarity, assetType, assetId, assetNum, lastHarvestDate, nextHarvestDate, visitorType; public string name, text; }
	class StampRec { public int stamp_mst_id; public float stamp_pos_x, stamp_pos_y; }

	static partial class Api
	{
		const int VISITOR_SPAN = 600;
		static int visitorId = 1;

		static IEnumerable<Row> Avatars() { return Master.Table(30000); }

		static void EnsureTheatre(Player p)
		{
			if (p.avatars.Count == 0) foreach (var a in Avatars().Where(x => x.I("price") == 0 && x.I("jewel") == 0)) p.avatars.Add(a.I("theatre_avatar_mst_id"));
			if (!p.theatreDecks.ContainsKey(1))
			{
				Func<int, int> first = t => Avatars().Where(x => x.I("type") == t && p.avatars.Contains(x.I("theatre_avatar_mst_id"))).Select(x => x.I("theatre_avatar_mst_id")).FirstOrDefault();
				p.theatreDecks[1] = new TheatreDeckRec { stageId = first(0), wallId = first(1), floorId = first(2), chairId = first(3), interiorId = new[] { first(4) }.Concat(new int[11]).ToArray() };
			}
		}

		static object AvatarLists(Player me, Player owner)
		{
			EnsureTheatre(owner);
			var deck = owner.theatreDecks[1];
			// An interior piece (type 4) goes on the wall or the floor (AvatarData.INTERIOR_WALL 5, INTERIOR_FLOOR 6): position 0 is the wall.
			Func<int, List<object>> list = t => Avatars().Where(x => x.I("type") == t).Select(x =>
			{
				int id = x.I("theatre_avatar_mst_id");
				bool have = owner.avatars.Contains(id);
				int used = new[] { deck.stageId, deck.wallId, deck.floorId, deck.chairId }.Count(v => v == id) + deck.interiorId.Count(v => v == id);
				return (object)new
				{
					id = id, idx = x.I("priority"), name = x.S("name"), price = x.I("price"), assetName = x.S("unityasset"), interiorPlace = t == 4 ? (x.I("position") == 0 ? 5 : 6) : t, num = have ? 1 : 0, isOpen = have || x.I("sale_flg") != 0,
					isNew = have && owner.newAvatars.Contains(id), isSale = x.I("sale_flg") != 0, isBuy = x.I("sale_flg") != 0, unlockText = have ? "" : x.S("text"), unlockId = 0, unlockValue = 0, unlockSubValue = 0,
					skillName = "", skillText = "", skillType = 0, skillTarget = 0, skillValue = 0, effectId = 0, effectBonus = 0f,
					seriesName = x.I("series_mst_id") == 0 ? null : Master.Table(1100).Where(r => r.I("series_mst_id") == x.I("series_mst_id")).Select(r => r.S("name")).FirstOrDefault() ?? "", seriesText = "", seriesType = 0, seriesTarget = 0, seriesValue = 0, seriesId = x.I("series_mst_id")
				};
			}).ToList();
			return new { stageList = list(0), wallList = list(1), floorList = list(2), chairList = list(3), interiorList = list(4), playerState = me == owner ? State(me) : null };
		}

		static object DeckOf(Player p, int index)
		{
			EnsureTheatre(p);
			TheatreDeckRec d;
			if (!p.theatreDecks.TryGetValue(index, out d)) d = p.theatreDecks[1];
			return new { theatreDeck = d };
		}

		// Visitors arrive one per span up to the spectator limit; each one's reward can be harvested a span after it came or was last harvested.
		static List<VisitorRec> Visitors(Player p)
		{
			int now = Now();
			if (p.harvestTime == 0) p.harvestTime = now - VISITOR_SPAN;
			while (p.visitors.Count < 5 && p.harvestTime + VISITOR_SPAN <= now)
			{
				int arrive = p.harvestTime;
				p.harvestTime += VISITOR_SPAN;
				int rar = Store.Rnd.Next(10) == 0 ? 2 : 1;
				var f = p.friends.Select(Store.ById).Where(x => x != null).OrderBy(x => Store.Rnd.Next()).FirstOrDefault();
				int idx = Enumerable.Range(1, 5).First(i => p.visitors.All(v => v.index != i));
				p.visitors.Add(new VisitorRec
				{
					id = visitorId++, index = idx, spectatorUserId = f == null ? 0 : (int)f.id, name = f == null ? "お客さん" : f.name, text = "楽しかった！",
					rarity = rar, assetType = Assets.EMOTIONAL, assetId = 0, assetNum = rar == 2 ? 50 : 10, lastHarvestDate = arrive, nextHarvestDate = arrive + VISITOR_SPAN,
					visitorType = f == null ? 0 : 1
				});
			}
			if (p.visitors.Count >= 5) p.harvestTime = now;
			return p.visitors;
		}

		static object VisitorList(Player p, Player owner)
		{
			return new { visitorList = Visitors(owner).Select(v => new
			{
				v.id, userId = (int)owner.id, v.index, v.spectatorUserId, status = Now() >= v.nextHarvestDate ? 2 : 1, v.name, v.text, v.rarity, v.assetType, v.assetId, v.assetNum, v.lastHarvestDate, v.nextHarvestDate,
				visitorType = owner == p ? v.visitorType : 1
			}).ToList() };
		}

		static void Theatre()
		{
			Add("theatre_avatar/get_series_list", c =>
			{
				// By series id 0..3: how many pieces make the whole series (its avatar rows), and its bonus (none for 0, no series).
				var p = c.P;
				var series = Enumerable.Range(0, 4).Select(i => { int n = Avatars().Count(a => a.I("series_mst_id") == i); return new { num = n, bonus = i == 0 || n == 0 ? 0f : 0.05f }; }).ToList();
				return new { seriesDataList = series };
			});
			Add("theatre_avatar/get_avatar_list", c => AvatarLists(c.P, c.P));
			Add("theatre_avatar/get_friend_avatar_list", c => { var o = Store.ById(c.Long("friend_id")); if (o == null) throw new ApiError(Err.NOT_FOUND, "プレイヤーがいません。"); return AvatarLists(c.P, o); });
			Add("theatre_avatar/is_new_avatar", c => c.P.newAvatars.Count > 0);
			Add("theatre_avatar/close_new_avatar", c => { var p = c.P; p.newAvatars.Clear(); p.newAvatar = false; return true; });
			Add("theatre_avatar/get_avatar_deck_data", c => DeckOf(c.P, c.Int("deck_index", 1)));
			Add("theatre_avatar/get_friend_avatar_deck_data", c => { var o = Store.ById(c.Long("friend_id")); if (o == null) throw new ApiError(Err.NOT_FOUND, "プレイヤーがいません。"); return DeckOf(o, c.Int("deck_index", 1)); });
			Add("theatre_avatar/change_avatar_deck", c =>
			{
				var p = c.P;
				EnsureTheatre(p);
				foreach (var id in c.Longs("buy_list").Distinct())
				{
					var a = Avatars().FirstOrDefault(x => x.I("theatre_avatar_mst_id") == id);
					if (a == null || a.I("sale_flg") == 0 || p.avatars.Contains((int)id)) throw new ApiError(Err.INVALID, "購入できません。");
					if (a.I("jewel") > 0) Spend(p, a.I("jewel"));
					else { if (p.emotional < a.I("price")) throw new ApiError(Err.NOT_ENOUGH, "EPが足りません。"); p.emotional -= a.I("price"); }
					p.avatars.Add((int)id);
				}
				var ids = new[] { c.Int("stage_id"), c.Int("wall_id"), c.Int("floor_id"), c.Int("chair_id") };
				var interiors = c.Longs("interior_list").Select(x => (int)x).ToArray();
				if (ids.Concat(interiors).Any(x => x != 0 && !p.avatars.Contains(x))) throw new ApiError(Err.INVALID, "持っていないアバターです。");
				p.theatreDecks[c.Int("deck_index", 1)] = new TheatreDeckRec { stageId = ids[0], wallId = ids[1], floorId = ids[2], chairId = ids[3], interiorId = interiors };
				return AvatarLists(p, p);
			});

			Add("theatre_visitor/get_spectator_list", c => VisitorList(c.P, c.P));
			Add("theatre_visitor/update_spectator_list", c => VisitorList(c.P, c.P));
			Add("theatre_visitor/update_friend_spectator_list", c => { var o = Store.ById(c.Long("friend_id")); if (o == null) throw new ApiError(Err.NOT_FOUND, "プレイヤーがいません。"); return VisitorList(c.P, o); });
			Add("theatre_visitor/harvest_spectator_list", c =>
			{
				var p = c.P;
				var idx = c.Longs("index_list");
				foreach (var v in Visitors(p).Where(v => idx.Contains(v.index) && Now() >= v.nextHarvestDate).ToList())
				{
					Grant(p, v.assetType, v.assetId, v.assetNum);
					v.lastHarvestDate = Now(); v.nextHarvestDate = v.lastHarvestDate + VISITOR_SPAN;	// the visitor stays in its seat (the client keeps seats by index)
					Progress(p, "harvest");
				}
				return VisitorList(p, p);
			});

			Add("theatre_friend/visit_friend_theatre", c =>
			{
				var p = c.P;
				var o = Store.ById(c.Long("friend_uid"));
				if (o == null || o == p) return false;
				p.visited.Add(o.id);
				return true;
			});
			Add("theatre_friend/cheer_friend_theatre", c =>
			{
				var p = c.P;
				var o = Store.ById(c.Long("friend_uid"));
				if (o == null || o == p) throw new ApiError(Err.NOT_FOUND, "プレイヤーがいません。");
				if (!p.cheered.Add(o.id)) throw new ApiError(Err.INVALID, "もう応援しました。");
				o.stamps.Add(new StampRec { stamp_mst_id = c.Int("stamp_mst_id"), stamp_pos_x = float.Parse(c.Str("stamp_pos_x", "0"), System.Globalization.CultureInfo.InvariantCulture), stamp_pos_y = float.Parse(c.Str("stamp_pos_y", "0"), System.Globalization.CultureInfo.InvariantCulture) });
				int pt = p.friends.Contains(o.id) ? 10 : 5;
				p.gachaPt += pt;
				Progress(p, "cheer");
				CharaRec ch; o.charas.TryGetValue(o.leaderCharacter, out ch);
				var talk = ch == null ? null : Master.Find(Master.CHARA, "character_mst_id", ch.characterId)?.Rows("talk").FirstOrDefault();
				return new { assets = new List<object> { Asset(Assets.GACHA, 0, pt) }, friendlyLevel = ch == null ? 0 : ch.lovelyLvNum, talkText = talk == null ? "" : talk.S("text"), voice = talk == null ? "" : talk.S("voice") };
			});
			Add("theatre_friend/get_cheer_stamp_list", c => c.P.stamps);
			Add("theatre_friend/get_cheer_stamp_asset_list", c => Master.Rows(Master.STAMP).Select(r => new { mst_id = r.I("mst_id"), name = r.S("name"), asset_name = r.S("asset_name"), se_name = r.S("se_name") }).ToList());
		}
	}
}
