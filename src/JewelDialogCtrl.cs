/*
 * Builds and animates the shop's jewel-purchase dialog: Setting clones a template row for each
 * ShopItemData, fills in its labels and icon, and scales the dialog open. Each of the buy, cancel
 * and close handlers records one RESULT, disables every buy button and plays the scale tween in
 * reverse. When that reverse tween ends, OnFinishedScale destroys the rows and hides the dialog.
 * Then the owning ShopDialogCtrl's OnFinishedJewel runs, so it can read result and listIdx.
 * Setting must run before any handler, because it creates the lists and caches the components they
 * use.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// SHOP宝石購入ダイアログのコントローラクラス
/// </summary>
public class JewelDialogCtrl : MonoBehaviour {
	/// <summary>
	/// 結果
	/// </summary>
	public enum RESULT {
		/// <summary>
		/// NONE marks an open dialog that is waiting for input. The handlers act only while result
		/// is NONE, so the first choice holds until Setting runs again.
		/// </summary>
		NONE = 0,
		BUY,			// 宝石を購入
		CANCEL,			// 戻る
		RESUME,			// ×ボタン
	};

	/// <summary>
	/// アイテムデータ
	/// </summary>
	public class ShopItemData {
		public string name;									// 名前
		public AssetData.Asset asset;						// 獲得アセット情報
		/// <summary>
		/// Added to asset.assetNum to give the count shown on the row.
		/// </summary>
		public int assetAppendNum;							// アセット獲得数増加量
		public AssetData.Asset bonusAsset;					// 獲得ボーナスアセット情報
		public string assetName;							// Loadするアセット名
		
		public int price;									// 値段
		/// <summary>
		/// When this is non-null, the row shows a sale badge with this text plus a suffix, and the
		/// price is tinted.
		/// </summary>
		public string saleTime;								// セール終了日時
		/// <summary>
		/// Only values above zero show the remaining-purchases badge on the buy button.
		/// </summary>
		public int num;										// 購入可能な数
		
		public ShopItemData() {
		}

		public ShopItemData(
			string name_, string assetName_, AssetData.Asset asset_, int assetAppendNum_, AssetData.Asset bonusAsset_,
			int price_, string saleTime_, int num_) {
			name = name_;
			assetName = assetName_;
			asset = asset_;
			assetAppendNum = assetAppendNum_;
			bonusAsset = bonusAsset_;
			price = price_;
			saleTime = saleTime_;
			num = num_;
		}
	}

	/// <summary>
	/// 結果
	/// </summary>
	public RESULT result;
	/// <summary>
	/// 選択した項目
	/// </summary>
	public int listIdx;											

	//==========================================================================
	
	private ShopDialogCtrl m_shopDialogCtrl;					// shopDialogCtrl
	private MenuCommonDisp m_menuCommonDisp;					// MenuCommonDisp

	/// <summary>
	/// The same tween opens the dialog when played forward and closes it when played in reverse.
	/// </summary>
	private TweenScale m_scale;									// scaleのTween
	private AgeCheckDialogCtrl m_ageCheckDialog;				// 年齢確認ダイアログ
	
	private Transform m_listParent;								// list全体の親
	private GameObject m_baseFrame;								// 項目のbase
	private List<GameObject> m_frameList;						// 項目リスト
	private UILabel m_haveJewelLabel;							// 所持宝石額

	/// <summary>
	/// 購入ボタンが選択されたか
	/// </summary>
	private bool m_isBuy;										
	/// <summary>
	/// 宝石の購入ボタン
	/// </summary>
	private List <UIButtonCustom> m_buyButtonList;				
	
	//==========================================================================
	
	/// <summary>
	/// JewelDialogを設定
	/// </summary>
	public void Setting(ShopDialogCtrl shopDialogCtrl_, List<ShopItemData> list_) {
		// Components are looked up only on the first call and reused on later openings. Once a
		// ShopDialogCtrl is stored, the one passed on later calls is ignored.
		if (m_shopDialogCtrl == null) {
			m_shopDialogCtrl = shopDialogCtrl_;
		}
		if (m_menuCommonDisp == null) {
			// The menu display is taken from the grandparent transform and is used later to open
			// the agreement page.
			m_menuCommonDisp = transform.parent.parent.GetSafeComponent<MenuCommonDisp>();
		}
		if (m_scale == null) {
			m_scale = transform.GetSafeComponent<TweenScale>();
		}
		if (m_listParent == null) {
			m_listParent = transform.SafeFind("ItemList/ScrollViewPanel");
			// The template row that every item row is cloned from.
			m_baseFrame = m_listParent.SafeFind("ItemFrameBase").gameObject;
		}
		if (m_haveJewelLabel == null) {
			m_haveJewelLabel = transform.SafeFind("HaveJewelBase/NumLabel").GetSafeComponent<UILabel>();
		}
		// Noahバナー表示判定
		if (CheckDispNoah()) {
			transform.SafeFind("NoahBtn").gameObject.SetActive(true);
		}
		else {
			transform.SafeFind("NoahBtn").gameObject.SetActive(false);
		}

		// 初期化
		m_isBuy = false;

		// 所持宝石
		if (UserStatus.GetInstance().playerState != null) {
			m_haveJewelLabel.text = UserStatus.GetInstance().playerState.jewel.ToString();
		}
		else {
			m_haveJewelLabel.text = "none";
			Debug.LogWarning("UserStatus : playerState = null");
		}
		
		// 項目を設定
		m_frameList = new List<GameObject>();
		m_buyButtonList = new List <UIButtonCustom>();
		for (int i = 0; i < list_.Count; ++i) {
			// 複製
			GameObject frame = (GameObject)Instantiate(m_baseFrame);
			frame.transform.parent = m_listParent;
			frame.transform.localScale = Vector3.one;
			
			// Rows stack downward from y = 140 in steps of 120: index 0 sits at 140, index 1 at 20
			// and index 2 at -100.
			frame.transform.localPosition = new Vector3(0, (140 - (i * 120)), 0);
			// Naming each row by its index is what lets OnClickBuy recover listIdx from the
			// pressed button's hierarchy.
			frame.transform.name = i.ToString();
			m_frameList.Add(frame);

			ShopItemData itemData = list_[i];		

			// 表示
			// 名前
			// 画像
			UITexture itemTex = frame.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
			string strName = string.Empty;
			
			// アセット情報直渡しの場合はそれを使う
			if ((itemData.assetName != null) && (itemData.assetName != string.Empty)) {
				new TextureAssetCallBack(ref itemTex, itemData.assetName, OnFinishedLoadTex);
			}
			else {
				new TextureAssetCallBack(ref itemTex, itemData.asset.fileIconS, OnFinishedLoadTex);
			}

			// 個数
			string descTitleStr = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster( itemData.asset.AssetType, itemData.asset.assetId , false );
			// For example, assetNum 100 with assetAppendNum 20 shows "120".
			frame.transform.SafeFind("NumBase/NumLabel").GetSafeComponent<UILabel>().text = (itemData.asset.assetNum + itemData.assetAppendNum).ToString();
			// タイトル
			strName = itemData.name;
			frame.transform.SafeFind("TitleBase/Label").GetSafeComponent<UILabel>().text = strName;

			// 値段
			frame.transform.SafeFind("PriceBase/PriceLabel").GetSafeComponent<UILabel>().text = string.Format("{0:#,0}", itemData.price);
			// セール期間(イベント張りなど用)
			if (itemData.saleTime != null) {
				Transform saleTrans = frame.transform.SafeFind("SaleBase");
				saleTrans.gameObject.SetActive(true);
				saleTrans.SafeFind("TimeLabel").GetSafeComponent<UILabel>().text = itemData.saleTime + "まで";
				frame.transform.SafeFind("PriceBase/PriceLabel").GetSafeComponent<UILabel>().color = DorviTra.GetInstance().Color(255, 236, 26, 255);
			}
			// 購入可能数
			Transform buyBtnTrans = frame.transform.SafeFind("BuyBtn");
			if (itemData.num > 0) {
				Transform numTrans = buyBtnTrans.SafeFind("NumBase");
				numTrans.SafeFind("NumLabel").GetSafeComponent<UILabel>().text = "残り" + ((int)itemData.num).ToString() + "回" ;
				numTrans.gameObject.SetActive(true);
				frame.transform.SafeFind("PriceBase/PriceLabel").GetSafeComponent<UILabel>().color = DorviTra.GetInstance().Color(255, 236, 26, 255);
			}
			// UIButtonCustomを取得
			m_buyButtonList.Add(buyBtnTrans.GetSafeComponent<UIButtonCustom>());

			// アクティブに
			frame.SetActive(true);
		}
		
		// ディスプレイ
		transform.gameObject.SetActive(true);
		
		// Bannerの作成
		m_shopDialogCtrl.CreateBannerList();

		// ↓--- 開き ---↓
		result = RESULT.NONE;
		// Clearing the finish callbacks stops the close handlers registered on a previous close
		// from firing when this open animation ends.
		m_scale.onFinished.Clear();
		m_scale.PlayForward();

	}
	
	/// <summary>
	/// Runs once an icon texture has loaded. The loading indicator is a child of the texture
	/// object.
	/// </summary>
	private void OnFinishedLoadTex(UITexture tex_) {
		tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(false);
	}

	/// <summary>
	/// Noahオファーボタンを表示するか
	/// </summary>
	private bool CheckDispNoah() {
		// The offer button is shown only when the connection succeeded and an offer is flagged.
		if (GaiaNoahHandler.instance.mConnectResult != NoahUnity.Noah.ResultState.Success) {
			return false;
		}
		if (!NoahUnity.Noah.Instance.GetOfferFlag()) {
			return false;
		}
		return true;
	}
	
	private void SetCloseCallback() {
		// Set replaces any existing callbacks with OnFinishedScale, and the shop controller's
		// handler is appended after it. This way the rows are destroyed and the dialog hidden
		// before the controller reacts to result.
		EventDelegate.Set(m_scale.onFinished, OnFinishedScale);
		EventDelegate.Add(m_scale.onFinished, m_shopDialogCtrl.OnFinishedJewel);
	}

	//==========================================================================
	
	/// <summary>
	/// Dialog用メモリ解放処理
	/// </summary>
	private void dlgTerm() {
		// 項目の削除
		foreach(var frame in m_frameList) {
			Destroy(frame);
		}
		m_frameList.Clear();
	}

	//==========================================================================
	
	/// <summary>
	/// scaleのTween終了時のコールバック：アニメーションの破棄などを行ったのち、ディアクティベイトする
	/// </summary>
	public void OnFinishedScale() {
		
		dlgTerm();

		// ディアクティベイト
		m_scale.enabled = false;
		// The tween is disabled before deactivation, so the dialog stays hidden until Setting
		// plays it forward again.
		transform.gameObject.SetActive(false);
	}
	
	//==========================================================================

	/// <summary>
	/// 購入ボタンが押されたときのコールバック
	/// </summary>
	public void OnClickBuy() {
		// 多重判定
		if (result != RESULT.NONE) {
			// A second press during the close animation is ignored, so result and listIdx keep the
			// first choice.
			return;
		}

		result = RESULT.BUY;
		
		// どれが選択されたか調べる
		listIdx = int.Parse(UITweener.current.transform.parent.parent.name);
		m_isBuy = true;
		
		// ショップダイアログを閉じる
		foreach (var button in m_buyButtonList) {
			// Disabling every buy button blocks further presses while the reverse animation plays.
			button.enabled = false;
		}
		SetCloseCallback();
		m_scale.PlayReverse();
	}

	/// <summary>
	/// 戻るボタンが押された時のコールバック
	/// </summary>
	public void OnClickBtnCancel() {

		// 多重判定
		if (result != RESULT.NONE) {
			return;
		}

		result = RESULT.CANCEL;

		// ショップダイアログを閉じる
		foreach (var button in m_buyButtonList) {
			button.enabled = false;
		}
		SetCloseCallback();
		m_scale.PlayReverse();
	}

	/// <summary>
	/// Dialogを抜けるときのコールバック
	/// </summary>
	public void ResumeClose() {
		// 多重判定
		if (result != RESULT.NONE) {
			return;
		}
		
		result = RESULT.RESUME;
		// Closing with the × button clears the buy flag along with setting RESUME.
		m_isBuy = false;
		// ショップダイアログを閉じる
		foreach (var button in m_buyButtonList) {
			button.enabled = false;
		}
		SetCloseCallback();
		m_scale.PlayReverse();
	}
	
	/// <summary>
	/// 注意書きボタンが押されたときのコールバック
	/// </summary>
	public void OnClickWarning() {
	}
	
	/// <summary>
	/// Noahオファーボタンが押されたときのコールバック
	/// </summary>
	public void OnClickNoah() {
		// The same checks as CheckDispNoah are repeated at click time, so the button does nothing
		// if the connection or the offer is no longer available.
		if (GaiaNoahHandler.instance.mConnectResult == NoahUnity.Noah.ResultState.Success
				&& NoahUnity.Noah.Instance.GetOfferFlag()) {
			// The player's public id is passed to the offer call as a string.
			string publicId = UserStatus.GetInstance().playerBasic.publicId.ToString();
			NoahUnity.Noah.Instance.Offer( publicId , NoahUnity.Noah.Orientation.Landscape ) ;
		}
	}
	
	public void OnClickAgreement() {

		string dataUrl = "http://portal.example/sp/transaction/";

		// Opens the transaction page in the menu's web view.
		m_menuCommonDisp.WebView.OpenURL( dataUrl , true, false);
	}
	
	//==========================================================================
} // end of class JewelDialogCtrl
