using UnityEngine;
using System.Collections.Generic;

public class MiniDramaBaseMain : MonoBehaviour
{
    // ===== 変数 =====
    private MiniDramaScriptWork m_work = null;  // ドラマワーク
    private long m_masterId = 0;                // マスターid
    private RequestCtrl m_requestCtrl = null;
    private List<string> m_messageList = null;  // メッセージリスト
    private EventDelegate m_callback = null;    // 終わったら呼ぶコールバック
    private CommonDialogCtrl m_skipDialog = null;   // スキップダイアログ

    //! フェーズ
    private enum MINI_DRAMA_STEP
    {
        NO_MSG = 0,         // メッセージがない
        SET_MSG,            // メッセージ設定
        WAIT_MSG,           // メッセージを待っている
        FINISH_MSG,         // メッセージが終了した
        FINISH_DRAMA,       // ドラマが終了
    };

    private MINI_DRAMA_STEP m_step = MINI_DRAMA_STEP.NO_MSG;

    /*! 初期化 */
    public void Setting(long masterId_, List<string> messageList_, EventDelegate.Callback cb_ = null)
    {
        // 最初の設定
        if(m_work == null)
        {
            // 必要な参照を取る
            m_work = transform.GetSafeComponent<MiniDramaScriptWork>();
            var reqCtrlObj = transform.SafeFind("RequestCtrl");
            m_requestCtrl = reqCtrlObj.GetSafeComponent<RequestCtrl>();

            // スキップダイアログ
            m_skipDialog = transform.SafeFind("CoverPanel/SkipDialog").GetSafeComponent<CommonDialogCtrl>();
        }

        // マスターid
        m_masterId = masterId_;

        //! ドラマワークを設定する
        m_work.Setting();

        // メッセージ終わった時コールバック
        m_work.SetDispFinishCallback(OnFinishedMessage);

        // メッセージリスト
        m_messageList = messageList_;

        //! フラグを設定
        m_step = MINI_DRAMA_STEP.SET_MSG;

        // コールバック
        m_callback = null;
        if(cb_ != null)
        {
            m_callback = new EventDelegate();
            // The callback is rebuilt by target and method name, so the target must be a
            // MonoBehaviour and the method public to be found; a static or non-MonoBehaviour
            // callback loses its target.
            m_callback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
        }
    }

    /*! メッセージ終了 */
    private void OnFinishedMessage()
    {
        m_step = MINI_DRAMA_STEP.FINISH_MSG;
    }
    
    /*! 次のメッセージへ */
    private void SetNextMessage()
    {
        // 先頭を削除
        m_messageList.RemoveAt(0);

        // 残り無し
        if(m_messageList.Count <= 0)
        {
            // Moving straight to FINISH_DRAMA means TermWork runs on the next frame, not this one.
            m_step = MINI_DRAMA_STEP.FINISH_DRAMA;
        }
        else
        {
            m_step = MINI_DRAMA_STEP.SET_MSG;
        }
    }

    /*! 終了 */
    private void TermWork()
    {
        // ミニドラマ終了を送る
        m_requestCtrl.OrderRequest(RequestFinishMiniDrama, OnFinishedRequestFinishMiniDrama);

        // フラグをヌルにする
        m_step = MINI_DRAMA_STEP.NO_MSG;
    }

    /*! リクエスト：ミニドラマ終了 */
    private void RequestFinishMiniDrama()
    {
        // idが有効なら送る
	    if(m_masterId != 0)
        {
            // A zero id skips the server call, but the finish callback still runs.
            RequestManager.GetInstance().RequestSdCommercialEnd(m_masterId);
        }
    }

    /*! リクエスト終了：ミニドラマ終了 */
    private void OnFinishedRequestFinishMiniDrama()
    {
        // ドラマワークをリセット
        m_work.Reset();

        // コールバックがあれば呼ぶ
        if(m_callback != null) m_callback.Execute();

        // ドラマワークの処理を止める
        m_work.enabled = false;
    }

    //================================================================================
    // ボタンアクション 
    //================================================================================
    /// <summary>
    /// スキップ
    /// </summary>
    public void OnClickDramaSkip()
    {
        // The work is paused while the dialog is open; cancel re-enables it.
        m_skipDialog.Open(null);

        // 処理を止める
        m_work.enabled = false;
    }

    /// <summary>
    /// ダイアログ決定
    /// </summary>
    public void OnClickSkipDecide()
    {
        // メッセージを設定する
        m_messageList.Clear();
        m_messageList.Add("[fadeOut]");  
        // The list is replaced by a single fade entry so that when it finishes, SetNextMessage
        // removes it, finds the list empty and moves to FINISH_DRAMA.
        // Set before Skip so a finish callback raised inside Skip cannot be overwritten back to
        // waiting.
        m_step = MINI_DRAMA_STEP.WAIT_MSG;
        m_work.Skip(m_messageList[0]);
    }
    /// <summary>
    /// ダイアログキャンセル
    /// </summary>
    public void OnClickSkipCancel()
    {
        m_work.enabled = true;
    }

    //================================================================================
    // 更新
    //================================================================================
    /*! 更新 */
    private void Update()
    {
        // One step per frame: SET_MSG hands the head message to the work, WAIT_MSG idles until
        // OnFinishedMessage fires, FINISH_MSG pops it, FINISH_DRAMA sends the end request once and
        // drops to NO_MSG.
        switch(m_step)
        {
            case MINI_DRAMA_STEP.NO_MSG: break;
            case MINI_DRAMA_STEP.SET_MSG:
                // Precondition: the list is non-empty here; Setting with an empty list would throw
                // on index 0.
                m_work.SetWork(m_messageList[0]);
                m_step = MINI_DRAMA_STEP.WAIT_MSG;
                break;
            case MINI_DRAMA_STEP.WAIT_MSG: break;
            case MINI_DRAMA_STEP.FINISH_MSG:
                SetNextMessage();
                break;
            case MINI_DRAMA_STEP.FINISH_DRAMA:
                TermWork();
                break;
        }
    }
}
