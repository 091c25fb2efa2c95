/*
 * Runs a card awakening screen with three panels: the base card, the material card and, when it is
 * known, the card the base awakens into. Each panel shows level, max level, performance, stamina,
 * a rarity star sprite and a friendship gauge. SetThumbnail first resets all three panels to
 * placeholders. It then fills the base and material panels from UserStatus and stores those
 * records in mCardBaseData and mCardMaterialData, which every click handler reads. Thumbnail
 * presses are turned into CardMainController mode changes, and a hold opens a reusable detail
 * view. OnClickDecide checks the selection, showing a dialog for each failure, before it switches
 * to the awaken animation mode.
 */
using UnityEngine;

public class AwakeMainTopBase : MonoBehaviour ,CardThumbnailInterface
{
	public CardMainController Controller;
	public GameObject CardDetailDispPrefab;

	public CardThumbnail ThumbnailResult;
	public UITexture CardBg;
	public UITexture CardChara;
	public UITexture CardFrame;

	public CardThumbnail ThumbnailBase;
	public UITexture ThumbnailBaseTex;

	public CardThumbnail ThumbnailTgt;
	public UITexture ThumbnailTgtTex;

	public UILabel[] ResultLabelList;
	public UISprite ResultRarity;
	public Transform ResultFriendBase;

	public UILabel[] BaseLabelList;
	public UISprite BaseRarity;
	public Transform BaseFriendBase;

	public UILabel[] OtherLabelList;
	public UISprite OtherRarity;
	public Transform OtherFriendBase;

	public TriangleDecideBtnController TriangleDecideBtn;


	/// <summary>
	/// While true, every click handler returns at once; OnEnable clears it each time the object
	/// becomes active.
	/// </summary>
	private bool m_isDecide = false;

	/// <summary>
	/// Indices into the three label arrays. The Base and Other arrays are also written at NAME, so
	/// they need at least five entries; the Result array is only written up to STAMINA.
	/// </summary>
	private enum LABEL_LIST_ID
	{
		LV_NOW,
		LV_MAX,
		PERFORM,
		STAMINA,
		NAME
	};

	/// <summary>
	/// Friend icon and gauge children looked up by name inside SetThumbnail; they stay null until
	/// SetThumbnail has run once.
	/// </summary>
	private GameObject m_ResultImgFriendIcon;
	private GameObject m_ResultGaugeFriend;

	private GameObject m_BaseImgFriendIcon;
	private GameObject m_BaseGaugeFriend;
	private GameObject m_BaseGaugeBar;

	private GameObject m_OtherImgFriendIcon;
	private GameObject m_OtherGaugeFriend;
	private GameObject m_OtherGaugeBar;

	private GameObject mCardDetailDisp = null;

	private CardData mCardBaseData = null;		//!< 選択されているカード(Base)データ
	private CardData mCardMaterialData = null;	//!< 選択されているカード(Material)データ

	private SimpleDialogCtrl mDialogCtrl = null;

	/// <summary>
	/// Returns 0 when no base card is held, so 0 means "none", matching how SetThumbnail treats a
	/// base id of 0.
	/// </summary>
	public ulong SelectBaseDataId
	{
		get { return mCardBaseData == null ? 0 : mCardBaseData.dataId; }
	}

	/// <summary>
	/// Only replaces the stored record; no label or thumbnail is redrawn until SetThumbnail runs.
	/// </summary>
	public void SetSelectBaseDataId( ulong _dataId )
	{
		mCardBaseData = Singleton<UserStatus>.GetInstance().GetCardData( _dataId );
	}


	public ulong SelectMaterialDataId
	{
		get { return mCardMaterialData == null ? 0 : mCardMaterialData.dataId; }
	}

	public void SetSelectMaterialDataId( ulong _dataId )
	{
		mCardMaterialData = Singleton<UserStatus>.GetInstance().GetCardData( _dataId );
	}

	public void SetDialogCtrl( SimpleDialogCtrl _dialog)
	{
		mDialogCtrl = _dialog;
	}

