/*
 * Shows a character message window that types a message out letter by letter on an NGUI label,
 * reading bracket tags in the text that add line breaks and colors, set the speaker name and
 * model, change the face, pause, or slide the window in and out. Open loads a message and slides
 * the window in; Update then calls SetMesString each frame, which prints at most one letter per
 * call once m_mesDispTimeSetting seconds of real time have passed and hands each tag to
 * MsgScriptWork. While a slide runs (m_isAct), or after Close, no text advances. The finish
 * callback fires when the last letter or tag is consumed, or when a trailing wait runs out.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharaMsgWndCtrl : MonoBehaviour {

	private UILabel			m_mesStr = null;// メッセージ文字列
	private GameObject		m_goName = null;// 名前枠
	private UILabel			m_nameStr = null;// 名前文字列
	private GameObject		m_goCursor = null;	// メッセージ押下カーソル

	/// <summary>
	/// Index into m_message of the next character to read; tags move it past their full length
	/// though they add no visible letter.
	/// </summary>
	private int				m_mesDispLoc = 0;	// 表示済の文字数
	/// <summary>
	/// Real-time stamp of the last printed letter; Open and SetName move it, so the next letter
	/// waits from that moment.
	/// </summary>
	private float			m_mesDispTime = 0;	// 表示済経過時間
	public float 			m_mesDispTimeSetting = 0.05f;	// 文字送り速度

	private string			m_message = string.Empty;			// 表示メッセージ
	/// <summary>
	/// Text actually given to the label: printed letters plus the line breaks and color codes that
	/// tags expand into.
	/// </summary>
	private string			m_dispMessage = string.Empty;		// 表示メッセージ

	/// <summary>
	/// True while the open or close slide runs; OnFinishTween clears it.
	/// </summary>
	private bool			m_isAct = false;
	/// <summary>
	/// Starts true so the first Open plays the slide in; while it is true no text is printed.
	/// </summary>
	private bool			m_isClose = true;
	private TweenScale		m_anim = null;
	private UITweener		m_tween = null;
	private TweenPosition	m_openTween = null;

	private SDCharaCtrl		m_charaBase = null;

	private int				m_charaNo = -1;

	/// <summary>
	/// Seconds left of a [wait] pause, counted down in real time by SetMesString.
	/// </summary>
	private float			m_waitMsg = 0;

	private EventDelegate	m_callback = null;

	/// <summary>
	/// Gets a value indicating是否动画中.
	/// </summary>
	/// <value><c>true</c> if is act; otherwise, <c>false</c>.</value>
	public bool isAct
	{
		get{
			return m_isAct;
		}
	}

	/// <summary>
	/// Gets a value indicating是否文字动画中.
	/// </summary>
	/// <value><c>true</c> if is active message; otherwise, <c>false</c>.</value>
	public bool isActMes
	{
		get{
			// Stays true until the last character is consumed, and also while a slide is still
			// running.
			return m_mesDispLoc < m_message.Length || m_isAct;
		}
	}

	void Awake(){
		Setting();
	}

	/// <summary>
	/// Looks up the child widgets once; later calls skip the lookup because m_mesStr is already
	/// set, so both Awake and Open can call it.
	/// </summary>
	void Setting(){
		if( m_mesStr == null ){
			Transform	tra = gameObject.transform.SafeFind("CommonMessageWindow");

			m_mesStr = tra.SafeFind("MessageStr").GetSafeComponent<UILabel>();
			m_goName = tra.SafeFind("NameFrame").gameObject;
			m_nameStr = m_goName.transform.SafeFind("NameStr").GetSafeComponent<UILabel>();
			m_goCursor = tra.SafeFind("Cursor").gameObject;
			m_goCursor.SetActive(false);

			m_tween = tra.GetComponent<UITweener>();
			m_openTween = gameObject.transform.GetSafeComponent<TweenPosition>();

			m_nameStr.text = string.Empty;
			m_mesStr.text = string.Empty;

			m_charaBase = gameObject.transform.SafeFind("CharaBase").GetSafeComponent<SDCharaCtrl>();
		}
	}

	/// <summary>
	/// Sets the display finish callback.
	/// </summary>
	/// <param name="cb_">Cb_.</param>
	public void SetDispFinishCallback( EventDelegate.Callback cb_ ){
		// Replaces any earlier callback; it is kept as the target object, cast to MonoBehaviour,
		// and the method name.
		m_callback = new EventDelegate();
		m_callback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
	}

	/// <summary>
	/// Open the specified msg_.
	/// </summary>
	/// <param name="msg_">Message_.</param>
	public void Open(string msg_)
	{
		Setting();
		transform.gameObject.SetActive(true);

		// A null message keeps the current text and position, which is how an [open] tag resumes
		// the message it sits in.
		if (msg_ != null) {
			m_mesStr.text = string.Empty;

			m_message = msg_;
			m_dispMessage = string.Empty;
			m_mesDispLoc = 0;
		}

		// Restarting the timer makes the first letter wait a full interval after opening.
		m_mesDispTime = Time.realtimeSinceStartup;

		// Only a closed window slides in; OnFinishTween clears m_isAct when the slide ends, and
		// until then SetMesString prints nothing.
		if(m_isClose){
			m_openTween.PlayForward();
			EventDelegate.Set(m_openTween.onFinished, OnFinishTween);
			m_isClose = false;
			m_isAct = true;
		}
	}

	/// <summary>
	/// Close this instance.
	/// </summary>
	public void Close()
	{
		// Plays the slide backwards and stops printing until the next Open; the character model is
		// destroyed at once, not after the slide.
		m_openTween.PlayReverse();
		EventDelegate.Set(m_openTween.onFinished, OnFinishTween);
		m_isClose = true;
		m_isAct = true;

		m_charaBase.DestroyModel();
	}

	/// <summary>
	/// Sets the name.
	/// </summary>
	/// <param name="_name">Name.</param>
	public void SetName(string _name){
		if( string.IsNullOrEmpty(_name) ){
			if( m_goName.activeSelf ) m_goName.SetActive(false);
		}
		else{
			if (!m_goName.activeSelf) m_goName.SetActive(true);

			// A new name pushes the timer half a second into the future, so with the default 0.05
			// s setting the next letter shows about 0.55 s later.
			if( m_nameStr.text.CompareTo(_name) != 0 ){
				m_nameStr.text = _name;
				m_mesDispTime = Time.realtimeSinceStartup + 0.5f;
			}
		}
	}

	public bool IsDispFinished(){
		if( m_message.Length == m_mesDispLoc ){
			return true;
		}

		return false;
	}

	public void SetDispAllMes(){
		// Does nothing while the open slide tween is playing.
		if( m_openTween.enabled ){ return; }
		// Zeroing the timer and any pending wait makes each call print at least one letter or
		// handle one tag, so the loop runs until the whole message is out or an [open] or
		// [close] tag starts a slide.
		while( m_mesDispLoc != m_message.Length ) { 
			m_mesDispTime = 0;
			m_waitMsg = 0;
			SetMesString(); 
			if( m_isAct || m_isClose ){ break; }
		}
	}

	public void SetFontSize(int _size){
		if( _size > 0 ){
			m_mesStr.fontSize = _size;
		}else{
			// Zero or a negative size falls back to 35.
			m_mesStr.fontSize = 35;
		}
		m_mesStr.text = string.Empty;
	}

	public void OnFinishTween(){
		m_isAct = false;
	}

	void SetMesString(){
		// 表示なら
		if( gameObject.activeSelf ){
			if( m_mesStr != null ){
				if( !m_isAct && !m_isClose ){

					if( m_waitMsg > 0.0f ){
						// Counts the pause down by the real time since the last stamp; a [wait:30]
						// gives 0.5 s, so after two calls 0.2 s and 0.3 s apart it is over.
						m_waitMsg -= Time.realtimeSinceStartup - m_mesDispTime;
						m_mesDispTime = Time.realtimeSinceStartup;
						// A wait at the very end of the message runs the finish callback when it
						// ends, instead of the last letter doing so.
						if( m_waitMsg <= 0.0f && m_mesDispLoc >= m_message.Length ){
							if( m_callback != null ){ m_callback.Execute(); }
						}

						return;
					}


					float f_dif = Time.realtimeSinceStartup - m_mesDispTime;
					// At most one letter is printed per call, so with Update calling once a frame
					// the speed can't pass one letter per frame whatever the setting.
					if ( m_message.Length > m_mesDispLoc && f_dif > m_mesDispTimeSetting) {
						// Consumes every tag sitting before the next letter in one go, so tags add
						// no delay of their own; a [wait] stops here and its pause begins.
						while( true ){ 
							if ( m_message.Length > m_mesDispLoc && m_message[m_mesDispLoc].Equals('[') ){
								bool isStop = MsgScriptWork();
								if( isStop ){ return; }else{
									if( m_mesDispLoc >= m_message.Length ){
										if( m_callback != null ){ m_callback.Execute(); }
										return;
									}
								}
							}else{
								break;
							}
						}

						m_dispMessage += m_message[m_mesDispLoc];
						m_mesStr.text = m_dispMessage;

						m_mesDispTime = Time.realtimeSinceStartup;
						m_mesDispLoc++;

						if( m_mesDispLoc >= m_message.Length ){
							if( m_callback != null )
								m_callback.Execute();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Reads one tag from the '[' at m_mesDispLoc through the first ']', leaves m_mesDispLoc just
	/// after it, and applies it. Returns true only for [wait], which tells SetMesString to stop for
	/// this call.
	/// </summary>
	bool MsgScriptWork(){
		// コマンドバッファ
		List<int>	p_val = new List<int>();

		string	p_str = string.Empty;
		for(;;){
			p_str += m_message[m_mesDispLoc];
			++m_mesDispLoc;

			if( p_str.Contains("]") ){ break; }
		}


		// Numbers follow the tag name after colons. Example: "[chara:3]" splits into "[chara" and
		// "3]", giving the key "[chara]" and p_val [3].
		if( p_str.Contains(":") ){
			string[]	p_exparams = p_str.Split(':');

			p_str = p_exparams[0]+"]";

			for(int ci=1; ci<p_exparams.Length; ++ci ){
				string	p_param = p_exparams[ci];
					p_param += "]";
				string	p_numbers = string.Empty;
				int		p_idx = 0;

				// Takes characters up to the next ':' or ']' and parses them as one int.
				for(;;){
					p_numbers += p_param[p_idx];
					++p_idx;

					if( p_param[p_idx] == ':' || p_param[p_idx] == ']' ){
						break;
					}
				}

				p_val.Add(int.Parse(p_numbers));
			}
		}

		switch( p_str ){
			case "[br]":
				m_dispMessage += "\n";
				break;
			// Each color tag appends a hex color code that the NGUI label reads as a color change.
			case "[white]":
				m_dispMessage += "[FFFFFF]";
				break;
			case "[black]":
				m_dispMessage += "[000000]";
				break;
			case "[gray]":
				m_dispMessage += "[969696]";
				break;
			case "[red]":
				m_dispMessage += "[FA5064]";
				break;
			case "[green]":
				m_dispMessage += "[14C800]";
				break;
			case "[blue]":
				m_dispMessage += "[00AFFF]";
				break;
			case "[yellow]":
				m_dispMessage += "[EBEB00]";
				break;
			// Remembers the chosen character so a later [face] tag has a model to act on.
			case "[chara]":
				m_charaNo = p_val[0];
				m_charaBase.ChangeIdolModel(m_charaNo);
				break;
			case "[name]":
				// The tag number is 1-based while characterList is indexed from 0, so [name:1]
				// reads the first entry.
				SetName(Singleton<UserStatus>.GetInstance().characterList[p_val[0]-1].name);
				break;
			case "[face]":
				if( m_charaNo != -1 ){ m_charaBase.ChangeFace((SDCharaCtrl.FACE_TYPE)(p_val[0])); }
				break;
			case "[wait]":
				// The number is in sixtieths of a second: 30 gives 0.5 s.
				m_waitMsg = p_val[0]/60.0f;
				return true;
			// Sound tags are consumed with no effect.
			case "[voice]":
				break;
			case "[se]":
				break;
			case "[open]":
				// Passes null so the current message carries on once the slide finishes.
				Open(null);
				break;
			case "[close]":
				Close();
				break;
			default:
				Debug.LogError("unknown message script.");
				break;
		}

		return false;
	}

	void Update(){
		SetMesString();

		// The cursor shows only once a non-empty message has been fully consumed.
		if (m_message.Length > 0 && m_mesDispLoc >= m_message.Length) {
			if( !m_goCursor.activeSelf ) m_goCursor.SetActive(true);
		} else {
			if( m_goCursor.activeSelf ) m_goCursor.SetActive(false);
		}
	}
}
