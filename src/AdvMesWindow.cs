using UnityEngine;


/// <summary>
/// メッセージ送り.
/// </summary>
public class AdvMesWindow : MenuBase	
{
	UILabel m_mesStr;	//メッセージ.

	GameObject m_goName;	//名前.
	UILabel m_nameStr;		//名前文字.

	string m_message = string.Empty;	//表示する文章全体.
	int m_mesDispLoc = 0;				//表示する文字の数.
	/// <summary>
	/// At 0.05 seconds per character, a 40-character message takes about 2 seconds to type.
	/// </summary>
	float m_mesDispTimeSetting = 0.05f;	//1文字分の表示速度.
	float m_mesDispTime = 0f;			//表示のカウント用.

	GameObject m_goCursor;

    /// <summary>
    /// This is true while the open or close scale tween plays. Typing pauses until the tween
    /// finishes.
    /// </summary>
    bool m_isAct = false;
	/// <summary>
	/// 再生中かどうか.
	/// </summary>
	/// <value><c>true</c> if this instance is act; otherwise, <c>false</c>.</value>
	public bool isAct { get { return m_isAct; } }

	/// <summary>
	/// メッセージ送り途中か.
	/// </summary>
	/// <value><c>true</c> if this instance is act message; otherwise, <c>false</c>.</value>
	public bool isActMes { get { return (m_mesDispLoc < m_message.Length || m_isAct); } }

	bool m_isClose = true;

	TweenScale m_anim;

	void Awake()
	{
		m_mesStr = transform.SafeFind("MessageStr").GetSafeComponent<UILabel>();
		m_goName = transform.SafeFind("NameFrame").gameObject;
		m_nameStr = m_goName.transform.SafeFind("NameStr").GetSafeComponent<UILabel>();

		m_goCursor = transform.SafeFind("Cursor").gameObject;
		m_goCursor.SetActive(false);

		m_nameStr.text = string.Empty;
		m_mesStr.text = string.Empty;

		// The window starts at scale zero; SetShow tweens it from 0 to 1.
		transform.localScale = Vector3.zero;
	}

	void Start()
	{
	}


	void Update()
	{
		SetMesString();

		if ( m_message.Length > 0 && m_mesDispLoc >= m_message.Length )
		{
			if ( !m_goCursor.activeSelf )
				m_goCursor.SetActive(true);
		}
		else
		{
			if (m_goCursor.activeSelf)
				m_goCursor.SetActive(false);
		}
	}


	/// <summary>
	/// メッセージ表示.
	/// </summary>
	public void SetShow( string _mes )
	{
		// Typing restarts from the first character even if the window is already open.
		m_message = Utility.ConvMesString(_mes);
		m_mesDispLoc = 0;
		m_mesDispTime = Time.realtimeSinceStartup;

		//非表示中だったら、表示させる.
		if (m_isClose)
		{
			SetTweenScale(gameObject, ref m_anim, 0, 1, 0.3f, UITweener.Method.EaseIn);
			m_isClose = false;
			m_isAct = true;
			EventDelegate.Set ( m_anim.onFinished, OnFinishTween );
		}
	}

	/// <summary>
	/// メッセージ非表示.
	/// </summary>
	public void SetHide()
	{
		SetTweenScale(gameObject, ref m_anim, 1, 0, 0.3f, UITweener.Method.EaseIn);
		m_isClose = true;
		m_isAct = true;
		EventDelegate.Set ( m_anim.onFinished, OnFinishTween );
	}


	/// <summary>
	/// 名前表示文字の表示.
	/// </summary>
	public void SetName(string _name)
	{
		//名前が無かったら.
		if (string.IsNullOrEmpty(_name))
		{
			if (m_goName.activeSelf)
				m_goName.SetActive(false);
		}
		else
		{
			if (!m_goName.activeSelf)
				m_goName.SetActive(true);
			//名前が同じなら何もしない.
			if ( m_nameStr.text.CompareTo(_name) != 0)
			{
				m_nameStr.text = _name;
				//名前が変わったならちょっと待つ.
				m_mesDispTime = Time.realtimeSinceStartup + 0.5f;
			}
		}
	}


	public void SetDispAllMes()
	{
		m_mesDispLoc = m_message.Length;
		// This reveals the whole text. Update then shows the cursor, because the typed count now
		// equals the message length.
		m_mesStr.text = m_message.Substring(0, m_mesDispLoc);
	}

	public void SetFontSize(int _size)
	{
		if (_size > 0)
			m_mesStr.fontSize = _size;
		else
			m_mesStr.fontSize = 35;
		m_mesStr.text = string.Empty;
	}


	//TweenUp.
	public void OnFinishTween()
	{
		m_isAct = false;
	}



	/// <summary>
	/// メッセージをちょっとずつ表示する.
	/// </summary>
	void SetMesString()
	{
		//非表示中、アニメーション中は動かさない.
		if ( !gameObject.activeSelf
		|| m_mesStr == null
		|| m_isAct || m_isClose)
			return;

		float dur = Time.realtimeSinceStartup - m_mesDispTime;
		//まだ残りの文字が存在したら
		if (m_message.Length > m_mesDispLoc
			&& dur > m_mesDispTimeSetting)
		{
			//1文字表示.
			m_mesDispLoc++;
			//[]が来たら飛ばす.
			if (m_message.Length > m_mesDispLoc && m_message[m_mesDispLoc] == '[')
			{
				// A bracket tag is skipped whole, up to its closing ']' (e.g. "[xxyyyy]"), so it
				// never shows half-typed.
				int tagEnd = m_message.IndexOf(']', m_mesDispLoc);//[=>0,xxオフセット位置調整=>3,yyyy色の値長さ=>4,]=>1;
				m_mesDispLoc = (tagEnd >= 0) ? tagEnd + 1 : m_message.Length;
			}

			m_mesStr.text = m_message.Substring(0, m_mesDispLoc);
			m_mesDispTime = Time.realtimeSinceStartup;
		}
	}
}
