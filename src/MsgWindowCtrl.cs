/*
 * Shows a message window that reveals its text one character at a time against real time, opening
 * or closing by playing a tween forward or backward. SetShow loads the converted text and opens
 * the window. Update advances the reveal through SetMesString and shows the cursor once all text
 * is visible. m_isAct stays true while a tween plays, which holds back the reveal until
 * OnFinishTween clears it.
 */
using UnityEngine;

//! メッセージウィンドウ
public class MsgWindowCtrl : MonoBehaviour {
	UILabel m_mesStr;

	GameObject m_goName;
	UILabel m_nameStr;
	GameObject m_goCursor;
	
	int  m_mesDispLoc;
	
	public bool isAct { get { return m_isAct; }}
	/// <summary>
	/// True while text remains unrevealed or the open/close tween is still running.
	/// </summary>
	public bool isActMes {get { return (m_mesDispLoc < m_message.Length || m_isAct); }}
    string m_message = string.Empty;
	/// <summary>
	/// Seconds of real time between revealed characters.
	/// </summary>
	float  m_mesDispTimeSetting = 0.05f;
	float  m_mesDispTime;
	bool   m_isAct = false;
	bool   m_isClose = true;
	
	TweenScale	m_anim;
	UITweener	m_tween;
	
	//-------------------------------------------------------
	// 初期化;
	//-------------------------------------------------------
	void Awake ()
	{
		// メッセージ文字列初期化;
		m_mesStr    = transform.SafeFind("MessageStr").GetSafeComponent<UILabel>();

		// 名前文字列初期化;
        m_goName    = transform.SafeFind("NameFrame").gameObject;
        m_nameStr   = m_goName.transform.SafeFind("NameStr").GetSafeComponent<UILabel>();

		// 送り表示;
        m_goCursor  = transform.SafeFind("Cursor").gameObject;
        m_goCursor.SetActive(false);
		
		// アニメ情報;
        m_tween = transform.GetComponent<UITweener>();

		// その他初期化;
		m_nameStr.text = string.Empty;
		m_mesStr.text  = string.Empty;
	}
	
	//-------------------------------------------------------
	// 外部からメッセージセット;
	//-------------------------------------------------------
	public void SetShow(string _mes)
	{
		string wk = _mes;
		
		// メッセージ初期化;
		m_mesStr.text = string.Empty;
		m_message = Utility.ConvMesString(wk);
		m_mesDispLoc = 0;
		// Uses realtimeSinceStartup, so the reveal keeps going when Time.timeScale changes.
		m_mesDispTime = Time.realtimeSinceStartup;
		
		// ウィンドウオープンアニメーション;
		if(m_isClose){
            m_tween.PlayForward();
			m_isClose = false;
			
			m_isAct = true;
            // EventDelegate.Set replaces any earlier finish callback, so OnFinishTween is the only
            // one left on the tween.
            EventDelegate.Set(m_tween.onFinished, OnFinishTween);
		}
	}
	
	//-------------------------------------------------------
	// 閉じる;
	//-------------------------------------------------------
	public void SetHide()
	{
        m_tween.PlayReverse();
		m_isClose = true;
		
		m_isAct = true;
        EventDelegate.Set(m_tween.onFinished, OnFinishTween);
	}
	
	//-------------------------------------------------------
	// 名前文字設定;
	//-------------------------------------------------------
	public void SetName(string _name)
	{
		if(string.IsNullOrEmpty(_name)) {
			// 名前が無いときは、消す
			if(m_goName.activeSelf){
				m_goName.SetActive(false);
			}
			
		}else{
			if(!m_goName.activeSelf){
				m_goName.SetActive(true);
			}
			
			if(m_nameStr.text.CompareTo(_name)!=0){
				m_nameStr.text = _name;
				// A changed name pushes the next character 0.5 seconds later; an unchanged name
				// leaves the timing alone.
				m_mesDispTime = Time.realtimeSinceStartup + 0.5f;
			}
		}
	}
	
	//-------------------------------------------------------
	// メッセージ全文表示;
	//-------------------------------------------------------
	public void SetDispAllMes ()
	{
		// Jumps the reveal to the end, which also makes Update show the cursor.
		m_mesDispLoc = m_message.Length;
		m_mesStr.text = m_message.Substring(0, m_mesDispLoc);
	}

	//-------------------------------------------------------
	// フォントサイズ設定;
	//-------------------------------------------------------
	public void SetFontSize(int _size)
	{
		// フォントサイズ設定;
		if(_size > 0){
			m_mesStr.fontSize = _size;
		}else{
			// Zero or negative sizes fall back to 35.
			m_mesStr.fontSize = 35;
		}

		// メッセージ初期化;
		m_mesStr.text = string.Empty;
	}

	//-------------------------------------------------------
	// OnFinishTweenCallback();
	//-------------------------------------------------------
	public void OnFinishTween()
	{
		m_isAct = false;
	}

	//-------------------------------------------------------
	// 送り待ちのためのメッセージ文字列設定;
	//-------------------------------------------------------
	private void SetMesString()
	{
		// The reveal advances only while the object is active, no tween is running and the window
		// is open.
		if(gameObject.activeSelf &&
		   m_mesStr != null &&
		   !m_isAct &&
		   !m_isClose){
			float currentTime = Time.realtimeSinceStartup - m_mesDispTime;

			if(m_message.Length > m_mesDispLoc && currentTime > m_mesDispTimeSetting)
			{
				// Each call advances by at most one step, so a long frame still reveals only one
				// character or one tag jump.
				m_mesDispLoc += 1;
				// タグ部分があるなら、８文字足して表示
				if(m_message.Length > m_mesDispLoc && m_message[m_mesDispLoc-1] == '['){
					// When the character just revealed is '[', eight more are added at once,
					// capped at the message end. For example, loc going from 3 to 4 with '[' at
					// index 3 jumps to 12.
					m_mesDispLoc = Mathf.Min(m_mesDispLoc + 8, m_message.Length);
				}
				m_mesStr.text = m_message.Substring(0, m_mesDispLoc);			
				m_mesDispTime = Time.realtimeSinceStartup;
			}
		}
	}

	/// <summary>
	/// テキスト表示が終了しているか
	/// </summary>
	/// <returns><c>true</c>, if text finish was ised, <c>false</c> otherwise.</returns>
	public bool IsTextFinish()
    {
        // An empty message never counts as finished.
        if(m_message.Length > 0 && m_mesDispLoc >= m_message.Length) {
            return true;
        }
		return false;
    }

	//-------------------------------------------------------
	// unity update関数;
	//-------------------------------------------------------
	void Update ()
    {
		SetMesString();
		
		// 送り表示;
        if(m_message.Length > 0 && m_mesDispLoc >= m_message.Length) {
            if(!m_goCursor.activeSelf){
                m_goCursor.SetActive(true);
            }
        }else{
			if(m_goCursor.activeSelf){
				m_goCursor.SetActive(false);
            }
        }
    }
}//! mainclass
