/*
 * Takes a screenshot and shares it with text when OnClickSnapAndPost starts the coroutine. The
 * configured object arrays are toggled in three stages: before capture, right after the capture
 * request, and at the end whether or not sharing happens. The coroutine waits three end-of-frame
 * steps before capturing. It then polls once per frame until the PNG in persistentDataPath exists
 * and can be opened exclusively, and only then calls SocialConnector.Share.
 */
using System.Collections;
using UnityEngine;
using System.IO;

/// <summary>
/// ソーシャルスナップショットクラス
/// </summary>
public class SocialSnapshot : MonoBehaviour {
	public string PostText;           // ポストするテキスト
	public string UrlTextIOS;			// 送るURLのIOS版
	public string UrlTextAndroid;   // 送るURLのAndroid版

	/// <summary>
	/// 画撮前にEnable(画撮に足したいものとか)
	/// </summary>
	[SerializeField]
	[Tooltip("画撮前にEnable(画撮に足したいものとか)")]
	public GameObject[] PreSnapEnable;

	/// <summary>
	/// 画撮前にDisable(画撮から外したいものとか)
	/// </summary>
	[SerializeField]
	[Tooltip("画撮前にDisable(画撮から外したいものとか)")]
	public GameObject[] PreSnapDisable;

	/// <summary>
	/// 画撮後にEnable(画面マスクとか)
	/// </summary>
	[SerializeField]
	[Tooltip("画撮後にEnable(画面マスクとか)")]
	public GameObject[] PostSnapEnable;

	/// <summary>
	/// 画撮後にDisable
	/// </summary>
	[SerializeField]
	[Tooltip("画撮後にDisable")]
	public GameObject[] PostSnapDisable;

	/// <summary>
	/// 処理最後にEnable
	/// </summary>
	[SerializeField]
	[Tooltip("処理最後にEnable")]
	public GameObject[] FinishSnapEnable;

	/// <summary>
	/// 処理最後にDisable
	/// </summary>
	[SerializeField]
	[Tooltip("処理最後にDisable")]
	public GameObject[] FinishSnapDisable;

	/// <summary>
	/// Shareボタンクリック時の挙動
	/// </summary>
	public void OnClickSnapAndPost(){
		StartCoroutine(SnapAndPost());
	}

	/// <summary>
	/// ポスト開始
	/// </summary>
	/// <returns>タイマー</returns>
	IEnumerator SnapAndPost() {

		//画撮前On
		foreach (var go in PreSnapEnable) {
			go.SetActive(true);
		}
		//画撮前Off
		foreach (var go in PreSnapDisable) {
			go.SetActive(false);
		}
		// ここで撮影前設定完了

		//1フレーム待ち
		yield return new WaitForEndOfFrame ();
		//1フレーム待ち
		yield return new WaitForEndOfFrame ();
		//1フレーム待ち
		yield return new WaitForEndOfFrame ();

		string snapFilePath = Application.persistentDataPath + "/snap.png";
		// Deleting the old snap.png first keeps the polling below from accepting a previous
		// capture as the new one.
		File.Delete (snapFilePath);

		// The relative name is expected to land in persistentDataPath, the path polled below.
		Application.CaptureScreenshot("snap.png");
		//画撮後On
		foreach (var go in PostSnapEnable) {
			go.SetActive(true);
		}
		//画撮後Off
		foreach (var go in PostSnapDisable) {
			go.SetActive(false);
		}
		// ここで撮影設定完了

		bool loadFinish = false;
		int wait = 0;

		// The loop is capped at 20*60 = 1200 checks, one per frame, which is about 20 seconds at
		// 60 fps.
		while( !loadFinish && wait < 20 * 60) {
			//1Fごとに状態チェック
			yield return new WaitForEndOfFrame ();
			bool fileExist = File.Exists (snapFilePath);
			bool isLock = false;
			FileStream fs = null;
			// An exclusive open fails while the capture is still being written, or while the file
			// is absent. Either failure counts as not ready.
			try{
				// 読み書き権限・共有なしでFileStreamを開く
				fs = new FileStream(snapFilePath, FileMode.Open, 
				                    FileAccess.ReadWrite, FileShare.None);
			}catch{
				Debug.Log ("Wait for writing");
				isLock = true;
			}
			finally{
				if(fs!=null)fs.Close();
			}

			if(fileExist && !isLock) {
				//ファイルが生成され、かつ書き込みロックされてなければ終了
				loadFinish = true;
			}
			wait++;
		}

		// On timeout, nothing is shared, but the finish arrays are still toggled.
		if (!loadFinish) {

			Debug.Log ("cant find snapshot file");
			//失敗処理
			
			foreach (var go in FinishSnapEnable) {
				go.SetActive(true);
			}
			foreach (var go in FinishSnapDisable) {
				go.SetActive(false);
			}

		}
		else{
			SocialConnector.Share (PostText, UrlTextAndroid, snapFilePath);
			foreach (var go in FinishSnapEnable) {
				go.SetActive(true);
			}
			foreach (var go in FinishSnapDisable) {
				go.SetActive(false);
			}
		}
	}
}
