using UnityEngine;

/// <summary>
/// テキストアニメーション
/// Shows the text on this object's UILabel one letter every speed seconds, with head put before
/// it. A bracket tag such as "[ff0000]" or "[-]" appears whole, never letter by letter.
/// </summary>
public class LabelTextAnim : MonoBehaviour
{
	public float  speed = 0.05f;          /// 1文字の表示時間(秒)
	public string head  = string.Empty;   /// 先頭に付ける文字(色指定など)

	UILabel m_label;
	string  m_text  = string.Empty;
	int     m_count = 0;                  /// 表示中の文字数
	float   m_time  = 0.0f;

	UILabel Label { get { if (m_label == null) { m_label = GetComponent<UILabel>(); } return m_label; } }

	public void SetText(string text_)
	{
		m_text  = (text_ != null) ? text_ : string.Empty;
		m_count = 0;
		m_time  = 0.0f;
		Apply();
	}

	/// <summary>
	/// 全文表示
	/// </summary>
	public void Skip()
	{
		m_count = m_text.Length;
		Apply();
	}

	public void Clear()
	{
		m_text  = string.Empty;
		m_count = 0;
		m_time  = 0.0f;
		Label.text = string.Empty;
	}

	public bool isFinished() { return m_count >= m_text.Length; }

	void Update()
	{
		if (isFinished()) { return; }

		m_time += Time.deltaTime;
		while (m_count < m_text.Length && (speed <= 0.0f || m_time >= speed)) {
			if (speed > 0.0f) { m_time -= speed; }
			Next();
		}
		Apply();
	}

	/// <summary>
	/// One letter on; a tag at the cursor is passed whole together with the letter after it.
	/// </summary>
	void Next()
	{
		while (m_count < m_text.Length && m_text[m_count] == '[') {
			int end = m_text.IndexOf(']', m_count);
			if (end < 0) { break; }
			m_count = end + 1;
		}
		if (m_count < m_text.Length) { m_count++; }
	}

	void Apply()
	{
		Label.text = head + m_text.Substring(0, m_count);
	}
}
