/*
 * Holds in-memory test data for the theater screens as a singleton: the theater layout ids, friend
 * and love points per idol, a random present drop, and lists of operator notices, friend messages
 * and presents. Each Load method rebuilds its data from the hard-coded arrays in this class or
 * from random values, and replaces whatever was stored before. The matching Get method returns the
 * stored object or list itself, so changes a caller makes through it change the stored data. Until
 * its Load method runs, a getter returns null, or an empty list for the ArrayList fields;
 * GetIdolStat logs an error in that case. The friend message loader reads the friend and
 * non-friend lists of TestFriendData, so that singleton must hold data first.
 */
using UnityEngine;
using System.Collections;

public class TestTheaterData : Singleton<TestTheaterData>
{
	public const int  AVATOR_HAVE_MAX = 1;		// アバター保有可能数
	public const int  INTERIOR_HAVE_MAX = 8;		// インテリア保有可能数

	/// <summary>
	/// Of this group, only MAX_PRESENT_NUM is applied in this class, by the PresentNum setter.
	/// </summary>
	public const int MAX_EP = 999999;
	public const int MAX_STONE = 9999;		// 石(強化素材)最大数
	public const int MAX_TP = 1000;
	public const int MAX_PRESENT_NUM = 99;
	public const int FRUIT_MAX_BORN_SEC = 150;
	/// <summary>
	/// Size of the idol stat array; GetIdolStat rejects ids at or above this value, and slot 0 is
	/// never filled, so ids 1 to 7 return objects.
	/// </summary>
	public const int IDOL_NUM_MAX = 8;	// アイドルの数

	/// <summary>
	/// Cap and points per level: with a cap of 9900 and 100 points per level, the highest level
	/// IdolStat reports is 9900 / 100 = 99. The love pair below works the same way.
	/// </summary>
	public const int FRIEND_PT_MAX = 9900;
	public const int FRIEND_LV_PT = 100;
	public const int LOVE_PT_MAX = 9900;
	public const int LOVE_LV_PT = 100;

	/// <summary>
	/// LoadManagementInfo assigns a new list here rather than clearing this one, so a reference
	/// taken before a reload keeps pointing at the old list.
	/// </summary>
	public ArrayList m_manageInfoList = new ArrayList();			// 運営からのお知らせ
	/// <summary>
	/// The PresentNum setter keeps this within 0..MAX_PRESENT_NUM.
	/// </summary>
	private int m_presentNum;			// 贈り物の数
	/// <summary>
	/// FruitTime stores any value given; no range is applied.
	/// </summary>
	private int m_fruitTime;			// フルーツの誕生時間

	/// <summary>
	/// Null until Load runs; GetData hands out this reference itself, so edits made by callers
	/// change the stored layout.
	/// </summary>
	private Data m_theaterData = null;
	/// <summary>
	/// Null until LoadIdolStat runs; index 0 stays null even after loading because the fill loop
	/// starts at 1.
	/// </summary>
	private IdolStat[] idolStatList = null;
	/// <summary>
	/// Null until LoadPresentDropData runs.
	/// </summary>
	private PresentDropData m_presentDropData = null;

