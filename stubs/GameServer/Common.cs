// Stand-in for the game server: rewards (assets), the present box (present_box/*) and take-over of a record.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	// AssetData.TYPE numbers (src/AssetData.cs).
	static class Assets
	{
		public const int NONE = 0, ITEM = 1, CARD = 2, GACHA = 3, EXP = 4, MONEY = 5, EMOTIONAL = 6, FRIENDLY = 7, LOVELY = 8, GIFT_ITEM = 9,
			EVENT = 10, STAMINA = 11, TICKET = 12, AVATAR = 14, AGREE = 16, EVENT_TICKET = 17;
	}

	static partial class Api
	{
		internal static object Asset(int type, int id, int num)
		{
			return new { assetType = type, assetId = id, assetNum = num, assetName = AssetName(type, id) };
		}

		internal static string AssetName(int type, int id)
		{
			switch (type)
			{
				case Assets.MONEY: return "夢石";
				case Assets.GACHA: return "ガチャpt";
				case Assets.TICKET: return "引換券";
				case Assets.STAMINA: return "AP";
				case Assets.CARD: { var r = Master.Table(10000).FirstOrDefault(x => x.I("card_mst_id") == id); return r == null ? "" : r.S("name"); }
				case Assets.ITEM: { var r = Master.Find(Master.ITEM, "mstId", id); return r == null ? "" : r.S("name"); }
				case Assets.GIFT_ITEM: { var r = Master.Table(40100).FirstOrDefault(x => x.I("backstage_present_mst_id") == id); return r == null ? "" : r.S("name"); }
				case Assets.EMOTIONAL: return "EP";
				case Assets.AVATAR: { var r = Master.Table(30000).FirstOrDefault(x => x.I("theatre_avatar_mst_id") == id); return r == null ? "" : r.S("name"); }
			}
			return "";
		}

		// Puts a reward in the player's present box.
		internal static PresentRec Gift(Player p, int type, int id, int num, string message)
		{
			var r = new PresentRec { id = p.nextPresentId++, type = type, mstId = id, num = num, message = message, time = Now() };
			p.presents.Add(r);
			return r;
		}

		// Applies a reward to the record directly.
		internal static void Grant(Player p, int type, int id, int num)
		{
			switch (type)
			{
				case Assets.MONEY: p.jewelFree += num; break;
				case Assets.CARD: for (int i = 0; i < Math.Max(1, num); i++) NewCard(p, id); break;
				case Assets.ITEM: AddItem(p, id, num); break;
				case Assets.GIFT_ITEM: AddItem(p, GiftItemId(id), num); break;
				case Assets.EMOTIONAL: p.emotional += num; break;
				case Assets.GACHA: p.gachaPt += num; break;
				case Assets.EXP: AddExp(p, num); break;
				case Assets.STAMINA: p.Sp += num; break;
				case Assets.TICKET: p.ticket += num; break;
				case Assets.AVATAR: if (p.avatars.Add(id)) p.newAvatars.Add(id); p.newAvatar = true; break;
				case Assets.EVENT: p.eventPoint += num; break;
				case Assets.LOVELY: if (p.charas.ContainsKey(id)) AddLovely(p.charas[id], num); break;
			}
		}

		internal static void AddItem(Player p, int id, int num)
		{
			int have; p.items.TryGetValue(id, out have);
			if (have + num < 0) throw new ApiError(Err.NOT_ENOUGH, "アイテムが足りません。");
			p.items[id] = have + num;
		}

		internal static void AddLovely(CharaRec c, int exp)
		{
			c.lovelyExp += exp; c.lovelyExpTotal += exp;
			while (c.lovelyExp >= c.lovelyExpMax && c.lovelyLvNum < c.lovelyLvMax) { c.lovelyExp -= c.lovelyExpMax; c.lovelyLvNum++; }
		}

		static object PresentData(PresentRec r, bool used)
		{
			string d = DateTimeOffset.FromUnixTimeSeconds(r.time).ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");
			string u = DateTimeOffset.FromUnixTimeSeconds(used ? r.acceptTime : r.time).ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");
			// An accepted present is logged as POP (PresentBoxData.STATUS 2): the present box's history tab lists those.
			return new { id = r.id, status = used ? 2 : 0, asset = Asset(r.type, r.mstId, r.num), message = r.message, isReceive = used, updateDate = u, createDate = d };
		}

		// Counts an action for missions and bingo cells (targets as the master tables name them).
		internal static void Progress(Player p, string target, int n = 1)
		{
			int v; p.counters.TryGetValue(target, out v);
			p.counters[target] = v + n;
		}

		internal static bool HasNewPresent(Player p) { return p.presents.Count > 0; }

		static void Presents()
		{
			Add("present_box/get_list", c =>
			{
				var p = c.P;
				int off = c.Int("offset"), lim = c.Int("limit", 100);
				return p.presents.OrderByDescending(x => x.id).Skip(off).Take(lim).Select(x => PresentData(x, false)).ToList();
			});
			Add("present_box/get_list_num", c => c.P.presents.Count);
			Add("present_box/get_log", c =>
			{
				var p = c.P;
				int off = c.Int("offset"), lim = c.Int("limit", 100);
				return p.presentLog.OrderByDescending(x => x.acceptTime).ThenByDescending(x => x.id).Skip(off).Take(lim).Select(x => PresentData(x, true)).ToList();
			});
			Add("present_box/accept_present", c =>
			{
				var p = c.P;
				var ids = c.Longs("ids");
				var done = new List<ulong>();
				foreach (var r in p.presents.Where(x => ids.Contains((long)x.id)).ToList())
				{
					if (r.type == Assets.CARD && p.cards.Count >= p.cardMax + p.cardAdd) continue;
					Grant(p, r.type, r.mstId, r.num);
					r.acceptTime = Now();
					p.presents.Remove(r); p.presentLog.Add(r);
					done.Add(r.id);
				}
				return done;
			});
		}
	}

	static partial class Store
	{
		// Take-over: the source record moves to the asking device's uuid; the old uuid can no longer log in.
		public static void Move(Player src, string newUuid)
		{
			var cur = ByUuid(newUuid);
			byUuid.Remove(src.uuid);
			if (cur != null) { byUuid.Remove(cur.uuid); if (cur.sid != null) bySid.Remove(cur.sid); byId.Remove(cur.id); }
			src.uuid = newUuid; src.takeOverPassword = null;
			byUuid[newUuid] = src;
			NewSession(src);
		}
	}
}
