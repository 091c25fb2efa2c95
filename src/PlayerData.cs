/*
 * Player-side state model: Basic holds identity plus the clock values used to estimate server
 * time, State holds stats, capacities and event figures, and the other nested classes carry
 * friend, detail, login bonus, badge, banner, quest and master id data. Server time is estimated
 * in Basic.now() from the last server timestamp plus local seconds elapsed since localTime.
 * State.tensionLimit combines Basic.now() and State.GetSystemMstId through the UserStatus
 * singleton to choose a master record, and SystemMst supplies that id with 1 as fallback.
 * BadgeInfo merges badge flags and persists them in PlayerPrefs under keys prefixed with the
 * current player id, so the stored set depends on which player is loaded when it runs.
 */
using System.Collections.Generic;
using UnityEngine;

//---------------------------------------------------------------------------
/// プレイヤー情報クラス
//---------------------------------------------------------------------------
public class PlayerData
{
    //---------------------------------------------------------------------------
    /// プレイヤー基本情報クラス
    public class Basic
    {
        /// 現在のサーバー時刻
        public int now()
        {
            // Estimated server time is the last server time plus local seconds since startup minus
            // localTime. For serverTimeNow 1000, localTime 50 and realtimeSinceStartup 80.7, the
            // cast gives 80, so the result is 1000 + 80 - 50 = 1030. For the sum to track the
            // server clock, localTime has to hold the startup time recorded when serverTimeNow was
            // received.
            return this.serverTimeNow + (int)UnityEngine.Time.realtimeSinceStartup - localTime;
        }

        /// <summary>
        /// Local seconds elapsed since localTime was recorded, the same elapsed term that now()
        /// adds to serverTimeNow.
        /// </summary>
        public int localNow()
        {
            // The float is truncated toward zero before subtracting, so fractions of a second are
            // dropped: 80.9 seconds counts as 80.
            return (int)UnityEngine.Time.realtimeSinceStartup - localTime;
        }

        /// プレイヤーID
        public long id;

        /// プレイヤー名
        public string name;

        /// プレイヤー名(真)
        public string nameReal;

        /// 名前を変更できるかどうか
        public bool canChangeName;

        /// 最後に取得した時のリアルタイム
        public int serverTimeNow;

        /// リアルタイムとゲーム内で求める差分
        public int serverTimeDiff;

        /// ゲームスタート後計測を始めた時間
        public int localTime;

        /// 本人コメント
        public string myselfComment;

        /// 感謝コメント
        public string thxComment;

        /// プレイヤーの一言コメント
        public string comment;

        /// チュートリアル用メインレッスン解放ポイント
        public int tutorialMainCounter;

        /// チュートリアル用ミニレッスン解放ポイント
        public int tutorialMiniFlag;

        /// 公開ID
        public string publicId;

        /// 招待フラグ
        public bool inviteFlg;

        ///アセットバージョン
        public int assetVersion;

        ///カード所持制限
        public int cardSlotLimit;
    }

    //---------------------------------------------------------------------------
    /// プレイヤーステータスクラス
    public class State
    {
        /// プレイヤーレベル
        public int level;

        /// プレイヤー経験値
        public int exp;

        /// プレイヤー経験値最大値
        public int expMax;

        /// 体力
        public int Sp;

        /// 体力最大値
        public int SpMax;

        /// 次に体力1回復するの秒数
        public int SpTime;

        /// 体力回復に必要な秒数
        public int SpHealSec;

        /// 有料ジュエル数
        public int jewel;

        /// 無料ジュエル数
        public int jewelFree;

        /// サーバーの値
        public int jewelBuy;

        /// お金
        public int money;

        /// 累計ガチャプレイ回数
        public int gacha;

        /// 情動
        public int emotional;

        /// テンション
        public int tension;