	// 運営からのお知らせ リスト
	private ManagementInfo[] m_testManageInfo =
	{
		new ManagementInfo( TestTheaterData.INFORMATION_TYPE.MESSAGE, "サービス開始！", 
			"夢色テアトル(仮)がついに開演しました！\n"+
			"これを記念してダウンロードして頂いた皆様全てに\n"+
			"宝石を１個プレゼントいたします！\n", 1 ),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"ただいまサーバーに繋がりにくい現象が確認されております。\n" +
			"現在原因の解明と対処を行っております。\n"+
			"お客様の皆様には大変ご不便をお掛けしますが\n"+
			"今しばらくお待ちいただくようお願い申し上げます。\n"
			, 0 ),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"サーバー接続障害の修正が完了いたしました。\n" +
			"お客様の皆様には大変ご不便をおかけしまして申し訳ありませんでした。\n" +
			"お詫びの気持ちを込めて宝石を１個プレゼントさせていただきます。\n" +
			"これからも夢色テアトル(仮)をよろしくお願い致します。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "１００万ＤＬ突破！", 
			"おかげさまで、本日夢色テアトル(仮）の累計ダウンロード回数が\n" +
			"１００万回を突破いたしました！\n" +
			"これを記念して、宝石を１個プレゼントいたします。\n" +
			"これからも夢色テアトル(仮)をよろしくお願い致します。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),

		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合のお知らせ", 
			"色々不具合がでた"
			, 0
		),
		new ManagementInfo( INFORMATION_TYPE.MESSAGE, "不具合修正のお知らせ", 
			"色々直した。\n石も配った。",1
		),
	};
		
	/// <summary>
	/// Empty until LoadFriendMessageInfo fills it with 100 random entries.
	/// </summary>
	private ArrayList m_friendMessageInfoList = new ArrayList();	// 友達からのメッセージ

	/// <summary>
	/// LoadPresentInfoList fills this from testPresentInfoList, keeping the array order.
	/// </summary>
	private ArrayList m_presentInfoList = new ArrayList();	// プレゼント管理情報
	/// <summary>
	/// Field initializers run when the instance is constructed, so every entry's time string, like
	/// those of the notice array above, is taken then and all carry nearly the same time.
	/// </summary>
	public PresentInfo[] testPresentInfoList =
	{
		// 素敵な贈り物
		new PresentInfo( "item_cast", "素敵な贈り物０", 3, "ログインボーナス" ),
		new PresentInfo( "item_cast", "小悪魔ステージ", 1, "運営より" ),
		new PresentInfo( "item_cast", "10000EP", 1, "イベント報酬" ),
		new PresentInfo( "item_cast", "SRアイドル", 1, "プレミアムガチャ" ),
		new PresentInfo( "item_cast", "Nアイドル", 3, "イベントランキング報酬" ),
		new PresentInfo( "item_cast", "AP回復薬", 3, "イベント参加ボーナス" ),
		new PresentInfo( "item_cast", "10000EP", 1, "イベント報酬" ),
		new PresentInfo( "item_cast", "10000EP", 1, "イベント報酬" ),
		new PresentInfo( "item_cast", "10000EP", 1, "イベント報酬" ),
		new PresentInfo( "item_cast", "10000EP", 1, "イベント報酬" ),
		new PresentInfo( "item_cast", "10000EP", 1, "イベント報酬" ),
		new PresentInfo( "item_cast", "10000EP", 1, "イベント報酬" ),
		new PresentInfo( "item_cast", "10000EP", 1, "イベント報酬" ),
		new PresentInfo( "item_cast", "10000EP", 1, "イベント報酬" ),
		new PresentInfo( "item_cast", "10000EP", 1, "イベント報酬" ),
		new PresentInfo( "item_cast", "10000EP", 1, "イベント報酬" ),
		new PresentInfo( "item_cast", "10000EP", 1, "イベント報酬" ),
		new PresentInfo( "item_cast", "10000EP", 1, "イベント報酬" ),
		new PresentInfo( "item_cast", "10000EP", 1, "イベント報酬" ),
		new PresentInfo( "item_cast", "10000EP", 1, "イベント報酬" ),
		new PresentInfo( "item_cast", "10000EP", 1, "イベント報酬" ),
		new PresentInfo( "item_cast", "10000EP", 1, "イベント報酬" ),
		new PresentInfo( "item_cast", "10000EP", 1, "イベント報酬" ),
		new PresentInfo( "item_cast", "10000EP", 1, "イベント報酬" ),
	};
	public class SkillBonus
	{
		public float[] skill;
		public float[] series;
	}
	/// <summary>
	/// The setter clamps: assigning 120 stores 99, and assigning -3 stores 0.
	/// </summary>
	public int PresentNum
	{
		get { return m_presentNum; }
		set { m_presentNum = Mathf.Clamp( value, 0, MAX_PRESENT_NUM ); }
	}

	public int FruitTime
	{
		get{ return m_fruitTime; }
		set{ m_fruitTime = value; }
	}

	/// <summary>
	/// Replaces any earlier layout with a fresh Data reset by Setting: all ids 0 and twelve
	/// interior slots set to -1. A caller still holding the previous object from GetData keeps the
	/// old one.
	/// </summary>
	public void Load()
	{
		m_theaterData = new Data();
		m_theaterData.Setting();
	}
	public Data GetData() { return m_theaterData; }

	/// <summary>
	/// Allocates IDOL_NUM_MAX slots but creates IdolStat objects only for indices 1..7, then gives
	/// each one random friend and love points. Unity's integer Random.Range excludes its upper
	/// bound, so the points lie in 0..9899 and the starting levels in 0..98.
	/// </summary>
	public void LoadIdolStat()
	{
		idolStatList = new IdolStat[IDOL_NUM_MAX];	

		for( int i = 1; i < idolStatList.Length; ++i )
		{
			idolStatList[i] = new IdolStat();
		}

		// テストデータ
		for( int i = 1; i < idolStatList.Length; ++i)
		{
			idolStatList[i].FriendPt = Random.Range(0, FRIEND_PT_MAX);
			idolStatList[i].LovePt = Random.Range(0, LOVE_PT_MAX);
		}
	}

	/// <summary>
	/// Returns the stored IdolStat for id_, not a copy. An id of IDOL_NUM_MAX or more, or a call
	/// before LoadIdolStat, logs through LogCatcher and returns null; id 0 passes the check and
	/// returns its empty slot, also null, without logging.
	/// </summary>
	public IdolStat GetIdolStat( int id_ )
	{
		if( id_ >= IDOL_NUM_MAX || idolStatList == null )
		{
			Singleton<LogCatcher>.GetInstance().LogError( "unknown idol id  or  list no init : " + id_ );
			return null;
		}
		return idolStatList[id_];
	}

	/// <summary>
	/// Each call draws a new random drop and replaces the previous one.
	/// </summary>
	public void LoadPresentDropData()
	{
		m_presentDropData = new PresentDropData();
		m_presentDropData.Load();
	}

	public PresentDropData GetPresentDropData() { return m_presentDropData; }

	/// <summary>
	///	運営からのお知らせ情報を登録
	/// </summary>
	public void LoadManagementInfo()
	{
		// A new list is assigned rather than the old one cleared, so repeated calls do not pile up
		// entries and a list already held by a caller is left unchanged.
		m_manageInfoList = new ArrayList();

		// Walks the array backwards so the last notice declared becomes element 0: with N entries,
		// index N-1 is added first and index 0 last.
		for (int i = m_testManageInfo.Length - 1;i >= 0;--i)
			m_manageInfoList.Add( m_testManageInfo[i] );
	}

	/// <summary>
	///	運営からのお知らせ情報を取得
	/// </summary>
	public ArrayList GetManagementInfo() { return m_manageInfoList; }

	/// <summary>
	///	友達からのメッセージ情報をランダムに登録
	/// </summary>
	public void LoadFriendMessageInfo()
	{
		// Replacing the list means each call produces a new, independent set of messages.
		m_friendMessageInfoList = new ArrayList();

		// Always exactly 100 messages; Random.Range(0, 2) returns 0 or 1, so each message comes
		// from a friend or a non-friend with even odds.
		for (int i = 0;i < 100;++i)
		{
			// 友達
			if (Random.Range( 0, 2 ) == 0)
			{
				// TestFriendData.friendList must be non-empty: Random.Range(0, 0) returns 0, and
				// indexing an empty array throws.
				int randomUserIndex = Random.Range( 0, Singleton<TestFriendData>.GetInstance().friendList.Length );
				// Messages from friends carry isOrder false.
				FriendMessageInfo messageInfo = new FriendMessageInfo(
					Singleton<TestFriendData>.GetInstance().friendList[randomUserIndex].name
					, "イベント！"
					, false ) ;
				m_friendMessageInfoList.Add( messageInfo );
			}
			// 友達以外
			else
			{
				// Non-friend senders come from otherList, which likewise must be non-empty.
				int randomUserIndex = Random.Range( 0, Singleton<TestFriendData>.GetInstance().otherList.Length );
				// isOrder true marks these messages as friend requests, as the field's note says.
				FriendMessageInfo messageInfo = new FriendMessageInfo(
					Singleton<TestFriendData>.GetInstance().otherList[randomUserIndex].name
					, "お友達になってください！"
					, true ) ;
				m_friendMessageInfoList.Add( messageInfo );
			}
		}
	}
	/// <summary>
	///	友達からのメッセージ情報を取得
	/// </summary>
	public ArrayList GetFriendMessageInfo() { return m_friendMessageInfoList; }

	/// <summary>
	///	プレゼント情報を登録
	/// </summary>
	public void LoadPresentInfoList()
	{
		// The list shares the PresentInfo objects with testPresentInfoList rather than copying
		// them, so setting isOpen on a list item also changes the array entry.
		m_presentInfoList = new ArrayList();

		for (int i = 0;i < testPresentInfoList.Length;++i)
			m_presentInfoList.Add( testPresentInfoList[i] );
	}

	/// <summary>
	///	プレゼント情報を取得
	/// </summary>
	public ArrayList GetPresentInfoList() { return m_presentInfoList; }

	/// <summary>
	/// Every notice defined in this class uses MESSAGE.
	/// </summary>
	public enum INFORMATION_TYPE
	{
		MESSAGE = 0,
		EVENT = 1,
	}

	/// <summary>
	/// Theater layout: one id each for the stage, wall, floor and chair, plus an array of interior
	/// ids. The empty constructor leaves interiorId null, so Clone on such an object, or Copy from
	/// it, throws until Setting or Copy has filled the array.
	/// </summary>
	public class Data
	{
		public int stageId;
		public int wallId;
		public int floorId;
		public int chairId;
		public int[] interiorId;

		public Data(){}

		public void Setting()
		{
			stageId = 0;
			wallId = 0;
			floorId = 0;
			chairId = 0;
			// Twelve interior slots, each set to -1, while the other ids start at 0.
			interiorId = new int[12];
			for( int i = 0; i < interiorId.Length; ++i )
			{
				interiorId[i] = -1;
			}
		}

		/// <summary>
		/// Deep copy: the interior array is duplicated element by element, so changing the clone's
		/// slots leaves this object untouched.
		/// </summary>
		public Data Clone()
		{
			Data ret = new Data();
			ret.stageId = stageId;
			ret.wallId = wallId;
			ret.floorId = floorId;
			ret.chairId = chairId;
			ret.interiorId = new int[interiorId.Length];
			for( int i = 0; i < interiorId.Length; ++i )
			{
				ret.interiorId[i] = interiorId[i];
			}
			return ret;
		}

		/// <summary>
		/// Overwrites this object with data_'s values and gives it a new array of data_'s length,
		/// which may differ from twelve, so the two objects never share an array afterwards. data_
		/// and its interiorId must be non-null.
		/// </summary>
		public void Copy( Data data_ )
		{
			stageId = data_.stageId;
			wallId = data_.wallId;
			floorId = data_.floorId;
			chairId = data_.chairId;
			interiorId = new int[data_.interiorId.Length];
			for( int i = 0; i < data_.interiorId.Length; ++i )
			{
				interiorId[i] = data_.interiorId[i];
			}
		}
	}

	/// <summary>
	/// Points for one idol. Both setters clamp, so the levels stay within 0..99.
	/// </summary>
	public class IdolStat
	{
		private int m_friendPt;
		private int m_lovePt;

		public int FriendPt
		{
			get{ return m_friendPt; }
			set{ m_friendPt = Mathf.Clamp( value, 0, FRIEND_PT_MAX ); }
		}

		/// <summary>
		/// Integer division drops the remainder: 250 points give level 2, and 99 points give level
		/// 0.
		/// </summary>
		public int GetFriendLv()
		{
			return FriendPt / FRIEND_LV_PT;
		}

		public int LovePt
		{
			get{ return m_lovePt; }
			set{ m_lovePt = Mathf.Clamp( value, 0, LOVE_PT_MAX ); }
		}

		public int GetLoveLv()
		{
			return LovePt / LOVE_LV_PT;
		}
	}	
	
	/// <summary>
	/// ランダムでドロップするプレゼントのデータ.
	/// </summary>
	public class TestPresentData
	{
		public string name;
		public string asset;

		public TestPresentData( string name_, string asset_ )
		{
			name = name_;
			asset = asset_;
		}
	}

	/// <summary>
	/// Static pool of two entries that PresentDropData.Load picks from; adding entries also widens
	/// the range of the random drop count.
	/// </summary>
	public static TestPresentData[] TestPresentDataList =
	{
		new TestPresentData( "素敵な贈り物０", "icon_present_1" ),
		new TestPresentData( "素敵な贈り物１", "icon_present_2" ),
    };

	/// <summary>
	/// ランダムに選ばれたプレゼントデータをまとめたもの.
	/// </summary>
	public class PresentDropData
	{
		public const int GET_PRESENT_MAX = 2;

		/// <summary>
		/// Parallel arrays: nameList[i] and assetList[i] always come from the same pool entry.
		/// </summary>
		public string[] nameList;
		public string[] assetList;

		/// <summary>
		/// Draws a count from 1 up to the pool size. Random.Range excludes its max, so with the
		/// current two entries the count is 1 or 2. It then picks that many entries independently,
		/// with replacement, so the same present can appear twice.
		/// </summary>
		public void Load()
		{
			int dropNum = Random.Range( 1, TestPresentDataList.Length+1 );	// ドロップ数
			nameList  = new string[dropNum];
			assetList = new string[dropNum];

			for( int i = 0; i < dropNum; ++i )
			{
				int random = Random.Range( 0, TestPresentDataList.Length );

				TestPresentData data = TestPresentDataList[random];

				nameList[i]  = data.name;
				assetList[i] = data.asset;
			}
		}
	}
	/// <summary>
	///	運営からのお知らせ情報
	/// </summary>
	public class ManagementInfo
	{
		public INFORMATION_TYPE type;			// タイプ
		public string time;						// 情報取得した時間
		public string title;					// 件名
		public string message;					// 本文
		/// <summary>
		/// The notices in this class pass 0 or 1 here.
		/// </summary>
		public int reserve;						// オプション

		public bool isOpen;						// 詳細情報

		/// <summary>
		/// Stamps the time with the local clock at construction in the given pattern. In .NET, a
		/// '/' in a custom format is replaced by the current culture's date separator. isOpen
		/// starts false.
		/// </summary>
		public ManagementInfo( INFORMATION_TYPE type_, string title_, string message_, int reserve_ )
		{
			type = type_;
			time = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
			title = title_;
			message = message_;
			reserve = reserve_;
			isOpen = false;
		}
	}

	public class FriendMessageInfo
	{
		public string name;						// 友達の名前
		public string message;					// メッセージ
		public bool isOrder;					// 友達申請
		public bool isOpen;						// 詳細情報

		/// <summary>
		/// This form leaves name and message null, so readers of such an entry must handle null
		/// text.
		/// </summary>
		public FriendMessageInfo()
		{
			name = null;
			message = null;
			isOrder = false;
			isOpen = false;
		}

		public FriendMessageInfo( string name_, string message_, bool isOrder_ )
		{
			name = name_;
			message = message_;
			isOrder = isOrder_;
			isOpen = false;
		}
	}

	public class PresentInfo
	{
		public string asset;					// アセットパス
		public string name;						// 名前
		public int num;							// 個数
		public string getType;					// 取得要因
		public string time;						// 情報取得した時間
		public bool isOpen;						// 詳細情報

		/// <summary>
		/// Takes its timestamp the same way as ManagementInfo; num is stored without any range
		/// check.
		/// </summary>
		public PresentInfo( string asset_, string name_, int num_, string getType_ )
		{
			asset = asset_;
			name = name_;
			getType = getType_;
			num = num_;
			time = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
			isOpen = false;
		}
	}
}
