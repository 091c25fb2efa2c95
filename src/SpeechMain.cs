/*
 * Pops a speech bubble off its parent object. SettingSprite moves the bubble up to its parent's
 * grandparent, sets its depth from TheaterMain and plays a scale tween and a position tween toward
 * a randomly jittered point. It also styles the bubble by whether its text label is active, and
 * logs text bubbles to the comment log. OnFinished hides the bubble and returns it to the parent
 * saved by SettingSprite.
 */
using UnityEngine;

public class SpeechMain : MonoBehaviour
{
    public string[] pattern;

    private TheaterMain m_theaterMain;
    private UISprite m_spr;
    private UILabel m_label;

    private UISprite m_grphLabel;
    private Transform m_parent;
    private Vector3 m_targetPos = new Vector3( 0f, 110f, 0f );

    //単純なケースで動かす
    public void SettingSprite()
    {
        if (m_theaterMain == null)
        {
            m_theaterMain = Singleton<TheaterComponent>.GetInstance().theaterMainCtrl;
        }

        UISprite parent = transform.parent.GetSafeComponent<UISprite>();
        int tmpDepth = parent.depth;

        if (m_spr == null)
        {
            m_spr = transform.GetSafeComponent<UISprite>();
            m_grphLabel = transform.SafeFind("GrphLabel").GetSafeComponent<UISprite>();
        }

        // The graphic label sits one depth step above the bubble.
        m_spr.depth = m_theaterMain.GetSpeechDepth();
        m_grphLabel.depth = m_spr.depth + 1;

        //深度無視でSpeechをVisitorCtrlの外に出す
        m_parent = transform.parent;
        // The parent is saved first because OnFinished needs it to restore the bubble; the scale
        // is reset to one after the move.
        transform.parent = transform.parent.parent.parent;
        transform.localScale = Vector3.one;

        //TweenPositionをランダムで設定して再生
        TweenPosition tp = transform.GetSafeComponent<TweenPosition>();
        tp.from = transform.localPosition;

        Vector3 targetPos = m_targetPos;
        targetPos.x += Random.Range( -64f, 64f );
        targetPos.y += Random.Range( -64f, 64f );

        // Moves 50 to 300 units from the current position toward the jittered target. For example,
        // from the origin toward (30, 100) at distance 200, the bubble ends near (57, 192). If the
        // target equals the position, normalized is zero and the bubble stays put.
        tp.to = transform.localPosition + ( targetPos - transform.localPosition ).normalized * Random.Range( 50f, 300f );
        tp.enabled = true;
        tp.ResetToBeginning();
        tp.PlayForward();

        //TweenScaleを設定して再生
        TweenScale ts = transform.GetSafeComponent<TweenScale>();
        ts.enabled = true;
        ts.ResetToBeginning();
        ts.PlayForward();

        //ラベルの表示有無によってスプライトの色と表示を切り替える
        if (m_label == null)
        {
            m_label = transform.SafeFind("Label").GetSafeComponent<UILabel>();
        }

        if (m_label.gameObject.activeSelf)
        {
            m_grphLabel.gameObject.SetActive(false);
            m_spr.color = new Color(252f / 255.0f, 1f, 204f / 255.0f, 1f);
            // Text bubbles go 100 depth steps higher, with the label just above them.
            m_spr.depth += 100;
            m_label.depth = m_spr.depth + 1;

            if (null != TheaterComponent.GetInstance().commentLogCtrl)
            {
                string name = m_parent.SafeFind("Name").GetSafeComponent<UILabel>().text;
				// Newlines become spaces so each log entry is one line; the speaker name comes
				// from the saved parent's Name label.
				string commentLog = "from " + name + " : " + m_label.text.Replace("\n"," ");

				TheaterComponent.GetInstance().commentLogCtrl.AddComment(commentLog);
            }
        }
        else
        {
            m_spr.color = Color.white;
            m_grphLabel.gameObject.SetActive(true);
        }
    }

    public void OnFinished()
    {
        // m_parent is set only by SettingSprite, so this should follow it.
        transform.gameObject.SetActive( false );

        transform.parent = m_parent;
        transform.localPosition = new Vector3( 0f, 120f, 0f );
    }
}