        /// <summary>
        /// The tension cap is not stored; each read looks it up from the master data through the
        /// singletons.
        /// </summary>
        public int tensionLimit
        {
            get
            {
                //現在時刻
                int serverTimeNow = Singleton<UserStatus>.GetInstance().playerBasic.now();

                //マスター現在取得
                int userDataSystemMstId = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
                // The record is chosen by the estimated server time and the user data system
                // master id, which is 1 when systemMst is unset.
                MasterData.UserDataSystem userDataSystem = Singleton<MasterStatus>.GetInstance().GetUserDataSystem(serverTimeNow, userDataSystemMstId);

                // Only tension_limit is used from the record; the rest of it is discarded.
                return userDataSystem.tension_limit;
            }
        }

        /// テンション消費量
        public int tensionUsed;

        /// チケット数
        public int ticket;

        /// リーダーカードデータID
        public ulong leaderCardDataId;

        /// リーダーキャラDB数値
        public int leaderCharacter;

        /// <summary>
        /// Uses the stored leader id when valid and otherwise resolves one through DORVELIOCmnLib.
        /// Nothing caches the result, so each read repeats that lookup.
        /// </summary>
        public int LeaderCharacter
        {
            get
            {
                // Valid leader ids are 1 to 7 inclusive; 0, negative or larger values fall through
                // to the library lookup.
                if(leaderCharacter >= 1 && leaderCharacter <= 7)return leaderCharacter;

                // Needed only as the ref argument of GetLeaderCharacterId; its value after the
                // call is not used.
                string partyLastSelectedHash = string.Empty;

                int selectCharaId = Singleton<DORVELIOCmnLib>.GetInstance().GetLeaderCharacterId(ref partyLastSelectedHash);

                // A second range check guards the library result as well: for example, a stored 0
                // and a returned 9 lead to GetRandomReaderCharacterId supplying the id.
                if (selectCharaId < 1 || selectCharaId > 7) selectCharaId = Singleton<DORVELIOCmnLib>.GetInstance().GetRandomReaderCharacterId();
                
                return selectCharaId;
            }
        }

        /// フレンド数
        public int friendNum;

        /// フレンドMAX
        public int friendMax;

        /// 所持カードMAX
        public int cardMax;


        /// カード所持数上限の追加分
        public int cardAdd;

        /// カード所持数上限(cardMax＋cardAdd)
        public int CardMax
        {

            // Same sum as getCardMax(); both give the base limit plus the extra slots.
            get
            {
                // For cardMax 100 and cardAdd 20 this returns 120.
                return this.cardMax + this.cardAdd;
            }
        }

        /// プレゼント可能数
        public int giftSendNum;

        /// 他アイドルの育成状況見学数上限
        public int spectatorMax;

        /// 他アイドルの育成状況見学上限アップ可能な数
        public int spectatorAdd;

        /// 情動上限
        public int emotionalMax;

        /// 情動上限アップ可能な数
        public int emotionalAdd;

        /// プロデュースポイント回収上限ノーマル
        public int harvestEPNormal;

        /// プロデュースポイント回収上限レア
        public int harvestEPRare;

        /// ランキングトップ3キャラリスト
        public List<CharacterData> lovelyRanking;

        /// 開催中のイベントマスターID
        public int eventMangerMstId;

        /// イベント開催フラグ
        public bool eventEnableFlag;

        /// イベントポイント
        public int eventPoint;

        /// イベントチケット数
        public int eventTicketNum;

        /// イベント内合計所持チケット数
        public int eventTicketTotal;

        /// イベントランキング順位
        public int eventRankingRank;
        
        /// イベント前回ランキング順位
        public int eventRankingPrevRank;
        
        /// イベントランキング３キャラリスト
        public List<CharacterData> eventCharacterList;

        /// イベント対象ランキング順位(3人表示のどこを出力するか)
        public int eventRankingShowIndex;

        /// ポイント回復量ブースト中USERイベントマスターID
        public int eventPointBoostId;

        /// ポイント回復量ブーストクールタイム
        public ulong eventPointBoostSec;

        /// 一番好きでいてくれてるアイドルの対象ID
        public int agreeId;

