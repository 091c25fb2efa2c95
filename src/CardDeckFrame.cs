/*
 * Builds a deck display frame: Init creates one card thumbnail per slot under CastFrame, fills the
 * name, team and stat labels, and shows the leader skill of slot 0. Owners should call the
 * setters, and SetCardThumbnailInterface above all, before Init. SetCastFrame hands those
 * interfaces to each new thumbnail, and UpdateDeckStatus reads mController. Thumbnails are kept in
 * mThumbnailList in slot order, so list index equals slot index. Stats are recomputed as a fresh
 * DeckParameter on each status update. PressOpenDeckRename runs a rename dialog that reopens
 * itself until the name is 1 to 8 characters, then passes it to the list interface.
 */
using UnityEngine;
using System.Collections.Generic;
using Rhythm;


/// <summary>
/// フレームで使われるやつ
/// </summary>
public class CardDeckFrame : MonoBehaviour
{

	/// <summary>
	/// SetDeckFrameType only acts on EXCHANGE. NONE, SELECT and MAX leave the thumbnails as they
	/// are.
	/// </summary>
	public enum TYPE
	{
		NONE,
		SELECT,
		EXCHANGE,
		MAX
	}

	// カード位置
	private Vector3[] CastFramePos = { 
		new Vector3( 118, -26, 0),
		new Vector3(-120, 38, 0),
		new Vector3( 356, 38, 0),
		new Vector3(-356, 38, 0),
		new Vector3(-120, -89, 0),
		new Vector3( 356, -89, 0),
		new Vector3(-356, -89, 0)
	};

	public GameObject		MainFrame;
	public GameObject		CastFrame;
	public GameObject[]		CastFramePrefab;
	public GameObject 		NameLabelFrame;
	public GameObject 		NameSubLabelFrame;
	public GameObject 		TeamLabelFrame;
	public GameObject 		LabelStaminaFrame;
	public GameObject 		LabelPerformanceFrame;
	public UISprite 		MainDeckFrame;
	public GameObject		LabelLeaderSkillFrame;
	public GameObject 		BtnPositionFrame;
	public GameObject 		BtnAutoFrame;
	public GameObject 		BtnSelectEnabledFrame;
	public GameObject 		BtnSelectDisabledFrame;
	public GameObject 		BtnResetFrame;

	private CardMainController 			mController;
	private DeckMainListBaseInterface	mDeckMainListBaseInterface;
	private CardDialogCtrl 				mDialogCtrl;

	private List<CardThumbnail> mThumbnailList = new List<CardThumbnail>();
	private CardThumbnailInterface 		mCardThumbnailDefaultInterface;
	private CardThumbnailMoveInterface 	mCardThumbnailMoveInterface;
	private TYPE 						kDeckFrameType;
	/// <summary>
	/// Set by Init and UpdateDeckStatus. The rename dialog reads its name to show the current team
	/// name.
	/// </summary>
	private DeckData					mDackData;
	private Rhythm.RhythmGameData.DeckParameter			mDeckParameter;
	/// <summary>
	/// Null means the next rename dialog opens fresh, showing the current name with an empty input.
	/// Non-null holds an error message and keeps the typed text when the dialog reopens.
	/// </summary>
	private string 						mDialogNameChangeMsg = null;

	public DeckData dackData { get { return mDackData; }}
	public Rhythm.RhythmGameData.DeckParameter deckParameter { get { return mDeckParameter; } }

	public List<CardThumbnail> thumbnailList { get { return mThumbnailList; }}

	public void SetCardMainController(CardMainController _controller)
	{
		mController = _controller;
	}

	public void SetDeckMainListBase(DeckMainListBaseInterface _interface)
	{
		mDeckMainListBaseInterface = _interface;
	}

	public void SetDialogCtrl(CardDialogCtrl _dialog)
	{
		mDialogCtrl = _dialog;
	}

	/// <summary>
	/// The interfaces are only copied into thumbnails when SetCastFrame creates them, so changing
	/// them later does not affect thumbnails that already exist.
	/// </summary>
	public void SetCardThumbnailInterface(CardThumbnailInterface _default, CardThumbnailMoveInterface _move = null)
	{
		mCardThumbnailDefaultInterface = _default;
		mCardThumbnailMoveInterface    = _move;
	}

	void Awake()
	{

	}
	void Start ()
	{

	}

