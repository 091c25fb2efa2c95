/*
 * Ready flag and asset name shared by asset callback wrappers; subclasses set both.
 */
using UnityEngine;

public class AssetCallBackBase {
	
	public bool IsReady
	{
		get {
			return m_isReady;
		}
	}

	public string AssetName
	{
		get {
			return m_assetName;
		}
	}

	protected bool m_isReady = false;
	protected string m_assetName;
}