        /// 各システムのマスターID
        public SystemMst systemMst;

        /// ローカル体力
        public int localSp;

        /// 残り秒数
        public int remainSec;

        /// <summary>
        /// Returns the master id configured for a system type, used by tensionLimit to pick the
        /// user data system record.
        /// </summary>
        public int GetSystemMstId(MasterManager.MASTER_TYPE _type)
        {
            // Without a SystemMst the id defaults to 1, the same value SystemMst returns for
            // unmapped types and its fields start with.
            int ret = systemMst == null ? 1 : systemMst.GetSystemMstId(_type);

            return ret;
        }

        /// カード所持数上限取得
        public int getCardMax()
        {
            // Base card limit plus the extra slots, e.g. 100 + 20 = 120.
            return cardMax + cardAdd;
        }

        /// 他プレイヤー育成状況見学上限取得
        public int getSpectatorMax()
        {
            // Base spectator limit plus the extra allowance.
            return spectatorMax + spectatorAdd;
        }

        /// 情動上限取得
        public int getEmotionalMax()
        {
            // Base emotional limit plus the extra allowance.
            return emotionalMax + emotionalAdd;
        }

        /// テンションのストック数を取得
        public int getTensionStockNum()
        {
            // Guards the division below: with no per-use cost the stock count is 0 instead of a
            // divide-by-zero exception.
            if (tensionUsed == 0)
            {
                return 0;
            }
            else
            {
                // Integer division drops the remainder: tension 250 with tensionUsed 100 gives 2
                // stocks.
                return (int)(tension / tensionUsed);
            }
        }
    }

    //---------------------------------------------------------------------------
    /// アバター情報
    public class Avatar
    {
        public int hairStyle;
        public int hairColor;
        public int faceStyle;
        public int skinColor;
        public int UpperBodyStyle;
        public int LowerBodyStyle;
        public int headStyle;
        public int handStyle;
    }

    //---------------------------------------------------------------------------
    /// ホーム画面用データ
    public class Home
    {
        /// 表示用データ
        public List<string> infoList;
    }

    //---------------------------------------------------------------------------
    /// メインクエスト情報
    public class MainQuestInfo 
    {
        /// <summary>
        /// NONE is value 0, so a quest info whose reward type is never set reads as having no
        /// reward.
        /// </summary>
        public enum RewardType
        { 
            NONE,
            UNLOCK_PERFORM_PUBLICLY,        //公演解放
            UNLOCK_DORAMA,                        //ドラマ解放
            PRESENT_ASSET_ITEM,              //アセットアイテム付与
            
        }
        /// 条件文
        public string termsText;

        /// 報酬名
        public string rewardText;

        /// 報酬タイプ
        public RewardType rewardType;

        /// 報酬アイテムのID
        public int rewardItemID;

        /// アセット本体
        public AssetData.Asset asset;
    }

    //---------------------------------------------------------------------------
    /// フレンド情報
    public class Friend
    {
        /// 相手のID
        public ulong id;

        /// 相手の名前
        public string name;

        /// レベル
        public int level;

        /// メッセージ
        public string comment;

        /// メッセージ
        public string message;

        /// ありがとうメッセージ
        public string thxComment;

        /// ステータス
        public PlayerData.FRIEND_STAT stat;

        /// ステータスを登録した時間
        public int time;

        /// ステータスを更新してから時間
        public int statUpdateTime;

        /// 対象プレイヤーのリーダーカードデータ
        public CardData leaderCardData;

        /// <summary>
        /// Small icon asset name of the friend's leader card.
        /// </summary>
        public string iconS
        {
            get
            {
                if (leaderCardData != null)
                {
                    return leaderCardData.fileIconS;
                }
                else
                {
                    // Without a leader card a fixed small-icon name is returned instead of null.
                    return "card_s_10001";
                }
            }
        }

        /// リーダーキャラDB数値
        public int leaderCharacter;

