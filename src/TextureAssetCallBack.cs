using System;
using UnityEngine;

/// <summary>
/// TextureAssetOV が読み込みしたTextureを
/// 置き換えます
/// 置き換えコールバック等の指定も可能です。
/// </summary>
public class TextureAssetCallBack : AssetCallBackBase
{
	private UITexture m_tex;

	/// <summary>
	/// The asset bundle load starts here, so BaseCallBack may run at any time after construction.
	/// </summary>
	public TextureAssetCallBack(ref UITexture _tex, string _name, CallBack _extCb = null)
	{
		m_tex = _tex;
		m_assetName = _name;
		m_extCallBack = _extCb;
		AssetbundleLoader.getInstance().Load(_name, BaseCallBack);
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
	public void BaseCallBack(UnityEngine.Object _obj)
	{
		// A null object is only logged. It is still cast and assigned, and m_isReady is still set.
		if (_obj == null) {
			Dorbetor.Log.e("Texture call back : null.");
		}

		m_tex.mainTexture = (Texture)_obj;
		m_isReady = true;

		// 拡張用コールバックを呼び出し
		if (m_extCallBack != null) {
			m_extCallBack(m_tex);
		}
	}
	
}
