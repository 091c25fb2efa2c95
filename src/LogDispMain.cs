/*
 * Toggles an on-screen log panel. Showing the background builds one label clone for each
 * LogCatcher entry; hiding it destroys those clones. labelList keeps the clones so the hide path
 * and OnClickClear can destroy exactly the labels this panel made.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ログ表示
/// </summary>
public class LogDispMain : MonoBehaviour
{
	public GameObject bg;
	public GameObject label;
	public Transform scrollView;

	// 固定表示ラベル保持用
	public ArrayList labelList = new ArrayList();

	/// <summary>
	/// クリックイベント
	/// </summary>
	public void OnClick()
	{
		// ログデータ表示表示を表示非表示切り替え
		bg.SetActive( ! bg.activeSelf );

		// 表示中であれば、ログ情報をリスト表示する
		if( bg.activeSelf == true )
		{
			// 在リスト取得
			ArrayList list = Singleton<LogCatcher>.GetInstance().GetLogList();

			// リスト数分ラベルを配置
			for( int i=0; i<list.Count; i++ )
			{
				LogCatcher.LogInfo info = (LogCatcher.LogInfo)list[i];
				GameObject obj = (GameObject)GameObject.Instantiate(label);
				obj.transform.parent = scrollView;
				obj.transform.localScale = Vector3.one;
				UILabel uiLabel = obj.transform.GetComponent<UILabel>();
				// The number prefix is the entry's position in the current list. It restarts at 0
				// once LogCatcher clears its list at the limit.
				uiLabel.text = i.ToString()+" : "+info.log;

				// OTHER has no case, so info entries keep the label prefab's own colour.
				switch( info.type )
				{
				case LogCatcher.LOG_TYPE.ERROR:
					uiLabel.color = Color.red;
					break;
				case LogCatcher.LOG_TYPE.WARNING:
					uiLabel.color = Color.yellow;
					break;
				}

				// Rows step 128 units down from y=310, so entry 0 sits at 310 and entry 2 at 54.
				obj.transform.localPosition = new Vector3( -540,310-128*i,0);
				obj.SetActive(true);
				// 在リストに登録
				labelList.Add( (GameObject)obj);
			}
		}
		else
		{
			// ログデータが無効になったら、リスト内のラベルを削除する
			for( int i=0; i<labelList.Count; i++ )
			{
				GameObject.Destroy((GameObject)labelList[i]);
			}

			// ラベルリストをクリア
			labelList.Clear();
		}
	}

	/// <summary>
	/// クリアクリック
	/// </summary>
	public void OnClickClear()
	{
		// ログ情報クリア
		Singleton<LogCatcher>.GetInstance().ClearLogList();

		// ログデータ表示表示を表示非表示切り替え
		bg.SetActive( ! bg.activeSelf );

		for( int i=0; i<labelList.Count; i++ )
		{
			GameObject.Destroy((GameObject)labelList[i]);
		}
		
		// ラベルリストをクリア
		labelList.Clear();
	}
}