        /// <summary>
        /// Unlike State.LeaderCharacter there is no library lookup here: out-of-range values
        /// collapse to 1.
        /// </summary>
        public int LeaderCharacter
        {
            get
            {
                // The valid range is 1 to 7 inclusive, the same range State.LeaderCharacter
                // accepts.
                if (leaderCharacter >= 1 && leaderCharacter <= 7)
                {
                    return leaderCharacter;
                }
                else
                {
                    // For example, 0 or 8 both come back as 1.
                    return 1;
                }
            }
        }

        /// デバッグ用。リーダーカードデータがない時はテストデータを返す
        public CardData leaderCardDataForDebug
        {
            // Prefers the real leader card and falls back to test data only when it is missing.
            get
            {
                if (leaderCardData != null)
                {
                    return leaderCardData;
                }
                else
                {
                    // Test card data built with argument 0 stands in for a missing leader card.
                    return CardData.getTestData(0);
                }
            }
        }

        /// Myトップ3キャラリスト
        public List<CharacterData> lovelyRanking;

        public int agreeId;

        /// 訪問したかどうか
        public bool visit;

        /// おうえんしたかどうか
        public bool cheer;

        /// フレンドかどうか
        public bool friend;

        /// フレンドポイント数
        public int gachaPoint;

        /// 新着かどうか
        public bool isNew;
    }

    /// フレンド検索動作状態
    public enum FRIEND_REQ_STAT
    {
        /// <summary>
        /// NONE is value 0, the state before any search mode is chosen.
        /// </summary>
        NONE,
        SEARCH,
        MUSICAL,
        CODE
    }

    //---------------------------------------------------------------------------
    /// プレイヤー詳細
    public class Detail
    {
        public long id;
        public string name;
        public int level;
        public string message;
        public string idStr;
        public int lastLoginTime;

        /// ステータス
        public PlayerData.FRIEND_STAT stat;

        private int iconStdId;

        public string actorIconL
        {
            get
            {
                // The three icon names differ only in the size prefix l, m or s before the shared
                // id: an id of 10001 gives card_l_10001, card_m_10001 and card_s_10001.
                return "card_l_" + iconStdId;
            }
        }

        public string actorIconM
        {
            get
            {
                return "card_m_" + iconStdId;
            }
        }

        public string actorIconS
        {
            get
            {
                return "card_s_" + iconStdId;
            }
        }
    }

    //---------------------------------------------------------------------------
    /// フレンド状態
    public enum FRIEND_STAT
    {
        /// <summary>
        /// NO is value 0, so a friend or detail record whose status is never set reads as NO.
        /// </summary>
        NO,
        REQUEST,
        ACCEPT,
        FRIEND,
        DELETE,
        /// <summary>
        /// MAX is 5, one past DELETE, equal to the number of real statuses.
        /// </summary>
        MAX,
    }

    //---------------------------------------------------------------------------
    /// ログインボーナスの種類
    public enum LOGIN_BONUS_TYPE
    {
        /// <summary>
        /// NODATA is value 0, the default for a bonus tab whose type was never set.
        /// </summary>
        NODATA,
        CONTINUOUS,
        BEGINER,
        BIRTHDAY,
        COMMON,
    }

    //---------------------------------------------------------------------------
    /// ログインボーナスのタブの情報
    public class LoginBonusInfo
    {
        /// ログインボーナスの種類
        public LOGIN_BONUS_TYPE bonusType;

        /// シリーズの場合キャラクタIDが入る
        public int charaId;

        /// 説明文
        public string text;

        /// 取得インデックス
        public int getIdx;

        /// アイテムのリスト
        public List<AssetData.Asset> itemList;

        public AssetData.Asset completeBonus;
    }

    //---------------------------------------------------------------------------
    /// ログインボーナスの情報
    public class LoginBonusData
    {
        /// ログインボーナスのタブリスト
        public List<LoginBonusInfo> bonusInfoList;

        public int musicalHelpNum;

        public int musicalHelpPoint;
    }