	/// <summary>
	/// Sets the sprite, then resizes the widget to that atlas entry's own width and height so that
	/// stars of different sizes are not stretched.
	/// </summary>
	private void ChangeSprite( UISprite spr_, string name_)
	{
		spr_.spriteName = name_;
		UISpriteData data = spr_.GetAtlasSprite();
		spr_.width = data.width;
		spr_.height = data.height;
	}

	/// <summary>
	/// Makes this object the callback target of all three thumbnails, so their presses and holds
	/// reach onPressCardThumbnail and onHoldCardThumbnail.
	/// </summary>
	void Start()
	{
		ThumbnailResult.SetInterface(this, null);

		ThumbnailBase.SetInterface(this, null);

		ThumbnailTgt.SetInterface(this, null);
	}

	void OnEnable()
	{
		m_isDecide = false;
	}

	/// <summary>
	/// Clears both stored selections first, so after this call a card counts as selected only if
	/// its id was nonzero and was loaded below.
	/// </summary>
	public void SetThumbnail(ulong _baseDataId, ulong _materialDataId)
	{
		bool baseSet = false;

		mCardBaseData = null;
		mCardMaterialData = null;

		// データの初期化

		// Resultラベルの初期化
		ResultLabelList[(int)LABEL_LIST_ID.LV_NOW].text = "---";
		ResultLabelList[(int)LABEL_LIST_ID.LV_MAX].text = "---";			// コストのかわり
		ResultLabelList[(int)LABEL_LIST_ID.PERFORM].text = "-------";
		ResultLabelList[(int)LABEL_LIST_ID.STAMINA].text = "-------";
		ResultRarity.enabled = false;
		// The friend children are looked up again on every call rather than cached once.
		m_ResultImgFriendIcon = ResultFriendBase.SafeFind("ImgFriendIcon").gameObject;
		m_ResultImgFriendIcon.SetActive(false);
		m_ResultGaugeFriend = ResultFriendBase.SafeFind("GaugeFriendBase").gameObject;
		m_ResultGaugeFriend.SetActive(false);

		// Baseラベルの初期化
		BaseLabelList[(int)LABEL_LIST_ID.LV_NOW].text = "---";
		BaseLabelList[(int)LABEL_LIST_ID.LV_MAX].text = "---";
		BaseLabelList[(int)LABEL_LIST_ID.PERFORM].text = "-------";
		BaseLabelList[(int)LABEL_LIST_ID.STAMINA].text = "-------";
		BaseLabelList[(int)LABEL_LIST_ID.NAME].text = string.Empty;
		BaseRarity.enabled = false;
		m_BaseImgFriendIcon = BaseFriendBase.SafeFind("ImgFriendIcon").gameObject;
		m_BaseImgFriendIcon.SetActive(false);
		m_BaseGaugeFriend = BaseFriendBase.SafeFind("GaugeFriendBase").gameObject;
		m_BaseGaugeFriend.SetActive(false);
		m_BaseGaugeBar = m_BaseGaugeFriend.transform.SafeFind("GaugeExpNow").gameObject;

		// Otherラベルの初期化
		OtherLabelList[(int)LABEL_LIST_ID.LV_NOW].text = "---";
		OtherLabelList[(int)LABEL_LIST_ID.LV_MAX].text = "---";
		OtherLabelList[(int)LABEL_LIST_ID.PERFORM].text = "-------";
		OtherLabelList[(int)LABEL_LIST_ID.STAMINA].text = "-------";
		OtherLabelList[(int)LABEL_LIST_ID.NAME].text = string.Empty;
		OtherRarity.enabled = false;
		m_OtherImgFriendIcon = OtherFriendBase.SafeFind("ImgFriendIcon").gameObject;
		m_OtherImgFriendIcon.SetActive(false);
		m_OtherGaugeFriend = OtherFriendBase.SafeFind("GaugeFriendBase").gameObject;
		m_OtherGaugeFriend.SetActive(false);
		m_OtherGaugeBar = m_OtherGaugeFriend.transform.SafeFind("GaugeExpNow").gameObject;


		// ベースカードがカードデータに存在するかのチェック
		if (_baseDataId>0)
		{
			// Reached only for a nonzero id; the record returned by GetCardData is used without a
			// null check.
			CardData baseCardData = Singleton<UserStatus>.GetInstance().GetCardData( _baseDataId);
			ThumbnailBase.Init(0, baseCardData, false, true);
			BaseLabelList[(int)LABEL_LIST_ID.LV_NOW].text = baseCardData.levelNum.ToString();
			BaseLabelList[(int)LABEL_LIST_ID.LV_MAX].text = baseCardData.levelMax.ToString();
			BaseLabelList[(int)LABEL_LIST_ID.PERFORM].text = baseCardData.performance.ToString();
			BaseLabelList[(int)LABEL_LIST_ID.STAMINA].text = baseCardData.toughness.ToString();
			BaseLabelList[(int)LABEL_LIST_ID.NAME].text = baseCardData.nameMain;

			// レアリティ
			int eRairity = (int)baseCardData.rarity;
			// The star sprite name joins the rarity number with a suffix for the awake state: for
			// example, rarity 3 with awake 0 gives "cast_star_3a", and with awake 1 gives
			// "cast_star_3b".
			string postfix = baseCardData.awake <= 0 ? "a" : "b";
			string baseRarityStr = "cast_star_" + eRairity+postfix;
			BaseRarity.enabled = true;
			ChangeSprite(BaseRarity, baseRarityStr);

			m_BaseImgFriendIcon.SetActive(true);
			m_BaseGaugeFriend.SetActive(true);

			// The fill is friendlyNum / friendlyMax, used as the bar's x scale. For example, 30 of
			// 120 gives 0.25. A max of 0 or below gives an empty bar instead of a division by
			// zero.
			float gaugePercent = baseCardData.friendlyMax <= 0 ? 0 : (float)baseCardData.friendlyNum / (float)baseCardData.friendlyMax;
			m_BaseGaugeBar.transform.localScale =new Vector3(gaugePercent, 1, 1);

			//result用
			baseSet = true;

			// Only this branch sets mCardBaseData, so a base id of 0 leaves the base unselected
			// and blocks material selection and decide.
			mCardBaseData = baseCardData;
		}
		else
		{
			// Placeholders here use five dashes, while the reset above used seven.
			ThumbnailBase.Init(0, null, false, true);
			BaseLabelList[(int)LABEL_LIST_ID.LV_NOW].text = "---";
			BaseLabelList[(int)LABEL_LIST_ID.LV_MAX].text = "---";
			BaseLabelList[(int)LABEL_LIST_ID.PERFORM].text = "-----";
			BaseLabelList[(int)LABEL_LIST_ID.STAMINA].text = "-----";
			BaseLabelList[(int)LABEL_LIST_ID.NAME].text = string.Empty;
			BaseRarity.enabled = false;
		}

		// マテリアルカードがカードデータに存在するかのチェック
		if (_materialDataId != 0)
		{
			CardData materialCardData = Singleton<UserStatus>.GetInstance().GetCardData( _materialDataId);
			// The material thumbnail gets index 1, so a press on it routes to OnClickOtherChange.
			// The empty slot in the else branch gets index 0, so pressing it routes to
			// OnClickBaseChange.
			ThumbnailTgt.Init(1, materialCardData, false, true);
			OtherLabelList[(int)LABEL_LIST_ID.LV_NOW].text = materialCardData.levelNum.ToString();
			OtherLabelList[(int)LABEL_LIST_ID.LV_MAX].text = materialCardData.levelMax.ToString();
			OtherLabelList[(int)LABEL_LIST_ID.PERFORM].text = materialCardData.performance.ToString();
			OtherLabelList[(int)LABEL_LIST_ID.STAMINA].text = materialCardData.toughness.ToString();
			OtherLabelList[(int)LABEL_LIST_ID.NAME].text = materialCardData.nameMain;
			// レアリティ
			int eRairity = (int)materialCardData.rarity;
			string postfix = materialCardData.awake <= 0 ? "a" : "b";
			string otherRarityStr = "cast_star_" + eRairity+postfix;
			OtherRarity.enabled = true;
			ChangeSprite(OtherRarity, otherRarityStr);

			m_OtherImgFriendIcon.SetActive(true);
			m_OtherGaugeFriend.SetActive(true);
			float gaugePercent = materialCardData.friendlyMax <= 0 ? 0 : (float)materialCardData.friendlyNum / (float)materialCardData.friendlyMax;
			m_OtherGaugeBar.transform.localScale =new Vector3(gaugePercent, 1, 1);

			mCardMaterialData = materialCardData;
		}
		else
		{
			ThumbnailTgt.Init(0, null, false, true);
			OtherLabelList[(int)LABEL_LIST_ID.LV_NOW].text = "---";
			OtherLabelList[(int)LABEL_LIST_ID.LV_MAX].text = "---";
			OtherLabelList[(int)LABEL_LIST_ID.PERFORM].text = "-----";
			OtherLabelList[(int)LABEL_LIST_ID.STAMINA].text = "-----";
			OtherLabelList[(int)LABEL_LIST_ID.NAME].text = string.Empty;
			OtherRarity.enabled = false;
		}




		// OtherRarity.enabled is true exactly when a material card was loaded above, so it tells
		// the decide button whether a material is set.
		TriangleDecideBtn.Setup( OtherRarity.enabled, TriangleDecideBtnController.Type.CASTING);


		// 両方カードが選択されれば 覚醒結果表示
		CardData pCardResult = null;
		if( baseSet )
		{
			// The result panel depends only on the base card. Its awakeAfterId is looked up in
			// cardPictorialTable only if the user has already obtained that card; otherwise the
			// result panel shows placeholders even when awakening is possible.
			int result = mCardBaseData.awakeAfterId;


			if( Singleton<UserStatus>.GetInstance().IsAlreadyObtainedCard( result ) )
			{
				pCardResult = (CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[result];
			}
		}

		if (pCardResult != null)
		{
			CardData resultCard = pCardResult;

			// The result thumbnail's cursor is hidden in both branches. The friendship gauge is
			// turned on, but its bar scale is not set here.
			ThumbnailResult.Init(0, resultCard, false, true);
			ThumbnailResult.ShowCursor( false );
			ResultLabelList[(int)LABEL_LIST_ID.LV_NOW].text = resultCard.levelNum.ToString();
			ResultLabelList[(int)LABEL_LIST_ID.LV_MAX].text = resultCard.levelMax.ToString();
			ResultLabelList[(int)LABEL_LIST_ID.PERFORM].text = resultCard.performance.ToString();
			ResultLabelList[(int)LABEL_LIST_ID.STAMINA].text = resultCard.toughness.ToString();
			// レアリティ
			int eRairity = (int)resultCard.rarity;
			string postfix = resultCard.awake <= 0 ? "a" : "b";
			string resultRarityStr = "cast_star_" + eRairity+postfix;
			ResultRarity.enabled = true;
			ChangeSprite(ResultRarity, resultRarityStr);

			m_ResultImgFriendIcon.SetActive( true );
			m_ResultGaugeFriend.SetActive( true );
		}
		else
		{
			ThumbnailResult.Init(0, null, false, true);
			ThumbnailResult.ShowCursor( false );
			ResultLabelList[(int)LABEL_LIST_ID.LV_NOW].text = "---";
			ResultLabelList[(int)LABEL_LIST_ID.LV_MAX].text = "---";
			ResultLabelList[(int)LABEL_LIST_ID.PERFORM].text = "-----";
			ResultLabelList[(int)LABEL_LIST_ID.STAMINA].text = "-----";
			ResultRarity.enabled = false;
		}
	}


	// カード押下時.
	public bool onPressCardThumbnail( int _idx, CardData _data )
	{
		// Returns true only for index 0 (base and result) or 1 (material); any other index is left
		// unhandled.
		bool ret = false;

		if (_idx == 0)
		{
			OnClickBaseChange();
			ret = true;
		}
		else if (_idx == 1)
		{
			OnClickOtherChange();
			ret = true;
		}


		return ret;
	}

	public bool onHoldCardThumbnail( int _idx, CardData _data)
	{
		// An empty slot passes null data, so holding it opens nothing and reports the hold as
		// unhandled.
		if( _data == null)
		{
			return false;
		}
		// The detail view is created once and then reused; later holds reactivate it and set it
		// up with the held card.
		if (mCardDetailDisp == null)
		{
			mCardDetailDisp = (GameObject)Instantiate(CardDetailDispPrefab);
			CardDetailDisp cdd = mCardDetailDisp.GetComponent<CardDetailDisp>();
			cdd.Init(CardDetailDisp.DetailType.DEFAULT);
		}
		mCardDetailDisp.GetComponent<CardDetailDisp>().Setting(_data, null);
		mCardDetailDisp.SetActive(true);
		return true;
	}

	// 土台側
	public void OnClickBaseChange()
	{
		if( m_isDecide )
		{
			return ;
		}
		// The base can be picked again at any time unless m_isDecide is set.
		Controller.Mode = CardMainController.MODE.AWAKE_BASE_SELECT;
	}


	// 相手側
	public void OnClickOtherChange()
	{
		if( m_isDecide )
		{
			return ;
		}

		// 土台が未選択です
		if( mCardBaseData == null )
		{
			// Without a dialog passed to SetDialogCtrl, the refusal gives no feedback.
			if( mDialogCtrl != null )
			{
				mDialogCtrl.Open("キャスト未選択", "先にベースとなるキャストを選択してください。",
				                 SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false,
				                 null,null, new Vector2(680,300));
			}
			return ;
		}
		// Material selection opens only once a base card is stored.
		Controller.Mode = CardMainController.MODE.AWAKE_MATERIAL_SELECT;
	}

	// 決定
	public void OnClickDecide()
	{

		if( m_isDecide )
		{
			return ;
		}

		// 土台が未選択です
		if( mCardBaseData == null )
		{
			// The checks run in a fixed order: base set, material set, base able to awaken, then
			// same master card. Each failure shows a dialog if one is set, plays the same error
			// cue and returns.
			if( mDialogCtrl != null )
			{
				mDialogCtrl.Open("キャスト未選択", "キャストを選択してください。",
				                 SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false,
				                 null,null, new Vector2(680,300));
			}
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02");
			return ;
		}
		// 素材側が未選択です
		if( mCardMaterialData == null )
		{
			if( mDialogCtrl != null )
			{
				mDialogCtrl.Open("キャスト未選択", "レッスン相手を選択してください。",
				                 SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false,
				                 null,null, new Vector2(680,300));
			}
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02");
			return ;
		}

		// An awakeAfterId of 0 marks a base card with no awakened form.
		if( mCardBaseData.awakeAfterId == 0 )
		{
			if( mDialogCtrl != null )
			{
				mDialogCtrl.Open("覚醒不可", "このキャストは覚醒できません。",
				                 SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false,
				                 null,null, new Vector2(680,300));
			}
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02");
			return ;
		}

		// カードが違うのでだめです
		if( mCardBaseData.mstId != mCardMaterialData.mstId )
		{
			if( mDialogCtrl != null )
			{
				mDialogCtrl.Open("覚醒不可", "同キャストを選択してください。",
				                 SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false,
				                 null,null, new Vector2(680,300));
			}
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02");
			return ;
		}

		// All checks passed: a different cue plays, then the controller moves to the awaken
		// animation mode.
		AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
		Controller.Mode = CardMainController.MODE.AWAKE_ANIM;
	}

	public void OnClickToMerg()
	{

		if( m_isDecide )
		{
			return ;
		}


		// With no base, or a base already at max parameters, this goes to the merge base selection
		// top; otherwise it goes straight to the merge main mode.
		if( mCardBaseData == null || mCardBaseData.isMaxParameter == true)
		{
			Controller.Mode = CardMainController.MODE.MERG_BASE_TOP;
		}
		else
		{
			Controller.Mode = CardMainController.MODE.MERG_MAIN;
		}


	}
}
