using UnityEngine;

/// <summary>
/// Wraps one cloned dialog part; the parameterless calls act only when the part's own component
/// type matches.
/// </summary>
public class DialogBuilderParts : ComponentCtrl {

	string m_componentName;

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <returns>this.</returns>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public DialogBuilderParts Setting<T>() where T : MonoBehaviour
	{
		// The type name is stored for later checks; the calls for UISprite, UILabel, UITexture and
		// UIButton do nothing for other types.
		m_componentName = typeof(T).Name;
		AddComponentHash<T>(transform.GetSafeComponent<T>());
		return this;
	}

	/// <summary>
	/// 子供のコンポーネントを検索.
	/// </summary>
	/// <returns>The child component.</returns>
	/// <param name="includeInactive_">If set to <c>true</c> include inactive.</param>
	public DialogBuilderParts SettingChildComponent(bool includeInactive_ = false)
	{
		// This is only a warning: the search still runs on an inactive object.
		if( gameObject.activeSelf == false ) {
			Debug.LogWarning("SettingChildComponent : Warning. parent gameObject active false.");
		}
		SearchBasicComponent(includeInactive_);
		return this;
	}

	/// <summary>
	/// コンポーネントのアクセス.
	/// </summary>
	/// <returns>The component.</returns>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public T AccessComponent<T>() where T : MonoBehaviour
	{
		// The part's own component is registered under its object name, so that name is the lookup
		// key.
		return base.AccessComponent<T>(transform.name);
	}

	/// <summary>
	/// パーツのアクティブ化.
	/// </summary>
	/// <returns>The parts active.</returns>
	/// <param name="isActive_">If set to <c>true</c> is active.</param>
	public DialogBuilderParts Active(bool isActive_ = true)
	{
		transform.gameObject.SetActive(isActive_);

		return this;
	}

	/// <summary>
	/// 座標の変更.
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="pos_">Position.</param>
	public DialogBuilderParts SetPosition(Vector3 pos_)
	{
		transform.localPosition = pos_;
		return this;
	}

	/// <summary>
	/// スケールの変更.
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="scl_">Scl.</param>
	public DialogBuilderParts SetScale(Vector3 scl_)
	{
		transform.localScale = scl_;
		return this;
	}

	/// <summary>
	/// アトラススプライトを変更.
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="atlasSpriteName_">Atlas sprite name.</param>
	/// <param name="isFit_">If set to <c>true</c> is fit.</param>
	public DialogBuilderParts ChangeSprite(string atlasSpriteName_, bool isFit_ = true)
	{
		if( m_componentName == "UISprite" ) {
			ChangeSprite(transform.name, atlasSpriteName_, isFit_);
		}
		return this;
	}
	
	/// <summary>
	/// 子供のアトラススプライトを変更.
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="key_">Key.</param>
	/// <param name="atlasSpriteName_">Atlas sprite name.</param>
	/// <param name="isFit_">If set to <c>true</c> is fit.</param>
	public DialogBuilderParts ChangeChildSprite(string key_, string atlasSpriteName_, bool isFit_ = true)
	{
		// Child calls skip the type check and target any registered child key.
		ChangeSprite(key_, atlasSpriteName_, isFit_);
		return this;
	}

	/// <summary>
	/// スプライトのサイズ変更. isFitがfalseの場合にのみに変更可能.
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="size_">Size.</param>
	public DialogBuilderParts ChangeSpriteSize(Vector2 size_)
	{
		ChangeSpriteSize(transform.name, size_);
		return this;
	}
	
	/// <summary>
	/// Label変更.
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="text_">Text.</param>
	public DialogBuilderParts ChangeLabel(string text_)
	{
		if( m_componentName == "UILabel" ) {
			ChangeLabel(transform.name, text_);
		}
		return this;
	}

	/// <summary>
	/// Labelの変更(色付き).
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="text_">Text.</param>
	/// <param name="color_">Color.</param>
	/// <param name="effectColor_">Effect color.</param>
	public DialogBuilderParts ChangeLabel(string text_, Color color_, Color effectColor_)
	{
		if( m_componentName == "UILabel" ) {
			ChangeLabel(transform.name, text_, color_, effectColor_);
		}
		return this;
	}

	/// <summary>
	/// Labelのサイズ変更.
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="size_">Size.</param>
	public DialogBuilderParts ChangeLabelSize(int size_)
	{
		if( m_componentName == "UILabel" ) {
			ChangeLabelSize(transform.name, size_);
		}
		return this;
	}

	/// <summary>
	/// 子供のLabel変更.
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="key_">Key.</param>
	/// <param name="text_">Text.</param>
	public DialogBuilderParts ChangeChildLabel(string key_, string text_)
	{
		ChangeLabel(key_, text_);
		return this;
	}
	
	/// <summary>
	/// テクスチャの変更.
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="assetName_">Asset name.</param>
	/// <param name="cb_">Callback.</param>
	public DialogBuilderParts ChangeTexture(string assetName_, TextureAssetCallBack.CallBack cb_ = null)
	{
		if( m_componentName == "UITexture" ) {
			ChangeTexture(transform.name, assetName_, cb_);
		}
		return this;
	}

	/// <summary>
	/// 子供のテクスチャの変更.
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="key_">Key.</param>
	/// <param name="assetName_">Asset name.</param>
	/// <param name="cb_">Cb.</param>
	public DialogBuilderParts ChangeChildTexture(string key_, string assetName_, TextureAssetCallBack.CallBack cb_ = null)
	{
		ChangeTexture(key_, assetName_, cb_);
		return this;
	}

	/// <summary>
	/// ボタンのコールバック設定.
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="cb_">Cb.</param>
	public DialogBuilderParts ChangeButtonCallback(EventDelegate.Callback cb_)
	{
		if( m_componentName == "UIButton" ) {
			UIButton btn = AccessComponent<UIButton>(transform.name);
			EventDelegate.Set(btn.onClick, cb_);
		}
		return this;
	}

	/// <summary>
	/// ボタンコールバック追加.
	/// </summary>
	/// <returns>this.</returns>
	/// <param name="cb_">Callback.</param>
	public DialogBuilderParts AddButtonCallback(EventDelegate.Callback cb_)
	{
		if( m_componentName == "UIButton" ) {
			UIButton btn = AccessComponent<UIButton>(transform.name);
			EventDelegate.Add(btn.onClick, cb_);
		}
		return this;
	}
}