    //---------------------------------------------------------------------------
    /// バッジ情報データ
    public class BadgeInfo
    {
        /// <summary>
        /// Each member maps to one bool field below and one PlayerPrefs key in MakePrefsKey.
        /// </summary>
        public enum ID
        {
            BACKSTAGE,          // バックステージ
            MUSICAL,            // ミュージカルメイク
            STORY,              // ストーリー
            FRIEND,             // ともだち
            AVATAR,             // アバター
            COLLECTION_TREE,    // コレクションツリー
            /// <summary>
            /// MAX is 6, one past COLLECTION_TREE; MakePrefsKey returns null for it and saveSet
            /// ignores it.
            /// </summary>
            MAX,
        };

        /// バッジ情報データ
        public bool backstage;
        public bool musical;
        public bool story;
        public bool friend;
        public bool avatar;
        public bool collection_tree;

        /// <summary>
        /// These base names are prefixed with the player id in MakePrefsKey, so each account keeps
        /// its own badge values.
        /// </summary>
        private const string saveKeyBackstage = "badge_key_backstage";
        private const string saveKeyMusical   = "badge_key_musical";
        private const string saveKeyStory     = "badge_key_story";
        private const string saveKeyFriend    = "badge_key_friend";
        private const string saveKeyAvatar    = "badge_key_avatar";
		private const string saveKeyCollectionTree	= "badge_key_collection_tree";

        //-------------------------------------------------------------------------------
        ///　立っていないバッジを更新して保存する
        public void update(PlayerData.BadgeInfo _badge)
        {
            // A null argument changes nothing and saves nothing; only the current flags are
            // logged.
            if (_badge == null)
            {
                Debug.Log("badge stay result : " + backstage + " : " + musical + " : " + story + " : " + friend + " : " + collection_tree );
                return;
            }
 
            Debug.Log("hold order badge state : " + _badge.backstage + " : " + _badge.musical + " : " + _badge.story + " : " + _badge.friend + " : " + _badge.collection_tree);

            // The merge only raises flags: a local true stays true even when the incoming value is
            // false, and only false flags take the incoming value. Clearing a badge goes through
            // saveSet instead.
            if (backstage == false) backstage = _badge.backstage;
            if (musical == false) musical = _badge.musical;
            if (story == false) story = _badge.story;
            if (friend == false) friend = _badge.friend;
            if (avatar == false) avatar = _badge.avatar;
            if (collection_tree == false) collection_tree = _badge.collection_tree;

            // save
            save();
            // Logs the merged state after every flag has been written to PlayerPrefs.
            Debug.Log("badge update result : " + backstage + " : " + musical + " : " + story + " : " + friend + " : " + collection_tree);
        }

