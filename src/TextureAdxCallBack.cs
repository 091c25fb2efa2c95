using UnityEngine;

/// <summary>
/// TextureAssetOV が読み込みしたAdxTextureを
/// 置き換えます
/// 置き換えコールバック等の指定も可能です。
/// </summary>
public class TextureAdxCallBack : AssetCallBackBase
{
	private UITexture m_tex;

	/// <summary>
	/// The file load starts here, so the callback and its extension callback may run at any time
	/// after construction.
	/// </summary>
	public TextureAdxCallBack(ref UITexture _tex, string _name, string _path, CallBack _extCb = null)
	{
		m_tex = _tex;
		m_assetName = _name;
		m_extCallBack = _extCb;
		AdxFileManager.GetInstance(true).LoadTextureFile(_path, CallBackTexture);
	}

	public delegate void CallBack(UITexture _tex);

	private CallBack m_extCallBack;

	/// <summary>
	/// UITextureを返します。
	/// 割り当たっているテクスチャを変更したい場合に利用可
	/// 主にScreenEffect用
	/// </summary>
	/// <returns>The UI texture.</returns>
	public UITexture GetUITexture()
	{
		return m_tex;
	}

	/// <summary>
	/// Textureを返します
	/// テクスチャを保存するときなどに利用
	/// </summary>
	/// <returns>The texture.</returns>
	public Texture GetTexture()
	{
		return m_tex.mainTexture;
	}

	/// <summary>
	/// 非同期からのCallBackを直接うけます。それをコールバックのためのデリゲート
	/// コールバック内でUITextureに入力します。
	/// <param name="_obj">_obj.</param>
	/// コールバック引数はtrueじゃない場合は、同期
	/// </summary>
	public void CallBackTexture(Texture _obj)
	{
		// A null texture is only logged. It is still assigned and m_isReady is still set.
		if (_obj == null) {
			Dorbetor.Log.e("Texture call back : null.");
		}

		m_tex.mainTexture = _obj;
		m_isReady = true;

		// 拡張用コールバックを呼び出し
		if (m_extCallBack != null) {
			m_extCallBack(m_tex);
		}
	}

}
