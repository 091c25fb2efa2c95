/*
 * Holds a fixed in-code table of seven character profiles and hands one out per character ID
 * through the singleton's GetMainProfile. Each profile is a flat record of display strings, a
 * numeric height and weight, a blood type enum and three colors, filled positionally by the long
 * constructor. GetMainProfile maps an ID to a zero-based table slot by subtracting one. An ID of
 * NONE, or one at or beyond MAX, is logged and answered with a blank profile rather than null.
 * BloodTypeString, HeightString and WeightString turn the stored values into display text.
 */
using UnityEngine;
using AssetData;
using static MasterData;

/// <summary>
/// メインアプリのキャラプロフィールテーブルクラス
/// </summary>
public class CharacterDataProfileTable : Singleton<CharacterDataProfileTable>
{
	/// <summary>
	/// 血液型
	/// </summary>
	public enum BLOOD_TYPE 
	{
		/// <summary>
		/// Zero is the default value, so a profile made by the empty constructor reads as NONE and
		/// its blood type text falls through to the unknown case.
		/// </summary>
		NONE = 0,
		/// <summary>
		/// The remaining members take the values 1 to 4 in declaration order. An integer cast
		/// outside 0 to 4 is still handled by the default branch of BloodTypeString.
		/// </summary>
		A,
		B,
		AB,
		O,
	}

	/// <summary>
	/// キャラクタープロフィール
	/// </summary>
	public class CharacterDataMainProfile
	{
		public string cv;		// プライバシーポリシーに表記させないといけないらしい
		/// <summary>
		/// Every string field stays null when the empty constructor is used, so display code
		/// reading a blank profile must cope with null text.
		/// </summary>
		public string name;
		public string furigana;
		public string birthday;
		public string constellation;
		public BLOOD_TYPE bloodtype;
		public string hometown;
		/// <summary>
		/// Height and weight are kept as plain numbers because HeightString and WeightString append
		/// the units. The empty constructor leaves both at 0.
		/// </summary>
		public int height;
		public int weight;
		public string favorite;
		public string hate;
		public string history;
		public string rome_name;
		/// <summary>
		/// Color32 is a struct, so each profile holds its own copy of each color. The empty
		/// constructor leaves all three colors as transparent black (0,0,0,0).
		/// </summary>
		public Color32 main_color;
		public Color32 sub_color;	
		public Color32 musical_base_color;
		public string tutorialHistory;
		public string assetName;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CharacterDataMainProfile()
		{
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CharacterDataMainProfile( string cv_, 
										string _name, 
										string furigana_, 
                                        string birthday_, 
                                        string constellation_, 
                                        BLOOD_TYPE bloodtype_, 
                                        string hometown_, 
                                        int height_, 
                                        int weight_, 
                                        string favorite_, 
                                        string hate_, 
                                        string history_, 
                                        string _rome_name,
                                        Color32 _main_color,
                                        Color32 _sub_color,
                                        Color32 _musical_base_color,
                                        string tutorialHistory_,
										string assetName_)
		{
			// Arguments are assigned strictly by position, so each table row must list its values
			// in parameter order. Two swapped strings in a row would still compile and would
			// quietly land in the wrong fields.
			cv = cv_;
			name = _name;                                        
			furigana = furigana_;
			birthday = birthday_;
			constellation = constellation_;
			bloodtype = bloodtype_;
			hometown = hometown_;
			height = height_;
			weight = weight_;
			favorite = favorite_;
			hate = hate_;
			history = history_;
			rome_name = _rome_name;
			main_color = _main_color;
			sub_color = _sub_color;
			musical_base_color = _musical_base_color;
			tutorialHistory = tutorialHistory_;
			assetName = assetName_;
		}
		/// <summary>
		/// 血液型の文字列を返す
		/// </summary>
		/// <value>The name of the blood type.</value>
		public string BloodTypeString
		{
			get
			{
				// Returns full-width letters followed by the 型 suffix; for example, B gives "Ｂ型"
				// and AB gives "ＡＢ型".
				switch (bloodtype) {
				case BLOOD_TYPE.A:
					return "Ａ型";

				case BLOOD_TYPE.B:
					return "Ｂ型";

				case BLOOD_TYPE.AB:
					return "ＡＢ型";

				case BLOOD_TYPE.O:
					return "Ｏ型";

				default:
					// Reached for NONE and for any value not named in the enum, so a blank profile
					// shows this text.
					return "不明";
				}
			}
		}
		/// <summary>
		/// 身長の文字列を返す
		/// </summary>
		/// <value>The height string.</value>
		public string HeightString
		{
			get
			{
				// Plain concatenation with no space between number and unit: a height of 177
				// yields "177cm", and a blank profile yields "0cm".
				return height.ToString() + "cm";
			}
		}
		/// <summary>
		/// 体重の文字列を返す
		/// </summary>
		/// <value>The weight string.</value>
		public string WeightString
		{
			get
			{
				// A weight of 65 yields "65kg". The value is not range-checked, so whatever is
				// stored is printed as is.
				return weight.ToString() + "kg";
			}
		}
	};

