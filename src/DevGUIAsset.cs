/*
 * Debug overlay for the asset bundle loader and the environment. It lists the bundles still
 * loading and those already loaded, and shows the loader's log. It offers a button to clear
 * Unity's cache, and prints the server clock and the Boot URLs. Nothing is drawn until
 * AssetbundleLoader has an instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DevGUIAsset : MonoBehaviour
{
	private bool clean = false;


	/// <summary>
	/// Resets the button label to "Clean" each time the component is enabled.
	/// </summary>
	void OnEnable()
	{
		clean = false;
	}
	
	void Update()
	{
	}
	
	void OnGUI()
	{
		if (AssetbundleLoader.getInstance() == null)
		{
			return;
		}
		
		GUI.matrix = DevGUI.GetScreenFitGUIMatrix();
		
		Dictionary<string, List<AssetbundleLoader.CallBack>> loadingAssetBundle				= AssetbundleLoader.getInstance().getLoadingDict();
		Dictionary<string, AssetBundle> loadedAssetBundlePrefabs	= AssetbundleLoader.getInstance().getPrefabsDict();

		String logTxt				= AssetbundleLoader.getInstance().getDebugLog();
		
		// 情報表示
		int startX = 650; int startY = 100; int hanteiX = 300; int hanteiY = 20;
		GUI.TextField(new Rect(startX, startY, hanteiX, hanteiY), "loading..."); startY += hanteiY;
		foreach (KeyValuePair<string, List<AssetbundleLoader.CallBack>>pair in loadingAssetBundle)
		{
			GUI.TextField(new Rect(startX, startY, hanteiX, hanteiY), String.Format("{0}", pair.Key)); startY += hanteiY;
		}

		startY += hanteiY;
		
		GUI.TextField(new Rect(startX, startY, hanteiX, hanteiY), "loaded"); startY += hanteiY;

		foreach (KeyValuePair<string, AssetBundle>pair in loadedAssetBundlePrefabs)
		{
			GUI.TextField(new Rect(startX, startY, hanteiX, hanteiY), String.Format("{0}", pair.Key )); startY += hanteiY;
		}

		// ログ
		
		startX = 10; startY = 0; hanteiX = 600; hanteiY = 500;
		GUI.TextArea(new Rect(startX, startY, hanteiX, hanteiY), logTxt);

		// というか、クリアボタン

		startX = 650; startY = 10; hanteiX = 60; hanteiY = 60;

		if( GUI.Button( new Rect(startX,startY,hanteiX,hanteiY),  ( clean == false ) ? "Clean" : "Done" ) )
		{
            // CleanCache returns false on failure, which is only logged here.
            bool finished = Caching.CleanCache();

            if (finished == false)
            {
                Debug.LogWarning("Caching.CleanCache:Failed");
            }
			
			// Set even after a failed clean, so the label switches to "Done" either way.
			clean = true ;
		}
		
		GUIStyle style = new GUIStyle(GUI.skin.textArea);
        style.fontSize = 20;
		
		// Null Boot URLs are shown as empty text instead.
		string base_url		= string.Empty ;
		string adx_url		= string.Empty ;
		string a_url		= string.Empty ;
		string now_mes		= string.Empty ;
		
		if( Boot.base_url != null )
		{
			base_url	= Boot.base_url ;
		}
		
		if( Boot.adx_url != null )
		{
			adx_url		= Boot.adx_url ;
		}
		
		if( Boot.assetbundle_url != null )
		{
			a_url		= Boot.assetbundle_url ;
		}
		
		// The server time line is left empty until playerBasic exists.
		if( Singleton<UserStatus>.GetInstance().playerBasic != null )
		{
			DateTime date = Utility.UnixTime2LocalDateTime( Singleton<UserStatus>.GetInstance().playerBasic.now() );
			now_mes	=	date.Year.ToString() + "年"
						+ date.Month.ToString() + "月"
						+ date.Day.ToString() + "日"
						+ date.Hour.ToString() + "時"
						+ date.Minute.ToString() + "分" 
						+ date.Second.ToString() + "秒"	;
		}
		
		
		string env_mes = string.Format( "{0}\n ip {1}\n base {2}\n adx {3}\n asset {4}" , now_mes , Boot.ip_addr , base_url , adx_url , a_url ) ;
		GUI.TextArea( new Rect(10,500,600,140) , env_mes , style )  ;
		
	}
	
}
