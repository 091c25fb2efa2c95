/*
 * Hosts the help menu prefab, creating it on the first Open and reusing it afterwards. While help
 * is open, DorviTra's tap-invalid flag stays on, including after the web view closes; CloseFinish
 * clears it. Update hides this layer once the help controller deactivates its own object.
 */
using UnityEngine;

public class HelpLayerCtrl : MonoBehaviour
{
	[SerializeField]
	GameObject prefabObj;

	GameObject instanceObj;	//! Prefabであるヘルプメニューのインスタンス
	HelpMainController m_helpMainController;

	void Awake()
	{
	}

	// Update is called once per frame
	void Update()
	{
		if( m_helpMainController!=null && m_helpMainController.gameObject.activeSelf==false ) {
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// ヘルプメニューを開く
	/// </summary>
	public void Open()
	{
		gameObject.SetActive(true);

		if( instanceObj==null ) {
			instanceObj = (GameObject)Instantiate( prefabObj );
			instanceObj.transform.parent = transform;
			instanceObj.transform.localScale = Vector3.one;
			instanceObj.transform.localPosition = Vector3.zero;
			
			//アイテムがインベントリのパネルより後ろに回りこまないように
			int invenDepth = gameObject.GetComponent<UIPanel>().depth;
			foreach( UIPanel p in instanceObj.transform.GetComponentsInChildren<UIPanel>( ) ) {
				// Each child panel's depth is offset by this panel's depth, e.g. 10 plus a child's
				// 2 gives 12, so the help draws above this layer.
				p.depth += invenDepth;
			}
			
			m_helpMainController = instanceObj.GetComponent<HelpMainController>();
			m_helpMainController.m_closeFinishCallback = CloseFinish;
			m_helpMainController.m_webview = transform.parent.FindChild( "WebViewWindow" ).GetComponent<WebViewWindow>();
		}

		// Set again on every Open because CloseFinish clears the web view's close callback.
		m_helpMainController.m_webview.SetCloseCallback(WebViewCloseFinish);
		m_helpMainController.OpenWindow();
		DorviTra.GetInstance().SetTapInvalid(true);
	}

	public void CloseFinish()
	{
		DorviTra.GetInstance().SetTapInvalid(false);
		m_helpMainController.m_webview.closeCallback = null;
	}

	public void WebViewCloseFinish()
	{
		DorviTra.GetInstance().SetTapInvalid(true);
	}
}
