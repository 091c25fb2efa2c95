// Stand-in for the game server: connector, accounts, and the player's basic/state/profile methods (user_data/*).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	static partial class Api
	{
		/// <summary>
		/// Registers the account and user_data endpoints and holds helpers that other handlers
		/// share: Basic and State build the profile and status objects, HealSp and AddExp update
		/// stamina and level, and Spend takes jewels. Stamina refills lazily: HealSp adds one point
		/// for each stamina_recover_time seconds since SpTime (300 when the first row of table
		/// 50000 lacks that key) and keeps the leftover seconds, so State calls it before it
		/// reports. AddExp repeats level-ups against table 50100, using level × 100 when a level
		/// has no row, up to level 200; each level-up raises the limits from the new level's row
		/// and refills stamina to at least the new maximum. The login bonus pays once per value of
		/// Now()/86400 and cycles through seven amounts.
		/// </summary>
		static void Account()
		{
			AddInt("ralnezo/connector", c =>
			{
				string host = "127.0.0.1", b = "http://" + host + ":" + Server.Port;
				return new { url = b + "/symfony/web/app.php/", host = host, adx_url = b + "/contents/asset/", assetbundle_url = b + "/contents/asset/AssetBundles/" };
			});
			AddInt("ralnezo/account/create", c => Keys(Store.Create()));
			AddInt("ralnezo/account/login", c =>
			{
				var p = Store.ByUuid(c.Str("uuid"));
				if (p == null) throw new ApiError(1, "unknown uuid");
				Store.NewSession(p); p.lastLogin = Now();
				return Keys(p);
			});
			AddInt("test/test_create_user", c =>
			{
				string uuid = c.Str("uuid");
				var p = string.IsNullOrEmpty(uuid) || Store.ByUuid(uuid) != null ? Store.Create() : Store.Create(uuid);
				return new { mL = new { uuid = p.uuid }, mS = new { sid = p.sid } };
			});
			// Invite codes: the serial is another player's public id.
			AddInt("atom/auth", c =>
			{
				var p = c.P;
				var o = Store.ByPublicId(c.Str("serial"));
				int status = o == null ? 7 : o == p ? 6 : p.invitedBy != 0 ? 5 : 1;
				if (status == 1)
				{
					p.invitedBy = o.id; p.inviteFlg = true;
					Gift(p, Assets.MONEY, 0, 50, "招待特典"); Gift(o, Assets.MONEY, 0, 50, "招待特典");
				}
				return new { resultStatus = status, campaignName = status == 1 ? "友達招待" : "", acceptanceMessage = status == 1 ? "プレゼントボックスに特典を送りました。" : "" };
			});
			// The player's own invite code (its public id, the serial atom/auth takes) and the campaign of the "invite" table.
			AddInt("atom/inviteCode", c =>
			{
				var p = Store.BySid(c.Str("sid"));
				if (p == null) throw new ApiError(1, "unknown sid");
				var r = Master.Rows("invite").FirstOrDefault();
				string cid = r == null ? "" : r.S("campaign_code");
				return new
				{
					invitedNum = Store.All.Count(x => x.invitedBy == p.id), invitedNumLimit = r == null ? 0 : r.I("invited_num_limit"), inviteCode = p.publicId,
					campaignCode = cid, inviteMessage = r == null ? "" : r.S("invite_message"),
					invite_data = System.Text.Json.JsonSerializer.Serialize(new { code = p.publicId, cid = cid })
				};
			});
		}

		static object Keys(Player p) { return new { login_key = new { uuid = p.uuid }, session_key = new { sid = p.sid } }; }

		internal static object Basic(Player p)
		{
			return new
			{
				id = p.id, name = p.name, nameReal = p.nameReal, canChangeName = p.canChangeName, serverTimeNow = Now(), serverTimeDiff = 0, localTime = 0,
				myselfComment = p.myselfComment, thxComment = p.thxComment, comment = p.comment, tutorialMainCounter = p.tutorialMainCounter,
				tutorialMiniFlag = p.tutorialMiniFlag, publicId = p.publicId, inviteFlg = p.inviteFlg, assetVersion = 1, cardSlotLimit = Sys("card_limit", 300)
			};
		}

		// The user-data system row (UserDataSystem, id 1): limits and prices.
		internal static int Sys(string k, int d) { var r = Master.Table(50000).FirstOrDefault(); return r == null ? d : r.I(k, d); }
		internal static int SP_HEAL_SEC { get { return Sys("stamina_recover_time", 300); } }

		internal static void HealSp(Player p)
		{
			int now = Now();
			if (p.Sp >= p.SpMax) { p.SpTime = now; return; }
			int n = (now - p.SpTime) / SP_HEAL_SEC;
			if (n <= 0) return;
			p.Sp = Math.Min(p.SpMax, p.Sp + n);
			p.SpTime = p.Sp >= p.SpMax ? now : p.SpTime + n * SP_HEAL_SEC;
		}

		internal static int ExpMax(int level)
		{
			var r = Master.Table(50100).FirstOrDefault(x => x.I("lv") == level);
			return r == null ? level * 100 : r.I("exp");
		}

		internal static void AddExp(Player p, int exp)
		{
			p.exp += exp;
			while (p.exp >= ExpMax(p.level) && p.level < 200)
			{
				p.exp -= ExpMax(p.level); p.level++;
				var r = Master.Table(50100).FirstOrDefault(x => x.I("lv") == p.level);
				if (r != null) { p.SpMax = r.I("stamina_max", p.SpMax); p.friendMax = r.I("friend_max", p.friendMax); p.cardMax = r.I("card_max", p.cardMax); }
				HealSp(p); p.Sp = Math.Max(p.Sp, p.SpMax);
			}
		}

		internal static object State(Player p)
		{
			HealSp(p);
			var ev = ActiveEvent();
			return new
			{
				level = p.level, exp = p.exp, expMax = ExpMax(p.level), Sp = p.Sp, SpMax = p.SpMax, SpTime = p.Sp >= p.SpMax ? Now() : p.SpTime + (p.SpMax - p.Sp) * SP_HEAL_SEC, SpHealSec = SP_HEAL_SEC,
				jewel = p.jewelFree + p.jewelBuy, jewelFree = p.jewelFree, jewelBuy = p.jewelBuy, money = p.money, gacha = p.gachaPt,
				emotional = p.emotional, tension = p.tension, tensionUsed = Sys("tension_used", 100), ticket = p.ticket,
				leaderCardDataId = p.leaderCardDataId, leaderCharacter = p.leaderCharacter,
				friendNum = p.friends.Count, friendMax = p.friendMax, cardMax = p.cardMax, cardAdd = p.cardAdd, giftSendNum = p.giftSendNum,
				spectatorMax = 5, spectatorAdd = 0, emotionalMax = 1000, emotionalAdd = 0, harvestEPNormal = 100, harvestEPRare = 10,
				lovelyRanking = LovelyRanking(p),
				eventMangerMstId = ev == null ? 0 : ev.I("id"), eventEnableFlag = ev != null, eventPoint = p.eventPoint,
				eventTicketNum = p.eventTicket, eventTicketTotal = 0, eventRankingRank = EventRank(p), eventRankingPrevRank = 0,
				eventCharacterList = new List<object>(), eventRankingShowIndex = 0, eventPointBoostId = 0, eventPointBoostSec = 0UL,
				agreeId = 0, systemMst = new { }, localSp = p.Sp, remainSec = 0
			};
		}

		internal static List<CharaRec> LovelyRanking(Player p)
		{
			return p.charas.Values.OrderByDescending(x => x.lovelyExpTotal).ThenBy(x => x.characterId).Take(3).ToList();
		}

		static void Users()
		{
			Add("player_basic", c => Basic(c.P));
			Add("user_data/get_basic", c => Basic(c.P));
			Add("user_data/get_basic_server_time", c => Basic(c.P));
			Add("user_data/get_state", c => State(c.P));
			Add("user_data/get_detail", c => State(c.P));
			Add("user_data/get_badge_state", c =>
			{
				var p = c.P;
				return new
				{
					backstage = HasNewPresent(p), musical = false, story = UnreadStories(p) > 0,
					friend = p.requestsIn.Count > 0, avatar = p.newAvatar, collection_tree = false
				};
			});
			Add("common/login_check", c => { c.P.lastLogin = Now(); return true; });
			Add("user_data/create_user", c => { var p = c.P; return true; });
			Add("login_bonus/get_list", c =>
			{
				var p = c.P;
				int day = Now() / 86400;
				if (p.loginBonusDay == day) return new { bonusInfoList = new List<object>(), musicalHelpNum = 0, musicalHelpPoint = 0 };
				p.loginBonusDay = day; p.loginDays++;
				int idx = (p.loginDays - 1) % 7;
				var items = new List<object>();
				for (int i = 0; i < 7; i++) items.Add(Asset(Assets.MONEY, 0, 10 * (i + 1)));
				Gift(p, Assets.MONEY, 0, 10 * (idx + 1), "ログインボーナス");
				return new
				{
					bonusInfoList = new[] { new { bonusType = 1, charaId = p.charas.ContainsKey(p.leaderCharacter) ? p.leaderCharacter : p.charas.Keys.Min(), text = "連続ログインボーナス", getIdx = idx, itemList = items, completeBonus = Asset(Assets.MONEY, 0, 100) } },
					musicalHelpNum = 0, musicalHelpPoint = 0
				};
			});
			Func<Ctx, Action<Player, string>, object> name = (c, set) =>
			{
				string n = c.Str("name").Trim();
				if (n.Length == 0 || n.Length > 16) throw new ApiError(Err.INVALID, "名前を入力してください。");
				set(c.P, n);
				return Basic(c.P);
			};
			Add("user_data/entry_player_name", c => name(c, (p, n) => { p.name = n; }));
			Add("user_data/entry_player_name_real", c => name(c, (p, n) => { p.nameReal = n; }));
			Add("user_data/entry_player_name_both", c => name(c, (p, n) => { p.name = n; p.nameReal = n; }));
			Add("user_data/entry_player_comment", c =>
			{
				var p = c.P;
				if (c.Has("myself")) p.myselfComment = c.Str("myself");
				if (c.Has("thx")) p.thxComment = c.Str("thx");
				if (c.Has("comment")) p.comment = c.Str("comment");
				return Basic(p);
			});
			Add("user_data/update_tutorial_main", c =>
			{
				var p = c.P;
				p.tutorialMainCounter = Math.Max(p.tutorialMainCounter, c.Int("tutorialMainID"));
				return Basic(p);
			});
			Add("user_data/update_tutorial_mini", c =>
			{
				var p = c.P;
				int id = c.Int("tutorialMiniID");
				if (id > 0 && id < 31) p.tutorialMiniFlag |= 1 << id;
				return Basic(p);
			});
			Add("user_data/heal_stamina", c =>
			{
				var p = c.P;
				HealSp(p);
				Spend(p, Sys("stamina_heal_jewel_num", 10));
				p.Sp += p.SpMax; p.SpTime = Now();
				return State(p);
			});
			Add("user_data/heal_gift_send_num", c =>
			{
				var p = c.P;
				int heal = Math.Max(1, c.Int("heal", 1));
				Spend(p, 10 * heal);
				p.giftSendNum += heal;
				return State(p);
			});
			Add("user_data/set_leader_char", c => { var p = c.P; int id = c.Int("char_id"); if (!p.charas.ContainsKey(id)) return false; p.leaderCharacter = id; return true; });
			Add("user_data/set_leader_card", c =>
			{
				var p = c.P;
				var card = p.cards.FirstOrDefault(x => x.dataId == (ulong)c.Long("date_id"));
				if (card == null) return false;
				p.leaderCardDataId = card.dataId;
				return true;
			});
			Add("user_data/get_take_over_data", c =>
			{
				var p = c.P;
				if (p.takeOverPassword == null) p.takeOverPassword = Store.Rnd.Next(10000000, 99999999).ToString();
				return new { takeOverId = p.publicId, password = p.takeOverPassword, validTime = (ulong)(Now() + 7 * 86400) * 1000 };
			});
			Add("user_data/take_over_user", c =>
			{
				var me = c.P;
				var src = Store.ByPublicId(c.Str("take_over_id"));
				if (src == null || src.takeOverPassword == null || src.takeOverPassword != c.Str("password") || src == me)
					throw new ApiError(Err.INPUT_MISTAKE, "IDまたはパスワードが違います。");
				Store.Move(src, c.Str("uuid"));
				return true;
			});
			Add("devparam", c => { var r = Master.Find("configdev", "id", c.Int("id", 1)); if (r == null) throw new ApiError(Err.NOT_FOUND, "設定がありません。"); return float.Parse(r.S("value"), System.Globalization.CultureInfo.InvariantCulture); });
			Add("news_info/banner_list", c =>
			{
				var list = Master.Rows(Master.BANNER).Select(r => new { assetName = r.S("assetName"), scene_id = r.I("scene_id"), info_mst_id = r.I("info_mst_id") }).ToList<object>();
				var ev = ActiveEvent();
				if (ev != null) list.Add(new { assetName = "banner_event_" + ev.I("id"), scene_id = 2, info_mst_id = 0 });
				return list;
			});
			Add("test/test_memcache", c => new { playerBasic = Basic(c.P) });
			Add("test/test_apc", c => new { playerState = State(c.P) });
		}

		// Spends jewels: free ones first, then bought ones.
		internal static void Spend(Player p, int jewel)
		{
			if (p.jewelFree + p.jewelBuy < jewel) throw new ApiError(Err.NOT_ENOUGH, "ジュエルが足りません。");
			int f = Math.Min(p.jewelFree, jewel);
			p.jewelFree -= f; p.jewelBuy -= jewel - f;
		}
	}
}
