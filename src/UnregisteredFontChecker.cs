/*
 * Input filter for NGUI's UIInput. Awake sets checkUnregisteredFont as the input's onValidate and
 * takes the label's bitmap font if none is given. Each typed character is rejected ('\0'), kept or
 * replaced. Tabs become spaces. Line breaks and spaces pass unless their flag is set. Quote,
 * backquote and backslash become full-width lookalikes unless checkCode rejects them. Any other
 * character is kept only if the font has a glyph for it. Static helpers remove glyph-less
 * characters from a string and find the first NGUI markup symbol.
 */
using UnityEngine;

public class UnregisteredFontChecker : MonoBehaviour
{
	public UIInput		m_checkInput;
	public UIFont		m_checkFont;

	public bool checkLineBreak;
	public bool checkSpace;
	public bool checkCode;	// "'" ' ￥ " ` トラブル回避用

	private void Awake()
	{
		if(m_checkInput ==null)m_checkInput = this.GetComponent<UIInput>();
		if(m_checkInput !=null)
		{
			m_checkInput.onValidate = checkUnregisteredFont;
			if(m_checkFont == null)
			{
				m_checkFont = m_checkInput.label.bitmapFont;
			}
		}
	}

	public char checkUnregisteredFont(string text, int charIndex, char addedChar)
	{
		// A tab becomes a space and then goes through the space check, so with checkSpace set a
		// tab is also rejected.
		if(addedChar == '\t')
		{
			if(checkCode)return '\0';
			addedChar = ' ';
		}

		if(addedChar == '\n')
		{
			if(checkLineBreak)return '\0';
			return addedChar;
		}

		if(addedChar == ' ')
		{
			if(checkSpace)return '\0';
			return addedChar;
		}
		
		// Replacement characters still need a glyph, so if the font lacks '’' the quote is dropped
		// at the end.
		if(addedChar == '\'')
		{
			if(checkCode)return '\0';
			addedChar = '’';
		}

		if(addedChar == '`')
		{
			if(checkCode)return '\0';
			addedChar = '‘';
		}

		if(addedChar == '\"')
		{
			if(checkCode)return '\0';
			addedChar = '”';
		}

		if(addedChar == '\\')
		{
			if(checkCode)return '\0';
			addedChar = '＼';
		}

		BMGlyph bmGlyph = m_checkFont.bmFont.GetGlyph(addedChar);
		if (bmGlyph != null) return addedChar;
		
		return '\0';
	}

	/// <summary>
	/// UIFontに登録されていない文字を削除する処理
	/// </summary>
	/// <returns>The string unregistered font.</returns>
	/// <param name="_str">_str.</param>
	/// <param name="_font">_font.</param>
	public static string cutStringUnregisteredFont(string _str,UIFont _font)
	{
		string retstr = string.Empty;        		
		// Keeps only characters the font has a glyph for: with a font without 'é', "café" becomes
		// "caf".
		for (int i = 0; i < _str.Length ; i++) {
			char addedChar = _str[i];
			BMGlyph bmGlyph = _font.bmFont.GetGlyph(addedChar);
			if (bmGlyph != null)
			{
				retstr += addedChar;
			}
		}
        
		return retstr;
	}

	/// <summary>
	/// UIFontに登録されていない文字を削除する処理
	/// </summary>
	/// <returns>The string unregistered font.</returns>
	/// <param name="_str">_str.</param>
	/// <param name="_font">_font.</param>
	public static string cutStringUnregisteredFont(string _str,UIFont _font, bool _crlf, bool _space)
	{
		string retstr = string.Empty;        		
		for (int i = 0; i < _str.Length ; i++) {
			char addedChar = _str[i];
			// Only '\n' and ' ' are affected by the flags; every other character still needs a
			// glyph.
			if(addedChar == '\n' && _crlf)continue;
			if(addedChar == ' ' && _space)continue;
			BMGlyph bmGlyph = _font.bmFont.GetGlyph(addedChar);
			if (bmGlyph != null)
			{
				retstr += addedChar;
			}
		}
		
		return retstr;
	}

	/// <summary>
	/// UIFontに登録されているNGUIの記号以外を削除処理
	/// </summary>
	/// <returns>The string NGUI symbol.</returns>
	/// <param name="_str">_str.</param>
	public static string cutStringNGUISymbol(string _str)
	{
		return NGUIText.StripSymbols(_str);
	}

	/// <summary>
	/// Returns the index of the first '[' that NGUIText.ParseSymbol accepts and puts that symbol's
	/// text in _word. It returns -1 and null when none is found. For "ab[b]c", if "[b]" is
	/// accepted, it returns 2 and _word is "[b]".
	/// </summary>
	public static int getStringNGUISymbol(string _text,out string _word)
	{
		if (!string.IsNullOrEmpty(_text))
		{
			int max = _text.Length;
			for (int i = 0; i < max; ++i)
			{
				char ch = _text[i];
				
				if (ch == '[')
				{
					int alpha = 0;
					bool bold = false;
					bool italic = false;
					bool underline = false;
					bool strikethrough = false;
					
					int rw = i;
					if (NGUIText.ParseSymbol(_text, ref rw, null, false, ref alpha, ref bold, ref italic, ref underline, ref strikethrough))
					{
						// After ParseSymbol, rw points just past the symbol, so rw - i is the
						// symbol's length.
						_word = _text.Substring(i,rw - i);
						return i;
					}
				}
			}
		}
        
		_word = null;
		return -1;
	}
}