        //-------------------------------------------------------------------------------
        /// 該当するKEYを生成
        private string MakePrefsKey(PlayerData.BadgeInfo.ID id_)
        {
            // Stays empty when no basic player data is loaded, giving unprefixed keys separate
            // from any player's keys.
            string playid = string.Empty;
            if (Singleton<UserStatus>.GetInstance().playerBasic != null)
            {
                // For player id 12345 the story key becomes 12345_badge_key_story.
                playid = Singleton<UserStatus>.GetInstance().playerBasic.id.ToString() + "_";
            }

            switch (id_)
            {
                case ID.BACKSTAGE: return playid + saveKeyBackstage;
                case ID.MUSICAL:   return playid + saveKeyMusical;
                case ID.STORY:     return playid + saveKeyStory;
                case ID.FRIEND:    return playid + saveKeyFriend;
                case ID.AVATAR:    return playid + saveKeyAvatar;
                case ID.COLLECTION_TREE : return playid + saveKeyCollectionTree;
            }
            // Reached only for ids without a case, such as MAX.
            return null;
        }
        //-------------------------------------------------------------------------------
        /// バッジ情報を変更する
        public void saveSet(PlayerData.BadgeInfo.ID id_ , bool flag_ )
        {
            // Sets one flag in memory and in PlayerPrefs together. Unlike update and load it can
            // also clear a flag.
            switch (id_)
            {
                case ID.BACKSTAGE:
                    backstage = flag_;
                    // Flags are stored as 1 for true and 0 for false, the encoding load reads
                    // back.
                    PlayerPrefs.SetInt(MakePrefsKey(ID.BACKSTAGE), (flag_) ? 1 : 0);
                    break;
                case ID.MUSICAL:
                    musical = flag_;
                    PlayerPrefs.SetInt(MakePrefsKey(ID.MUSICAL),   (flag_) ? 1 : 0);
                    break;
                case ID.STORY:
                    story = flag_;
                    PlayerPrefs.SetInt(MakePrefsKey(ID.STORY),     (flag_) ? 1 : 0);
                    break;
                case ID.FRIEND:
                    friend = flag_;
                    PlayerPrefs.SetInt(MakePrefsKey(ID.FRIEND),    (flag_) ? 1 : 0);
                    break;
                case ID.AVATAR:
                    avatar = flag_;
                    PlayerPrefs.SetInt(MakePrefsKey(ID.AVATAR),    (flag_) ? 1 : 0);
                    break;
                case ID.COLLECTION_TREE:
                    collection_tree = flag_;
                    PlayerPrefs.SetInt(MakePrefsKey(ID.COLLECTION_TREE), (flag_) ? 1 : 0);
                    break;
                default: break;
            }
        }
        //-------------------------------------------------------------------------------
        ///　接続中のアカウントのバッジ情報を保存
        public void save()
        {
            // Writes all six flags under the current player's keys, overwriting whatever was
            // stored before.
            PlayerPrefs.SetInt(MakePrefsKey(ID.BACKSTAGE), (backstage)  ? 1 : 0);
            PlayerPrefs.SetInt(MakePrefsKey(ID.MUSICAL),   (musical)    ? 1 : 0);
            PlayerPrefs.SetInt(MakePrefsKey(ID.STORY),     (story)      ? 1 : 0);
            PlayerPrefs.SetInt(MakePrefsKey(ID.FRIEND),    (friend)     ? 1 : 0);
            PlayerPrefs.SetInt(MakePrefsKey(ID.AVATAR),    (avatar)     ? 1 : 0);
            PlayerPrefs.SetInt(MakePrefsKey(ID.COLLECTION_TREE), (collection_tree) ? 1 : 0);
        }

        /// load
        public void load()
        {
            string key = string.Empty; 

            // Each key is rebuilt from the current player id, so load reads the values of whoever
            // is loaded now.
            key = MakePrefsKey(ID.BACKSTAGE);
            // A missing key leaves the in-memory flag unchanged.
            if (PlayerPrefs.HasKey(key))
            {
                // Load only raises flags: a stored 1 sets true, while a stored 0 keeps the current
                // value, so a true flag already in memory stays true.
                backstage = (PlayerPrefs.GetInt(key) == 0) ? backstage : true;
            }
            key = MakePrefsKey(ID.MUSICAL);
            if (PlayerPrefs.HasKey(key))
            {
                musical = (PlayerPrefs.GetInt(key) == 0) ? musical : true; 
            }
            key = MakePrefsKey(ID.STORY);
            if (PlayerPrefs.HasKey(key))
            {
                story = (PlayerPrefs.GetInt(key) == 0) ? story : true;
            }
            key = MakePrefsKey(ID.FRIEND);
            if (PlayerPrefs.HasKey(key))
            {
                friend = (PlayerPrefs.GetInt(key) == 0) ? friend : true;
            }
            key = MakePrefsKey(ID.AVATAR);
            if (PlayerPrefs.HasKey(key))
            {
                avatar = (PlayerPrefs.GetInt(key) == 0) ? avatar : true; 
            }
            key = MakePrefsKey(ID.COLLECTION_TREE);
            if (PlayerPrefs.HasKey(key))
            {
                collection_tree = (PlayerPrefs.GetInt(key) == 0) ? collection_tree : true; 
            }

            Debug.Log("badge prefs load : " + backstage + " : " + musical + " : " + story + " : " + friend + " : " + collection_tree);
        }
    }

