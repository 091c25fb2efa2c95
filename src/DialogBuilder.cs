using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ダイアログビルダー.
/// </summary>
public class DialogBuilder : SystemCtrlBase
{
	TweenScale    m_openTweener;
	EventDelegate m_openCallback;
	EventDelegate m_closeCallback;
	
	List<DialogBuilderParts> m_partsList;

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <returns>this.</returns>
	public DialogBuilder Setting()
	{
		// Setting must run before any other call, since it creates m_partsList and the tweener the
		// other methods use.
		SearchBasicComponent(false);

		this.AppendComponent<DialogBuilderParts>();

		//Open/Closeアニメーションを行うコンポーネントを取得.
		m_openTweener = transform.GetComponent<TweenScale>();
		// An existing TweenScale keeps its own from/to and duration; only a new one gets the scale
		// 0 to 1 pop over 0.1 seconds.
		if( m_openTweener == null ) {
			m_openTweener      = transform.gameObject.AddComponent<TweenScale>();
			m_openTweener.from = Vector3.zero;
			m_openTweener.to   = Vector3.one;
			m_openTweener.duration = 0.1f;
		}

		m_partsList = new List<DialogBuilderParts>();

		return this;
	}

	/// <summary>
	/// 子供パーツのアクティブ化.
	/// </summary>
	/// <returns>The parts all active.</returns>
	/// <param name="isActive_">If set to <c>true</c> is active.</param>
	public DialogBuilder PartsAllActive(bool isActive_)
	{
		foreach( Transform child in transform ) {
			child.gameObject.SetActive(isActive_);
		}
		return this;
	}

	/// <summary>
	/// パーツのアクティブ切り替え.
	/// </summary>
	/// <returns>The parts active.</returns>
	/// <param name="objectName_">Object name.</param>
	/// <param name="isActive_">If set to <c>true</c> is active.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public DialogBuilder PartsActive<T>(string objectName_, bool isActive_ = true) where T : MonoBehaviour
	{
		SetActiveObject<T>(objectName_, isActive_);

		return this;
	}

	/// <summary>
	/// 作成したパーツを全て削除する.
	/// </summary>
	/// <returns>The all create parts.</returns>
	public DialogBuilder DestroyAllCreateParts()
	{
		// Items are removed in a second pass because changing m_partsList inside its own foreach
		// would throw.
		List<DialogBuilderParts> removeList = new List<DialogBuilderParts>();
		foreach( DialogBuilderParts parts in m_partsList ) {
			RemoveComponentHash<DialogBuilderParts>(parts);
			Destroy(parts.gameObject);
			removeList.Add(parts);
		}
		foreach( DialogBuilderParts parts in removeList ) {
			m_partsList.Remove(parts);
		}
		return this;
	}
	
	/// <summary>
	/// ダイアログを開く.
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="delayTime_">Delay time.</param>
	public DialogBuilder Open(float delayTime_ = 0.0f)
	{
		DispGuardMaskLayer(true, 0.5f, null);

		// The delay is reset to zero after the open finishes, so a later Close plays back at once.
		m_openTweener.delay = delayTime_;
		// Set replaces the previous finish handler, so Open, Close and CleanClose each leave
		// exactly one handler.
		EventDelegate.Set(m_openTweener.onFinished, OnFinishedOpen);
		m_openTweener.PlayForward();
		return this;
	}

	/// <summary>
	/// 現在Openかどうか.
	/// </summary>
	/// <returns><c>true</c>, if open was ised, <c>false</c> otherwise.</returns>
	public bool IsOpen()
	{
		//ダイアログを表示(Open)したかどうかを調査.
		if( transform.localScale == m_openTweener.from ) {
			return false;
		}

		return true;
	}
	
	void OnFinishedOpen()
	{
		// コールバック.
		if( m_openCallback != null ) {
			m_openCallback.Execute();
		}

		// Callbacks fire once and are then dropped, so each open or close needs its callback set
		// again.
		m_openCallback      = null;
		m_openTweener.delay = 0.0f;
	}
	
	/// <summary>
	/// ダイアログを閉じる.
	/// </summary>
	/// <returns>this.</returns>
	public DialogBuilder Close()
	{
		EventDelegate.Set(m_openTweener.onFinished, OnFinishedClose);
		m_openTweener.PlayReverse();
		return this;
	}

	/// <summary>
	/// 作成したパーツを全て削除して、ダイアログを閉じる.
	/// </summary>
	/// <returns>this.</returns>
	public DialogBuilder CleanClose()
	{
		EventDelegate.Set(m_openTweener.onFinished, OnFinishedCleanClose);
		m_openTweener.PlayReverse();
		return this;
	}
	
	void OnFinishedClose()
	{
		DispGuardMaskLayer(false, 0.5f, null);

		// コールバック.
		if( m_closeCallback != null ) {
			m_closeCallback.Execute();
		}
		
		m_closeCallback = null;
	}

	void OnFinishedCleanClose()
	{
		// コールバック.
		if( m_closeCallback != null ) {
			m_closeCallback.Execute();
		}
		
		m_closeCallback = null;

		// The callback runs before the mask is hidden and the created parts are destroyed, so it
		// can still reach those parts.
		DispGuardMaskLayer(false, 0.5f, null);

		DestroyAllCreateParts();
	}

