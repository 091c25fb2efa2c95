/*
 * Shows a message one character at a time. Each UpdateMessageScript call appends at most one
 * character of m_message to m_dispMessage and the target label, and only after more than
 * m_msgDispTimeSetting seconds of real time have passed. Bracketed tokens are not displayed.
 * Instead they are cut out and passed, with their numeric or @-prefixed string arguments, to
 * callbacks registered through SetScriptWork. SetWait pauses output, and AddDispMessage inserts
 * text directly. The expected order is to register works, set the label and call SetMessage, then
 * call UpdateMessageScript every frame until the finish callback has fired once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MessageScriptCtrl {
	public delegate bool ScriptWorkCallback(List<object> valueList_);

	Hashtable         m_scriptWorkHash;
	UILabel           m_targetLabel;
	EventDelegate     m_finishCallback;
	string            m_message;
	string            m_dispMessage;
	int               m_msgDispLoc;
	float             m_msgDispTime;
	float             m_msgDispTimeSetting = 0.05f;
	float             m_waitMsg;
	bool              m_isWorkFinish;

	/// <summary>
	/// スクリプトワークのコールバック設定.
	/// </summary>
	/// <param name="key_">Key.</param>
	/// <param name="cb_">Callback.</param>
	public void SetScriptWork(string key_, ScriptWorkCallback cb_)
	{
		if( m_scriptWorkHash == null ) {
			m_scriptWorkHash = new Hashtable();
		}
		// The key is stored with its brackets so that it matches the token exactly as it is cut
		// from the message. Hashtable.Add throws on a duplicate key.
		m_scriptWorkHash.Add("[" + key_ + "]", cb_);
	}

	/// <summary>
	/// 1文字を表示するための時間を設定.
	/// </summary>
	/// <param name="time_">Time.</param>
	public void SetDispTime(float time_)
	{
		m_msgDispTimeSetting = time_;
	}

	/// <summary>
	/// ターゲットラベルの設定.
	/// </summary>
	/// <param name="label_">Label.</param>
	public void SetTargetLabel(UILabel label_)
	{
		m_targetLabel      = label_;
		m_targetLabel.text = string.Empty;
	}

	public UILabel GetTargetLabel()
	{
		return m_targetLabel;
	}

	/// <summary>
	/// 終了時のコールバック設定.
	/// </summary>
	/// <param name="cb_">Callback.</param>
	public void SetFinishCallback(EventDelegate.Callback cb_)
	{
		m_finishCallback = new EventDelegate();
		// The callback is rebuilt from its target and method name, so the target must be a
		// MonoBehaviour or the cast throws.
		m_finishCallback.Set((MonoBehaviour)cb_.Target, cb_.Method.Name);
	}

	/// <summary>
	/// メッセージの設定.
	/// </summary>
	/// <param name="msg_">Message.</param>
	public void SetMessage(string msg_)
	{
		// A null message keeps the current text and position and only restarts the timer and
		// clears the finished flag, so output resumes where it stopped.
		if( msg_ != null ) {
			m_message     = msg_;
			m_dispMessage = string.Empty;
			m_msgDispLoc  = 0;
		}
		m_msgDispTime  = Time.realtimeSinceStartup;
		m_isWorkFinish = false;
	}

	/// <summary>
	/// ウェイトの設定.
	/// </summary>
	/// <param name="wait_">Wait.</param>
	public void SetWait(float wait_)
	{
		m_waitMsg = wait_;
	}

	/// <summary>
	/// ディスプレイメッセージを追加.
	/// </summary>
	/// <param name="msg_">Message.</param>
	public void AddDispMessage(string msg_)
	{
		m_dispMessage += msg_;
	}

	/// <summary>
	/// メッセージの更新
	/// </summary>
	void UpdateMsgString()
	{
		// A pending wait uses up elapsed real time before any character appears. For example, with
		// m_waitMsg = 1.0 and 0.3 s elapsed, 0.7 remains.
		if( m_waitMsg > 0.0f ) {
			m_waitMsg      -= Time.realtimeSinceStartup - m_msgDispTime;
			m_msgDispTime   = Time.realtimeSinceStartup;
			return;
		}
		// An empty message finishes on the first update.
		if( m_msgDispLoc >= m_message.Length ) {
			if( m_finishCallback != null ) {
				m_finishCallback.Execute();
			}
			m_isWorkFinish = true;
			return;
		}

		float nowTime = Time.realtimeSinceStartup - m_msgDispTime;
		// At 60 fps (about 0.0167 s per frame) and the default 0.05 s, a character appears roughly
		// every fourth frame, because the elapsed time must exceed the setting.
		if( m_message.Length > m_msgDispLoc && nowTime > m_msgDispTimeSetting ) {
			// メッセージスクリプト処理.
			while( m_message.Length > m_msgDispLoc ) {
				// Consecutive tokens are processed one after another before the next visible
				// character is appended.
				if( m_message[m_msgDispLoc] == '[' ) {
					bool isError = MsgScriptWork();
					// When a work returns true, this update stops just past the token, and the
					// next call continues from there.
					if( isError == true ) {
						return;
					}
				}else{
					break;
				}

				if( m_msgDispLoc >= m_message.Length ) {
					if( m_finishCallback != null ) {
						m_finishCallback.Execute();
					}
					m_isWorkFinish = true;
					return;
				}
			}

			// The timer resets only when a visible character is appended.
			m_dispMessage += m_message[m_msgDispLoc];
			if( m_targetLabel != null ) {
				m_targetLabel.text = m_dispMessage;
			}
			m_msgDispTime = Time.realtimeSinceStartup;
			m_msgDispLoc++;

			if( m_msgDispLoc >= m_message.Length ) {
				if( m_finishCallback != null ) {
					m_finishCallback.Execute();
				}
				m_isWorkFinish = true;
			}
		}
	}

	bool MsgScriptWork()
	{
		List<object> valueList = new List<object>();
		string key = string.Empty;

		while(true) {
			// Reading stops just after the first ']', which leaves m_msgDispLoc past the token.
			key += m_message[m_msgDispLoc];
			m_msgDispLoc++;
			if( key.Contains("]") ) {
				break;
			}
		}

		// アレンジキーチェック.
		if( key.Contains(":") ) {
			// For example, "[face:3:@smile]" splits into "[face", "3" and "@smile]". The key
			// becomes "[face]", and the values are the int 3 and the string "smile".
			string[] keys = key.Split(':');
			key = keys[0]+"]";
			for( int i = 1; i < keys.Length; ++i ) {
				string tmp = keys[i];
				tmp += "]";
				string curKey = string.Empty;
				int ii = 0;
				while(true) {
					curKey += tmp[ii];
					++ii;
					if( tmp[ii] == ':' || tmp[ii] == ']' ) {
						break;
					}
				}

				if( curKey.StartsWith("@") ) {
					// 文字列.
					valueList.Add(curKey.Substring(1));
				}else{
					// 数値.
					valueList.Add(int.Parse(curKey));
				}
			}
		}

		// An unknown key is logged and skipped, and returning false lets scanning continue.
		if( !m_scriptWorkHash.ContainsKey(key) ) {
			Debug.LogError("unknown message script. key = "+key);
			return false;
		}
		Debug.Log("target work : "+key);
		return (m_scriptWorkHash[key] as ScriptWorkCallback)(valueList);
	}

	public void UpdateMessageScript()
	{
		if( m_isWorkFinish ) {
			return;
		}

		UpdateMsgString();
	}
}
