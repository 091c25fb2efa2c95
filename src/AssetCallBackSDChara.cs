/*
 * Both loaders request an asset bundle by name in their constructor and handle the result in
 * BaseCallBack. A null result is logged and leaves m_isReady unset; otherwise the flag is set and
 * the optional external callback runs. The atlas loader also activates its target and gives every
 * child sprite the loaded atlas.
 */
using UnityEngine;

public class AssetBundleLoadCallback : AssetCallBackBase
{
	public delegate void CallBack(Object obj_);

	CallBack m_setCallBack;


	public AssetBundleLoadCallback(string name_,CallBack extCb_ = null)
	{
		m_assetName	=name_;
		m_setCallBack = extCb_;
		AssetbundleLoader.getInstance().Load(name_,BaseCallBack);
	}

	public void BaseCallBack(Object obj_)
	{
		if(obj_ == null)
		{
			Dorbetor.Log.e("AssetBundleLoadCallback : null.");
			return;
		}
		m_isReady = true;

		//コールバック
		if(m_setCallBack != null)m_setCallBack(obj_);
	}
}


public class AtlasAssetCallbackSDChara : AssetCallBackBase
{
	public delegate void CallBack();
	
	GameObject m_target;
	int m_id;
	string[] sdCharaNameList = 
	{
		"",
		"kyoya",
		"iori",
		"sousei",
		"hinata",
		"kaito",
		"jin",
		"subaru",
	};
	
	CallBack m_setCallBack;

	public AtlasAssetCallbackSDChara(GameObject target_, int id_, string name_, CallBack extCb_ = null)
	{
		m_target	= target_;
		m_id		= id_;
		m_assetName	= name_;
		m_setCallBack = extCb_;
		AssetbundleLoader.getInstance().Load(name_,BaseCallBack);
	}
	
	public void BaseCallBack(Object obj_)
	{
		if(obj_ == null)
		{
			Dorbetor.Log.e("AtlasAssetCallBack : null.");
			return;
		}

		GameObject obj = (GameObject)obj_;
		UIAtlas atlas = obj.GetSafeComponent<UIAtlas>();

		m_target.gameObject.SetActive(true);
		UISprite[] spriteList = m_target.transform.GetComponentsInChildren<UISprite>();
		foreach(UISprite sprite in spriteList)
		{
			sprite.atlas = atlas;
			// The sprite name joins a list entry and the child's object name: id 2 and a child
			// named "face" give "iori_face", while id 0 gives "_face".
			string spriteName = sdCharaNameList[m_id] + "_" + sprite.transform.name;
			sprite.spriteName = spriteName;
		}
		
		m_isReady = true;
		
		//コールバック
		if(m_setCallBack != null)m_setCallBack();
	}
}
