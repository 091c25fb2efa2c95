/*
 * Runs one request callback and then, once the RequestManager singleton reports it is no longer
 * requesting, one completion callback, stepping a small state machine once per frame. OrderRequest
 * arms it and activates the GameObject. Update fires the request, polls, and fires the callback.
 * Term then deactivates the object so it can be ordered again.
 */
using UnityEngine;

public class RequestCtrl : MonoBehaviour
{
    enum STATE
    {
        IDLE,       // 起動前
        REQUEST,    // リクエスト開始
        WAIT,       // 応答待ち
        FINISH      // 終了
    }

    // メンバ変数
    STATE m_state = STATE.IDLE;             // 処理ステップ
    EventDelegate m_requestEvent = null;    // リクエストイベント
    EventDelegate m_callbackEvent = null;   // コールバックイベント

    /// <summary>
    /// Returns false unless idle, so an order placed while another is in flight is dropped. Both
    /// callbacks must be instance methods of a MonoBehaviour, because each is rebuilt as an
    /// EventDelegate from its target cast and its method name.
    /// </summary>
    public bool OrderRequest(EventDelegate.Callback request_, EventDelegate.Callback callback_)
    {
        // リクエスト状態ならリクエスト未実行
        if (m_state != STATE.IDLE)
            return false;

        // リクエストイベント作成
        m_requestEvent = new EventDelegate();
        m_requestEvent.Set((MonoBehaviour)request_.Target, request_.Method.Name);

        // コールバックイベント作成
        m_callbackEvent = new EventDelegate();
        m_callbackEvent.Set((MonoBehaviour)callback_.Target, callback_.Method.Name);

        // リクエスト状態に設定
        m_state = STATE.REQUEST;

        // このGameObject・MonoBehaviourをアクティブにして、リクエスト開始
        transform.gameObject.SetActive(true);
        enabled = true;
        return true;
    }

    void Term()
    {
        // リクエスト操作オブジェクト終了処理
        m_state = STATE.IDLE;

        // このGameObject・MonoBehaviourを非アクティブにして、リクエスト終了
        transform.gameObject.SetActive(false);
        enabled = false;
    }

    void Update()
    {
        // Each transition takes one frame, so the completion callback runs two frames after the
        // request at the earliest.
        switch (m_state)
        {
            case STATE.IDLE:        // 起動前
                break;
            case STATE.REQUEST:     // リクエスト開始
                {
                    // リクエスト実行
                    m_requestEvent.Execute();

                    // 応答待ち状態へ
                    m_state = STATE.WAIT;
                }
                break;
            case STATE.WAIT:        // 応答待ち                
                {
                    // リクエスト中ならば待つ（処理されない）
                    if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
                        break;

                    // リクエスト終了状態へ
                    m_state = STATE.FINISH;
                }
                break;
            case STATE.FINISH:      // 終了
                {
                    // コールバック実行
                    m_callbackEvent.Execute();

                    // アクティブフラグを消してやる
                    Term();
                }
                break;
        }
    }
}
