/*
 * Loads a named texture through the asset bundle loader into a UITexture, then runs an optional
 * callback once the texture has been applied.
 */
using System;
using UnityEngine;

public class TextureAssetCallBackCustom
{
	public delegate void CallBack( UITexture _tex);
	
	private UITexture m_tex = null;
	private CallBack m_extCallBack = null;	// 外部への通達用

	private string m_reqestName = null;	// リクエストした名前

    public UITexture GetUITexture()
    {
	    return m_tex;
    }

    public Texture GetTexture()
    {
    	return m_tex.mainTexture;
    }
	
	public void RequestLoad( ref UITexture _tex , string _name , CallBack _extCb = null)
	{
		m_tex = _tex;
		m_reqestName = _name;
		m_extCallBack = _extCb;
		AssetbundleLoader.getInstance().Load( _name , BaseCallBack );
	}
	
	public void BaseCallBack(UnityEngine.Object _obj)
	{
		if (_obj == null)
        {
            Dorbetor.Log.e("Texture call back : null.");
	    }
	    Texture ptex = (Texture)_obj;
		// A finished load whose name differs from the latest request is dropped, so a reused
		// instance keeps only the newest texture.
		if (ptex != null && ptex.name != m_reqestName)
		{
			//コールバック先がまだ解放されていなかった場合にUIのリクエスト中のテクスチャを無効化する
			return;
		}
	    m_tex.mainTexture = ptex;
	    
	    if( m_extCallBack != null )
	    {
		    m_extCallBack(m_tex);
	    }
	}
}
