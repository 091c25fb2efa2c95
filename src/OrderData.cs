/*
 * Plain data containers for the results of server requests: outcome codes for friend requests and
 * training, and nested payload classes for card merging, awakening, theatre cheer rewards, drama
 * reading, gacha results, account take-over passwords and bingo card rewards. Apart from
 * GetBox.isGotoPresentBox, which derives a flag from the card it holds, the nested classes only
 * carry public fields that other code fills in and reads. Nothing here shares state between the
 * classes or needs its members called in any order.
 */
using System.Collections.Generic;
using UnityEngine;
using Ionic.Zlib;

//---------------------------------------------------------------------------
/// リクエスト注文情報クラス
//---------------------------------------------------------------------------
public class OrderData : Base
{
    /// 成否判定結果(リクエスト終了後の成否判定処理のみで使用)
    public enum FRIEND_RESULT
    {
        /// <summary>
        /// NO is value 0, so a FRIEND_RESULT field that is never assigned reads as NO.
        /// </summary>
        NO,
        OVER_BY_SELF,
        OVER_BY_FRIEND,
        REQUESTED,
        ALREADY,
        SUCCESS,
        ERROR,
        DELETE_OVER,
    }

    /// トレーニング成否判定結果
    public enum TRAIN_RESULT
    {
        /// <summary>
        /// NO is value 0, so a Merg whose result was never set reports NO rather than any success
        /// grade.
        /// </summary>
        NO,
        SUCCESS,
        GREAT,
        PERFECT,
        /// <summary>
        /// MAX is 4, one past PERFECT, so it equals the number of grades declared before it.
        /// </summary>
        MAX,
    }

    //---------------------------------------------------------------------------
    /// 成否判定データクラス
    public class Try
    {
        /// 成否判定結果
        private bool isSuccess;

        /// エラー文字列
        private string strError;
    }

    //---------------------------------------------------------------------------
    /// カード合成データクラス
    public class Merg
    {
        /// カード合成後データ
        public CardData afterCard;

        /// カード合成後獲得プロデュースポイント
        public int exp;

        /// カード合成後獲得お金
        public int money;

        /// カード合成結果状態
        public TRAIN_RESULT result;

        /// トレーニング成功後にストーリーの発生条件を満たしたかどうか
        public bool isStoryOpen;

        /// 解放されたストーリーに関わるメンバーマスターID
        public int storyMemberMstId;
    }

    //---------------------------------------------------------------------------
    /// 覚醒データクラス
    public class Awake
    {
        /// 覚醒後データ
        public CardData afterCard;

        /// 覚醒後獲得お金
        public int money;
    }

    //---------------------------------------------------------------------------
    /// 劇場ダンス応援報酬データクラス
    public class TheatreCheerRewardData
    {
        /// 獲得物資リスト
        public List<AssetData.Asset> assets;

        /// 交流レベル
        public int friendlyLevel;

        /// 読まれたセリフ
        public string talkText;

        /// 交流キャラクターのボイス音声ファイルパス
        public string voice;
    }

    //---------------------------------------------------------------------------
    /// ドラマ読みデータ
    public class DramaStartData
    {
        /// 読む数
        public int readNum;

        /// 始めて読む対象の数かどうか
        public bool isFirst;

        /// ドラマシリーズ
        public AssetData.Asset asset;
    }


    //---------------------------------------------------------------------------
    /// ドラマ終了データ
    public class DramaFinishData
    {
        /// 読んだ数
        public int readNum;
    }


    //---------------------------------------------------------------------------
    /// ガチャ結果データクラス
    public class GachaResultData
    {
        /// 取得ボックスデータクラス
        public class GetBox
        {
            /// ボックスの開いてる場所
            public int index;

            /// カードデータ
            public CardData card;

            /// 初入手カードかどうか
            public bool isNew;

            /// プレボ保管になっているかどうか
            public bool isGotoPresentBox
            {
                // Computed on every read from the current card, so it follows any later change to
                // card or card.dataId.
                get
                {
                    // A slot counts as sent to the present box when it holds a card that has no
                    // data id yet. With dataId 0 this gives true, with dataId 5 it gives false,
                    // and a null card gives false instead of throwing.
                    return card != null && card.dataId == 0; 
                }
            }
        }

        /// ガチャ種別
        public GachaData.TYPE type;

        /// エラーメッセージ
        public string message;

        /// 獲得したボックスデータ
        public List<GetBox> getBox;

        /// 使った物資
        public List<AssetData.Asset> usedAssets;

        /// 使ったガチャPt
        public int usedGachaPt;

        ///そのガチャのイベントで引ける回数
        public int canPlayCount;
    }


    //---------------------------------------------------------------------------
    /// 引き継ぎパスワード
    public class TakeOverPassword
    {
        /// 引き継ぎID
        public string takeOverId;

        /// パスワード
        public string password;

        /// 有効期限
        public ulong validTime;
    }

    //---------------------------------------------------------------------------
    /// ビンゴカードデータ
    public class BingoCardRewardData
    {
        /// フリーカードのマスターID
        public int manager_mst_id;
        /// カード完成時報酬
        public List<AssetData.Asset> complete_reward;
        /// カードで完成した内容の報酬
        public BingoCardData.BingoCardStatus content_reward;
        /// ラインの報酬
        public List<BingoCardData.RewardBingoCardLine> line_reward_list;
    }
}
