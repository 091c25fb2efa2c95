/*
 * Debug screen that downloads an asset bundle from a typed or pasted URL and shows its main asset
 * as a texture on a UITexture. OnGUI draws the controls each frame and starts loadAssetbundle as a
 * coroutine, and the loading flag hides the load button until that coroutine ends, whether or not
 * it succeeded. The shader button cycles through the listed shaders and works out the display
 * width again. The slider drives the texture's scale. Clipboard text is read through a non-public
 * GUIUtility property found by reflection and cached in a static field.
 */
using CriMana;
using System.Collections;
using System.Reflection;
using UnityEngine;
using System;
using System.Collections.Generic;

public class AssetbundleTest : MonoBehaviour
{
	/// <summary>
	/// Cached reflection handle for GUIUtility.systemCopyBuffer; it is filled on the first
	/// clipboard access and reused after that.
	/// </summary>
	private static PropertyInfo m_systemCopyBufferProperty = null;
	
	public UITexture dispTexture;
	float tex_scale = 1f;
	int shader_type = 0;
	/// <summary>
	/// True while loadAssetbundle runs; OnGUI hides the LOAD TEXTURE button meanwhile, so that
	/// button cannot start a second load until the current one ends.
	/// </summary>
	bool loading = false;
	/// <summary>
	/// Indexed by shader_type; the Shader Change button walks this order and wraps back to the
	/// first entry.
	/// </summary>
	string[] shaders = {
		"Unlit/Transparent Colored",
		"Unlit/ChromaPack Opaque",
		"Unlit/ChromaPack Transparent 18bpp"
	};
	
	string loadurl = "";

