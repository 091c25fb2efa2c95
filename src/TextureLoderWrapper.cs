/*
 * Loads textures through AssetbundleLoader in batches and caches them by file name. RequestLoad
 * queues names, each read of IsLoading starts up to ten queued loads once the previous batch has
 * finished, and the load callbacks fill the cache and count down. IsLoading stays true while any
 * requested texture is still pending.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TextureLoderWrapper
{
	// テクスチャ取得用のアセットバンドル
	Dictionary<string, Texture> m_textureList = new Dictionary<string, Texture>();
	
	// 作成予定数
	int m_textureMakeCount = 0;
	
	int m_requestCount = 0;
	
	List<string> m_requestList = new List<string>();
	
	public TextureLoderWrapper()
	{
	}
	
	// 使用状況のクリア
	public void Clear()
	{
		// 格納データのクリア
		m_textureList.Clear();
		
		// ロード予定数
		m_textureMakeCount = 0;
	}
	
	// あらかじめロードを予約
	public void RequestLoad(string fileName)
	{
		string strFileName = fileName;

		if(fileName == string.Empty)
		{
			return;
		}

		// Empty names and names already queued or cached are ignored, so each texture is counted
		// once.
		if(!m_requestList.Contains(fileName) && !m_textureList.ContainsKey(strFileName))
		{
			m_requestList.Add(fileName);
			m_textureMakeCount++;
		}
	}

	/// <summary>
	/// キーからテクスチャを取得
	/// </summary>
	/// <param name="fileName">ファイルパス</param>
	/// <returns></returns>
	public Texture GetTexture(string fileName)
	{
		string strFileName = fileName;

		if(m_textureList.ContainsKey(strFileName))
		{
			return m_textureList[strFileName];
		}
		return null;
	}
	
	private void AddDictionary(UnityEngine.Object _obj)
	{
		// キャスト
		Texture loadedTexture = (Texture)_obj;
		// ロード失敗時も持ち数を減らす
		if(loadedTexture == null)
		{
			// A failed load still counts as finished, so IsLoading can turn false.
			m_textureMakeCount--;
			m_requestCount--;
			return;
		}
		// アセットのネームを取得
		if(m_textureList.ContainsKey(loadedTexture.name))
		{
			// アセットのネームのキーにテクスチャを登録
			m_textureList[loadedTexture.name] = loadedTexture;
			// 持ち数を減らす
			m_textureMakeCount--;			
			m_requestCount--;			
		}
	}
	
	/// <summary>
	/// テクスチャのロードの完了状態を返す
	/// </summary>
	public bool IsLoading
	{
		get
		{
			// リクエスト終わっている時は追加分のローディングを開始
			if(m_requestCount == 0)
			{
				int requestCount = 0;
				// A null placeholder is stored before each load starts; with 23 names queued,
				// batches of 10, 10 and 3 start as each batch's callbacks bring m_requestCount
				// back to zero.
				for(int i = 0;i < 10 && i < m_requestList.Count;i++)
				{
					requestCount++;
					m_requestCount++;
					
					m_textureList.Add(m_requestList[i],null);
					
					AssetbundleLoader.getInstance().Load(m_requestList[i], 
					                                     (UnityEngine.Object _obj) =>
					  {
						AddDictionary(_obj);
					});
				}
				m_requestList.RemoveRange(0,requestCount);
			}
			return 	m_textureMakeCount > 0;
		}
	}
	
	public void UnloadAllTexture()
	{
		// Unloading is refused while a load is pending, and an error is logged instead.
		if(IsLoading)
		{
			Debug.LogError("Error:TextureLoderWrapper.UnloadAllTexture");
			return;
		}
		
		foreach(var url in m_textureList.Keys)
		{
			AssetbundleLoader.UnloadUnusedAsset(url);
		}
		m_textureList.Clear();
	}
}
