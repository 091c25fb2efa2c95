// Stand-in for the game server: friends, requests and search (friend_data/*, theatre_friend/get_visitor_list).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	static partial class Api
	{
		// FRIEND_STAT: NO, REQUEST (sent by me), ACCEPT (sent to me), FRIEND.
		static int FriendStat(Player me, Player o)
		{
			if (me.friends.Contains(o.id)) return 3;
			if (me.requestsOut.Contains(o.id)) return 1;
			if (me.requestsIn.Contains(o.id)) return 2;
			return 0;
		}

		internal static object FriendData(Player me, Player o)
		{
			int t; me.friendTime.TryGetValue(o.id, out t);
			var leader = o.cards.FirstOrDefault(x => x.dataId == o.leaderCardDataId);
			return new
			{
				id = (ulong)o.id, name = o.name, level = o.level, comment = o.comment, message = o.myselfComment, thxComment = o.thxComment,
				stat = FriendStat(me, o), time = o.lastLogin, statUpdateTime = t, leaderCardData = FullCard(leader), leaderCharacter = o.leaderCharacter,
				lovelyRanking = LovelyRanking(o).Select(x => CharaData(o, x)).ToList(), agreeId = 0,
				visit = me.visited.Contains(o.id), cheer = me.cheered.Contains(o.id), friend = me.friends.Contains(o.id),
				gachaPoint = me.friends.Contains(o.id) ? 10 : 5, isNew = t > me.friendsSeen
			};
		}

		static List<object> FriendList(Player me, IEnumerable<long> ids)
		{
			return ids.Select(Store.ById).Where(x => x != null).OrderByDescending(x => { int t; me.friendTime.TryGetValue(x.id, out t); return t; }).Select(x => FriendData(me, x)).ToList();
		}

		static List<int> EachId(Ctx c, Func<Player, Player, int> f)
		{
			var me = c.P;
			var r = new List<int>();
			foreach (var id in c.Longs("ids"))
			{
				var o = Store.ById(id);
				r.Add(o == null || o == me ? 6 : f(me, o));
			}
			return r;
		}

		static void Link(Player a, Player b, bool on)
		{
			if (on) { a.friends.Add(b.id); b.friends.Add(a.id); } else { a.friends.Remove(b.id); b.friends.Remove(a.id); }
			a.requestsOut.Remove(b.id); a.requestsIn.Remove(b.id); b.requestsOut.Remove(a.id); b.requestsIn.Remove(a.id);
			a.friendTime[b.id] = b.friendTime[a.id] = Now();
		}

		static void Friends()
		{
			Add("friend_data/get_friend_data_list", c =>
			{
				var p = c.P;
				var r = FriendList(p, p.friends);
				if (c.Str("is_delete_new") == "true" || c.Int("is_delete_new") != 0) p.friendsSeen = Now();
				return r;
			});
			Add("friend_data/get_friend_accept_list", c =>
			{
				var p = c.P;
				var r = FriendList(p, p.requestsIn);
				if (c.Str("is_delete_new") == "true" || c.Int("is_delete_new") != 0) p.friendsSeen = Now();
				return r;
			});
			Add("friend_data/get_friend_request_list", c => FriendList(c.P, c.P.requestsOut));
			Add("friend_data/find_auto_friend_list", c =>
			{
				var p = c.P;
				var cand = Store.All.Where(x => x != p && !p.friends.Contains(x.id) && !p.requestsOut.Contains(x.id) && x.name.Length > 0)
					.OrderBy(x => Math.Abs(x.level - p.level)).ThenByDescending(x => x.lastLogin).Take(10);
				return cand.Select(x => FriendData(p, x)).ToList();
			});
			Add("friend_data/find_friend_list_by_name", c =>
			{
				var p = c.P;
				string n = c.Str("name");
				int page = Math.Max(0, c.Int("page")), lim = Math.Max(1, c.Int("limit", 20));
				if (n.Length == 0) return new List<object>();
				return Store.All.Where(x => x != p && x.name.Contains(n)).OrderBy(x => x.id).Skip(page * lim).Take(lim).Select(x => FriendData(p, x)).ToList();
			});
			Add("friend_data/find_friend_list_by_public_id", c =>
			{
				var p = c.P;
				var o = Store.ByPublicId(c.Str("public_id"));
				return o == null || o == p ? new List<object>() : new List<object> { FriendData(p, o) };
			});
			Add("theatre_friend/get_visitor_list", c =>
			{
				var p = c.P;
				long uid = c.Long("search_uid");
				if (uid != 0) { var o = Store.ById(uid); return o == null ? new List<object>() : new List<object> { FriendData(p, o) }; }
				return FriendList(p, p.friends);
			});
			Add("friend_data/request_friend", c => new
			{
				orderFriendReq = EachId(c, (me, o) =>
				{
					if (me.friends.Contains(o.id)) return 4;
					if (me.requestsOut.Contains(o.id)) return 3;
					if (me.friends.Count >= me.friendMax) return 1;
					if (o.friends.Count >= o.friendMax) return 2;
					if (me.requestsIn.Contains(o.id)) { Link(me, o, true); return 5; }
					me.requestsOut.Add(o.id); o.requestsIn.Add(me.id);
					me.friendTime[o.id] = o.friendTime[me.id] = Now();
					return 5;
				})
			});
			Add("friend_data/cancel_friend", c => new
			{
				orderFriendCancel = EachId(c, (me, o) =>
				{
					if (!me.requestsOut.Remove(o.id)) return 6;
					o.requestsIn.Remove(me.id);
					return 5;
				})
			});
			Add("friend_data/remove_friend", c => new
			{
				orderFriendDel = EachId(c, (me, o) => { if (!me.friends.Contains(o.id)) return 6; Link(me, o, false); return 5; })
			});
			Add("friend_data/accept_friend", c => new
			{
				orderFriendAdmit = EachId(c, (me, o) =>
				{
					if (!me.requestsIn.Contains(o.id)) return 6;
					if (me.friends.Count >= me.friendMax) return 1;
					if (o.friends.Count >= o.friendMax) return 2;
					Link(me, o, true);
					Progress(me, "friend"); Progress(o, "friend");
					return 5;
				})
			});
			Add("friend_data/reject_friend", c => new
			{
				orderFriendReject = EachId(c, (me, o) =>
				{
					if (!me.requestsIn.Remove(o.id)) return 6;
					o.requestsOut.Remove(me.id);
					return 5;
				})
			});
		}
	}
}