	void Awake()
	{
		DevMemory.SetVisible(true);
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	void OnGUI()
	{
		GUI.matrix = DevGUI.GetScreenFitGUIMatrix();
		
		// Styles are rebuilt from the current skin on every OnGUI call so each control gets a
		// 20-point font.
		GUIStyle style_button = new GUIStyle(GUI.skin.button);
		style_button.fontSize = 20;
		GUIStyle style_textfield = new GUIStyle(GUI.skin.textField);
		style_textfield.fontSize = 20;
		GUIStyle style_textarea = new GUIStyle(GUI.skin.textArea);
		style_textarea.fontSize = 20;
		GUIStyle style_label = new GUIStyle(GUI.skin.label);
		style_label.fontSize = 20;
		
		if (GUI.Button(new Rect(10f, 70f, 180f, 50f), "Paste", style_button))
		{
			loadurl = clipBoard;
		}
		
		GUI.Label(new Rect(10, 20, 50, 30), "url:", style_label);
		loadurl = GUI.TextField(new Rect(50, 20, 1050, 30), loadurl, style_textfield);
		if (!loading)
		{
			if (GUI.Button(new Rect( 10, 150, 180, 60 ), "LOAD TEXTURE", style_button))
			{
				loading = true;
				StartCoroutine(loadAssetbundle(loadurl));
			}
		}
		// Unloads unused assets, clears the download cache and resets the display to a 100x100
		// placeholder at the origin with scale 1, so the next load has to fetch the bundle again.
		if( GUI.Button(new Rect( 940, 150, 180, 60 ), "Clean Cache", style_button ) )
		{
			Resources.UnloadUnusedAssets();
			Caching.CleanCache();
			dispTexture.mainTexture = Resources.Load("DORVELIO/Common/Effect/dot_black") as Texture;
			dispTexture.width = 100;
			dispTexture.height = 100;
			dispTexture.gameObject.transform.localPosition = Vector3.zero;
			tex_scale = 1f;
		}
		
		if( GUI.Button(new Rect( 10, 540, 180, 60 ), "Shader Change", style_button) )
		{
			// Wraps the index: with three shaders, 2 becomes (2+1)%3 = 0.
			shader_type = ( shader_type + 1 ) % shaders.Length;
			dispTexture.shader = Shader.Find( shaders[shader_type] );
			if( dispTexture.mainTexture != null )
			{
				// Same width rule as loadAssetbundle: a mipMapBias above 1 is used as the display
				// width, truncated (256.0 gives 256); otherwise the texture's own width is used.
				// Height is left unchanged.
				if( dispTexture.mainTexture.mipMapBias > 1f ){
					dispTexture.width = (int)dispTexture.mainTexture.mipMapBias;
				}
				else{
					dispTexture.width = dispTexture.mainTexture.width;
				}
			}
		}
		GUI.Label(new Rect(10,600,500,40), "shader:" + shaders[shader_type], style_label);
		
		if( dispTexture.mainTexture != null )
		{
			//ChromaPack はmipMapBiasでchromas部分を取り出す
			GUI.Label(new Rect(980,600,150,40), "h:" + dispTexture.height + "  w:" + dispTexture.width, style_label);
		}
		
		// The slider runs from 5 at the top to 0 at the bottom; its value is applied each frame as
		// x and y scale, and z stays 1.
		tex_scale = GUI.VerticalSlider(new Rect(20,250,50, 250), tex_scale, 5f, 0f );
		GUI.Label(new Rect(10,350,250,40), "scale:" + tex_scale, style_label);
		dispTexture.gameObject.transform.localScale = new Vector3( tex_scale, tex_scale, 1f );
	}
	
	/// <summary>
	/// Makes up to five attempts. A download error moves on to the next attempt, and so does an
	/// exception while reading the bundle. The first attempt that reads and unloads the bundle
	/// without throwing ends the loop, even if the bundle had no main asset. loading is cleared in
	/// either outcome.
	/// </summary>
	private IEnumerator loadAssetbundle(string url)
	{
		LogDebug( string.Format("AssetBundle Load Start. [{0}]", url));
		LogDebug(url);
		int cnt = 0;
		bool loaded = false;
		while (++cnt <= 5)
		{
			LogDebug( string.Format("Trial {0}", cnt));
			// The version is fixed at 1, so a cached copy for this URL is reused until Clean Cache
			// removes it.
			WWW w = WWW.LoadFromCacheOrDownload( url, 1);
			yield return w;
			if (w.error != null)
			{
				LogError( string.Format("{0} [{1}]", w.error, url));
			}
			else
			{
				try
				{
					if (w.assetBundle.mainAsset != null)
					{
						// The cast throws if the main asset is not a Texture; the catch logs that
						// and the loop tries again.
						Texture _tex = ( Texture )w.assetBundle.mainAsset;
						dispTexture.mainTexture = _tex;
						if( _tex.mipMapBias > 1f ){
							dispTexture.width = (int)_tex.mipMapBias;
						}
						else{
							dispTexture.width = _tex.width;
						}
						dispTexture.height = _tex.height;
					}
					
					//アンロード処理
					w.assetBundle.Unload(false);
					// The bundle was unloaded with false, which leaves loaded objects such as the
					// displayed texture in memory. The request is then disposed and the attempt
					// counts as loaded.
					w.Dispose();
					w = null;
					loaded = true;
				}
				catch( Exception e )
				{
					LogError( string.Format("{0} [{1}]", e.Message, url));
				}
				
				if( loaded )
				{
					LogDebug( string.Format("AssetBundle Load Success. [{0}]", url));
					break;
				}
			}
		}
		
		if (!loaded)
		{
			LogDebug( string.Format("AssetBundle Load Error. [{0}]", url));
			loading = false;
		}
		else
		{
			loading = false;
		}
	}
	
	private void LogDebug(string str)
	{
		Dorbetor.Log.d(str);
	}
	
	private void LogError(string str)
	{
		Dorbetor.Log.e(str);
	}
	
	/// <summary>
	/// Looks up the non-public static property once and throws if it is not found, so clipBoard
	/// then fails with an exception instead of returning null.
	/// </summary>
	private static PropertyInfo GetSystemCopyBufferProperty()
	{
		if (m_systemCopyBufferProperty == null)
		{
			Type type = typeof(GUIUtility);
			m_systemCopyBufferProperty = type.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
			if (m_systemCopyBufferProperty == null)
			{
				throw new Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
			}
		}
		return m_systemCopyBufferProperty;
	}
	
	/// <summary>
	/// Static wrapper over the reflected property; the Paste button copies its value into the URL
	/// field.
	/// </summary>
	public static string clipBoard
	{
		get
		{
			PropertyInfo systemCopyBufferProperty = GetSystemCopyBufferProperty();
			return (string)systemCopyBufferProperty.GetValue(null, null);
		}
		set
		{
			PropertyInfo systemCopyBufferProperty = GetSystemCopyBufferProperty();
			systemCopyBufferProperty.SetValue(null, value, null);
		}
	}
}