    //---------------------------------------------------------------------------
    //プレイヤーバナー
    public class BannerInfo
    {
        public enum SCENE_ID
        {
            NONE,
            REWARD_QUEST,   //ミッション報酬
            EVENT_TOP,      //対象イベント
            GACHA,          //ガチャ
            NEWS,           //おしらせ
            EVENT_NOTIFICATION,//イベント幕間
            MAX
        }

		/// <summary>
		/// Leaves assetName null and scene_id 0, which matches SCENE_ID.NONE.
		/// </summary>
		public BannerInfo() {}

		/// <summary>
		/// Takes the scene as a plain int, so a SCENE_ID value has to be cast to int to pass it.
		/// </summary>
		public BannerInfo(string assetName_, int scene_id_)
		{
			assetName = assetName_;
			scene_id = scene_id_;
		}

        public string assetName;
        public int scene_id;

        //operationマスタID
        public int info_mst_id;
    }

    //------------------------------------------------------------
    ///   各システムの1つだけあるマスターを取得
    public class SystemMst
    {
        /// <summary>
        /// Every system master id starts at 1, the same fallback GetSystemMstId and
        /// State.GetSystemMstId use.
        /// </summary>
        public int UserDataSystemMst = 1;
        public int TheatreHarvestSystemMst = 1;
        public int StorySystemMst = 1;
        public int PerformPubliclySystemMst = 1;
        public int GachaSystemMst = 1;
        public int EventSystemMst = 1;
        public int CharacterSystemMst = 1;
        public int CardFusionSystemMst = 1;
        public int BackstageSystemMst = 1;

        //------------------------------------------------------------
        ///   指定したマスターのIDを取得
        public int GetSystemMstId(MasterManager.MASTER_TYPE _type)
        {
            // Maps a master type to one of the fields above.
            switch (_type)
            {
                case MasterManager.MASTER_TYPE.CARD_FUTION_SYSTEM:
                    return CardFusionSystemMst;
                case MasterManager.MASTER_TYPE.GACHA_SYSTEM:
                    return GachaSystemMst;
                case MasterManager.MASTER_TYPE.THEATRE_HARVEST_SYSTEM:
                    return TheatreHarvestSystemMst;
                case MasterManager.MASTER_TYPE.BACKSTAGE_SYSTEM:
                    return BackstageSystemMst;
                case MasterManager.MASTER_TYPE.USER_DATA_SYSTEM:
                    return UserDataSystemMst;
                case MasterManager.MASTER_TYPE.PERFORM_SYSTEM:
                    return PerformPubliclySystemMst;
                case MasterManager.MASTER_TYPE.STORY_SYSTEM:
                    return StorySystemMst;
            }
            // Types without a case fall through to 1, whatever the fields hold.
            return 1;
        }
    }

    /// <summary>
    /// NONE is 0 and the steps run 1 to 9, matching their names.
    /// </summary>
    public enum TutorialMainID
    {
        NONE = 0,
        MAIN001,
        MAIN002,
        MAIN003,
        MAIN004,
        MAIN005,
        MAIN006,
        MAIN007,
        MAIN008,
        MAIN009,
        /// <summary>
        /// MAIN_END shares the value 9 with MAIN009, so a range check up to MAIN_END includes the
        /// last step.
        /// </summary>
        MAIN_END = MAIN009,
    }

    /// <summary>
    /// NONE is 0 and MINI001 to MINI018 take the values 1 to 18.
    /// </summary>
    public enum TutorialMiniID
    {
        NONE = 0,
        MINI001,
        MINI002,
        MINI003,
        MINI004,
        MINI005,
        MINI006,
        MINI007,
        MINI008,
        MINI009,
        MINI010,
        MINI011,
        MINI012,
        MINI013,
        MINI014,
        MINI015,
        MINI016,
        MINI017,
        MINI018,
    }
}