	/// <summary>
	/// Slot 0 is the leader. Indexing an empty list throws, so UpdateDeckStatus checks Count before
	/// calling this.
	/// </summary>
	public CardData GetLeaderCardData()
	{
		CardData cardData = mThumbnailList[0].ThumbnailCardData;
		if(cardData == null)
		{
			return null;
		}
		return cardData;
	}

	/// <summary>
	/// Empty slots are skipped, so the ids follow slot order but may be fewer than the number of
	/// slots.
	/// </summary>
	public List<ulong> GetCardDataIdList()
	{
		List<ulong> ids = new List<ulong>();
		foreach(CardThumbnail card in mThumbnailList)
		{
			CardData cardData = card.ThumbnailCardData;
			if(cardData == null){ continue; }
			ids.Add(cardData.dataId);
		}
		return ids;
	}

	/// <summary>
	/// Init appends to the list, so without this a second Init would add a new set after the old
	/// entries and slot 0 would stay the old leader.
	/// </summary>
	public void Reset()
	{
		foreach(CardThumbnail cardThumbnail in mThumbnailList)
		{
			Destroy(cardThumbnail.gameObject);
		}

		while(mThumbnailList.Count > 0)
		{
			mThumbnailList.RemoveAt(0);
		}
	}

	/// <summary>
	/// Thumbnails are only built when CastFrame is assigned, but the labels are updated either way.
	/// </summary>
	public void Init( DeckData _data, TYPE _type )
	{
		mDackData = _data;

		if(CastFrame != null)
		{
			GameObject  obj = (GameObject)Instantiate( CastFramePrefab[1]);		// cast1は少し前面に出るので別処理
			obj.name = "0";
			SetCastFrame( CastFrame.transform, obj, 0, _data );
	
			// The slot count comes from CastFramePos, which has seven entries, so slots 1 to 6 use
			// prefab 0. _data.cardList needs at least that many entries.
			for(var j=1; j<CastFramePos.Length; j++)
			{
				obj = (GameObject)Instantiate( CastFramePrefab[0]);
				obj.name = j.ToString();
				SetCastFrame( CastFrame.transform, obj, j, _data );
			}
			SetDeckFrameType(_type);
		}
		
		UpdateDeckStatus(_data);
	}
	
	/// <summary>
	/// The thumbnail number is one-based, so slot 0 is shown as 1. Card data is looked up in
	/// UserStatus by the slot's cardDataId.
	/// </summary>
	private void SetCastFrame(Transform _parent, GameObject _obj, int _idx, DeckData _deck_data )
	{
		CardThumbnail thumbnail = _obj.GetComponent<CardThumbnail> ();
		DeckData.DeckDetail deck_card_data = _deck_data.cardList[_idx];
		CardData cardData = Singleton<UserStatus>.GetInstance().GetCardData(deck_card_data.cardDataId);
		thumbnail.Init ( _idx + 1, cardData, true, true );
		thumbnail.SetInterface( mCardThumbnailDefaultInterface, mCardThumbnailMoveInterface );

		mThumbnailList.Add (thumbnail);

		// The parent is set first so the localPosition from CastFramePos is taken relative to
		// CastFrame.
		_obj.transform.parent = _parent;
		_obj.transform.localPosition = CastFramePos[_idx];
		_obj.transform.localScale = new Vector3 ( 1, 1, 1 );
	}

	/// <summary>
	/// EXCHANGE switches every existing thumbnail to DECK_POSITION. It only reaches thumbnails
	/// already created, so Init calls it after building them.
	/// </summary>
	public void SetDeckFrameType( TYPE _type )
	{
		kDeckFrameType = _type;

		switch ( kDeckFrameType )
		{
			case TYPE.SELECT:
			break;

			case TYPE.EXCHANGE:
				foreach(CardThumbnail th in mThumbnailList)
				{
					th.SetThumbnailType(CardThumbnail.TYPE.DECK_POSITION);
				}
			break;

		}
	}

