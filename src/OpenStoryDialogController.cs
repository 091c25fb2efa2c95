/*
 * Shows a scale-animated dialog announcing that a drama has been unlocked. OpenDialog activates
 * the object, plays the tween forward, fills the labels from the story type and title, and starts
 * the item texture load on first use. The decide button plays the tween in reverse with a one-shot
 * OnFinishedScale. That handler hides the object and then runs m_finishCallback.
 */
using UnityEngine;

public class OpenStoryDialogController : MonoBehaviour
{
	UILabel			m_subTitleLabel;	// 下の小見出し
	UILabel			m_itemLabel;		// アイテムのラベル
	UITexture		m_itemTexture;		// 見てアイテムのテクスチャ
	GameObject		m_itemTextureLd;	// 見てアイテムのローディング中のやつ
	Transform		m_dialogTransform;
	TweenScale		m_tweenScale;
	public EventDelegate m_finishCallback;
	/// <summary>
	/// Set by OpenDialog so that Awake, which runs when an inactive object is first activated, does
	/// not deactivate the dialog again.
	/// </summary>
	bool			m_bOpenDialog = false;

	public bool isActive
	{
		get { return gameObject.activeSelf; }
	}

	// Use this for initialization
	void Awake ()
	{
		m_subTitleLabel		= transform.SafeFind("Dialog/LabelMsg").GetComponent<UILabel>();
		m_itemLabel			= transform.SafeFind("Dialog/ItemData/Item_0/background/Name").GetComponent<UILabel>();
		m_itemTexture		= transform.SafeFind("Dialog/ItemData/Item_0/Image").GetComponent<UITexture>();
		m_itemTextureLd		= transform.SafeFind("Dialog/ItemData/Item_0/ImageLd").gameObject;
		m_dialogTransform	= transform.SafeFind("Dialog");
		m_tweenScale		= m_dialogTransform.GetSafeComponent<TweenScale>();

		if(!m_bOpenDialog) {
			// 非アクティブ化
			gameObject.SetActive(false);
		}
	}
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}

	// アイテムテクスチャの読み込みが終わったら
	public void ItemTexLoaded(UITexture _tex)
	{
		// テクスチャを着けて表示状態に
		_tex.gameObject.SetActive(true);
		// ローディング中テクスチャは非表示状態に
		m_itemTextureLd.SetActive(false);
	}

	/// <summary>
	/// このダイアログを開くメソッド
	/// </summary>
	/// <param name="_type">ドラマに含まれるドラマの種類</param>
	/// <param name="_title">ドラマのタイトル</param>
	public void OpenDialog(DramaData.STORY_TYPE _type, string _title, bool isPlaySE = true)
	{
		// すでにアクティブだったらとりあえず終わる
		if(this.gameObject.activeSelf) return;
		
		m_bOpenDialog = true;
		// アクティブにして
		this.gameObject.SetActive(true);

		// スケールの変形作用イベントをクリア
		m_tweenScale.onFinished.Clear();
		// 拡大実行
		m_tweenScale.PlayForward();

		// テクスチャのローディング処理
		if( m_itemTexture.mainTexture == null) {
			// The texture is requested only while mainTexture is empty; the loading placeholder
			// stays up until ItemTexLoaded swaps in the loaded texture.
			m_itemTexture.gameObject.SetActive(false);
			m_itemTextureLd.SetActive(true);
			new TextureAssetCallBack(ref m_itemTexture, "item_drama", ItemTexLoaded);
		}

		// ドラマの種類により表示するテキストを変える。
		string type_str;
		switch(_type)
		{
		case DramaData.STORY_TYPE.LOVELY:
			type_str = "恋愛ドラマ";
			break;
		case DramaData.STORY_TYPE.MAIN:
			type_str = "メインドラマ";
			break;
		case DramaData.STORY_TYPE.MEMBER:
			type_str = "キャストドラマ";
			break;
		case DramaData.STORY_TYPE.EVENT:
			type_str = "特別ドラマ";
			break;
		case DramaData.STORY_TYPE.NEWBIE:
			type_str = "お披露目ドラマ";
			break;
		default:
			type_str = "ドラマ";
			break;
		}

		// テキストの設定
		m_subTitleLabel.text = type_str + "「" + _title + "」が開放されました";
		m_itemLabel.text = _title;

		//サウンド鳴らす
		if( isPlaySE == true )
		{
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE,"yt_37",false);
		}
	}

	/// <summary>
	/// 下の決定ボタンが押された際の挙動
	/// </summary>
	public void OnClickBtnDecide()
	{
		EventDelegate ed = new EventDelegate();
		ed.Set(this, "OnFinishedScale");
		// Added as one-shot so it runs once for this close; OpenDialog also clears onFinished, so
		// the handler cannot fire when the opening tween finishes.
		EventDelegate.Add(m_tweenScale.onFinished, ed, true);
		m_tweenScale.PlayReverse();
	}

	/// <summary>
	/// スケール変更完了時の挙動
	/// </summary>
	public void OnFinishedScale()
	{
		// The tween is disabled before the object is hidden, and the finish callback runs last,
		// when the dialog is already inactive.
		m_tweenScale.enabled = false;
		gameObject.SetActive(false);
		if (m_finishCallback != null) m_finishCallback.Execute();
	}

	public void OpenTest()
	{
		OpenDialog(DramaData.STORY_TYPE.MAIN, "3章5幕", true);
	}
}
