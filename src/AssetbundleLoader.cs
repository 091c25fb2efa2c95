/*
 * Downloads asset bundles by file name through cached WWW requests, keeps each loaded bundle and
 * hands its main asset to callbacks. Load serves an already loaded bundle at once, adds the
 * callback to a request already in flight, or starts the load coroutine. That coroutine tries up
 * to five times, then waits five seconds and starts over through Load. The static helpers and
 * OnDestroy unload the kept bundles, and OnDestroy also drops waiting callbacks without calling
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetbundleLoader : MonoBehaviour
{
	public delegate void CallBack(UnityEngine.Object obj);

	private string base_url;
	private string target = "Android";
	
	private string debug_log = string.Empty;
	
	private static AssetbundleLoader instance;
	
	//ローディング中の情報
	private List<WWW> loading_www;
	private Dictionary<string, List<CallBack>> loading;
	
	//ロード済みの情報
	private Dictionary<string, AssetBundle> prefabs;
	
	/// <summary>
	/// AddComponent runs Awake immediately, and Awake sets instance, so the new component is the
	/// one returned.
	/// </summary>
	public static AssetbundleLoader getInstance() {
		if (instance == null) {
			GameObject root = new GameObject("AssetbundleLoader");
			root.AddComponent<AssetbundleLoader>();
		}
		return AssetbundleLoader.instance;
	}

	public static void Finish()
	{
		if (AssetbundleLoader.instance != null) {
			GameObject.Destroy(AssetbundleLoader.instance.gameObject);
		}
	}
	
	public Dictionary<string, List<CallBack>> getLoadingDict() {
		return loading;
	}
	
	public Dictionary<string, AssetBundle> getPrefabsDict() {
		return prefabs;
	}
	
	void Awake() {
		// In the template, {0} is the bundle file name and {1} the target platform folder. A
		// non-empty Boot.assetbundle_url replaces the whole prefix.
		base_url = "http://" + Boot.ip_addr + "/contents/asset/AssetBundles/{1}/{0}.unity3d";
		if (!string.IsNullOrEmpty(Boot.assetbundle_url)) {
			base_url = Boot.assetbundle_url + "{1}/{0}.unity3d";
		}
		Dorbetor.Log.d("assetbundle:" + base_url);
		instance = this;		
		loading_www = new List<WWW>();
		loading = new Dictionary<string, List<CallBack>>();
		prefabs = new Dictionary<string, AssetBundle>();
	}
	
	//既に読み込み済みのassetかどうか
	public bool isLoaded(string file) {
		return prefabs.ContainsKey(file);
	}
	
	//fileのprefabを読み込み→インスタンス生成、生成したインスタンスをcallbackに渡す
	//読み込み済みの場合は即インスタンス生成、すぐcallbackに渡す
	//既に呼び出し中の場合はインスタンス生成後にcallbackに渡す
	public void Load(string file, CallBack callback = null) {
		// A loaded bundle yields its main asset, or else the asset named like the file. A null
		// callback only triggers the load.
		if (prefabs.ContainsKey(file)) {
			//既に読み込み済みの場合
			if (callback != null) {
				UnityEngine.Object asset = prefabs[file].mainAsset;
				callback(asset != null ? asset : prefabs[file].Load(file));
			}
			return;
		}
		
		if (loading.ContainsKey(file)) {
			//既に読み込み中の場合
			if (callback != null) {
				List<CallBack> l = loading[file];
				l.Add(callback);
			}
			return;
		}
		//フレーム分割ローディングのstartcoroutine
		StartCoroutine(load(file, callback));
	}
	
	/// <summary>
	/// The callback list is registered under the file before the first yield, so Load calls made
	/// while this runs add to the same list.
	/// </summary>
	private IEnumerator load(string file, CallBack callback) {
		LogDebug(string.Format("AssetBundle Load Start. [{0}]",file));
		
		//コールバック登録
		List<CallBack> cb = new List<CallBack>();
		loading.Add(file, cb);
		if (callback != null) {
			cb.Add(callback);
		}
		
		//URL作成
		string url = string.Format(base_url, file, target);
		LogDebug(url);
		
		int cnt = 0;
		bool loaded = false;
		while(++cnt <= 5) {
			LogDebug(string.Format("Trial {0}", cnt));
			
			//asset読み込み
			WWW w = WWW.LoadFromCacheOrDownload(url, 1);
			loading_www.Add(w);
			yield return w;
			loading_www.Remove(w);
			
			if (w.error != null) {
				//失敗した時
				LogError(string.Format("{0} [{1}]", w.error, file));
			}
			else {
				//成功した時
				try {
					// Each callback runs inside its own try, so a callback that throws is logged
					// and the remaining callbacks still receive the asset.
					foreach (CallBack cf in cb) {
						if (cf != null) {
							try {
								if (w.assetBundle.mainAsset != null) {
									cf(w.assetBundle.mainAsset);
								} else {
									// png 対策
									Dorbetor.Log.i("load png. : " + file);
									cf(w.assetBundle.Load(file));
								}
							}
							catch (Exception e) {
								LogError(string.Format("{0} [{1}]", e.Message, file));
							}
						}
					}
					
					//ローディングリストから消す
					loading.Remove(file);
					loaded = true;
				} catch (Exception e) {
					LogError(string.Format("{0} [{1}]", e.Message, file));
				}
				
				if (loaded) {
					//Prefabリストに追加
					prefabs.Add(file, w.assetBundle);
					
					LogDebug(string.Format("AssetBundle Load Success. [{0}]", file));
					break;
				}
			}
		}
		
		// After five failed trials it waits five seconds, drops the in-flight entry and calls Load
		// again. The first call starts a new coroutine and the remaining callbacks join its list;
		// with no callbacks it reloads once with null. Retries go on until a download succeeds.
		if (!loaded) {
			LogDebug(string.Format("AssetBundle Load Error. [{0}]",file));
			
			yield return new WaitForSeconds(5.0f);
			
			//コールバック登録もload中登録も破棄
			loading.Remove(file);
			
			//もう１度試みる
			if (cb.Count == 0) {
				Load(file, null);
			}
			foreach (CallBack cf in cb) {
				Load(file, cf);
			}
		}
	}
	
	void Start() {
	}
	
	void Update() {
	}
	
	public String getDebugLog() {
		return debug_log;
	}
	
	void LogDebug(String str) {
		Dorbetor.Log.d(str);
	}
	
	void LogError(String str) {
		Dorbetor.Log.e(str);
		Debug(str);
	}
	
	public void Debug(String str) {
		// Prepends each message, so the newest entry comes first.
		debug_log = string.Format("{0}\n{1}", str, debug_log);
	}
	
	/// <summary>
	/// Unload(false) frees the bundles but keeps assets already loaded from them. Without a loader,
	/// no bundles are unloaded, but unused resources are still released.
	/// </summary>
	public static void UnloadUnusedAssets() {
		if (instance != null) {
			instance.clear();
		}
		Resources.UnloadUnusedAssets();
	}
	
	public static void UnloadUnusedAsset(string file) {
		if (instance != null) {
			instance.clearSingle(file);
		}
	}
	
	public static void Clear()
	{
		if ( instance != null )
			instance.clear();
	}
	
	private void clear() {
		if (prefabs != null) {
			foreach (KeyValuePair<string,AssetBundle> pair in prefabs) {
				pair.Value.Unload(false);
			}
			
			prefabs.Clear();
		}
	}
	
	private void clearSingle(string file) {
		// Names that are not loaded are ignored.
		if (prefabs.ContainsKey(file)) {
			prefabs[file].Unload(false);
			prefabs.Remove(file);
		}
	}
	
	//終わり処理
	void OnDestroy() {
		// Coroutines are stopped first so that load cannot touch the collections being cleared.
		// Pending callbacks are discarded without being called, and in-flight requests are
		// disposed.
		StopAllCoroutines();
		
		//ローディング中の消化
		if (loading != null) {
			loading.Clear();
		}
		
		if (loading_www != null) {
			foreach (WWW w in loading_www) {
				w.Dispose();
			}
			loading_www.Clear();
		}
		
		//Prefabの消化
		if (prefabs != null) {
			foreach (KeyValuePair<string, AssetBundle> pair in prefabs) {
				pair.Value.Unload(false);
			}
			prefabs.Clear();
		}
		//リソースの解放
		Resources.UnloadUnusedAssets();
		
		//デバッグログ
		LogDebug("AssetBundleLoader Destroy");
	}
}
