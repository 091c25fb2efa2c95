/*
 * Drives the backstage screen: three doors, each tied to one gift character from the user's gift
 * list, which the player knocks on to see that character's heart gauge and message, then taps
 * again to enter the gift scene. Awake builds the character models and caches per-door UI in
 * parallel three-element arrays indexed by door number. Start then picks the tutorial, closed or
 * open layout from tutorial progress and the remaining gift-send count. OnClickDoor and the knock
 * callback OnFinishedKnockAnim share BackstageCtrlParam.tgtId as the selected door, with -1
 * meaning none, and message text passes through a small tag parser before BackstageMenuMain shows
 * it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BackstageMain : MonoBehaviour
{
	/// <summary>
	/// Tutorial progress: START until the knock finishes, END_KNOCK once the scripted tutorial line
	/// is shown, END_IN when the opened door is tapped again.
	/// </summary>
	public enum TUTORIAL_STEP{
		START = 0,
		END_KNOCK,
		END_IN,
	}
		
	private BackstageMenuMain m_menu;

	/// <summary>
	/// The per-door arrays below hold three entries, indexed by the digit after the underscore in
	/// the Door_N object names, which OnClickDoor parses back into an index.
	/// </summary>
	private Transform[]	m_door;
	private NGUISpriteAnimation[] m_doorAnim;

	private UIButton[] m_doorBtn;

	private UISprite[] m_lightOff;
	private UISprite[] m_roomNo;

	private TweenAlphaDisp[] m_idolEfTwAlphaDisp;

	private GameObject m_knockEffect;

	private HeartGageCtrl m_heartGage;

	private GameObject[]	m_idolModel;
	private GameObject		m_effectObject;

	private ItemUseDialogCtrl m_itemUseDialogCtrl;
	private IdolFaceCtrl[] m_idolFaceCtrl;

	private CommonDialogCtrl m_tensionMaxDialogCtrl;

	private TutorialBackstageMain m_tutorialBackstageMain;

	/// <summary>
	/// Set in Awake when tutorial MAIN007 is complete but MAIN008 is not; it skips normal model
	/// creation and routes door taps through the scripted tutorial path.
	/// </summary>
	private bool m_isTutorial;
	private TUTORIAL_STEP							m_tutorialStep;

	private LocalUserStatus							m_userStatus;
	private BackstageCtrlParam						m_backstageCtrlParam;

	/// <summary>
	/// Read cursor into the message text, shared by ChangeTextScriptCheck and MsgScriptWork, so a
	/// tag consumed by MsgScriptWork also advances the outer loop.
	/// </summary>
	private int m_msgCnt;

	public bool IsTutorial(){ return m_isTutorial;}
	public TUTORIAL_STEP GetTutorialStep(){ return m_tutorialStep;}
	// Use this for initialization
	void Awake () 
	{
		if ( Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN007) == true
		    && Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN008) == false ){
			m_isTutorial = true;
		}

		// OnEnable reloads this snapshot each time the object is enabled, so the counts and lists
		// are read again on reactivation.
		m_userStatus = new LocalUserStatus ();
		m_userStatus.Load ();

		// The first three gift characters form the door line-up, so the gift list needs at least
		// three entries.
		m_backstageCtrlParam = new BackstageCtrlParam (m_userStatus.m_giftCharList);

		m_menu = transform.parent.SafeFind ("TheaterBackstageMenuMain").GetSafeComponent<BackstageMenuMain> ();
		m_menu.Setting ();

		m_doorBtn = new UIButton[3];
		m_doorBtn [0] = transform.SafeFind ("Door_0").GetSafeComponent<UIButton> ();
		m_doorBtn [1] = transform.SafeFind ("Door_1").GetSafeComponent<UIButton> ();
		m_doorBtn [2] = transform.SafeFind ("Door_2").GetSafeComponent<UIButton> ();

		m_lightOff = new UISprite[ 3 ];
		m_lightOff [0] = m_doorBtn[0].transform.SafeFind ("LightOff").GetSafeComponent<UISprite> ();
		m_lightOff [1] = m_doorBtn[1].transform.SafeFind ("LightOff").GetSafeComponent<UISprite> ();
		m_lightOff [2] = m_doorBtn[2].transform.SafeFind ("LightOff").GetSafeComponent<UISprite> ();	

		m_doorAnim = new NGUISpriteAnimation[ 3 ];
		m_doorAnim [0] = m_doorBtn[0].transform.SafeFind ("Background").GetSafeComponent<NGUISpriteAnimation> ();
		m_doorAnim [1] = m_doorBtn[1].transform.SafeFind ("Background").GetSafeComponent<NGUISpriteAnimation> ();
		m_doorAnim [2] = m_doorBtn[2].transform.SafeFind ("Background").GetSafeComponent<NGUISpriteAnimation> ();

		Transform idolTr = TheaterComponent.GetInstance ().menuCtrl.GetIdolPlaneBackstage ();

		m_idolModel = new GameObject[3];
		m_idolFaceCtrl = new IdolFaceCtrl[3];
		Transform tgtTr;
		// Each room gets its character model under the Room_i anchor, reset to identity local
		// transform so it sits on the anchor; in the tutorial only the room texture is loaded
		// here, and SettingTutorial places a fixed character in room 1 later.
		for (int i=0; i<m_idolModel.Length; i++) {
			tgtTr = idolTr.SafeFind ("Room_" + i);
			tgtTr.parent.gameObject.SetActive (true);
			if ( m_isTutorial == false ){
				GameObject obj = (GameObject)Resources.Load( IdolCtrl.idolResourcePath[m_backstageCtrlParam.idolSet[i]] );
				m_idolModel[i] = (GameObject)(GameObject.Instantiate( obj ));
				// Names the instance after the third slash-separated segment of its resource path,
				// so that path needs at least three segments.
				m_idolModel [i].transform.name = IdolCtrl.idolResourcePath [m_backstageCtrlParam.idolSet[i]].Split ("/" [0]) [2];
				m_idolModel [i].transform.GetSafeComponent<SDCharaAtlasSetting> ().SettingAtlas (m_backstageCtrlParam.idolSet[i], string.Empty);
				m_idolModel [i].transform.parent = tgtTr;
				m_idolModel [i].transform.localPosition = Vector3.zero;
				m_idolModel[i].transform.localScale = Vector3.one;
				m_idolModel [i].transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 0));
				m_idolFaceCtrl[i] = m_idolModel[i].transform.gameObject.AddComponent<IdolFaceCtrl>();
			}

			// Climbs three levels up from the room anchor to reach the matching room texture,
			// loaded with no completion callback.
			UITexture tex = tgtTr.parent.parent.parent.SafeFind ("BackgroundPanel/Backstage/Room_" + i + "/Room").GetSafeComponent<UITexture> ();
			new TextureAssetCallBack (ref tex, "theatre_bs_heaven2", null );//最後引数はコールバック関数。

		}

		m_door = new Transform[ 3 ];
		m_door [0] = transform.SafeFind ("Door_0");
		m_door [1] = transform.SafeFind ("Door_1");
		m_door [2] = transform.SafeFind ("Door_2");

		m_roomNo = new UISprite[ 3 ];
		m_roomNo [0] = m_door [0].SafeFind ("Num").GetSafeComponent<UISprite> ();
		m_roomNo [1] = m_door [1].SafeFind ("Num").GetSafeComponent<UISprite> ();
		m_roomNo [2] = m_door [2].SafeFind ("Num").GetSafeComponent<UISprite> ();

		m_idolEfTwAlphaDisp = new TweenAlphaDisp[ 3 ];
		m_idolEfTwAlphaDisp [0] = m_door [0].SafeFind ("Effect").GetSafeComponent<TweenAlphaDisp> ();
		m_idolEfTwAlphaDisp [1] = m_door [1].SafeFind ("Effect").GetSafeComponent<TweenAlphaDisp> ();
		m_idolEfTwAlphaDisp [2] = m_door [2].SafeFind ("Effect").GetSafeComponent<TweenAlphaDisp> ();

		m_effectObject = m_menu.transform.SafeFind ("RightAnchor/PresentNumBase/Particle").gameObject;

		m_heartGage = transform.SafeFind ("HeartGage").GetSafeComponent<HeartGageCtrl> ();
		m_knockEffect = transform.SafeFind ("KnockEffect").gameObject;

		m_itemUseDialogCtrl = TheaterComponent.GetInstance().menuCtrl.GetItemUseDialogCtrl();
		m_tensionMaxDialogCtrl	= transform.SafeFind("TensionMaxDialog").GetSafeComponent<CommonDialogCtrl>();
	}


	/// <summary>
	/// Loads the backstage background into the Bg texture and calls cb_ through the asset callback,
	/// letting the caller wait for the load.
	/// </summary>
	public void LoadBackground(TextureAssetCallBack.CallBack cb_){
		UITexture tex = transform.SafeFind ("Bg").GetSafeComponent<UITexture> ();
		new TextureAssetCallBack (ref tex, "theatre_bs_bg", cb_ );
	}

	/// <summary>
	/// Refreshes the status snapshot whenever the object is enabled, so Start and the knock handler
	/// see current data.
	/// </summary>
	void OnEnable()
	{
		m_userStatus = new LocalUserStatus ();
		m_userStatus.Load ();		
	}

	// Use this for initialization
	void Start ()
	{
		// The tutorial takes priority; otherwise a gift-send count of zero or below closes every
		// door and shows the heal button, and any positive count opens them.
		if (m_isTutorial) {
			OnDecideTutorial();
			TheaterComponent.GetInstance().menuCommonDisp.JewelShopBtnActive(false);
		} else if(m_userStatus.m_PlayerState.giftSendNum <= 0){
			SettingClose ();
		} else {
			SettingOpen ();
		}
	}

	private void OnDecideTutorial(){
		SettingTutorial ();
	}
	/// <summary>
	/// Records tutorial MAIN008 through a request and then switches to the normal open layout.
	/// </summary>
	private void OnCancelTutorial(){
		MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain( PlayerData.TutorialMainID.MAIN008, false, true, false );
		SettingOpen ();
	}

	/// <summary>
	/// Disables every door, hides the lights-off overlays, and sets room 1 to character id 2 by
	/// overwriting idolSet[1], so the knock lookup and the GiftMain target both use that character.
	/// TutorialSettingKnock and TutorialSettingIn re-enable door 1 only.
	/// </summary>
	private void SettingTutorial(){
		m_tutorialBackstageMain = this.transform.GetSafeComponent<TutorialBackstageMain> ();
		m_tutorialBackstageMain.Setting (this);
		m_tutorialBackstageMain.enabled = true;

		TheaterComponent.GetInstance().menuCtrl.GetMenuCommonDisp().SetFuncBtnActive(false);

		for (int i=0; i<m_doorBtn.Length; i++) {
			m_doorBtn [i].enabled = false;//　全部のボタンをオフにして…
			m_lightOff[i].gameObject.SetActive( false );
		}
		Transform tgtTr = TheaterComponent.GetInstance().menuCtrl.GetIdolPlaneBackstage().SafeFind ("Room_1");
		tgtTr.parent.gameObject.SetActive (true);
		m_backstageCtrlParam.idolSet[1] = 2;

		GameObject obj = (GameObject)Resources.Load( IdolCtrl.idolResourcePath[2] );
		m_idolModel[1] = (GameObject)(GameObject.Instantiate( obj ));
		m_idolModel [1].transform.name = IdolCtrl.idolResourcePath [2].Split ("/" [0]) [2];
		m_idolModel [1].transform.GetSafeComponent<SDCharaAtlasSetting> ().SettingAtlas (2, string.Empty);
		m_idolModel [1].transform.parent = tgtTr;
		m_idolModel [1].transform.localPosition = Vector3.zero;
		m_idolModel[1].transform.localScale = Vector3.one;
		m_idolModel [1].transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 0));
		m_idolFaceCtrl[1] = m_idolModel[1].transform.gameObject.AddComponent<IdolFaceCtrl>();

		m_menu.SettingOpen ();
	}
	private void TermTutorial(){
	}

	/// <summary>
	/// Enables all three doors and hides their lights-off overlays; SettingClose below does the
	/// opposite when no gift sends remain.
	/// </summary>
	private void SettingOpen(){
		for (int i=0; i<3; i++) {
			m_doorBtn[i].enabled = true;
			m_lightOff[i].gameObject.SetActive( false );
		}
		m_menu.SettingOpen ();
	}

	private void SettingClose(){
		for (int i=0; i<3; i++) {
			m_doorBtn[i].enabled = false;
			m_lightOff[i].gameObject.SetActive( true );
		}
		m_menu.SettingClose ();
	}

	public void SetDoorButtonEnable(bool flag_){
		for (int i=0; i<m_doorBtn.Length; i++) {
			m_doorBtn [i].enabled = flag_;
		}
	}

	/// <summary>
	/// Doors are disabled first so taps cannot overlap; they come back on when the knock animation
	/// finishes or the tension dialog is cancelled. The index comes from the button name, so Door_2
	/// gives 2.
	/// </summary>
	public void OnClickDoor(){
		SetDoorButtonEnable (false);
		Transform targetTr = UIButton.current.transform;
		int Num = int.Parse (targetTr.name.Split ("_" [0]) [1]);

		// A second tap on the already opened door means entering the room, and when tension has
		// reached its limit a warning dialog asks first.
		if (m_backstageCtrlParam.tgtId == Num) {
			// 開いているドアをもう一度押した
			if ( m_isTutorial == false ){
				if( Singleton<UserStatus>.GetInstance().playerState.tension >= Singleton<UserStatus>.GetInstance().playerState.tensionLimit ){
					//　テンションが限界まで到達している場合の警告表示
					m_tensionMaxDialogCtrl.Open(OnClosedTensionMaxDialog);
				}else{
					DecideRoom();
				}
			} else {
				// チュートリアルならそのままゲームに遷移する
				MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_DECIDE, false, false);
				// Tutorial entry skips the tension check and the reduced present count and fades
				// straight into GiftMain.
				m_tutorialStep = TUTORIAL_STEP.END_IN;
				TheaterComponent.GetInstance().menuCtrl.GetFadeCtrl().Out(LoadLevelGift);
			}
			
			return;
		}

		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.TAP_DOOR, false, false);

		// Switching doors closes the previously opened one, restores its room number, and hides
		// the gauge and comment before the new knock.
		if (m_backstageCtrlParam.tgtId != -1) {
			// 開いているドアがあるのに違うドアを押した
			MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CLOSE_DOOR, false, false);
			m_doorAnim [m_backstageCtrlParam.tgtId].PlayAnimationStrong ("Close", null);
			m_roomNo[m_backstageCtrlParam.tgtId].gameObject.SetActive( true );
			m_heartGage.gameObject.SetActive( false );
			m_menu.HideText ();
		}

		// Two knock effects are spawned on the tapped door; only the second registers
		// OnFinishedKnockAnim, so that callback runs once per knock.
		m_backstageCtrlParam.tgtId = Num;
		GameObject obj = (GameObject)GameObject.Instantiate( m_knockEffect );
		obj.transform.parent = targetTr;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = new Vector3( 36, 10, 0 );
		obj.SetActive( true );

		GameObject obj2 = (GameObject)GameObject.Instantiate( m_knockEffect );
		obj2.transform.parent = targetTr;
		obj2.transform.localScale = Vector3.one;
		obj2.transform.localPosition = new Vector3( -29, -42, 0 );
		obj2.SetActive( true );
		TexUVAnim anim = obj2.transform.GetSafeComponent<TexUVAnim> ();
		anim.delayTime = 8.0f;
		anim.SetCallback (OnFinishedKnockAnim);
	}

	/// <summary>
	/// DecideBtn enters the room despite the warning, Cancel or Close re-enables the doors, and any
	/// other button name leaves them disabled.
	/// </summary>
	private void OnClosedTensionMaxDialog(){
		switch(m_tensionMaxDialogCtrl.GetClickBtnName()){
		case "DecideBtn":	DecideRoom(); break;
		case "CancelBtn": case "CloseBtn":
			SetDoorButtonEnable(true);	// ドアのボタン有効化
			break;
		}
	}

	/// <summary>
	/// Shows the gift count reduced by one and the particle effect, then fades out and loads
	/// GiftMain once the fade completes.
	/// </summary>
	private void DecideRoom(){
		m_menu.DispDecPresentNum();
		m_effectObject.SetActive (true);
		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_DECIDE, false, false);
		TheaterComponent.GetInstance().menuCtrl.GetFadeCtrl().Out(LoadLevelGift);
	}

	/// <summary>
	/// Passes the selected character id and the tutorial flag to GiftMainController through static
	/// setters before switching scenes.
	/// </summary>
	public void LoadLevelGift(){
		int charaId = m_backstageCtrlParam.GetTgtIdolId ();
		GiftMainController.SetGiftCharaID(charaId);
		GiftMainController.SetTutorialEnable(m_isTutorial);

		Application.LoadLevel("GiftMain");
	}

	/// <summary>
	/// Finds the character data matching the opened door's character id; if none matches, it
	/// returns early and the doors stay disabled.
	/// </summary>
	public void OnFinishedKnockAnim(){
		CharacterData tgtData = null;
		for ( int i=0; i<m_userStatus.m_characterList.Count; i++ ){
			if ( m_userStatus.m_characterList[i].characterId == m_backstageCtrlParam.idolSet[m_backstageCtrlParam.tgtId] ){
				tgtData = m_userStatus.m_characterList[i];
				break;
			}
		}	
		if( tgtData == null ){
			return;
		}

		SetDoorButtonEnable (true);
		m_doorAnim [m_backstageCtrlParam.tgtId].PlayAnimationStrong ("Open", null);

		m_roomNo [m_backstageCtrlParam.tgtId ].gameObject.SetActive (false);
		int charaId = m_backstageCtrlParam.GetTgtIdolId ();


		// A max of zero is replaced by 100 before it is used as a divisor below.
		if (tgtData.lovelyExpMax == 0) {
			tgtData.lovelyExpMax = 100;
		}
		// Gauge value is 100 per completed level plus percent progress in the current one: level 3
		// with 45 of 90 exp gives (3-1)*100 + 50 = 250.
		int nowMax = (tgtData.lovelyLvNum - 1) * 100 + (int)( (float)tgtData.lovelyExp / (float)tgtData.lovelyExpMax * 100 );
		m_heartGage.Set ( nowMax );

		// The single heart gauge is reparented onto the opened door and placed above it.
		m_heartGage.transform.parent = m_door [m_backstageCtrlParam.tgtId].transform;
		m_heartGage.transform.localScale = Vector3.one;
		m_heartGage.transform.localPosition = new Vector3 (18, 126, 0);
		m_heartGage.gameObject.SetActive (true);

		m_idolEfTwAlphaDisp [m_backstageCtrlParam.tgtId].On ();
		m_idolEfTwAlphaDisp [m_backstageCtrlParam.tgtId].Hide ();

		if (m_isTutorial == false) {
			// Stored messages carry a literal backslash-n, turned into real newlines here, and get
			// a face tag prepended so the model's expression changes while the text is parsed.
			string disp = m_userStatus.m_giftCharList [m_backstageCtrlParam.tgtId].message.Replace ("\\n", "\n");
			disp = "[face:" + m_userStatus.m_giftCharList [m_backstageCtrlParam.tgtId].faceType.ToString() + "]" + disp;
			ChangeTextScriptCheck (m_backstageCtrlParam.tgtId, tgtData.name, disp);
			Singleton<DORVELIOCmnLib>.GetInstance().PlaySE(m_userStatus.m_giftCharList[m_backstageCtrlParam.tgtId].voice, AdxSoundManager.CueSheetType.VOICE, false );

		} else {
			// The tutorial shows a fixed line and keeps every door disabled, stopping at END_KNOCK
			// until door 1 is re-enabled.
			string disp = "[face:1]………何の用だ。\n俺は振付の復習で忙しいんだが…";
			ChangeTextScriptCheck (m_backstageCtrlParam.tgtId, tgtData.name, disp);

			m_tutorialStep = TUTORIAL_STEP.END_KNOCK;
			SetDoorButtonEnable (false);
		}
	}

	/// <summary>
	/// Copies plain characters into disp and hands each '[' to MsgScriptWork, which consumes the
	/// whole tag and moves m_msgCnt past it. For "[face:1]Hi" the face changes to 1 and the balloon
	/// shows "Hi".
	/// </summary>
	private void ChangeTextScriptCheck( int tgtId_, string name_, string text_ ){
		string disp = string.Empty;
		m_msgCnt = 0;
		while ( true ){
			if( m_msgCnt >= text_.Length ) break;
			if( text_[m_msgCnt] == '[' ){
				MsgScriptWork(tgtId_, text_, ref disp );
				// The loop head checks for the end and for a tag that follows at once.
				continue;
			}
			disp += text_[m_msgCnt];
			m_msgCnt ++;
		}
		m_menu.ChangeText ( tgtId_, name_, disp);
	}

	/// <summary>
	/// Reads from the current '[' through the first ']' into work. A tag with colons is split into
	/// its name, rebuilt as "[name]", and integer arguments, each read up to the next ':' or ']';
	/// for [face:3] the name is [face] and args holds 3.
	/// </summary>
	private void MsgScriptWork( int tgtId_, string text_, ref string disp_){
		List<int> args = new List<int>();
		string work = string.Empty;
		while (true) {
			work += text_ [m_msgCnt];
			m_msgCnt++;
			if (work.Contains ("]"))
				break;
		}

		if (work.Contains (":")) {
			string[] split = work.Split (":" [0]);
			work = split [0] + "]";

			for ( int j = 1; j < split.Length; j++ ){
				string src =  split[j];

				string str = string.Empty;
				int cnt = 0;
				while ( true ){
					str += src[cnt];
					cnt ++;

					if( src[cnt] == ':' || src[cnt] == ']'){
						break;
					}
				}
				args.Add(int.Parse( str ));
			}
		}

		// Color names append NGUI color tags to the displayed text, [voice] and [se] are accepted
		// but do nothing, and an unknown tag only logs an error.
		switch (work) {
		case "[br]":
			disp_ += "\n";
			break;
		case "[white]":
			disp_ += "[FF" + "FF" + "FF" + "]";
			break;
		case "[black]":
			disp_ += "[34" + "34" + "34" + "]";
			break;
		case "[gray]":
			disp_ += "[96" + "96" + "96" + "]";
			break;
		case "[red]":
			disp_ += "[FA" + "50" + "64" + "]";
			break;
		case "[green]":
			disp_ += "[14" + "C8" + "00" + "]";
			break;
		case "[blue]":
			disp_ += "[00" + "AF" + "FF" + "]";
			break;
		case "[yellow]":
			disp_ += "[EB" + "EB" + "00" + "]";
			break;
		case "[face]":
			// Needs m_idolFaceCtrl filled for this door, which Awake does outside the tutorial and
			// SettingTutorial does for door 1.
			m_idolFaceCtrl[tgtId_].ChangeFace((IdolFaceCtrl.FACE_TYPE)args[0]);
			break;

		case "[voice]":
			break;
		case "[se]":
			break;
		default:
			Debug.LogError ("unknown message script.");
			break;
		}
	}

	/// <summary>
	/// Opens the staff-pass item dialog, which calls OpenBackStage whether or not the item is used.
	/// </summary>
	public void OnClickedHealButton(){
		//　楽屋の訪問回数回復はスタッフパスを使用する。
		m_itemUseDialogCtrl.Open("訪問回数の回復"	// 確認ダイアログの題名
			,"[FB60AA]スタッフパス[343434]を使用して訪問回数を回復しますか？"	// 確認ダイアログ内メッセージ
			,"楽屋の訪問回数を回復しました！"	// 終了ダイアログメッセージ
			,ItemData.TYPE.STAFF
			,OpenBackStage);
	}
	public void OpenBackStage(){
		// With no item used, the theater mode is set back to BACKSTAGE and the doors stay closed;
		// otherwise the count is redrawn and the doors reopen.
		if( m_itemUseDialogCtrl.IsUse == false ){
			Singleton<TheaterComponent>.GetInstance().menuCtrl.TheaterMode = MenuController.THEATER_MODE.BACKSTAGE;
			return;
		}
		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_HEAL, false, false);
		m_menu.RenewPresentNum ();
		SettingOpen();
	}

	public void TutorialSettingKnock(){
		m_doorBtn[1].enabled = true;
	}
	public void TutorialSettingIn(){
		m_doorBtn[1].enabled = true;
	}

	/// <summary>
	/// Gathers the player state, character list and gift list from UserStatus, using
	/// NoHostCharacterData's table when UserStatus has no character list.
	/// </summary>
	private class LocalUserStatus
	{
		public PlayerData.State m_PlayerState;

		public List<CharacterData> m_characterList;
		public List<GiftData.GiftChar> m_giftCharList;

		public LocalUserStatus()
		{
		}

		public void Load()
		{
			m_PlayerState = Singleton<UserStatus>.GetInstance().playerState;
			m_characterList = Singleton<UserStatus>.GetInstance().characterList;
			if( m_characterList == null )
			{
				m_characterList = Singleton<NoHostCharacterData>.GetInstance().GetDataTableList();
			}
			m_giftCharList = Singleton<UserStatus>.GetInstance().giftCharList;
		}
	}

	public const int BACKSTAGE_IDOL_MAX = 3;	//　楽屋に表示させるアイドルの数


	const string 								KEY_BACKSTAGE_IS_PLAY_TUTORIAL = "key_backstage_is_play_tutorial";


	/// <summary>
	/// tgtId is the opened door, -1 before any knock; idolSet maps each door index to a character
	/// id.
	/// </summary>
	private class BackstageCtrlParam
	{
		public int tgtId;
		public int[] idolSet;

		public BackstageCtrlParam(List<GiftData.GiftChar> idol_ ){
			tgtId = -1;
			idolSet = new int[3];
			for ( int i = 0; i < BACKSTAGE_IDOL_MAX; i++ ){
				idolSet[i] = idol_[i].characterId;
			}
		}

		public int GetTgtIdolId(){
			// The clamp makes tgtId -1 read door 0's character.
			int target = Mathf.Clamp(tgtId, 0, BACKSTAGE_IDOL_MAX );
			return idolSet[target];
		}
	}
}
