/*
 * Drives one reusable popup dialog that is laid out per DLG_TYPE, opened with a scale tween and
 * closed by reversing it. Each Open method refuses while the dialog is already active, then calls
 * Setting to clear the pressed-button state and several callbacks, place and size the frame from
 * configDisp and configDispBtn, and switch on the widgets that type needs; it then fills in text
 * and plays the tween forward. A button handler plays the tween in reverse and records which
 * button was pressed. When the tween finishes at zero scale, OnFinishedScale hides the optional
 * widgets, runs the close callback, deactivates the dialog and guard mask, and only then runs the
 * callback for the recorded button.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 表示管理クラス.
/// </summary>
public class DialogCtrl : MonoBehaviour {

	/// <summary>
	/// 表示タイプ.
	/// </summary>
	public enum DLG_TYPE {
		MSG_YES_NO	= 0,	// タイトル＋メッセージ　ボタン二択　はい/いいえ
		MSG_BUY_NO,			// タイトル＋メッセージ　ボタン二択　購入/戻る
		MSG,				// タイトル＋メッセージ　ボタンなし
		LIST,				// タイトル＋メッセージ　ボタン二択　アイテム一覧
		IMAGE,				// タイトル＋メッセージ　ボタンなし　画像付き
		MSG_YES,			// タイトル＋メッセージ　ボタン右　はい
		MSG_NO,				// タイトル＋メッセージ　ボタン左　いいえ
		FRIEND_ORDER,		// タイトル＋メッセージ　ボタン三択　本人情報/フレンド依頼/帰宅
		GO_OUT,				// タイトル＋メッセージ　ボタン二択　本人情報/帰宅
		PRESENT_DROP,		// タイトル＋メッセージ　ボタン二択　決定/バックヤードへ
		MSG_TALL,			// タイトル＋メッセージ　ボタンなし　2行込み出力
		/// <summary>
		/// MAX is one past the last real type and sizes configDisp and configDispBtn, so each
		/// inspector array needs one entry per type in enum order.
		/// </summary>
		MAX					// 終端
	};

	/// <summary>
	/// 表示タイプごとの表示情報.
	/// </summary>
	public Rect[] configDisp = new Rect[(int)DLG_TYPE.MAX];

	/// <summary>
	/// 押されたボタンの種類
	/// </summary>
	public enum BTN_TYPE {
		POSITIVE	= 0,	// はい
		NEGATIVE,			// いいえ
		BUYSTONE,			// 購入
		NEUTRAL,			// 閉じるのみ
		CLOSE,				// アニメーション終了時
		PROFILE,			// 本人情報
		FRIEND_ORDER,		// フレンド依頼
		GO_OUT,				// 帰宅
		GO_BACKSTAGE,		// バックヤードへ
		/// <summary>
		/// NONE is what Setting stores at the start of each dialog, so GetPushBtnType returns it
		/// until a button handler runs.
		/// </summary>
		NONE				// なし
	}
	
	/// <summary>
	/// 購入アイテム情報構造体
	/// </summary>
	public class ItemFrameInfo{
		public string iconAssetName;		//アイコン名
		public string	msg;				//表示メッセージ
		public string	dispEp;				//☆表示個数
		public string	dispStone;			//夢石表示個数

		/// <summary>
		/// All fields start null; in OpenItemList a null dispEp or dispStone is skipped by the
		/// zero-price check and by the price display, while a non-null one must parse as an
		/// integer.
		/// </summary>
		public ItemFrameInfo(){
			this.iconAssetName	= null;
			this.msg			= null;
			this.dispEp			= null;
			this.dispStone		= null;
		}
	}
	
	/// <summary>
	/// 表示タイプごとのボタン配置.
	/// </summary>
	public ButtonPosition[] configDispBtn = new ButtonPosition[(int)DLG_TYPE.MAX];

	/// <summary>
	/// スプライト.
	/// </summary>
	UISprite					m_sprite;

	/// <summary>
	/// Setting clears only the positive, negative, buy-stone and close callbacks; the neutral,
	/// profile, friend, go-out and backstage callbacks keep whatever was last registered across
	/// dialogs.
	/// </summary>
	EventDelegate				m_positiveCallback;		// はい
	EventDelegate				m_negativeCallback;		// いいえ
	EventDelegate				m_neutralCallback;		// 中立
	EventDelegate				m_buyStoneCallback;		// 購入
	/// <summary>
	/// Runs inside OnFinishedScale after dlgTerm but before the dialog is deactivated and before
	/// the pressed button's callback, so it can read GetPushBtnType to learn which button closed
	/// the dialog.
	/// </summary>
	EventDelegate				m_closeCallback;		// ボタンの型が決まる（OnFinishedScaleの直前）
	EventDelegate				m_profileCallback;		// 本人情報
	EventDelegate				m_friendCallback;		// フレンド依頼
	EventDelegate				m_goOutCallback;		// 帰宅
	EventDelegate				m_goBackstageCallback;	// バックヤードへ

	// 閉じた時に押された
	BTN_TYPE					m_pushBtnType;

	// 子オブジェクト達.
	Transform					m_btnDecide;
	Transform					m_btnCancel;
	Transform					m_btnBuyStone;
	Transform					m_btnProfile;
	Transform					m_btnFriend;
	Transform					m_btnGoOut;
	Transform					m_btnGoBackstage;
	Transform					m_listItem;
	Transform					m_itemScrollView;
	GameObject					m_itemFrame;

	/// <summary>
	/// Holds the ItemFrame clones made by OpenItemList so dlgTerm can destroy them on close; null
	/// when no list has been built since the last close.
	/// </summary>
	ArrayList					m_itemFrameList;		// ItemFrameのインスタンスを管理
	/// <summary>
	/// Both arrays are sized to the full order array and indexed by the order index, so slots for
	/// skipped zero-price items stay null.
	/// </summary>
	UITexture[]					m_itemFrameIconTex;		// ItemFrameのIconテクスチャを保持
	TextureAssetCallBack[]		m_itemFrameIconTexCb;	// ItemFrameのIconテクスチャ読み込みのコールバック関数格納

	UILabel						m_labelTitle;
	UILabel						m_labelMsg;
	UILabel						m_labelMsgBuyPrice;
	UILabel						m_labelMsgEp;
	UILabel						m_labelMsgToEp;
	UILabel						m_labelMsgStone;
	UILabel						m_labelMsgToStone;
	UILabel						m_labelName;
	UITexture					m_image;

	TweenScale					m_scale;
	/// <summary>
	/// Shown by Setting, hidden by Awake and on close; every use checks for null, so a hierarchy
	/// without the mask still works.
	/// </summary>
	Transform					m_guardMask;			// 親の親にいるガードマスクのゲームオブジェクトの参照

	/// <summary>
	/// Caches one Present_N transform with its image and name widgets so OpenPresentDrop can fill
	/// and place each slot.
	/// </summary>
	private class PresentDrop{
		public Transform	parent;		// プレゼントドロップ返却時のトランスフォーム
		public UITexture	image;		// プレゼントドロップ返却時の画像
		public UILabel		name;		// プレゼントドロップ返却時の名称
	}
	/// <summary>
	/// Created with two entries in Awake, which caps how many names OpenPresentDrop can show.
	/// </summary>
	PresentDrop[] m_presentDropList;	// プレゼントドロップを格納するインスタンス


	// ☆数値の表示位置
	private static float[] epNumTextOfsXTbl = {   0.0f,
												 -2.0f,
												 14.0f,
												 28.0f,
												 44.0f,
												 62.0f,
												 76.0f,
												 91.0f,
												107.0f,
												123.0f};

	// 夢石数値の表示位置
	private static float[] stoneNumTextOfsXTbl = {    0.0f,
													-34.0f,
													-19.0f,
													 -3.0f,
													 13.0f,
													 28.0f,
													 44.0f,
													 60.0f,
													 74.0f,
													 90.0f};

	/// <summary>
	/// 初期化処理.
	/// </summary>
	void Awake() {
		// Child references are looked up once here and reused by Setting, the Open methods and
		// dlgTerm for the component's lifetime.
		m_sprite = GetComponent<UISprite>();
		m_btnDecide		= this.transform.SafeFind("BtnDecide");
		m_btnCancel		= this.transform.SafeFind("BtnCancel");
		m_btnBuyStone	= this.transform.SafeFind("BtnBuyStone");
		m_btnProfile	= this.transform.SafeFind("BtnProfile");
		m_btnFriend		= this.transform.SafeFind("BtnFriend");
		m_btnGoOut		= this.transform.SafeFind("BtnGoOut");
		m_btnGoBackstage= this.transform.SafeFind("BtnGoBackstage");

		m_listItem			= this.transform.SafeFind("ListItem");
		// The scroll view and the ItemFrame template live under ListItem; the template is cloned
		// once per shown item in OpenItemList.
		m_itemScrollView	= (m_listItem as Transform).SafeFind("ItemScrollView");
		m_itemFrame			= m_itemScrollView.SafeFind("ItemFrame").gameObject;

		m_labelTitle	= transform.SafeFind("LabelTitle").GetComponent<UILabel>();
		m_labelMsg		= transform.SafeFind("LabelMsg").GetComponent<UILabel>();
		Transform myTrans		= transform.Find("LabelMsgName");
		m_labelMsgBuyPrice		= transform.SafeFind("LabelMsgBuyPrice").GetComponent<UILabel>();
		m_labelMsgEp			= transform.SafeFind("LabelMsgEp").GetComponent<UILabel>();
		m_labelMsgToEp			= transform.SafeFind("LabelMsgToEp").GetComponent<UILabel>();
		m_labelMsgStone			= transform.SafeFind("LabelMsgStone").GetComponent<UILabel>();
		m_labelMsgToStone		= transform.SafeFind("LabelMsgToStone").GetComponent<UILabel>();

		m_labelName		= transform.SafeFind("LabelName").GetComponent<UILabel>();
		m_image			= transform.SafeFind("Image").GetComponent<UITexture>();
		
		m_scale = GetComponent<TweenScale>();
		
		// プレゼントドロップインスタンス作成
		m_presentDropList = new PresentDrop[2];
		// Each slot is looked up as Present_0 and Present_1 under PresentDrop, with its picture
		// under Image and its caption under background/Name.
		Transform presentDropArray = transform.SafeFind ("PresentDrop");
		for (int i = 0; i < m_presentDropList.Length; i++) {
			m_presentDropList[i] = new PresentDrop();
			m_presentDropList[i].parent = presentDropArray.SafeFind("Present_"+i);
			m_presentDropList[i].image = m_presentDropList[i].parent.SafeFind("Image").GetSafeComponent<UITexture>();
			m_presentDropList[i].name = m_presentDropList[i].parent.SafeFind("background/Name").GetSafeComponent<UILabel>();
		}

		// These widgets start hidden; Setting turns on only what a type needs, and dlgTerm hides
		// them again on close.
		m_btnDecide.gameObject.SetActive(false);
		m_btnCancel.gameObject.SetActive(false);
		m_btnBuyStone.gameObject.SetActive(false);
		m_labelName.gameObject.SetActive(false);
		m_image.gameObject.SetActive(false);
		m_labelMsgBuyPrice.gameObject.SetActive(false);
		m_labelMsgEp.gameObject.SetActive(false);
		m_labelMsgToEp.gameObject.SetActive(false);
		m_labelMsgStone.gameObject.SetActive(false);
		m_labelMsgToStone.gameObject.SetActive(false);
		m_listItem.gameObject.SetActive(false);

		m_positiveCallback = null;
		m_negativeCallback = null;
		m_buyStoneCallback = null;

		// Looked up two levels up by name; Transform.Find returns null when it is absent, which
		// the later null checks allow for.
		m_guardMask = this.transform.parent.parent.Find("DialogGuardMask");
		
		// The dialog begins inactive, which is the state the Open methods' activeSelf check
		// requires before they show anything.
		gameObject.SetActive(false);
		if(m_guardMask != null){
			m_guardMask.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 各要素の表示設定をまとめて行う
	/// </summary>
	public void Setting(DLG_TYPE type_) {
		// With NONE stored, a close that happens without any button handler running triggers no
		// button callback in OnFinishedScale.
		m_pushBtnType = BTN_TYPE.NONE;

		// コールバック関数を初期化しておく
		m_closeCallback = null;
		// Callbacks from the previous dialog are dropped here, so callers register yes, no, buy
		// and close handlers after the Open call that runs Setting.
		m_positiveCallback = null;
		m_negativeCallback = null;
		m_buyStoneCallback = null;

		// The type's Rect gives the local x and y and the frame size, with z fixed at -500; width
		// and height are truncated to int, so 480.7 becomes 480.
		transform.localPosition = new Vector3(configDisp[(int)type_].x, configDisp[(int)type_].y, -500f);
		m_sprite.width	= (int)configDisp[(int)type_].width;
		m_sprite.height = (int)configDisp[(int)type_].height;

		// Only the decide, cancel and buy-stone buttons take positions from configDispBtn; the
		// other buttons are placed in code in their cases.
		m_btnDecide.transform.localPosition		= configDispBtn[(int)type_].decide;
		m_btnCancel.transform.localPosition		= configDispBtn[(int)type_].cancel;
		m_btnBuyStone.transform.localPosition	= configDispBtn[(int)type_].buystone;

		// MSG needs no extra widgets and MSG_TALL has no case, so both show only the title and
		// message with the layout from configDisp.
		switch(type_) {
		case DLG_TYPE.MSG_YES_NO:
			// 【はい】
			m_btnDecide.gameObject.SetActive(true);
			// 【いいえ】
			m_btnCancel.gameObject.SetActive(true);
			break;
		
		case DLG_TYPE.MSG_BUY_NO:
			// 【いいえ】
			m_btnCancel.gameObject.SetActive(true);
			// 【購入】
			m_btnBuyStone.gameObject.SetActive(true);
			break;
		
		case DLG_TYPE.MSG:
			break;

		// LIST shows decide and cancel plus the price and balance labels and the list container,
		// which OpenItemList then fills.
		case DLG_TYPE.LIST:
			// 【はい】
			m_btnDecide.gameObject.SetActive(true);
			// 【いいえ】
			m_btnCancel.gameObject.SetActive(true);
			// 【購入】
			m_btnBuyStone.gameObject.SetActive(false);
			//購入金額
			m_labelMsgBuyPrice.gameObject.SetActive(true);
			//ラベル☆
			m_labelMsgEp.gameObject.SetActive(true);
			//ラベル夢石
			m_labelMsgStone.gameObject.SetActive(true);
			//☆から☆
			m_labelMsgToEp.gameObject.SetActive(true);
			//夢石から夢石
			m_labelMsgToStone.gameObject.SetActive(true);

			m_listItem.gameObject.SetActive(true);
			break;

		case DLG_TYPE.IMAGE:
			m_labelName.gameObject.SetActive(true);
			m_image.gameObject.SetActive(true);
			break;

		case DLG_TYPE.MSG_YES:
			// 【はい】
			m_btnDecide.gameObject.SetActive(true);
			break;

		case DLG_TYPE.MSG_NO:
			// 【いいえ】
			m_btnCancel.gameObject.SetActive(true);
			break;

		case DLG_TYPE.FRIEND_ORDER:
			// 【本人情報】
			m_btnProfile.gameObject.SetActive(true);
			// These three buttons are stacked 100 units apart, from y 80 down to -120, instead of
			// using configDispBtn.
			m_btnProfile.localPosition = new Vector3(0, 80, 0);

			// 【フレンド依頼】
			m_btnFriend.gameObject.SetActive(true);
			m_btnFriend.localPosition = new Vector3(0, -20, 0);

			// 【帰宅】
			m_btnGoOut.gameObject.SetActive(true);
			m_btnGoOut.localPosition = new Vector3(0, -120, 0);
			break;

		case DLG_TYPE.GO_OUT:
			// 【本人情報】
			m_btnProfile.gameObject.SetActive(true);
			// Uses the same 100-unit spacing, shifted to y 24 and -76, for two buttons.
			m_btnProfile.localPosition = new Vector3(0, 24, 0);

			// 【帰宅】
			m_btnGoOut.gameObject.SetActive(true);
			m_btnGoOut.localPosition = new Vector3(0, -76, 0);
			break;

		case DLG_TYPE.PRESENT_DROP:
			// 【決定】
			m_btnDecide.gameObject.SetActive(true);
			// 【バックヤードへ】
			m_btnGoBackstage.gameObject.SetActive(true);
			break;
		}

		// The mask stays on while the dialog is open and is turned off in OnFinishedScale once the
		// dialog has finished closing.
		if(m_guardMask != null){
			m_guardMask.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 【はい】が押された
	/// </summary>
	public void SetPositiveCallback(EventDelegate.Callback positiveCallback_) {
		m_positiveCallback = new EventDelegate();
		// Only the target, cast to MonoBehaviour, and the method name are kept, so the handler is
		// later invoked by name on that object; a target that is not a MonoBehaviour becomes null
		// in the cast.
		m_positiveCallback.Set(positiveCallback_.Target as MonoBehaviour, positiveCallback_.Method.Name);
	}

	/// <summary>
	/// 【いいえ】が押された
	/// </summary>
	public void SetNegativeCallback(EventDelegate.Callback negativeCallback_) {
		m_negativeCallback = new EventDelegate();
		m_negativeCallback.Set(negativeCallback_.Target as MonoBehaviour, negativeCallback_.Method.Name);
	}

	/// <summary>
	/// 【購入】が押された
	/// </summary>
	public void SetBuyStoneCallback(EventDelegate.Callback buyStoneCallback_) {
		m_buyStoneCallback = new EventDelegate();
		m_buyStoneCallback.Set(buyStoneCallback_.Target as MonoBehaviour, buyStoneCallback_.Method.Name);
	}
	
	/// <summary>
	/// 【中立】が押された
	/// </summary>
	public void SetNeutralCallback(EventDelegate.Callback neutralCallback_) {
		m_neutralCallback = new EventDelegate();
		// Setting does not clear this one, so the registration stays in effect for later dialogs
		// until it is replaced.
		m_neutralCallback.Set(neutralCallback_.Target as MonoBehaviour, neutralCallback_.Method.Name);
	}

	/// <summary>
	/// (Close時) ボタンの型が決まる（OnFinishedScaleの直前）
	/// </summary>
	/// <param name="closeCallback_">Close callback.</param>
	public void SetCloseCallback(EventDelegate.Callback closeCallback_) {
		m_closeCallback = new EventDelegate();
		m_closeCallback.Set(closeCallback_.Target as MonoBehaviour, closeCallback_.Method.Name);
	}

	/// <summary>
	/// 【本人情報】が押された
	/// </summary>
	/// <param name="cb_">Callback.</param>
	public void SetProfileCallback(EventDelegate.Callback cb_) {
		m_profileCallback = new EventDelegate();
		// Run directly from OnClickProfile while the dialog stays open, not after the dialog
		// closes.
		m_profileCallback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
	}

	/// <summary>
	/// 【フレンド依頼】が押された
	/// </summary>
	/// <param name="cb_">Callback.</param>
	public void SetFriendOrderCallback(EventDelegate.Callback cb_) {
		m_friendCallback = new EventDelegate();
		m_friendCallback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
	}

	/// <summary>
	/// 【帰宅】が押された
	/// </summary>
	/// <param name="cb_">Callback.</param>
	public void SetGoOutCallback(EventDelegate.Callback cb_) {
		m_goOutCallback = new EventDelegate();
		m_goOutCallback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
	}

	/// <summary>
	/// 【バックヤードへ】が押された
	/// </summary>
	/// <param name="cb_">Callback.</param>
	public void SetGoBackstageCallback(EventDelegate.Callback cb_) {
		m_goBackstageCallback = new EventDelegate();
		m_goBackstageCallback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
	}

	/// <summary>
	/// メッセージダイアログを開く
	/// </summary>
	public bool OpenMessage(string title_, string msg_) {
		// An already active dialog is left untouched and the call returns false, so this component
		// shows one dialog at a time.
		if(gameObject.activeSelf) {
			return false;
		}
		
		// Here activation comes before Setting and PlayForward, while OpenPresentDrop,
		// OpenFriendOrder and OpenGoOut activate only after starting the tween.
		gameObject.SetActive(true);
		
		// 初期化
		Setting(DLG_TYPE.MSG);
		
		// 表示するメッセージを設定
		m_labelTitle.text	= title_;
		m_labelMsg.text		= msg_;
		
		// ダイアログを伸ばす
		m_scale.PlayForward();
		
		return true;
	}

	/// <summary>
	/// メッセージダイアログを開く(2行込み)
	/// </summary>
	public bool OpenMessageTall(string title_, string msg_) {
		// Differs from OpenMessage only in using the MSG_TALL entries of configDisp and
		// configDispBtn.
		if(gameObject.activeSelf) {
			return false;
		}
		
		gameObject.SetActive(true);
		
		// 初期化
		Setting(DLG_TYPE.MSG_TALL);
		
		// 表示するメッセージを設定
		m_labelTitle.text	= title_;
		m_labelMsg.text		= msg_;
		
		// ダイアログを伸ばす
		m_scale.PlayForward();
		
		return true;
	}

	/// <summary>
	/// メッセージダイアログを開く
	/// </summary>
	public bool OpenMessagePositive(string title_, string msg_) {
		// Only the decide button is shown, and its press is reported through the positive
		// callback.
		if(gameObject.activeSelf) {
			return false;
		}
		
		gameObject.SetActive(true);
		
		// 初期化
		Setting(DLG_TYPE.MSG_YES);
		
		// 表示するメッセージを設定
		m_labelTitle.text	= title_;
		m_labelMsg.text		= msg_;
		
		// ダイアログを伸ばす
		m_scale.PlayForward();
		
		return true;
	}

	/// <summary>
	/// メッセージダイアログを開く
	/// </summary>
	public bool OpenMessageNegative(string title_, string msg_) {
		// Only cancel is shown; its press plays the cancel sound and is reported through the
		// negative callback.
		if(gameObject.activeSelf) {
			return false;
		}
		
		gameObject.SetActive(true);
		
		// 初期化
		Setting(DLG_TYPE.MSG_NO);
		
		// 表示するメッセージを設定
		m_labelTitle.text	= title_;
		m_labelMsg.text		= msg_;
		
		// ダイアログを伸ばす
		m_scale.PlayForward();
		
		return true;
	}

	/// <summary>
	/// メッセージダイアログを開く(購入ボタン付き)
	/// </summary>
	public bool OpenMessageBuyStone(string title_, string msg_){
		// Cancel reports NEGATIVE and the buy button reports BUYSTONE, so both the negative and
		// buy-stone callbacks are registered after this call.
		if(gameObject.activeSelf) {
			return false;
		}
		
		gameObject.SetActive(true);
		
		// 初期化
		Setting(DLG_TYPE.MSG_BUY_NO);
		
		// 表示するメッセージを設定
		m_labelTitle.text	= title_;
		m_labelMsg.text		= msg_;
		
		// ダイアログを伸ばす
		m_scale.PlayForward();
		
		return true;
	}


	/// <summary>
	/// メッセージダイアログを開く
	/// </summary>
	public bool OpenMessage2Button(string title_, string msg_) {
		// Decide maps to the positive callback and cancel to the negative one.
		if(gameObject.activeSelf) {
			return false;
		}
		
		gameObject.SetActive(true);
		
		// 初期化
		Setting(DLG_TYPE.MSG_YES_NO);
		
		// 表示するメッセージを設定
		m_labelTitle.text	= title_;
		m_labelMsg.text		= msg_;
		
		// ダイアログを伸ばす
		m_scale.PlayForward();
		
		return true;
	}

	/// <summary>
	/// 画像ダイアログを開く
	/// </summary>
	public bool OpenImage(string title_, string msg_, string name_, string image_) {
		if(gameObject.activeSelf) {
			return false;
		}
		
		gameObject.SetActive(true);
		
		// 初期化
		Setting(DLG_TYPE.IMAGE);

		m_labelTitle.text = title_;
		m_labelMsg.text = msg_;
		m_labelName.text = name_;
		// The image widget is passed by ref together with the asset name so the loader can fill
		// m_image; the created object is not kept.
		new TextureAssetCallBack(ref m_image, image_, null);
		
		// ダイアログを伸ばす
		m_scale.PlayForward();
		
		return true;
	}

	/// <summary>
	/// メッセージダイアログを開く
	/// </summary>
	public bool OpenPresentDrop(string title_, string msg_, string[] name_, string[] image_) {
		// name_ may have at most two entries, the size of m_presentDropList, and image_ needs at
		// least as many as name_, because both are indexed by the same i.
		if(gameObject.activeSelf) {
			return false;
		}
		
		// 初期化
		Setting(DLG_TYPE.PRESENT_DROP);
		
		// 表示するメッセージを設定
		m_labelTitle.text	= title_;
		m_labelMsg.text		= msg_;
		
		// プレゼントドロップという名前のゲームオブジェクトを取得して座標等を調整する
		for(int i = 0; i < name_.Length; i++) {
			new TextureAssetCallBack(ref m_presentDropList[i].image, image_[i],null);
			m_presentDropList[i].name.text = name_[i];
			m_presentDropList[i].parent.gameObject.SetActive(true);
		}
		// 表示数に応じた座標移動
		switch(name_.Length){
		// One item is centred at x 0 and two are spread to x -120 and 120; any other count leaves
		// the slots where they were.
		case 1:
			m_presentDropList[0].parent.localPosition = new Vector3(0f, 25f, 0f);
			break;
		case 2:
			m_presentDropList[0].parent.localPosition = new Vector3(-120f, 25f, 0f);
			m_presentDropList[1].parent.localPosition = new Vector3( 120f, 25f, 0f);
			break;
		}
		// ダイアログを伸ばす
		m_scale.PlayForward();
		
		// ダイアログを伸ばしきってからアクティブにすると具合が悪い。
		gameObject.SetActive(true);
		return true;
	}



	/// <summary>
	/// メッセージダイアログを開く
	/// </summary>
	public bool OpenFriendOrder(string title_, string msg_) {
		// Profile calls back at once and keeps the dialog open, while friend and go-out close it
		// before their callbacks run.
		if(gameObject.activeSelf) {
			return false;
		}
		
		// 初期化
		Setting(DLG_TYPE.FRIEND_ORDER);
		
		// 表示するメッセージを設定
		m_labelTitle.text	= title_;
		m_labelMsg.text		= msg_;
		
		// ダイアログを伸ばす
		m_scale.PlayForward();
		
		// ダイアログを伸ばしきってからアクティブにすると具合が悪い。
		gameObject.SetActive(true);
		return true;
	}

	/// <summary>
	/// メッセージダイアログを開く
	/// </summary>
	public bool OpenGoOut(string title_, string msg_) {
		// Same flow as OpenFriendOrder, without the friend button.
		if(gameObject.activeSelf) {
			return false;
		}
		
		// 初期化
		Setting(DLG_TYPE.GO_OUT);
		
		// 表示するメッセージを設定
		m_labelTitle.text	= title_;
		m_labelMsg.text		= msg_;
		
		// ダイアログを伸ばす
		m_scale.PlayForward();
		
		// ダイアログを伸ばしきってからアクティブにすると具合が悪い。
		gameObject.SetActive(true);
		return true;
	}

	/// <summary>
	/// アイテムリストダイアログを開く
	/// </summary>
	public bool OpenItemList(string title_, string msg_, int nowEp_, int buyEp_, int toEp_, int nowStone_, int buyStone_, int toStone_, ItemFrameInfo[] order_) {
		// Balances are clamped to 0..9999999 for display only; the buy amounts are shown as given,
		// and the stone lines appear only when buyStone_ is positive.
		if(gameObject.activeSelf) {
			return false;
		}
		
		gameObject.SetActive(true);
		
		// 初期化
		Setting(DLG_TYPE.LIST);
		
		// 表示するメッセージ表示セット
		m_labelTitle.text	= title_;
		m_labelMsg.text		= msg_;

		// 値付き表示メッセージ表示セット
		m_labelMsgBuyPrice.text		= "購入金額合計：☆" + buyEp_;
		// The stone cost is appended only when positive: buyEp_ 300 with buyStone_ 5 shows the
		// star total followed by 夢石5個, while buyStone_ 0 leaves the star total alone.
		if(0 < buyStone_){
			m_labelMsgBuyPrice.text	= m_labelMsgBuyPrice.text + "　夢石" + buyStone_+"個";
		}
		int nowEp = Mathf.Clamp(nowEp_,0,9999999);
		int toEp = Mathf.Clamp(toEp_ ,0,9999999);
		m_labelMsgEp.text			= "所持☆：" + nowEp + "→";
		m_labelMsgToEp.text			= "" + toEp;
		// The value CalcDigitNum returns for the clamped balance indexes the 10-entry offset
		// table, so it must fall in 0..9; a result of 3 puts the arrival label at x 28, and larger
		// results move it further right.
		m_labelMsgToEp.gameObject.transform.localPosition = new Vector3(epNumTextOfsXTbl[Singleton<DorviTra>.GetInstance().CalcDigitNum(nowEp)], 94f, 0f);
		if(0 < buyStone_){
			int nowStone = Mathf.Clamp(nowStone_,0,9999999);
			int toStone = Mathf.Clamp(toStone_ ,0,9999999);
			m_labelMsgStone.text	= "夢石：" + nowStone + "→";
			m_labelMsgToStone.text	= "" + toStone;
			// Uses its own offset table and y 65, one row below the star line at y 94.
			m_labelMsgToStone.gameObject.transform.localPosition = new Vector3(stoneNumTextOfsXTbl[Singleton<DorviTra>.GetInstance().CalcDigitNum(nowStone)], 65f, 0f);
		}else{
			m_labelMsgStone.text	= string.Empty;
			m_labelMsgToStone.text	= string.Empty;
		}

		// ☆表示セット
		m_itemFrameIconTex		= new UITexture[order_.Length];
		m_itemFrameIconTexCb	= new TextureAssetCallBack[order_.Length];

		// ☆と夢石が0のアイテムを表示しないように処理
		m_itemFrameList = new ArrayList();
		for(int i = 0; i < order_.Length; i++){
			// int.Parse throws on text that is not an integer, so a non-null price must be
			// numeric; an item priced at exactly 0 in either currency is skipped.
			if(order_[i].dispEp != null && int.Parse(order_[i].dispEp) == 0){
				continue;
			}
			if(order_[i].dispStone != null && int.Parse(order_[i].dispStone) == 0){
				continue;
			}
			// Clones are parented to the scroll view with unit scale so they match the template's
			// size.
			GameObject obj = Instantiate(m_itemFrame) as GameObject;
			obj.transform.parent	= m_itemScrollView;
			obj.transform.localScale= Vector3.one;
			obj.name				= "ItemFrame_" + i;
			var pos					= obj.transform.localPosition;
			pos.x					= 35f;
			// The position uses the original index, so skipped items leave gaps: i 0 sits at y 28
			// and i 1 at -80, and if i 1 is skipped, i 2 still sits at -188.
			pos.y					= 28f + (i*-108);
			obj.transform.localPosition = pos;

			// アイコンのテクスチャをセット
			m_itemFrameIconTex[i] = obj.transform.SafeFind("IconBase").SafeFind("Icon").GetSafeComponent<UITexture>();
			// The icon asset name is the item's iconAssetName prefixed with icon_.
			string iconName = "icon_" + order_[i].iconAssetName;
			m_itemFrameIconTexCb[i] = new TextureAssetCallBack(ref m_itemFrameIconTex[i], iconName, null);

			// メッセージをセット
			obj.transform.SafeFind("LabelMsg").GetComponent<UILabel>().text = order_[i].msg;

			// 価格(確率) 表示セット
			if(order_[i].dispEp != null){
				// A star price wins when both are set; the stone branch swaps the sprite to the
				// jewel icon and resizes it to that atlas sprite's own size, and with neither set
				// the price icon keeps the template's state.
				UISprite dispEptSpr		= obj.transform.SafeFind("IconPrice").GetComponent<UISprite>() as UISprite;
				dispEptSpr.transform.gameObject.SetActive(true);
				obj.transform.SafeFind("LabelPrice").GetComponent<UILabel>().text = order_[i].dispEp;
			}else if(order_[i].dispStone != null){
				UISprite dispStone		= obj.transform.SafeFind("IconPrice").GetComponent<UISprite>() as UISprite;
				dispStone.spriteName	= "layout_icon_jewel";
				UISpriteData atlasSpr	= dispStone.GetAtlasSprite();
				dispStone.width			= atlasSpr.width;
				dispStone.height		= atlasSpr.height;
				dispStone.transform.gameObject.SetActive(true);
				obj.transform.SafeFind("LabelPrice").GetComponent<UILabel>().text = order_[i].dispStone;
			}
			
			// 大入りの場合、タップ出来ないようにしておく
			if(order_.Length <= 1){
				// The test uses the length of the input array, not the number of frames left after
				// the zero-price filter.
				obj.transform.GetComponent<BoxCollider>().enabled = false;
			}

			obj.SetActive(true);
			m_itemFrameList.Add(obj);
		}
		
		// ダイアログを伸ばす
		m_scale.PlayForward();
		
		return true;
	}

	/// <summary>
	/// 購入金額などラベルの色設定
	/// </summary>
	/// <param name="toEp_">☆</param>
	/// <param name="toStone_">夢石</param>
	public void SetItemListMsgToColor(Color toEp_, Color toStone_){
		// Nothing here resets these colours, so they stay on the labels for later dialogs until
		// set again.
		m_labelMsgToEp.color	= toEp_;
		m_labelMsgToStone.color	= toStone_;
	}
	
	/// <summary>
	/// 【はい】ボタンが押された
	/// </summary>
	public void OnClickBtnDecide() {
		// Only starts the closing tween; the matching callback fires later from OnFinishedScale
		// once the scale reaches zero.
		m_scale.PlayReverse();
		m_pushBtnType = BTN_TYPE.POSITIVE;
	}

	/// <summary>
	/// 【いいえ】ボタンが押された
	/// </summary>
	public void OnClickBtnCancel() {
		// Plays the common cancel sound before closing, which no other button handler does.
		AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02", false);
		m_scale.PlayReverse();
		m_pushBtnType = BTN_TYPE.NEGATIVE;
	}
	
	/// <summary>
	/// 【購入】ボタンが押された
	/// </summary>
	public void OnClickBuyStone() {
		m_scale.PlayReverse();
		m_pushBtnType = BTN_TYPE.BUYSTONE;
	}
	
	/// <summary>
	/// 【中立】が押された
	/// </summary>
	public void OnClickNeutral() {
		m_scale.PlayReverse();
		m_pushBtnType = BTN_TYPE.NEUTRAL;
	}
	
	/// <summary>
	/// 【本人情報】を押した
	/// ダイアログは閉じずにその場でコールバックを呼ぶ
	/// </summary>
	public void OnClickProfile() {
		// Leaves m_pushBtnType and the tween untouched, so the dialog stays open after the
		// callback.
		if(m_profileCallback != null) {
			m_profileCallback.Execute();
		}
	}
	
	/// <summary>
	/// 【フレンド依頼】を押した
	/// </summary>
	public void OnClickFriend() {
		// Follows the same close path, so the friend and go-out callbacks run only after the
		// dialog has fully closed.
		m_scale.PlayReverse();
		m_pushBtnType = BTN_TYPE.FRIEND_ORDER;
	}

	/// <summary>
	/// 【帰宅】を押した
	/// </summary>
	public void OnClickGoOut() {
		m_scale.PlayReverse();
		m_pushBtnType = BTN_TYPE.GO_OUT;
	}
	
	/// <summary>
	/// 【バックヤードへ】を押した
	/// </summary>
	public void OnClickGoBackstage() {
		m_scale.PlayReverse();
		m_pushBtnType = BTN_TYPE.GO_BACKSTAGE;
	}


	/// <summary>
	/// ダイアログの後処理
	/// </summary>
	private void dlgTerm(){
		// ダイアログの後処理
		if(m_itemFrameList != null){
			// Clones are destroyed and the list dropped so the next OpenItemList starts with an
			// empty scroll view.
			for(int i=0; i<m_itemFrameList.Count; i++){
				Destroy((GameObject)m_itemFrameList[i]);
			}
			m_itemFrameList.Clear();
			m_itemFrameList = null;
		}
		
		// Hides the buttons, labels, list and both present slots, returning to the state Setting
		// expects before it turns widgets on for the next type.
		m_btnDecide.gameObject.SetActive(false);
		m_btnCancel.gameObject.SetActive(false);
		m_btnBuyStone.gameObject.SetActive(false);
		m_btnProfile.gameObject.SetActive(false);
		m_btnFriend.gameObject.SetActive(false);
		m_btnGoOut.gameObject.SetActive(false);
		m_btnGoBackstage.gameObject.SetActive(false);
		m_labelName.gameObject.SetActive(false);
		m_image.gameObject.SetActive(false);
		m_labelMsgBuyPrice.gameObject.SetActive(false);
		m_labelMsgEp.gameObject.SetActive(false);
		m_labelMsgToEp.gameObject.SetActive(false);
		m_labelMsgStone.gameObject.SetActive(false);
		m_labelMsgToStone.gameObject.SetActive(false);
		m_listItem.gameObject.SetActive(false);
		for(int i = 0; i < m_presentDropList.Length; i++){
			m_presentDropList[i].parent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 押されたボタンのタイプ
	/// </summary>
	public BTN_TYPE GetPushBtnType() {
		// Still holds the last pressed button after closing, until the next Setting resets it to
		// NONE.
		return m_pushBtnType;
	}

	/// <summary>
	/// ダイアログO/C完了時のイベントコールバック.
	/// </summary>
	public void OnFinishedScale() {

		// 閉じた時
		if( this.transform.localScale == Vector3.zero ){

			// Only a finish at exactly zero scale, the closed end of the tween, runs this cleanup;
			// finishing at any other scale does nothing.
			dlgTerm();
			
			// 閉じた時のコールバック
			if(m_closeCallback != null) {
				// Runs while the dialog is still active, so an Open call made from this callback
				// returns false.
				m_closeCallback.Execute();
			}
			
			// The tween is disabled and the object deactivated before the button callback runs, so
			// that callback can open a new dialog on this component.
			m_scale.enabled = false;
			gameObject.SetActive(false);
			
			if(m_guardMask != null){
				m_guardMask.gameObject.SetActive(false);
			}

			// ダイアログを押した ボタンによって送信を変える
			switch(m_pushBtnType) {
			case BTN_TYPE.POSITIVE:
				if(m_positiveCallback != null) {
					m_positiveCallback.Execute();
				}
				break;
			case BTN_TYPE.NEGATIVE:
				if(m_negativeCallback != null) {
					m_negativeCallback.Execute();
				}
				break;
			case BTN_TYPE.BUYSTONE:
				if(m_buyStoneCallback != null) {
					m_buyStoneCallback.Execute();
				}
				break;

			case BTN_TYPE.NEUTRAL:
				if(m_neutralCallback != null) {
					m_neutralCallback.Execute();
				}
				break;

			case BTN_TYPE.PROFILE:
				// 今は押しても何も起きない
				break;

			case BTN_TYPE.FRIEND_ORDER:
				if(m_friendCallback != null) {
					m_friendCallback.Execute();
				}
				break;

			case BTN_TYPE.GO_OUT:
				if(m_goOutCallback != null) {
					m_goOutCallback.Execute();
				}
				break;

			case BTN_TYPE.GO_BACKSTAGE:
				if(m_goBackstageCallback != null) {
					m_goBackstageCallback.Execute();
				}
				break;
			}

		}
	}
}
