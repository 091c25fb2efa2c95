//----------------------------------------------------------------------
/// プレゼント1件のデータ
//----------------------------------------------------------------------
public class PresentBoxData
{
    /// 取得状態を示したenum
    public enum STATUS
    {
        /// 未取得
        DEFAULT,
        
        /// 取得済み
        USED,
        
        /// ポップアップ
        POP,

        /// <summary>
        /// MAX is 3, one past POP, so it equals the count of the three states. Because DEFAULT is
        /// 0, a status that is never set reads as not yet received.
        /// </summary>
        MAX,
    };

    /// プレゼントデータ自体のID
    public ulong id;

    /// 取得状態
    public STATUS status;

    /// このデータが持っているアイテム情報
    public AssetData.Asset asset;

    /// プレゼント内に記載されているメッセージ
    public string message;

    /// 受け取ったかどうか
    public bool isReceive;

    /// 更新日時
    public string updateDate;

    /// 生成日時
    public string createDate;
}