	/// <summary>
	/// Recomputes stats with a music series, a target attribute and a friend. The labels still show
	/// the values without the friend. Names and mDackData are left unchanged.
	/// </summary>
	public void UpdateDeckStatusByRhythm(DeckData _data,int musicalSeriesID,CardData.ATTRIBUTE targetAttr,PlayerData.Friend friendData)
	{
		mDeckParameter = new Rhythm.RhythmGameData.DeckParameter();
		mDeckParameter.CalcDeckParameter(Singleton<UserStatus>.GetInstance(), _data, musicalSeriesID,targetAttr, friendData);
		LabelPerformanceFrame.transform.SafeFind("LabelValue").GetSafeComponent<UILabel>().text = deckParameter.BasePerformanceExceptFriend.ToString();
		LabelStaminaFrame.transform.SafeFind("LabelValue").GetSafeComponent<UILabel>().text = deckParameter.BaseToughnessExceptFriend.ToString();
	}

	/// <summary>
	/// These are baseline stats: series 0, attribute NO and no friend.
	/// </summary>
	public void UpdateDeckStatus(DeckData _data)
	{
		mDeckParameter = new Rhythm.RhythmGameData.DeckParameter();
		mDeckParameter.CalcDeckParameter(Singleton<UserStatus>.GetInstance(), _data, 0, CardData.ATTRIBUTE.NO, null);

		mDackData = _data;
		NameLabelFrame.transform.SafeFind("LabelName").GetSafeComponent<UILabel>().text = _data.name;
		NameSubLabelFrame.transform.SafeFind("LabelName").GetSafeComponent<UILabel>().text = _data.name;
		TeamLabelFrame.transform.SafeFind("LabelName").GetSafeComponent<UILabel>().text = _data.nickname;
		LabelPerformanceFrame.transform.SafeFind("LabelValue").GetSafeComponent<UILabel>().text = deckParameter.BasePerformanceExceptFriend.ToString();
		LabelStaminaFrame.transform.SafeFind("LabelValue").GetSafeComponent<UILabel>().text = deckParameter.BaseToughnessExceptFriend.ToString();

		// The main-deck icon and highlight only appear when a controller is set. Without one they
		// are always hidden.
		if(mController != null)
		{
			NameLabelFrame.transform.SafeFind("IconMain").gameObject.SetActive( (_data.mainFlg==DeckData.TYPE.MAIN) );
			NameSubLabelFrame.transform.SafeFind("IconMain").gameObject.SetActive( (_data.mainFlg==DeckData.TYPE.MAIN) );

			SetActiveByMainDeckFrame((_data.mainFlg == DeckData.TYPE.MAIN));

			var mainDeckFrame = MainDeckFrame;
			// Frame placement depends on the controller mode. Any other mode keeps the previous
			// position and height.
			if(mController.Mode == CardMainController.MODE.DECK_POSITION_CHENGE) {
				mainDeckFrame.transform.localPosition = new Vector3( 0, -42, 0);
				mainDeckFrame.height = 315;
			}else if(mController.Mode == CardMainController.MODE.DECK_MAIN) {
				mainDeckFrame.transform.localPosition = new Vector3(0, -20, 0);
				mainDeckFrame.height = 360;
			}else if(mController.Mode == CardMainController.MODE.DECK_SELECT) {
				mainDeckFrame.transform.localPosition = new Vector3( 0, -40, 0);
				mainDeckFrame.height = 403;
			}
		}else{
			NameLabelFrame.transform.SafeFind("IconMain").gameObject.SetActive(false);
			NameSubLabelFrame.transform.SafeFind("IconMain").gameObject.SetActive(false);
			SetActiveByMainDeckFrame(false);
		}

		// With no thumbnails, for example when CastFrame is unassigned or after Reset, passing
		// null clears the skill display.
		UpdateDeckLeaderSkill(mThumbnailList.Count > 0 ? GetLeaderCardData() : null);
	}

	/// <summary>
	/// The frame object is always kept active. Visibility is switched by colour instead: clear
	/// hides it and white shows it.
	/// </summary>
	private void SetActiveByMainDeckFrame(bool isActive) {
		MainDeckFrame.gameObject.SetActive(true);
		MainDeckFrame.color = (!isActive ? Color.clear : Color.white);
	}

