/*
 * Loads an atlas asset bundle by name and, when it arrives, points a set of UISprites at the
 * loaded UIAtlas. Each sprite is renamed to the loaded object's name plus the last
 * underscore-separated part of its old name, then resized to the matching atlas sprite. The
 * optional external callback runs after this, and also runs when the load returns null.
 */
using UnityEngine;
using System.Collections;

public class VisitorAtlasAssetCallback : AssetCallBackBase
{
	public delegate void CallBack();

	private UISprite[] m_tgtList;
	private ArrayList m_tgtArray;
	private GameObject m_obj = null;

	private CallBack m_extCallBack = null;

	/// <summary>
	/// Stores the array object itself, so the sprites updated are the ones in it when the load
	/// completes.
	/// </summary>
	public VisitorAtlasAssetCallback(ref UISprite[] tgtList_, string name_, CallBack extCb_ = null)
	{
		m_tgtList = tgtList_;
		m_tgtArray = null;
		m_assetName = name_;

		m_extCallBack = extCb_;

		AssetbundleLoader.getInstance().Load(name_, BaseCallBack);
	}

	public VisitorAtlasAssetCallback(ref ArrayList tgtArray_, string name_, CallBack extCb_ = null)
	{
		m_tgtList = null;
		m_tgtArray = tgtArray_;
		m_assetName = name_;

		m_extCallBack = extCb_;

		AssetbundleLoader.getInstance().Load(name_, BaseCallBack);
	}

	public void BaseCallBack(Object obj_)
	{
		// A null object is logged and the sprites are left as they are.
		if( obj_ == null )
		{
			Dorbetor.Log.e("PrefabAssetCallBack : null.");
			if(m_extCallBack != null)
			{
				m_extCallBack();
			}
			return;
		}

		// Marks the asset as ready before the sprites are updated.
		m_obj = (GameObject)obj_;
		m_isReady = true;

		UIAtlas atlas = m_obj.GetComponent<UIAtlas>();
		if(m_tgtList != null)
		{
			for(int idx = 0; idx < m_tgtList.Length; idx++)
			{
				// "_"[0] is the char '_'. For example, an old name "girl_05" with a loaded object
				// named "atlasB" becomes "atlasB_05".
				string[] spSpriteName = m_tgtList[idx].spriteName.Split("_"[0]);
				m_tgtList[idx].atlas = atlas;
				m_tgtList[idx].spriteName = m_obj.name + "_" + spSpriteName[spSpriteName.Length-1];

				UISpriteData data = m_tgtList[idx].GetAtlasSprite();
				m_tgtList[idx].width = data.width;
				m_tgtList[idx].height = data.height;
			}
		}
		else if(m_tgtArray != null)
		{
			for(int idx = 0; idx < m_tgtArray.Count; idx++)
			{
				// Each element must be a UISprite, or the cast throws.
				UISprite sprite = (UISprite)m_tgtArray[idx];
				string[] spSpriteName = sprite.spriteName.Split("_"[0]);
				sprite.atlas = atlas;
				sprite.spriteName = m_obj.name + "_" + spSpriteName[spSpriteName.Length-1];
				Dorbetor.Log.d(sprite.spriteName);

				UISpriteData data = sprite.GetAtlasSprite();
				sprite.width = data.width;
				sprite.height = data.height;
			}
		}

		if(m_extCallBack != null)
		{
			m_extCallBack();
		}
	}
}
