/// <summary>
/// Holds test friend data: two visitor-count constants, a thirty-flag enable table, eight friends
/// and twenty-six other players. Each player is a FriendData built from a name and a message.
/// </summary>
public class TestFriendData : Singleton<TestFriendData>
{
	//本当は Visitor数は 30体だけど開発用機でメモリ足りないので
	public const int FRIEND_VISITOR_NUM = 6;
	/// <summary>
	/// This has the same value as FRIEND_VISITOR_NUM, but the two are separate constants and can
	/// change independently.
	/// </summary>
	public const int OTHER_VISITOR_NUM = 6;

	/// <summary>
	/// Thirty flags in five rows of six; nothing here ties their count to either constant.
	/// </summary>
	public static bool[] FriendVisitorEnableTable =
	{
		true, false, true, false, true, false,
		false, true, false,false,false,true,
		false,true,false,false,true,false,
		true,false,true,false,false,false,
		false,true,false,true,false,true,
	};
	
	/// <summary>
	/// A plain holder whose constructor sets only name and message, so index, uid and the three
	/// asset fields stay at zero until assigned.
	/// </summary>
	public class FriendData
	{
		public int    index;
		public ulong  uid;
		public string name;
		public string msg;
		public int    assetType;
		public int    assetId;
		public int    assetNum;
	
		public FriendData(string name_,string msg_)
		{
			name  = name_;
			msg   = msg_;
		}
	}
	
	/// <summary>
	/// This is an instance field, unlike the static enable table, so it is reached through the
	/// singleton instance.
	/// </summary>
	public FriendData[] friendList =
	{
		new FriendData("エミー・ローズ", "結婚して！！"),
		new FriendData("真宮寺 さくら", "大正桜に浪漫の嵐！"),
		new FriendData("アリシア", "ご苦労さま！"),
		new FriendData("パイ・チェン", "功夫が足りないわ！"),
		new FriendData("アリサ", "・・・・・・・"),
		new FriendData("アミティ", "フィーバー！！"),
		new FriendData("タオ", "がんばって戦います"),
		new FriendData("うらら", "チューチュー！！"),
	};
	
	/// <summary>
	/// Twenty-six entries lettered A to Z; from the eighth entry on, every message is the same.
	/// </summary>
	public FriendData[] otherList =
	{
		new FriendData("通りすがりＡ","よろしくね！"),
		new FriendData("通りすがりＢ","イベント頑張れ！"),
		new FriendData("通りすがりＣ","ＥＰが足りない！"),
		new FriendData("通りすがりＤ","ＳＲおめでとう！"),
		new FriendData("通りすがりＥ","フレンド募集中！"),
		new FriendData("通りすがりＦ","ＳＲ欲しい！"),
		new FriendData("通りすがりＧ","お邪魔します"),
		new FriendData("通りすがりＨ","ガチ勢募集中！"),
		new FriendData("通りすがりＩ","ガチ勢募集中！"),
		new FriendData("通りすがりＪ","ガチ勢募集中！"),
		new FriendData("通りすがりＫ","ガチ勢募集中！"),
		new FriendData("通りすがりＬ","ガチ勢募集中！"),
		new FriendData("通りすがりＭ","ガチ勢募集中！"),
		new FriendData("通りすがりＮ","ガチ勢募集中！"),
		new FriendData("通りすがりＯ","ガチ勢募集中！"),
		new FriendData("通りすがりＰ","ガチ勢募集中！"),
		new FriendData("通りすがりＱ","ガチ勢募集中！"),
		new FriendData("通りすがりＲ","ガチ勢募集中！"),
		new FriendData("通りすがりＳ","ガチ勢募集中！"),
		new FriendData("通りすがりＴ","ガチ勢募集中！"),
		new FriendData("通りすがりＵ","ガチ勢募集中！"),
		new FriendData("通りすがりＶ","ガチ勢募集中！"),
		new FriendData("通りすがりＷ","ガチ勢募集中！"),
		new FriendData("通りすがりＸ","ガチ勢募集中！"),
		new FriendData("通りすがりＹ","ガチ勢募集中！"),
		new FriendData("通りすがりＺ","ガチ勢募集中！"),
	};
}
