/*
 * Draws an on-screen log viewer over the LogList of the AppLog singleton. It has two modes: a
 * scrollable list with one coloured button per entry, and a full-screen view of one entry.
 * Clicking a list row stores its index and switches to the detail mode, and clicking the detail
 * text switches back. Both views change the shared GUI.skin button style while drawing and restore
 * defaults afterwards.
 */
using UnityEngine;

public class AppLogGUI : MonoBehaviour
{
	enum LOG_MODE {
		LIST,
		DETAIL
	};

	const int FONT_SIZE        = 32;
	const int DETAIL_FONT_SIZE = 42;

	LOG_MODE m_logMode;
	int      m_detailNo;
	int      m_defFontSize;
	Vector2  m_scrViewVector = new Vector2();

	void OnEnable()
	{
		m_logMode     = LOG_MODE.LIST;
		m_detailNo    = -1;
		GUISkin skin = new GUISkin();
		// A fresh GUISkin supplies the default button font size, which is restored after drawing
		// because GUI.skin is shared by every OnGUI caller.
		m_defFontSize = skin.button.fontSize;
	}

	void OnGUI()
	{
		if( m_logMode == LOG_MODE.LIST ) {
			OnGUIDispLogList();
		}
		else {
			OnGUIDispDetail();
		}
	}
	
	/// <summary>
	/// ログ全画面表示.
	/// </summary>
	void OnGUIDispLogList()
	{
		Rect logRect = new Rect(10.0f, FONT_SIZE, Screen.width*0.95f, FONT_SIZE);
		Rect disp    = new Rect(logRect.x, logRect.y, Screen.width*0.98f, Screen.height - logRect.y);
		// The content height is one row per entry, so the scroll bar appears only when the entries
		// outgrow the visible area. For example, 10 entries give 10 × 32 = 320 px.
		Rect view    = new Rect(0.0f, 0.0f, Screen.width, logRect.height*Singleton<AppLog>.GetInstance().LogList.Count);
		
		m_scrViewVector = GUI.BeginScrollView(disp, m_scrViewVector, view);
		GUI.skin.button.fontSize  = FONT_SIZE;
		GUI.skin.button.alignment = TextAnchor.MiddleLeft;
		for( int i = 0; i < Singleton<AppLog>.GetInstance().LogList.Count; ++i ) {
			AppLog.APP_LOG_INFO log = Singleton<AppLog>.GetInstance().LogList[i];

			// Entries whose payload is not a string are shown as "no message".
			string txt = log.log as string;
			if( txt == null ) {
				txt = "no message";
			}

			switch( log.type ) {
			case AppLog.TYPE.INFO:         GUI.skin.button.normal.textColor = Color.white;  break;
			case AppLog.TYPE.WARNING:      GUI.skin.button.normal.textColor = Color.yellow; break;
			case AppLog.TYPE.ERROR:        GUI.skin.button.normal.textColor = Color.red;    break;
			}

			if( GUI.Button(logRect, txt) ) {
				m_detailNo = i;
				m_logMode  = LOG_MODE.DETAIL;
			}
			// Each row steps down by FONT_SIZE, so row i is drawn at y = 32 + 32·i inside the
			// scroll view.
			logRect.y += FONT_SIZE;
		}
		// The style is restored before the scroll view ends, so the CLEAR button is drawn with the
		// default look.
		GUI.skin.button.fontSize          = m_defFontSize;
		GUI.skin.button.normal.textColor  = Color.white;
		GUI.skin.button.alignment         = TextAnchor.MiddleCenter;
		

		GUI.EndScrollView();

		// CLEAR sits outside the scroll view at a fixed top-left position, so it stays visible
		// while the list scrolls.
		if( GUI.Button(new Rect(0.0f, 0.0f, 100.0f, 30.0f), "CLEAR") ) {
			Singleton<AppLog>.GetInstance().Clear();
		}
	}

	/// <summary>
	/// ログ詳細表示.
	/// </summary>
	void OnGUIDispDetail()
	{
		GUI.skin.button.fontSize  = FONT_SIZE;
		GUI.skin.button.alignment = TextAnchor.UpperLeft;
		GUI.skin.button.wordWrap  = true;
		// m_detailNo is set only by a list click, and it must index an existing entry here.
		switch( Singleton<AppLog>.GetInstance().LogList[m_detailNo].type ) {
		case AppLog.TYPE.INFO:         GUI.skin.button.normal.textColor = Color.white;  break;
		case AppLog.TYPE.WARNING:      GUI.skin.button.normal.textColor = Color.yellow; break;
		case AppLog.TYPE.ERROR:        GUI.skin.button.normal.textColor = Color.red;    break;
		}
		// The top 95% of the screen is a single word-wrapped button, and tapping anywhere on it
		// returns to the list.
		if( GUI.Button(new Rect(0.0f, 0.0f, Screen.width, Screen.height*0.95f), (Singleton<AppLog>.GetInstance().LogList[m_detailNo].log as string) ?? "no message") ) {
			m_logMode = LOG_MODE.LIST;
		}
		if( GUI.Button(new Rect(0.0f, Screen.height*0.95f, Screen.width, Screen.height*0.05f), "Send Mail") ) {
			string mailAddress = "bugreport@mail.example";
			string subject     = "Bug Report from AppLog";
			string body        = (Singleton<AppLog>.GetInstance().LogList[m_detailNo].log as string) ?? "no message";
			// The body is percent-encoded so that newlines, '&' or '?' in the log text do not
			// break the mailto query.
			body = System.Uri.EscapeDataString(body);
			Application.OpenURL("mailto:" + mailAddress + "?subject=" + subject + "&body=" + body);
		}

		// wordWrap is reset here as well because only the detail view turns it on.
		GUI.skin.button.fontSize          = m_defFontSize;
		GUI.skin.button.normal.textColor  = Color.white;
		GUI.skin.button.alignment         = TextAnchor.MiddleCenter;
		GUI.skin.button.wordWrap          = false;
	}
}
