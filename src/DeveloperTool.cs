using Dorbetor;



/// <summary>
/// 開発サポートツールクラス
/// <c>
/// 各機能の共通コードを集約する
/// </c>
/// </summary>
public class DeveloperTool
{

	
	/// <summary>
	/// パラメタマスタ参照
	/// </summary>
	/// <param name="id">
	/// (int)パラメタマスタリストから取得する ID
	/// </param>
	/// <param name="success">
	/// (bool) サーバ通信に成功(エラーがない)なら true。
	/// val の内容は、success = false なら不定値
	/// </param>
	/// <param name="val">
	/// (number) configdev の value
	/// </param>
	public delegate void DevParamCB( bool success , float val);

	/// <summary>
	/// Calls cb once with the result. On any failure val is 0.
	/// </summary>
	public static void getDevParam( int id, DevParamCB cb )
	{
		RequestManager manager = MonoSingleton<RequestManager>.GetInstance();
		manager.connectStd<float>( "devparam", new System.Collections.Hashtable { { "id", id } }, false, 
						(float data, RequestManager.ErrorResponse err, int status_code, RequestManager.Reconnector recon) => {
				//ここから通信完了後の挙動
				if (err != null) {
						//通信失敗
						cb( false, 0f );
						return;
				}
				// Any status code of zero or above counts as failure here, so only negative codes
				// reach the success call.
				if (status_code >= 0) {
						//ステータスコード異常
						cb( false, 0f );
						return;
				}
				//通信成功
					cb( true, data );
				}
		//ここまで通信完了後の挙動
		, 15);
	}

}
