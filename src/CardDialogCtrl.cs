/*
 * Drives one reusable pop-up dialog that can be shown in several layouts, records which button
 * closed it, and runs handlers supplied by the caller once it has closed. Each Open method refuses
 * while the dialog is already active. Otherwise it calls Setting to place and size the window from
 * the per-type tables, reset the handlers and turn on the children the layout needs, then fills in
 * the texts and plays the scale tween forward. A click handler records the pressed button and
 * plays the tween in reverse. When that tween ends, OnFinishedScale hides every optional child,
 * runs the close handler and then the handler for the recorded button, and deactivates the dialog.
 * Handler setters must therefore be called after the Open call, and the guard mask stays on while
 * a dialog is open.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ミニダイアログ制御クラス.
/// </summary>
public class CardDialogCtrl : MonoBehaviour
{
	/// <summary>
	/// Hosts the coroutine that hides the guard mask one frame after a close, because by then the
	/// dialog's own object is inactive and cannot run coroutines.
	/// </summary>
	public UIPanel	m_parentPanel;
	/// <summary>
	/// Setting turns this on at every open. DisableMyself turns it off a frame after a close, but
	/// only if the dialog has not been reopened in between.
	/// </summary>
	public Transform	m_guardMask;

	#region variable

	/// <summary>
	/// ボタンタイプ.
	/// </summary>
	public enum BTN_TYPE
	{
		POSITIVE = 0,
		NEGATIVE,
		BUYSTONE,
		NEUTRAL,			// 中立。PvP勝敗系で使用。
		CLOSE,
		MUSIC,
		DANCE,
		STORY,
		MOVE_SCENE,
		ORIGINAL,		// 自由ボタン.
		NONE,
	}

	/// <summary>
	/// Receives the list index of the pressed custom button, or -1 when a NEGATIVE close happens
	/// while a custom-window handler is set.
	/// </summary>
	public delegate void	CallbackOriginal( int index );

	private UISprite			m_sprite = null;
	private EventDelegate		m_positiveCallback = null;
	private EventDelegate		m_negativeCallback = null;
	private EventDelegate		m_neutralCallback = null;
	private EventDelegate		m_buyStoneCallback = null;
	private EventDelegate		m_closeCallback = null;
	private EventDelegate		m_musicCallback = null;
	private EventDelegate		m_danceCallback = null;
	private EventDelegate		m_storyCallback = null;
	private EventDelegate		m_moveSceneCallback = null;
	private CallbackOriginal	m_originalCallback = null;
	/// <summary>
	/// Setting resets this to NONE at every open. OnFinishedScale dispatches on it, and NONE or
	/// CLOSE runs no button handler.
	/// </summary>
	private BTN_TYPE			m_pushBtnType = BTN_TYPE.NONE;
	/// <summary>
	/// Parsed from the pressed custom button's object name, which CustomButton.Setting sets to the
	/// entry's index in the button list.
	/// </summary>
	private int					m_pushBtnIndex = 0;

	private Transform			m_btnDecide = null;
	private Transform			m_btnCancel = null;
	private Transform			m_btnMoveScene = null;
	/// <summary>
	/// Three custom slots, placed at the decide, cancel and buy-stone positions of the current
	/// layout.
	/// </summary>
	private CustomButton[]		m_btnOriginal = new CustomButton[3];
	private UILabel				m_labelTitle = null;
	private UILabel				m_labelMsg = null;
	private UILabel				m_labelMsgName = null;
	private UILabel				m_labelMsgSale = null;
	private UILabel				m_labelName = null;
	private UILabel				m_labelBtnScene = null;
	private UILabel				m_labelMsgOrg = null;
	private UITexture			m_image = null;
	private TweenScale			m_scale = null;
	private UIInput				m_inputText = null;
	private Transform			m_deckAutoBtnFrame = null;

	/// <summary>
	/// 自由ボタン設定用.
	/// </summary>
	private class CustomButton
	{
		public Transform		m_transform;
		public UILabel			m_label;
		public UISprite			m_sprite;
		public UIButtonCustom	m_button;

		/// <summary>
		/// Expects a "ButtonImage" child with a "ButtonLabel" child under the given transform, and
		/// a UIButtonCustom on the transform itself.
		/// </summary>
		public CustomButton( Transform baseTr )
		{
			m_transform = baseTr;
			m_button = m_transform.GetComponent<UIButtonCustom>();
			m_label = m_transform.FindChild( "ButtonImage/ButtonLabel" ).GetComponent<UILabel>();
			m_sprite = m_transform.FindChild( "ButtonImage" ).GetComponent<UISprite>();
		}
		/// <summary>
		/// Renames the button object to the index so OnClickOriginal can recover the list position.
		/// Only POSITIVE, NEGATIVE, BUYSTONE and MOVE_SCENE change the click cue, label colour and
		/// sprite; any other key keeps whatever that slot showed last time.
		/// </summary>
		public void Setting( KeyValuePair<BTN_TYPE, string> data, int index )
		{
			m_label.text = data.Value;
			m_transform.name = index.ToString();
			switch( data.Key )
			{
			case CardDialogCtrl.BTN_TYPE.POSITIVE:
				m_button.adxCueNameByOnClick = "yt_03";
				m_label.color = Color.white;
				m_sprite.spriteName = "cmn_win_button_blue";
				break;
			case CardDialogCtrl.BTN_TYPE.NEGATIVE:
				m_button.adxCueNameByOnClick = "yt_02";
				m_label.color = Color.white;
				m_sprite.spriteName = "cmn_win_button_red";
				break;
			case CardDialogCtrl.BTN_TYPE.BUYSTONE:
				m_button.adxCueNameByOnClick = "yt_03";
				m_label.color = Color.white;
				m_sprite.spriteName = "cmn_win_button_purple";
				break;
			case CardDialogCtrl.BTN_TYPE.MOVE_SCENE:
				m_button.adxCueNameByOnClick = "yt_03";
				m_label.color = new Color32( 0x22, 0x22, 0x22, 0xFF );
				m_sprite.spriteName = "cmn_win_button_white";
				break;
			}
		}
	};

	/// <summary>
	/// ダイアログタイプ.
	/// </summary>
	public enum DLG_TYPE
	{
		MSG_YES_NO = 0,
		MSG,
		IMAGE,
		MSG_YES,
		MSG_NO,
		DECK_AUTO,
		INPUT_TEXT,
		BUY_MULTIPLE,
		MSG_YES_SCENE,
		ORIGINAL,			// カスタムダイアログ
		MAX,
	};

	/// <summary>
	/// 全ダイアログの座標およびボタン位置.
	/// </summary>
	public Rect[]		configDisp = new Rect[(int)DLG_TYPE.MAX];
	/// <summary>
	/// Indexed by (int)DLG_TYPE. The decide, cancel and buystone positions also place the three
	/// custom slots and the move-scene button.
	/// </summary>
	public ButtonPosition[]		configDispBtn = new ButtonPosition[(int)DLG_TYPE.MAX];

	private static float[] epNumTextOfsXTbl = new float[] { 0, -2, 14, 28, 44, 62, 76, 91, 107 };
	private static float[] stoneNumTextOfsXTbl = new float[] { 0, -34, -19, -3, 13, 28, 44, 60, 74 };

	#endregion variable

	//==========================================================================.
	// Init

	/// <summary>
	/// MonoBehaviour Awake.
	/// </summary>
	void Awake()
	{
		m_sprite = GetComponent<UISprite>();
		m_btnDecide = this.transform.SafeFind( "BtnDecide" );
		m_btnCancel = this.transform.SafeFind( "BtnCancel" );
		m_btnMoveScene = this.transform.SafeFind( "BtnMoveScene" );
		// Each custom slot is looked up as ContainerBtnOrg/BtnOrg0 to BtnOrg2, matching the length
		// of m_btnOriginal.
		m_labelMsgOrg = this.transform.SafeFind( "LabelMsgOrg" ).GetComponent<UILabel>();
		for( int i=0; i<m_btnOriginal.Length; ++i ) {
			m_btnOriginal[i] = new CustomButton( this.transform.SafeFind( "ContainerBtnOrg/BtnOrg" + i.ToString() ) );
		}

		m_labelBtnScene = m_btnMoveScene.FindChild( "ButtonImage/ButtonLabel" ).GetComponent<UILabel>();
		m_labelTitle = this.transform.SafeFind( "LabelTitle" ).GetComponent<UILabel>();
		m_labelMsg = this.transform.SafeFind( "LabelMsg" ).GetComponent<UILabel>();
		// LabelMsgName, InputText and DeckAutoBtnFrame are looked up with plain Find and may be
		// absent. dlgTerm null-checks them, but Setting uses them directly for the INPUT_TEXT and
		// DECK_AUTO layouts, so those layouts need them present.
		Transform msgNameTr = this.transform.Find( "LabelMsgName" );
		if ( msgNameTr != null )
		{
			m_labelMsgName = msgNameTr.GetComponent<UILabel>();
		}
		m_labelMsgSale = this.transform.SafeFind( "LabelMsgSale" ).GetComponent<UILabel>();
		m_labelName = this.transform.SafeFind( "LabelName" ).GetComponent<UILabel>();	// キャラ挨拶台詞の名前
		m_image = this.transform.SafeFind( "Image" ).GetComponent<UITexture>();
		m_scale = GetComponent<TweenScale>();
		m_deckAutoBtnFrame = this.transform.Find( "DeckAutoBtnFrame" );

		Transform inputTf = this.transform.Find( "InputText" );
		if ( inputTf != null )
		{
			m_inputText = inputTf.GetComponent<UIInput>();
		}
		
		// Puts the dialog in the all-hidden state that Setting builds on, since Setting only turns
		// children on and never off (except the main message label for ORIGINAL).
		this.dlgTerm();

		m_positiveCallback = null;
		m_negativeCallback = null;
		m_buyStoneCallback = null;
		// The dialog starts inactive, which the activeSelf test at the top of every Open method
		// depends on.
		this.gameObject.SetActive( false );
		m_guardMask.gameObject.SetActive( false );
	}

	/// <summary>
	/// 呼び出し直前の設定処理.
	/// </summary>
	/// <param name="type_">Type_.</param>
	private void	Setting( DLG_TYPE type_ )
	{
		// Every open clears the pressed button and the close, positive, negative, buy-stone,
		// move-scene and custom-window callbacks. The matching Set...Callback methods therefore have to be called
		// after the Open method, or they are wiped.
		m_pushBtnType = BTN_TYPE.NONE;
		m_closeCallback = null;
		m_positiveCallback = null;
		m_negativeCallback = null;
		m_buyStoneCallback = null;
		m_moveSceneCallback = null;
		m_originalCallback = null;
		// The z value is fixed at -500 for every layout; only x and y vary per type.
		this.transform.localPosition = new Vector3( this.configDisp[(int)type_].x, this.configDisp[(int)type_].y, -500.0f );
		m_sprite.width = ( int )configDisp[(int)type_].width;
		m_sprite.height = ( int )configDisp[(int)type_].height;
		m_btnDecide.transform.localPosition = configDispBtn[ (int)type_ ].decide;
		m_btnCancel.transform.localPosition = configDispBtn[ (int)type_ ].cancel;
		// The move-scene button shares the cancel position, so in MSG_YES_SCENE it takes the place
		// a cancel button would have.
		m_btnMoveScene.transform.localPosition = configDispBtn[ (int)type_ ].cancel;
		m_btnOriginal[0].m_transform.localPosition = configDispBtn[ (int)type_ ].decide;
		m_btnOriginal[1].m_transform.localPosition = configDispBtn[ (int)type_ ].cancel;
		m_btnOriginal[2].m_transform.localPosition = configDispBtn[ (int)type_ ].buystone;

		// Re-enabled on every open because an earlier ORIGINAL layout turned it off.
		m_labelMsg.gameObject.SetActive( true );
		switch( type_ )
		{
			case DLG_TYPE.MSG_YES_NO:
			m_btnDecide.gameObject.SetActive( true );
			m_btnCancel.gameObject.SetActive( true );
			break;
			
			case DLG_TYPE.MSG:
				break;
			
			case DLG_TYPE.IMAGE:
			m_labelName.gameObject.SetActive( true );
			m_image.gameObject.SetActive( true );
			break;
			
			case DLG_TYPE.MSG_YES:
			m_btnDecide.gameObject.SetActive( true );
			break;
			
			case DLG_TYPE.MSG_NO:
			m_btnCancel.gameObject.SetActive( true );
			break;

			case DLG_TYPE.DECK_AUTO:
			m_deckAutoBtnFrame.gameObject.SetActive( true );
			break;

			case DLG_TYPE.INPUT_TEXT:
			m_btnDecide.gameObject.SetActive( true );
			m_btnCancel.gameObject.SetActive( true );
			m_inputText.gameObject.SetActive( true );
			m_labelMsgName.gameObject.SetActive( true );
			break;

			case DLG_TYPE.BUY_MULTIPLE:
			m_labelMsgSale.gameObject.SetActive( true );
			m_btnDecide.gameObject.SetActive( true );
			m_btnCancel.gameObject.SetActive( true );
			break;

			case DLG_TYPE.MSG_YES_SCENE:
			m_btnDecide.gameObject.SetActive( true );
			m_btnMoveScene.gameObject.SetActive( true );
			m_labelBtnScene.gameObject.SetActive( true );
			break;
			
			case DLG_TYPE.ORIGINAL:
			// All three custom slots are turned on here. OpenOriginalWindow then hides the slots
			// it does not need, based on the list size.
			for( int i=0; i<m_btnOriginal.Length; ++i ) {
				m_btnOriginal[i].m_transform.gameObject.SetActive( true );
			}
			m_labelMsgOrg.gameObject.SetActive( true );
			m_labelMsg.gameObject.SetActive( false );
			break;
		}

		m_guardMask.gameObject.SetActive( true );

	}

	//==========================================================================.
	// Callback

	public void SetPositiveCallback( EventDelegate.Callback positiveCallback_ )
	{
		// Only the target object and the method name are kept, and the handler is later invoked by
		// name on that object. The target is cast with 'as MonoBehaviour', so the delegate should
		// be an instance method of a MonoBehaviour.
		m_positiveCallback = new EventDelegate();
		m_positiveCallback.Set( positiveCallback_.Target as MonoBehaviour, positiveCallback_.Method.Name );
	}
	public void SetNegativeCallback( EventDelegate.Callback negativeCallback_ )
	{
		m_negativeCallback = new EventDelegate();
		m_negativeCallback.Set( negativeCallback_.Target as MonoBehaviour, negativeCallback_.Method.Name );
	}
	public void SetBuyStoneCallback( EventDelegate.Callback buyStoneCallback_ )
	{
		m_buyStoneCallback = new EventDelegate();
		m_buyStoneCallback.Set( buyStoneCallback_.Target as MonoBehaviour, buyStoneCallback_.Method.Name );
	}
	/// <summary>
	/// Setting does not clear the neutral, music, dance and story handlers, so these stay attached
	/// across later opens until they are replaced.
	/// </summary>
	public void SetNeutralCallback( EventDelegate.Callback neutralCallback_ )
	{
		m_neutralCallback = new EventDelegate();
		m_neutralCallback.Set( neutralCallback_.Target as MonoBehaviour, neutralCallback_.Method.Name );
	}
	public void SetCloseCallback( EventDelegate.Callback closeCallback_ )
	{
		m_closeCallback = new EventDelegate();
		m_closeCallback.Set( closeCallback_.Target as MonoBehaviour, closeCallback_.Method.Name );
	}
	public void SetMusicCallback(EventDelegate.Callback cb_)
	{
		m_musicCallback = new EventDelegate();
		m_musicCallback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
	}
	public void SetDanceCallback(EventDelegate.Callback cb_)
	{
		m_danceCallback = new EventDelegate();
		m_danceCallback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
	}
	public void SetStoryCallback(EventDelegate.Callback cb_)
	{
		m_storyCallback = new EventDelegate();
		m_storyCallback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
	}
	public void SetMoveSceneCallback(EventDelegate.Callback cb_)
	{
		m_moveSceneCallback = new EventDelegate();
		m_moveSceneCallback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
	}
	//==========================================================================.
	// Init dialog

	/// <summary>
	/// メッセージのみシステムウインドウを開く.
	/// </summary>
	/// <param name="title_">Title_.</param>
	/// <param name="msg_">Message.</param>
	public bool		OpenMessage( string title_, string msg_ )
	{
		// A second open while a dialog is showing returns false and changes nothing; nothing is
		// queued.
		if( this.gameObject.activeSelf == true )
		{
			return false;
		}
		this.gameObject.SetActive( true );
		this.Setting( DLG_TYPE.MSG );

		m_labelTitle.text = title_;
		m_labelMsg.text = msg_;

		this.OpenTween();
		return true;
	}

	/// <summary>
	/// メッセージ+ポジティブボタンのみ.
	/// </summary>
	/// <param name="title_">Title_.</param>
	/// <param name="msg_">Message.</param>
	public bool		OpenMessagePositive( string title_, string msg_ )
	{
		if( this.gameObject.activeSelf == true )
		{
			return false;
		}
		this.gameObject.SetActive( true );
		this.Setting( DLG_TYPE.MSG_YES );

		m_labelTitle.text = title_;
		m_labelMsg.text = msg_;

		this.OpenTween();
		return true;
	}

	/// <summary>
	/// メッセージ＋ネガティブボタンのみ.
	/// </summary>
	/// <param name="title_">Title_.</param>
	/// <param name="msg_">Message.</param>
	public bool		OpenMessageNegative( string title_, string msg_ )
	{
		if( this.gameObject.activeSelf == true )
		{
			return false;
		}
		this.gameObject.SetActive( true );
		this.Setting( DLG_TYPE.MSG_NO );

		m_labelTitle.text = title_;
		m_labelMsg.text = msg_;

		this.OpenTween();
		return true;
	}


	/// <summary>
	/// メッセージとボタンで構成されたシステムウインドウを開く.
	/// </summary>
	/// <param name="title_">Title_.</param>
	/// <param name="msg_">Message.</param>
	public bool		OpenMessage2Button( string title_, string msg_ )
	{
		if( this.gameObject.activeSelf == true )
		{
			return false;
		}
		this.gameObject.SetActive( true );
		this.Setting( DLG_TYPE.MSG_YES_NO );

		m_labelTitle.text = title_;
		m_labelMsg.text = msg_;

		this.OpenTween();
		return true;
	}

	/// <summary>
	/// メッセージとボタンで構成されたシステムウインドウ (複数購入ウインドウ専用).
	/// </summary>
	/// <param name="title_">Title_.</param>
	/// <param name="msg_">Message.</param>
	public bool		OpenMessageBuyMultiple( string title_, string msg_, string buyInfo_ )
	{
		if( this.gameObject.activeSelf == true )
		{
			return false;
		}
		this.gameObject.SetActive( true );
		this.Setting( DLG_TYPE.BUY_MULTIPLE );

		m_labelTitle.text = title_;
		m_labelMsg.text = msg_;
		// Goes to the sale label, which only the BUY_MULTIPLE layout turns on.
		m_labelMsgSale.text = buyInfo_;

		this.OpenTween();
		return true;
	}

	/// <summary>
	/// メッセージとシーン移動ボタンで構成されたシステムウインドウを開く.
	/// </summary>
	/// <param name="title_">タイトル.</param>
	/// <param name="msg_">メッセージ.</param>
	/// <param name="sceneText_">シーン移動ボタンの文字列.</param>
	public bool		OpenMessageYesScene( string title_, string msg_, string sceneText_ )
	{
		if( this.gameObject.activeSelf == true )
		{
			return false;
		}
		this.gameObject.SetActive( true );
		this.Setting( DLG_TYPE.MSG_YES_SCENE );

		m_labelTitle.text = title_;
		m_labelMsg.text = msg_;
		// The label on the move-scene button, which only MSG_YES_SCENE shows.
		m_labelBtnScene.text = sceneText_;

		this.OpenTween();
		return true;
	}

	/// <summary>
	/// イメージ＋メッセージ＋システムウインドウを開く.
	/// </summary>
	/// <param name="title_">Title_.</param>
	/// <param name="msg_">Message.</param>
	/// <param name="name_">Name.</param>
	/// <param name="image_">Image.</param>
	public bool		OpenImage( string title_, string msg_, string name_, string image_ )
	{
		if( this.gameObject.activeSelf == true )
		{
			return false;
		}
		this.gameObject.SetActive( true );
		this.Setting( DLG_TYPE.IMAGE );

		m_labelTitle.text = title_;
		m_labelMsg.text = msg_;
		m_labelName.text = name_;
		new TextureAssetCallBack(ref m_image, image_, null);

		this.OpenTween();
		return true;
	}

	/// <summary>
	/// 自由ウィンドウを表示.
	/// </summary>
	/// <param name="title_">タイトル.</param>
	/// <param name="msg_">メッセージ.</param>
	/// <param name="buttonList">ボタン設定リスト.</param>
	/// <param name="callback">クローズ時コールバック.</param>
	public bool OpenOriginalWindow( string title_, string msg_,
			List<KeyValuePair<BTN_TYPE, string>> buttonList,
			CallbackOriginal callback = null,
			Color32? msgColor_ = null,
			Vector2? winSize = null )
	{
		// A missing colour falls back to Utility.ColorDefaultText. This runs before the active
		// check, so it happens even when the call returns false.
		if( msgColor_ == null )
		{
			msgColor_ = Utility.ColorDefaultText;
		}

		if( this.gameObject.activeSelf == true )
		{
			return false;
		}
		this.gameObject.SetActive( true );
		this.Setting( DLG_TYPE.ORIGINAL );

		// Overrides the size that Setting took from configDisp. The window position and the slot
		// positions are left as they were.
		if( winSize != null )
		{
			m_sprite.width = ( int )winSize.Value.x;
			m_sprite.height = ( int )winSize.Value.y;
		}

		m_labelTitle.text = title_;
		// The custom layout writes to LabelMsgOrg, because Setting hid the main message label for
		// ORIGINAL.
		m_labelMsgOrg.text = msg_;
		m_labelMsgOrg.color = msgColor_.Value;

		// Must be assigned after Setting, which clears it.
		m_originalCallback = callback;
		// With one entry, only the middle slot shows, named "0". With two entries, the outer slots
		// 0 and 2 show, named "0" and "1". With zero or more than three entries no case matches,
		// so all three slots stay active as Setting left them, with their earlier labels and
		// names.
		switch( buttonList.Count )
		{
		case 1:
			m_btnOriginal[0].m_transform.gameObject.SetActive( false );
			m_btnOriginal[1].m_transform.gameObject.SetActive( true );
			m_btnOriginal[2].m_transform.gameObject.SetActive( false );
			m_btnOriginal[1].Setting( buttonList[0], 0 );
			break;
		case 2:
			m_btnOriginal[0].m_transform.gameObject.SetActive( true );
			m_btnOriginal[1].m_transform.gameObject.SetActive( false );
			m_btnOriginal[2].m_transform.gameObject.SetActive( true );
			m_btnOriginal[0].Setting( buttonList[0], 0 );
			m_btnOriginal[2].Setting( buttonList[1], 1 );
			break;
		case 3:
			m_btnOriginal[0].m_transform.gameObject.SetActive( true );
			m_btnOriginal[1].m_transform.gameObject.SetActive( true );
			m_btnOriginal[2].m_transform.gameObject.SetActive( true );
			m_btnOriginal[0].Setting( buttonList[0], 0 );
			m_btnOriginal[1].Setting( buttonList[1], 1 );
			m_btnOriginal[2].Setting( buttonList[2], 2 );
			break;
		}

		this.OpenTween();
		return true;
	}


	/// <summary>
	/// デッキオート用ダイアログウィンドウを開く
	/// </summary>
	/// <param name="title_">Title_.</param>
	/// <param name="msg_">Message.</param>
	public bool		OpenDeckAutoButton( string title_, string msg_ )
	{
		if( this.gameObject.activeSelf == true )
		{
			return false;
		}
		this.gameObject.SetActive( true );
		this.Setting( DLG_TYPE.DECK_AUTO );

		m_labelTitle.text = title_;
		m_labelMsg.text = msg_;

		this.OpenTween();
		return true;
	
	}

	/// <summary>
	/// メッセージとボタンで構成されたシステムウインドウを開く.
	/// </summary>
	/// <param name="title_">Title_.</param>
	/// <param name="msg_">Message.</param>
	public bool		OpenInputText( string title_, string msg_, string text_ )
	{
		if( this.gameObject.activeSelf == true )
		{
			return false;
		}
		this.gameObject.SetActive( true );
		this.Setting( DLG_TYPE.INPUT_TEXT );

		m_labelTitle.text = title_;
		m_labelMsg.text = msg_;
		// Sets both the input value and its label, because GetInputText reads the label.
		m_inputText.value = text_;
		m_inputText.label.text = text_;

		this.OpenTween();
		return true;
	}

	/// <returns>The input text.</returns>
	public string GetInputText()
	{
		// Returns the label text, which OnChangeText keeps free of line breaks, rather than
		// UIInput.value.
		return m_inputText.label.text;
	}

	public UIInput GetInputTextUI()
	{
		return m_inputText;
	}

	/// <summary>
	/// 決定ボタン をクリックした際の処理
	/// ダイアログを非表示にする処理.
	/// </summary>
	public void OnClickBtnDecide()
	{
	  	this.CloseTween();
		// The positive handler does not run here; OnFinishedScale reads this value when the
		// reverse tween ends.
		m_pushBtnType = BTN_TYPE.POSITIVE;
	
	}	// OnClickBtnDecide()

	/// <summary>
	/// キャンセルボタン をクリックした際の処理
	/// ダイアログを非表示にする処理.
	/// </summary>
	public void	OnClickBtnCancel()
	{
		// This is the only click handler here that plays a cue itself. Custom slots get their cues
		// from adxCueNameByOnClick, set in CustomButton.Setting.
		AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02", false);
	  	this.CloseTween();
		m_pushBtnType = BTN_TYPE.NEGATIVE;

	}	// OnClickBtnCancel()

	/// <summary>
	/// ストーンのボタン
	/// </summary>
	public void OnClickBuyStone()
	{
		this.CloseTween();
		m_pushBtnType = BTN_TYPE.BUYSTONE;
	}	// OnClickBuyStone()

	/// <summary>
	/// 中立扱いボタン (PvP勝敗系).
	/// </summary>
	public void OnClickNeutral()
	{
		this.CloseTween();
		m_pushBtnType = BTN_TYPE.NEUTRAL;
	}	// OnClickNeutral()

	/// <summary>
	/// 音楽ボタン
	/// </summary>
	public void OnClickMusic()
	{
		this.CloseTween();
		m_pushBtnType = BTN_TYPE.MUSIC;
	}	// OnClickMusic()

	/// <summary>
	/// ダンスボタン
	/// </summary>
	public void OnClickDance()
	{
		this.CloseTween();
		m_pushBtnType = BTN_TYPE.DANCE;
	}	// OnClickDance()

	/// <summary>
	/// ストーリーボタン
	/// </summary>
	public void OnClickStory()
	{
		this.CloseTween();
		m_pushBtnType = BTN_TYPE.STORY;
	}	// OnClickStory()

	/// <summary>
	/// シーン移動ボタン.
	/// </summary>
	public void OnClickMoveScene()
	{
		this.CloseTween();
		m_pushBtnType = BTN_TYPE.MOVE_SCENE;
	}	// OnClickMoveScene()

	/// <summary>
	/// 自由ウィンドウボタンボタン
	/// </summary>
	public void	OnClickOriginal()
	{
		this.CloseTween();
		m_pushBtnType = BTN_TYPE.ORIGINAL;
		// int.Parse throws unless the clicked button's name is numeric, so this handler must only
		// be wired to slots named by CustomButton.Setting.
		m_pushBtnIndex = int.Parse( UIButtonCustom.current.name );
	}

	/// <summary>
	/// ボタンタイプ の取得
	/// </summary>
	/// <returns>ボタンタイプ.</returns>
	public BTN_TYPE	GetPushBtnType()
	{
		// Stays readable after the dialog closes, until the next open resets it to NONE.
		return m_pushBtnType;
	}	// GetPushBtnType()

	/// <summary>
	/// ダイアログ用ボタンの状態設定
	/// </summary>
	private void	dlgTerm()
	{
		// Hides every optional child so the next Setting starts from a blank layout. Three of the
		// children are null-checked because Awake may not have found them.
		m_btnDecide.gameObject.SetActive( false );
		m_btnCancel.gameObject.SetActive( false );
		m_btnMoveScene.gameObject.SetActive( false );
		m_labelName.gameObject.SetActive( false );
		m_image.gameObject.SetActive( false );
		m_labelMsgSale.gameObject.SetActive( false );
		if( m_labelMsgName != null ) {
			m_labelMsgName.gameObject.SetActive( false );
		}
		if( m_deckAutoBtnFrame != null ) {
			m_deckAutoBtnFrame.gameObject.SetActive( false );
		}
		if( m_inputText != null ) {
			m_inputText.gameObject.SetActive( false );
		}
		m_labelMsgOrg.gameObject.SetActive( false );
		this.m_labelBtnScene.gameObject.SetActive( false );
		for( int i=0; i<m_btnOriginal.Length; ++i ) {
			m_btnOriginal[i].m_transform.gameObject.SetActive( false );
		}
	}	// dlgTerm()

	/// <summary>
	/// TweenScaleを開くアニメーション.
	/// </summary>
	private void	OpenTween()
	{
		// Clearing removes any pending close handler, so the end of the open tween does not
		// trigger OnFinishedScale.
		m_scale.onFinished.Clear();
		m_scale.PlayForward();
	}	// OpenTween()

	/// <summary>
	/// TweenScaleを閉じるアニメーション.
	/// </summary>
	private void	CloseTween()
	{
		m_scale.onFinished.Clear();
		EventDelegate callback = new EventDelegate();
		callback.Set( this, "OnFinishedScale" );
		// Added as one-shot, so OnFinishedScale fires once per close.
		EventDelegate.Add( m_scale.onFinished, callback, true );
		m_scale.PlayReverse();
	}	// CloseTween()

	/// <summary>
	/// 閉じるアニメーション終了時.
	/// ボタン処理を呼ぶ＋ウインドウを閉じる.
	/// </summary>
	public void		OnFinishedScale()
	{
		// The close handler runs while the dialog is still active, so an Open call made from it
		// returns false. The button handlers run after deactivation, so they can open a new
		// dialog.
		this.dlgTerm();
		if( m_closeCallback != null ) {
			m_closeCallback.Execute();
		}
		// Turns the tween off after the reverse play; the next OpenTween starts it again with
		// PlayForward.
		m_scale.enabled = false;
		this.gameObject.SetActive( false );
		switch( m_pushBtnType )
		{
			case BTN_TYPE.POSITIVE:
				if( m_positiveCallback != null ) {
					m_positiveCallback.Execute();
				}
				break;
			case BTN_TYPE.NEGATIVE:
				if( m_negativeCallback != null ) {
					m_negativeCallback.Execute();
				}
				// A NEGATIVE close also reports -1 to the custom-window handler when one was set
				// by OpenOriginalWindow.
				if( m_originalCallback != null ) {
					m_originalCallback( -1 );
				}
				break;
			case BTN_TYPE.BUYSTONE:
				if( m_buyStoneCallback != null ) {
					m_buyStoneCallback.Execute();
				}
				break;
			case BTN_TYPE.NEUTRAL:
				if( m_neutralCallback != null ) {
					m_neutralCallback.Execute();
				}
				break;
			case BTN_TYPE.MUSIC:
				if( m_musicCallback != null ) {
					m_musicCallback.Execute();
				}
				break;
			case BTN_TYPE.DANCE:
				if( m_danceCallback != null ) {
					m_danceCallback.Execute();
				}
				break;
			case BTN_TYPE.STORY:
				if( m_storyCallback != null ) {
					m_storyCallback.Execute();
				}
				break;
			case BTN_TYPE.MOVE_SCENE:
				if ( m_moveSceneCallback != null ) {
					m_moveSceneCallback.Execute();
				}
				break;
			case BTN_TYPE.ORIGINAL:
				if( m_originalCallback != null ) {
					m_originalCallback( m_pushBtnIndex );
				}
				break;
		}
		// Waits a frame before hiding the mask. It runs on the parent panel because this object
		// has just been deactivated.
		m_parentPanel.StartCoroutine( DisableMyself() );
	}	// OnFinishedScale()

	private IEnumerator DisableMyself()
	{
		yield return null;
		// If a handler reopened the dialog during that frame, the mask stays on for the new
		// dialog.
		if( !this.gameObject.activeSelf ) {
			m_guardMask.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// 改行した分だけ次の改行を１行づつにまとめる
	/// </summary>
	public void OnChangeText()
	{
		// Removes line breaks by joining the pieces; for example, "ab\ncd" becomes "abcd". Only
		// the label text is rewritten; UIInput.value is left unchanged.
		string[] lines = m_inputText.label.text.Split( new char[] {'\n'} );
		m_inputText.label.text = string.Empty;

		foreach( string line in lines )
		{
			m_inputText.label.text += line;
		}
	}

}	// CardDialog