	/// <summary>
	/// キャラプロフィールテーブル
	/// </summary>
	private static CharacterDataMainProfile[] CharacterDataMainProfileTable = new CharacterDataMainProfile[]
	{
		// 逢坂良太 : 朝日奈響也
		new CharacterDataMainProfile(
			"逢坂 良太",																								// 声優名
			"朝日奈 響也",																								// 名前
			"あさひな　きょうや",																						// ふりがな
			"７月３０日",																								// 誕生日
			"しし座",																									// 星座
			BLOOD_TYPE.B,																								// 血液型
			"神奈川県",																									// 出身地
			177,																										// 身長
			65,																											// 体重
			"ミュージカル／オムライス／アイスティー／星",																// 好物
			"魚／ゲテモノ系",																							// 嫌いな物
			"夢色カンパニーの主宰。カンパニーの創設者・朝日奈真の息子。\n幼い頃からミュージカルが大好きで高校時代にデビュー。\n数年前に事故で両親を亡くし、カンパニーの主宰を受け継いだ。\n総合演出もこなす。", // 説明文
			"Kyoya Asahina",																							// ローマ字
			new Color32(0xfd, 0x00, 0x66, 0xff),																		// 発光色
			new Color32(0xf3, 0x4d, 0x80, 0xff),																		// 表示色
			new Color32(0xf3, 0x4d, 0x80, 0xff),																		// ミュージカル時の基本色
			"夢色カンパニーの主宰。他界した両親から劇団を引き継ぐ。\n俳優業から演出までこなす、ミュージカル界のプリンス。",	// チュートリアル画面での解説
			"select_chara_00"																							// アセット名
		),
		// 花江夏樹 : 藤村伊織
		new CharacterDataMainProfile(
			"花江 夏樹",																								// 声優名
			"藤村 伊織",																								// 名前
			"ふじむら　いおり",																							// ふりがな
			"５月１５日",																								// 誕生日
			"おうし座",																									// 星座
			BLOOD_TYPE.A,																								// 血液型
			"東京都",																									// 出身地
			174,																										// 身長
			62,																											// 体重
			"緑茶／和食／スナック菓子／ハシビロコウ",																	// 好物
			"ピーマン／ニンジン",																						// 嫌いな物
			"梨園の御曹司。歌舞伎と実家に嫌気がさし、出奔。\nミュージカルの世界に飛び込んだ。\n努力家で、ひたすらコツコツと打ち込む性格。カンパニーでは\n歌舞伎の経験を活かし、演技や所作の指導を行う。",							// 説明文
			"Iori Fujimura",																							// ローマ字
			new Color32(0x00, 0x1e, 0xfd, 0xff),																		// 発光色
			new Color32(0x42, 0xa8, 0xff, 0xff),																		// 表示色
			new Color32(0x2c, 0x89, 0xff, 0xff),																		// ミュージカル時の基本色
			"歌舞伎界を出奔してきた、梨園の御曹司。\nクールで無口な努力家。響也をライバル視する。",						// チュートリアル画面での解説
			"select_chara_01"																							// アセット名
		),
		// 豊永利行 : 橘蒼星
		new CharacterDataMainProfile(
			"豊永 利行",																								// 声優名
			"橘 蒼星",	 																								// 名前
			"たちばな　そうせい",																						// ふりがな
			"１月７日",																									// 誕生日
			"やぎ座",																									// 星座
			BLOOD_TYPE.AB,																								// 血液型
			"京都府",																									// 出身地
			176,																										// 身長
			64,																											// 体重
			"ブラックコーヒー／漬物／歴史物／映画",																		// 好物
			"甘い物／珍味系",																							// 嫌いな物
			"響也の幼なじみで親友。小学生の時、響也に無理やり歌の\nレッスンに連れて行かれて以来、ともにミュージカル俳優への\n道を歩む。カンパニーのマネジメントや事務処理もこなす。",						// 説明文
			"Sousei Tachibana",																							// ローマ字
			new Color32(0x00, 0xad, 0xed, 0xff),																		// 発光色
			new Color32(0x32, 0xcc, 0xd6, 0xff),																		// 表示色
			new Color32(0x32, 0xcc, 0xd6, 0xff),																		// ミュージカル時の基本色
			"響也の幼なじみで、柔和で知的な劇団のまとめ役。\n俳優業のかたわら劇団のマネジメントもこなす。",				// チュートリアル画面での解説
			"select_chara_02"																							// アセット名
		),
		// 上村祐翔 : 桜木陽向
		new CharacterDataMainProfile(
			"上村 祐翔",																								// 声優名
			"桜木 陽向", 																								// 名前
			"さくらぎ　ひなた",																							// ふりがな
			"３月１９日",																								// 誕生日
			"うお座",																									// 星座
			BLOOD_TYPE.B,																								// 血液型
			"宮城県",																									// 出身地
			164,																										// 身長
			55,																											// 体重
			"辛いもの／おつまみ／絵／世界遺産",																			// 好物
			"甘いもの／マヨネーズ／牛乳／お子さまランチ",																// 嫌いな物
			"幼いころから芸能事務所に所属し、天才子役としてＴＶドラマや\nＣＭに出演していた。ＴＶから離れたかったという想いと、\n演技力で勝負したいという想いからミュージカル俳優に。\nカンパニーでは衣装のデザインを担当。",													// 説明文
			"Hinata Sakuragi",																							// ローマ字
			new Color32(0xfd, 0xfd, 0x00, 0xff),																		// 発光色
			new Color32(0xef, 0xc8, 0x13, 0xff),																		// 表示色
			new Color32(0xe9, 0xb4, 0x0c, 0xff),																		// ミュージカル時の基本色
			"天真爛漫さと大人びた一面をあわせもつ元天才子役。\nＴＶで一世を風靡した後、ミュージカルに活動の場を移す。",	// チュートリアル画面での解説
			"select_chara_03"																							// アセット名
		),
		// 林 勇 : 新堂カイト
		new CharacterDataMainProfile(																							
			"林 勇",																									// 声優名
			"新堂 カイト", 																								// 名前
			"しんどう　かいと",																							// ふりがな
			"１０月３０日",																								// 誕生日
			"さそり座",																									// 星座
			BLOOD_TYPE.B,																								// 血液型
			"福岡県",																									// 出身地
			179,																										// 身長
			68,																											// 体重
			"甘い物／ハンバーグ／ハムスター",																			// 好物
			"辛いもの／苦いもの／酸っぱいもの／暗い所",																	// 嫌いな物
			"元・大人気ロックバンドのボーカル。幼い頃からピアノに秀で、\n演奏はもちろん作曲にも才能を発揮し神童扱いされていた。\n響也の父と因縁があり、突然バンドを解散してカンパニーに\n入団する。カンパニーでは作曲や歌の指導を行う。",														// 説明文
			"Kaito Shindo",																							// ローマ字
			new Color32(0xfd, 0x66, 0x00, 0xff),																		// 発光色
			new Color32(0xf4, 0xa1, 0x0f, 0xff),																		// 表示色
			new Color32(0xf4, 0xa1, 0x0f, 0xff),																		// ミュージカル時の基本色
			"欲しい物は全て手に入れてきた、人気バンドの元ボーカル。\n響也の父に因縁があり、バンドを解散し入団した。",		// チュートリアル画面での解説
			"select_chara_04"																							// アセット名
		),
		// 小野友樹 : 雨宮仁
		new CharacterDataMainProfile(
			"小野 友樹",																								// 声優名
			"雨宮 仁",	 	 																							// 名前
			"あまみや　じん",																							// ふりがな
			"６月２１日",																								// 誕生日
			"ふたご座",																									// 星座
			BLOOD_TYPE.O,																								// 血液型
			"北海道",																									// 出身地
			181,																										// 身長
			69,																											// 体重
			"旅行／カクテル／料理／爬虫類",																				// 好物
			"蜘蛛／ネバネバ系（納豆・オクラ）",																			// 嫌いな物
			"ニューヨークのブロードウェイで活躍していたダンサー。\n駆け出しの頃響也の父に師事しており、訃報を知り帰国。\nカンパニーに合流した。響也と蒼星の兄貴分で、一歩後ろから\n皆をサポートする。カンパニーでは振付を担当。",														// 説明文
			"Jin Amamiya",																								// ローマ字
			new Color32(0x70, 0x30, 0xa0, 0xff),																		// 発光色
			new Color32(0xb7, 0x56, 0xc2, 0xff),																		// 表示色
			new Color32(0xb7, 0x56, 0xc2, 0xff),																		// ミュージカル時の基本色
			"ブロードウェイで活躍後、カンパニーに入団したダンサー。\nオトナで皆の兄貴分だが、いつもどこか一歩引いている。",			// チュートリアル画面での解説
			"select_chara_05"																							// アセット名
		),
		// 畠中祐 : 城ヶ崎昴
		new CharacterDataMainProfile(
			"畠中 祐",																									// 声優名
			"城ヶ崎 昴",	 																							// 名前
			"じょうがさき　すばる",																						// ふりがな
			"１１月２３日",																								// 誕生日
			"いて座",																									// 星座
			BLOOD_TYPE.O,																								// 血液型
			"静岡県",																									// 出身地
			183,																										// 身長
			70,																											// 体重
			"サッカー／肉料理／ラーメン／ゲーム／子供",																	// 好物
			"高級料理（味が繊細すぎて分からない）",																		// 嫌いな物
			"元々はプロのサッカー選手を目指していたが、ケガによる\nトラウマで挫折した。ある日、夢色カンパニーの公演を見て、\n歌舞伎から転向した伊織の存在を知り、追いかける形で入団。\nカンパニーでは、身体能力を活かしてアクションの指導を行う。",	// 説明文
			"Subaru Jogasaki",																							// ローマ字
			new Color32(0x24, 0xff, 0x00, 0xff),																		// 発光色
			new Color32(0x6e, 0xc4, 0x23, 0xff),																		// 表示色
			new Color32(0x56, 0xb3, 0x19, 0xff),																		// ミュージカル時の基本色
			"サッカー選手を目指していたスポーツマン。\n伊織に憧れ入団する。元気でピュアなムードメーカー。",				// チュートリアル画面での解説
			"select_chara_06"																							// アセット名
		)
	};

	/// <summary>
	/// マスタキャラクタープロフィールを取得
	/// </summary>
	/// <returns>The main profile.</returns>
	/// <param name="id_">Identifier.</param>
	public CharacterDataMainProfile GetMainProfile(CharacterData.ID id_)
	{
		// キャラクターNULLならエラー。
		if( id_ == CharacterData.ID.NONE ||
			id_ >= CharacterData.ID.MAX )
		{
			// Covers NONE and every value from MAX upward. The error is only logged, so the caller
			// keeps running with the fallback below.
			Debug.LogError( "Error : unknown character id." );
			// A new empty profile is built on each failed call so callers never receive null. Its
			// strings are null, its numbers are zero and its blood type is NONE.
			return new CharacterDataMainProfile();
		}
		// The table is zero-based while valid IDs start after NONE, so one is subtracted: an ID
		// whose integer value is 1 reads the first row.
		return CharacterDataMainProfileTable[(int)(id_)-1];
	}
}
