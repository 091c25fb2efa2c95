/*
 * Switches between the cast select view and the detail view, the children SelectMain and
 * DetailMain, and carries the current page between them. Going to detail first tears down the
 * select view's clones. Coming back sets the scroll page and rebuilds through ReStart, since Awake
 * does not run again.
 */
using UnityEngine;



/// <summary>
/// チュートリアル動画箇所、キャスト情報画面
/// </summary>
public class TutorialCastSelectMainBaseMain : MonoBehaviour
{
    // TutorialCastSelectMain
    private TutorialCastSelectMain m_selectMain;

    // TutorialCastDetailMain
    private TutorialCastDetailMain m_detailMain;
	
    /// <summary>
    /// 自スクリプトに必要な機能を設定
    /// </summary>
    private void Awake()
    {
        m_selectMain = transform.SafeFind("SelectMain").GetSafeComponent<TutorialCastSelectMain>();
        m_detailMain = transform.SafeFind("DetailMain").GetSafeComponent<TutorialCastDetailMain>();
    }

    /// <summary>
    /// 詳細画面への切り替え
    /// </summary>
    public void ChangeDispDetail()
    {
        // Tears down before deactivating so the still, model and comment clones do not linger.
        m_selectMain.DestroyChara();

        m_selectMain.transform.gameObject.SetActive(false);
        m_detailMain.transform.gameObject.SetActive(true);
		
        // キャラ情報の割当
        int page = m_selectMain.GetNowPage();
        m_detailMain.Init(page);
    }
	

    /// <summary>
    /// 選択画面への切り替え
    /// </summary>
    public void ChangeDispSelect()
    {
        m_detailMain.transform.gameObject.SetActive(false);	
        m_selectMain.transform.gameObject.SetActive(true);
		
        // ページ位置を詳細画面のキャラクターページ位置にする
        int page = m_detailMain.GetNowPage();
        // This must come before ReStart so SetChara builds the page the detail view ended on.
        m_selectMain.ChangePage(page);
        // 猶予画面からの復帰
        m_selectMain.ReStart();
    }

    /// <summary>
    /// 現在キャラクターの情報をもらう
    /// </summary>
    public int GetPageNow()
    {
        return m_detailMain.GetNowPage();
    }
}
