/*
 * Wraps one asset bundle request to the file manager. The constructor starts the load, and
 * CallBackAssetBundle stores the result, marks the request ready and forwards the bundle to the
 * optional caller callback.
 */
using UnityEngine;

public class AssetBundleAdxCallBack : AssetCallBackBase {
	public delegate void CallBack( AssetBundle _obj );

	public AssetBundleAdxCallBack(ref AssetBundle _obj, string _name, string _path, CallBack _extCb = null)
	{
		m_obj = _obj;
		m_assetName = _name;

		// Stored before the load starts so that a result arriving at once still reaches the
		// caller.
		m_extCallBack = _extCb;

		AdxFileManager.GetInstance(true).LoadAssetBundleFile(_path, this.CallBackAssetBundle );
	}

	public AssetBundle GetAssetBundle()
	{
		return m_obj;
	}

	public void CallBackAssetBundle( AssetBundle _obj )
	{
		if( _obj == null )
		{
			Dorbetor.Log.e("AssetBundle call back : null.");
		}
		// A null result is logged but still marks the request ready.
		m_obj = _obj;
		m_isReady = true;
		if (m_extCallBack != null) {
			m_extCallBack.Invoke(m_obj);
		}
	}

	private AssetBundle m_obj;
	private CallBack m_extCallBack = null;
}