	/// <summary>
	/// Only the first leader skill entry is shown. With no card or no skills, the name is blank,
	/// the detail reads "---" and the empty skill icon is used. Each child is found by name and
	/// skipped if it is missing.
	/// </summary>
	public void UpdateDeckLeaderSkill(CardData _cardData)
	{
		if(LabelLeaderSkillFrame != null)
		{
			List<CardData.LeaderSkill> lstLs = _cardData==null ? null : _cardData.leaderSkill;
			Transform trsName = LabelLeaderSkillFrame.transform.SafeFind("LabelSkill");
			if(trsName != null)
			{
				UILabel lblName = trsName.GetSafeComponent<UILabel>();
				lblName.text = (lstLs==null || lstLs.Count <= 0) ? string.Empty : lstLs[0].name;
			}
			Transform trsText = LabelLeaderSkillFrame.transform.SafeFind("LabelDetail");
			if(trsText != null)
			{
				Transform trsTextDetail = trsText.SafeFind("ScrollLabel");
				if (trsTextDetail != null)
				{
					UILabel lblTextDetail = trsTextDetail.GetSafeComponent<UILabel>();
					lblTextDetail.text = (lstLs==null || lstLs.Count <= 0) ? "---" : lstLs[0].text;

					ScrollLabel sclBar = trsTextDetail.GetComponent<ScrollLabel>();
					// The ScrollLabel is set up with the new text so its scrolling matches what is
					// shown.
					if(sclBar != null)
						sclBar.Setup(lblTextDetail.text);
				}
			}

			Transform trsImg = LabelLeaderSkillFrame.transform.SafeFind("ImgSkill");
			if(trsImg != null)
			{
				UISprite sprImg = trsImg.GetSafeComponent<UISprite>();
				if(lstLs != null && lstLs.Count > 0)
				{
					sprImg.gameObject.SetActive(true);
					sprImg.spriteName = MusicalGameUtill.LeaderSkillType2SprName(lstLs[0].type);
				}
				else
				{ 
					sprImg.gameObject.SetActive(true);
					sprImg.spriteName = "musical_icon_skill_empty";
				}
			}
		}
	}

	public void OnCurrentMine()
	{
		// Finds the ScrollLabel at LabelDetail/ScrollLabel under the leader skill frame and calls
		// its Reset.
		var scl = LabelLeaderSkillFrame.transform.FindChild("LabelDetail/ScrollLabel").GetComponent<ScrollLabel>();
		if(scl != null) {
			scl.Reset();
		}
	}

	/// <summary>
	/// Callbacks are registered again on every open. A failed check sets the error message and
	/// calls this method again, so the dialog reopens with the user's text and the error.
	/// </summary>
	public void PressOpenDeckRename()
	{
		Debug.Log("PressOpenDeckRename");

		string strInputext = mDialogCtrl.GetInputText();
		if(mDialogNameChangeMsg == null)
		{
			mDialogNameChangeMsg = "\n現在のチーム名：" + mDackData.name;
			strInputext = string.Empty;
		}

		mDialogCtrl.OpenInputText("チーム名変更",
		                          mDialogNameChangeMsg,
		                          strInputext);
		mDialogCtrl.SetPositiveCallback(delegate() {

			// A name made only of ASCII spaces or ideographic spaces (U+3000) is rejected and the
			// input is cleared. Trim is only used for this check; the text that is passed on is
			// not trimmed.
			string strTrim = mDialogCtrl.GetInputText();
                        if (  string.IsNullOrEmpty(strTrim) == true
                           || strTrim.Trim( ' ', '\u3000' ).Length <= 0 )
                        {
                            mDialogCtrl.GetInputTextUI().label.text = string.Empty;
                            mDialogNameChangeMsg = "\nチーム名は１文字以上で設定してください。";
                            PressOpenDeckRename();
                        }
                        else if( mDialogCtrl.GetInputText().Length > 0
                           && mDialogCtrl.GetInputText().Length <= 8 )
                        {
                            mDialogNameChangeMsg = null;
                            mDeckMainListBaseInterface.onPressOpenDeckRename( this, mDialogCtrl.GetInputText() );
                        }
                        else if( mDialogCtrl.GetInputText().Length > 8 )
                        {
                            mDialogNameChangeMsg = "\nチーム名は８文字以内で設定してください。";
                            PressOpenDeckRename();
                        }
                        else
                        {
                            mDialogNameChangeMsg = "\nチーム名は１文字以上で設定してください。";
                            PressOpenDeckRename();
                        }
		});
		// Cancelling clears the message, so the next open shows the current name again with an
		// empty input.
		mDialogCtrl.SetNegativeCallback(delegate() {
                        mDialogNameChangeMsg = null;
		});
		mDialogCtrl.SetCloseCallback(delegate() {
		});
	}
}
