// Stand-in for the game server: the players' records, kept in memory by uuid and sid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	class CardRec
	{
		public int uid; public ulong dataId; public int mstId; public int characterId;
		public int levelNum = 1, levelMax; public int expNum, expMax = 100, expTotal;
		public int friendlyNum, friendlyMax; public int toughness, performance; public int rarity;
		public int isLock, showType; public ulong createDateTime;
	}

	class DeckDetail { public ulong cardDataId; public int index; }

	class DeckRec
	{
		public string name; public string nickname = ""; public int performanceRank, toughnessRank;
		public int index; public int mainFlg; public int lastUsedFlg;
		public List<DeckDetail> cardList = new List<DeckDetail>();
	}

	class CharaRec
	{
		public int characterId; public string name = "", flavorText = "", illustratorName = "", cvName = "";
		public int lovelyExp, lovelyExpMax = 100, lovelyExpTotal, lovelyLvNum = 1, lovelyLvMax = 10;
		public int presentNum, eventPoint, eventRank;
	}

	class PresentRec
	{
		public ulong id; public int type; public int mstId; public int num; public string message = ""; public int time; public int acceptTime;
	}

	class Player
	{
		public string uuid, sid, takeOverPassword;
		public long id; public string publicId;
		public string name = "", nameReal = "", comment = "", myselfComment = "", thxComment = "";
		public bool canChangeName = true, inviteFlg;
		public int tutorialMainCounter, tutorialMiniFlag;
		public int level = 1, exp, Sp = 21, SpMax = 21, SpTime, jewelFree = 300, jewelBuy, money = 10000, gachaCount, gachaPt = 200;
		public int emotional, tension = 300, ticket = 0, giftSendNum = 3;
		public int cardMax = 101, cardAdd, friendMax = 30, leaderCharacter;
		public ulong leaderCardDataId;
		public ulong nextCardId = 1; public ulong nextPresentId = 1;
		public List<CardRec> cards = new List<CardRec>();
		public List<DeckRec> decks = new List<DeckRec>();
		public Dictionary<int, int> items = new Dictionary<int, int>();
		public Dictionary<int, CharaRec> charas = new Dictionary<int, CharaRec>();
		public Dictionary<int, int[]> cardPictorial = new Dictionary<int, int[]>();
		public List<PresentRec> presents = new List<PresentRec>();
		public List<PresentRec> presentLog = new List<PresentRec>();
		public HashSet<long> friends = new HashSet<long>(), requestsOut = new HashSet<long>(), requestsIn = new HashSet<long>();
		public Dictionary<long, int> friendTime = new Dictionary<long, int>();
		public HashSet<long> visited = new HashSet<long>(), cheered = new HashSet<long>();
		public Dictionary<int, int> storyReads = new Dictionary<int, int>(); public int storyPlaying;
		public Dictionary<int, HashSet<int>> giftsSent = new Dictionary<int, HashSet<int>>();
		public Dictionary<int, MusicalRec> musicals = new Dictionary<int, MusicalRec>(); public int musicalPlaying, musicalLog, musicalDeck, musicalAp; public long musicalFriend;
		public HashSet<int> avatars = new HashSet<int>(), newAvatars = new HashSet<int>(); public Dictionary<int, TheatreDeckRec> theatreDecks = new Dictionary<int, TheatreDeckRec>(); public bool newAvatar;
		public List<StampRec> stamps = new List<StampRec>();
		public List<VisitorRec> visitors = new List<VisitorRec>(); public int harvestTime;
		public int eventPoint, eventTicket; public HashSet<int> bingoOpened = new HashSet<int>(); public HashSet<int> bingoRewarded = new HashSet<int>();
		public List<List<ulong>> gachaResults = new List<List<ulong>>();
		public Dictionary<int, int> goodsBought = new Dictionary<int, int>(), itemsBought = new Dictionary<int, int>(), questsRewarded = new Dictionary<int, int>(), gachaDraws = new Dictionary<int, int>();
		public HashSet<int> questsGot = new HashSet<int>(), sdSeen = new HashSet<int>();
		public HashSet<int> treeUnlocked = new HashSet<int>();
		public int ageYear, ageMonth; public long invitedBy; public string pendingProduct; public Dictionary<string, int> purchases = new Dictionary<string, int>(); public long nextTransaction = 1;
		public int touringStart, touringId, touringDeck; public Dictionary<int, int> bingoBase = new Dictionary<int, int>();
		public int lastLogin, loginBonusDay, loginDays, friendsSeen;
		public Dictionary<string, int> counters = new Dictionary<string, int>();
	}

	static partial class Store
	{
		static Dictionary<string, Player> byUuid, bySid;
		static Dictionary<long, Player> byId;
		static long nextId;
		internal static Random Rnd;

		public static void Reset()
		{
			byUuid = new Dictionary<string, Player>(); bySid = new Dictionary<string, Player>(); byId = new Dictionary<long, Player>();
			nextId = 100001; Rnd = new Random(20150101);
		}

		// Optional data file: the records load at Start and are written back when an answer has changed them.
		class Saved { public long nextId; public List<Player> players; }
		static string dataFile, saved;

		public static void Open(string file)
		{
			dataFile = file; saved = null;
			if (file == null || !File.Exists(file)) return;
			saved = File.ReadAllText(file);
			var s = JsonSerializer.Deserialize<Saved>(saved, Server.Json);
			nextId = Math.Max(nextId, s.nextId);
			foreach (var p in s.players) { byUuid[p.uuid] = p; byId[p.id] = p; if (p.sid != null) bySid[p.sid] = p; }
		}

		public static void Save()
		{
			if (dataFile == null) return;
			string s = JsonSerializer.Serialize(new Saved { nextId = nextId, players = byId.Values.ToList() }, Server.Json);
			if (s == saved) return;
			File.WriteAllText(dataFile + ".tmp", s);
			File.Move(dataFile + ".tmp", dataFile, true);
			saved = s;
		}

		public static Player BySid(string sid) { Player p; return sid != null && bySid.TryGetValue(sid, out p) ? p : null; }
		public static Player ByUuid(string uuid) { Player p; return uuid != null && byUuid.TryGetValue(uuid, out p) ? p : null; }
		public static Player ById(long id) { Player p; return byId.TryGetValue(id, out p) ? p : null; }
		public static Player ByPublicId(string pid) { return byId.Values.FirstOrDefault(x => x.publicId == pid); }
		public static IEnumerable<Player> All { get { return byId.Values; } }

		public static Player Create(string uuid = null)
		{
			var p = new Player { uuid = uuid ?? Guid.NewGuid().ToString(), id = nextId++ };
			p.publicId = (p.id * 7919 % 1000000000).ToString("D9");
			p.name = ""; p.lastLogin = Api.Now(); p.SpTime = Api.Now();
			foreach (var c in Master.Rows(Master.CHARA)) p.charas[c.I("character_mst_id")] = new CharaRec { characterId = c.I("character_mst_id"), name = c.S("name"), flavorText = c.S("flavor_text"), cvName = c.S("cv_name") };
			byUuid[p.uuid] = p; byId[p.id] = p;
			NewSession(p);
			return p;
		}

		public static string NewSession(Player p)
		{
			if (p.sid != null) bySid.Remove(p.sid);
			p.sid = Guid.NewGuid().ToString("N");
			bySid[p.sid] = p;
			return p.sid;
		}

		public static void MarkPaid(string uuid, string productId)
		{
			var p = ByUuid(uuid);
			if (p != null) p.purchases[productId] = 1;
		}
	}
}