	/// <summary>
	/// OPENアニメーション終了時のコールバック.
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="cb_">Callback delegate.</param>
	public DialogBuilder SetOpenCallback(EventDelegate.Callback cb_)
	{
		m_openCallback = new EventDelegate();
		// Only MonoBehaviour instance methods work here: the target is cast and the method is
		// stored by name.
		m_openCallback.Set((MonoBehaviour)cb_.Target, cb_.Method.Name);
		return this;
	}

	/// <summary>
	/// Close終了時のコールバック.
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="cb_">Callback delegate.</param>
	public DialogBuilder SetCloseCallback(EventDelegate.Callback cb_)
	{
		m_closeCallback = new EventDelegate();
		m_closeCallback.Set((MonoBehaviour)cb_.Target, cb_.Method.Name);
		return this;
	}

	/// <summary>
	/// 座標の変更.
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="key_">Key.</param>
	/// <param name="pos_">Position.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public DialogBuilder ChangePos<T>(string key_, Vector3 pos_) where T : MonoBehaviour
	{
		T comp = AccessComponent<T>(key_);
		comp.transform.localPosition = pos_;
		return this;
	}

	/// <summary>
	/// アトラススプライトを変更.
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="key_">Key.</param>
	/// <param name="atlasSpriteName_">Atlas sprite name.</param>
	/// <param name="isFit_">If set to <c>true</c> is fit.</param>
	public DialogBuilder ChangeSprite(string key_, string atlasSpriteName_, bool isFit_ = true)
	{
		base.ChangeSprite(key_, atlasSpriteName_, isFit_);
		return this;
	}
	
	/// <summary>
	/// スプライトのサイズ変更. isFitがfalseの場合にのみに変更可能.
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="key_">Key.</param>
	/// <param name="size_">Size.</param>
	public DialogBuilder ChangeSpriteSize(string key_, Vector2 size_)
	{
		base.ChangeSpriteSize(key_, size_);
		return this;
	}

	/// <summary>
	/// Label変更.
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="key_">Key.</param>
	/// <param name="text_">Text.</param>
	public DialogBuilder ChangeLabel(string key_, string text_)
	{
		base.ChangeLabel(key_, text_);
		return this;
	}

	/// <summary>
	/// Labelの変更(色付き).
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="key_">Key.</param>
	/// <param name="text_">Text.</param>
	/// <param name="color_">Color.</param>
	/// <param name="effectColor_">Effect color.</param>
	public DialogBuilder ChangeLabel(string key_, string text_, Color color_, Color effectColor_)
	{
		base.ChangeLabel(key_, text_, color_, effectColor_);
		return this;
	}

	/// <summary>
	/// テクスチャの変更.
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="key_">Key.</param>
	/// <param name="assetName_">Asset name.</param>
	/// <param name="cb_">Callback.</param>
	public DialogBuilder ChangeTexture(string key_, string assetName_, TextureAssetCallBack.CallBack cb_ = null)
	{
		base.ChangeTexture(key_, assetName_, cb_);
		return this;
	}

	/// <summary>
	/// ボタンのコールバック設定.
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="key_">Key.</param>
	/// <param name="cb_">Callback.</param>
	public DialogBuilder ChangeButtonCallback(string key_, EventDelegate.Callback cb_)
	{
		base.ChangeButtonCallback(key_, cb_);
		return this;
	}

	/// <summary>
	/// ボタンコールバック追加.
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="key_">Key.</param>
	/// <param name="cb_">Cb.</param>
	public DialogBuilder AddButtonCallback(string key_, EventDelegate.Callback cb_)
	{
		base.AddButtonCallback(key_, cb_);
		return this;
	}

	/// <summary>
	/// パーツを生成.
	/// </summary>
	/// <returns>The parts.</returns>
	/// <param name="baseObjName_">Base object name.</param>
	/// <param name="createObjName_">Create object name.</param>
	/// <param name="isSettingChildComponent_">If set to <c>true</c> is setting child component.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public DialogBuilderParts CreateParts<T>(string baseObjName_, string createObjName_, bool isSettingChildComponent_ = false) where T : MonoBehaviour
	{
		T targetComp = AccessComponent<T>(baseObjName_);
		GameObject targetObj = targetComp.gameObject;
		// The clone takes the source's parent; its scale is reset, which reparenting may have
		// changed.
		GameObject obj       = (GameObject)Instantiate(targetObj);
		obj.transform.parent      = targetObj.transform.parent;
		obj.transform.localScale  = Vector3.one;
		obj.transform.name        = createObjName_;

		DialogBuilderParts parts = obj.AddComponent<DialogBuilderParts>();
		parts.Setting<T>();

		// Registered under the new name, so AccessDialogParts can find it and
		// DestroyAllCreateParts can remove it.
		AddComponentHash<DialogBuilderParts>(parts);
		m_partsList.Add(parts);

		// The clone is activated before the optional child search so active children are found.
		obj.SetActive(true);

		if( isSettingChildComponent_ ) {
			parts.SettingChildComponent(true);
		}

		return parts;
	}

	/// <summary>
	/// パーツアクセス.
	/// </summary>
	/// <returns>The dialog parts.</returns>
	/// <param name="partsName_">Parts name.</param>
	public DialogBuilderParts AccessDialogParts(string partsName_)
	{
		return AccessComponent<DialogBuilderParts>(partsName_);
	}
}
