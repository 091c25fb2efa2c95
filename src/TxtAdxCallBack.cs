/*
 * Asks AdxFileManager to load a text file and, when CallBackTxt is called with the result, stores
 * it, marks the asset ready and forwards it to the optional extra callback. The ref parameter is
 * read only at construction. The loaded text is not written back to the caller's variable, so get
 * it from GetTxt or the callback.
 */
using UnityEngine;

/// <summary>
/// TextPatternAssetLoad が読み込みしたAdxTextを
/// 置き換えます
/// 置き換えコールバック等の指定も可能です。
/// </summary>
public class TxtAdxCallBack : AssetCallBackBase
{
	private string m_txt;

	public TxtAdxCallBack(ref string _txt, string _name, string _path, CallBack _extCb = null)
	{
		m_txt = _txt;
		m_assetName = _name;
		m_extCallBack = _extCb;
		AdxFileManager.GetInstance(true).LoadTextFile(_path, CallBackTxt);
	}

	public delegate void CallBack(string _txt);

	private CallBack m_extCallBack;

	/// <summary>
	/// Textを返します
	/// </summary>
	/// <returns>The text.</returns>
	public string GetTxt()
	{
		return m_txt;
	}

	/// <summary>
	/// 非同期からのCallBackを直接うけます。それをコールバックのためのデリゲート
	/// コールバック内でテキストを保持します。
	/// <param name="_obj">_obj.</param>
	/// </summary>
	public void CallBackTxt(string _obj)
	{
		// A null result is only logged; it is still stored, marked ready and passed to the extra
		// callback.
		if (_obj == null) {
			Dorbetor.Log.e("Texture call back : null.");
		}

		m_txt = _obj;
		m_isReady = true;

		// 拡張用コールバックを呼び出し
		if (m_extCallBack != null) {
			m_extCallBack(m_txt);
		}
	}

}
