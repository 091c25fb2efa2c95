/*
 * Plays the tutorial's first story script, then leads the player through entering a name. When the
 * story ends it reports story 101 as finished, fades out, swaps in the name-entry panel, waits for
 * its textures, fades in and shows a character message. Submitting the name trims it, falls back
 * to the random placeholder if it is blank, and asks for confirmation. Confirming checks the name
 * against NG words, then sends it and queues the controller's ENTRY mode with a connect callback.
 * That callback fades out and queues FINISH. A small TUTORIAL_STEP machine in Update opens the
 * message and reacts to taps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialNameEntryMain : MonoBehaviour
{

	public TutorialNameEntryController	m_controller;	// コントローラー

	private FadeCtrl					m_fadeFillter;
	private CommonDialogCtrl			m_dialogCtrl;
	private CommonDialogCtrl			m_errorCtrl;

	private StorySceneMain				m_storySceneMain;
	private NameEntryBase				m_nameEntryBase;

	private CharaMsgWndCtrl				m_charaMsgWndCtrl;
	private UISprite					m_charaMsgWndCursor;

	private Transform			m_castingBaseMain;
	private CheckTouch			m_checkTouch;

	private OrderData.GachaResultData	m_cardResult;

	private enum TUTORIAL_STEP {
		WAIT = 0,
		MSG_SHOW,
		MSG_WAIT,
		CHECK_NEXT,
	}
	/// <summary>
	/// WAIT until the name-entry fade-in sets MSG_SHOW. Update then opens the message and moves to
	/// MSG_WAIT, and a tap moves it to CHECK_NEXT.
	/// </summary>
	TUTORIAL_STEP	m_step = TUTORIAL_STEP.WAIT;
	
	private MSG_MODE	m_msgMode = MSG_MODE.OPEN_NAMEENTRY;
	/// <summary>
	/// While positive, Update only counts it down by the frame time and skips the step machine.
	/// </summary>
	private float		m_msgWait = 0.0f;		// 次のステップにまで進むまでの待ち時間
	
	private enum MSG_MODE {
		OPEN_NAMEENTRY = 0,
	}

	// ----------------------------------
	// テキスト系
	// ----------------------------------
	
	string[] TutorialMessageList = {
		"[chara:1][face:2][black]俺の名前は、[red]朝日奈響也[black]。[wait:30][br][black]良かったら君の名前も教えてくれないか？[wait:30][br]",
	};
	string m_entry_name = string.Empty;
	
	[SerializeField]
	public UIFont		m_checkFont;

	static string[] random_name_a = new string[]{
		"知的な"	, "可憐な"		, "華麗な"		, "美しき"		,
		"朗らかな"	, "麗しき"		, "ゆかいな"	, "幸せな"		,
		"元気な"	, "ピュアな"	, "クールな"	, "爽やかな"	,
		
		"天然な"	, "愛らしい"	, "小悪魔な"	, "明るい"		,
		"上品な"	, "優雅な"		, "優美な"		, "熱心な"		,
		
		"まじめな"	, "快活な"		, "世界一の"	, "おしゃれ"	,
		"ステキな"	, "実力派の"	, "評判の"		, "陽気な"		,

		"自由な"	, "スマート"	, "こだわり"	, "夢の"		,
		"やさしい"	, "高貴な"		, "新人の"		, "エース"		,
		
		"ベテラン"	, "大物"		, "期待の"		, "新星の"		,
		"有名"		, "熱血"		, "著名な"		, "駆け出し"	,
		"才能ある"	, "秀才な"		, "偉大な"		, "一流の"		,
		"若手の"	, "高名な"		, "熟練の"		, "一級の"		,

		"秀麗な"	, "輝ける"		, "俊英の"		, "清廉な"		,
		"親切な"	, "粋な"		, "雅な"		, "名うての"	,
		"凛とした"	, "華のある"	, "気高き"		, "達筆な"		,
		"煌く"		, "まばゆい"	,
	};
	static string[] random_name_b = new string[]{
		"脚本家", "ライター", "作家", "劇作家", "演劇作家",
	};
	/// <summary>
	/// Joins one random entry from each table. Random.Range with int arguments excludes the
	/// maximum, so both indices stay within their array bounds.
	/// </summary>
	string GetRandomName()
	{
		string str = random_name_a[UnityEngine.Random.Range(0,random_name_a.Length)] +
						random_name_b[UnityEngine.Random.Range(0,random_name_b.Length)];
		return str;
	}
	
	// オープニング後の初回ゲーム進行
	/** 初期化*/
	private void Awake( )
	{
		// These getters return the controller's inspector-assigned fields, so they don't depend on
		// the controller's Awake having run first.
		m_fadeFillter = m_controller.GetFadeCtrl();			// フェードコントローラー
		m_dialogCtrl = m_controller.GetDialogCtrl();		// 確認ダイアログ
		m_errorCtrl = m_controller.GetErrorCtrl();			// エラーダイアログ

		m_storySceneMain = this.transform.SafeFind( "StoryScenePrefab" ).GetSafeComponent<StorySceneMain>();
		m_nameEntryBase = this.transform.SafeFind( "NameEntryBase" ).GetSafeComponent<NameEntryBase>();
		
		// 名前入力数に達したらSubmitされる
		EventDelegate onSubmit = new EventDelegate();
		// Bound by method name, so OnClickNemeEntryDecide must stay public and keep this exact
		// name.
		onSubmit.Set( this, "OnClickNemeEntryDecide" );
		m_nameEntryBase.nameInput.onSubmit.Add( onSubmit );
		// 名前登録に適当な名前いれとく
		m_nameEntryBase.nameInput.defaultText = GetRandomName();
		
		m_charaMsgWndCtrl = this.transform.SafeFind("CharacterMessageWindow").GetSafeComponent<CharaMsgWndCtrl>();
		m_charaMsgWndCtrl.SetDispFinishCallback( OnFinishedDispCharaMsg );

		m_charaMsgWndCursor = this.transform.SafeFind("CharacterMessageWindow/CommonMessageWindow/Cursor").GetSafeComponent<UISprite>();


		m_checkTouch = m_controller.GetCheckTouchCtrl();
		// Taps are routed to OnClickText, but touch stays disabled until MSG_SHOW opens the
		// message.
		EventDelegate.Set( m_checkTouch.GetDelegate(), this.OnClickText );

		m_step = TUTORIAL_STEP.WAIT;
		m_checkTouch.enabled = false;					// タップも効かせたくないんだよねー


		// Builds a result of seven entries, each CardData.getTestData(0) flagged as new, typed
		// FIRSTSET.
		m_cardResult = new OrderData.GachaResultData();
		m_cardResult.getBox = new List<OrderData.GachaResultData.GetBox>();
		for(int i = 0; i < 7; ++i ) {
			OrderData.GachaResultData.GetBox box = new OrderData.GachaResultData.GetBox();
			
			box.card = CardData.getTestData( 0 );
			box.isNew = true;
			
			m_cardResult.getBox.Add( box );
		}
		m_cardResult.type = GachaData.TYPE.FIRSTSET;


		// 一発目のドラマ再生開始 GO GO GO!!
		m_storySceneMain.gameObject.SetActive(true);
		m_storySceneMain.EnableMenuBtn( false );
		// When script "md_0101" ends, OnFinishedFirstDrama continues the flow.
		m_storySceneMain.SetSceneEndCallback( OnFinishedFirstDrama );
		m_storySceneMain.LoadScript( "md_0101" );
	}

	public void OnFinishedDispCharaMsg()
	{
	}
	

	/** ドラマ終了のコールバック*/
	public void OnFinishedFirstDrama()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestOrderFinishStory( DramaData.STORY_TYPE.MAIN, 101 , _isForce:false );
		// The story is reported as finished before the fade-out, and the panel swap waits for the
		// fade-out to complete.
		m_fadeFillter.Out( OnFinishedFadeOutEndDrama , 0.0f );
	}
	public void OnFinishedFadeOutEndDrama()
	{
		m_storySceneMain.gameObject.SetActive(false);

		m_nameEntryBase.gameObject.SetActive(true);
		StartCoroutine( coLoadNameEntryTexWait() );
	}
    public IEnumerator coLoadNameEntryTexWait() 
	{
		// The fade-in starts only after the panel's texture requests are done.
		m_nameEntryBase.StartLoadTexture();
		// リソース待ち
		yield return m_nameEntryBase.WaitForRequesting( this );

		m_fadeFillter.In( OnFinishedFadeInNameEntry , 0.0f );
	}
	public void OnFinishedFadeInNameEntry()
	{
		m_msgMode = MSG_MODE.OPEN_NAMEENTRY;
		// Update opens the message on the next frame.
		m_step = TUTORIAL_STEP.MSG_SHOW;

		m_nameEntryBase.StartAnim();
	}

	
	/** 名前入力のＯＫかＮＧかダイアログを出す*/
	public void OnClickNemeEntryDecide()
	{
		// 入力上限を超えていたら文字をきる
		if( m_nameEntryBase.nameInput.value.Length > 8 ) {
			// Caps the input at 8 characters and writes the cut value back to the field. For
			// example, 10 characters keep the first 8.
			m_nameEntryBase.nameInput.value = m_nameEntryBase.nameInput.value.Substring( 0 , 8 );
		}
		
		
		// Characters that the label's bitmap font cannot draw are dropped, and the result becomes
		// the stored name.
		m_entry_name = UnregisteredFontChecker.cutStringUnregisteredFont( m_nameEntryBase.nameInput.value, m_nameEntryBase.nameInput.label.bitmapFont );
		string str = m_entry_name;

		// 全部スペースならプレースホルダーからもってくる
		string checkStr = str.Replace(" " , string.Empty).Replace("　" , string.Empty );
		if( checkStr == string.Empty ) {
			m_entry_name = m_nameEntryBase.nameInput.defaultText;
			str = m_entry_name;
		}
		str += "　さん\nでよろしいですか？";

		m_dialogCtrl.transform.SafeFind( "DialogPanel/InfoDialogBase/MsgLabel" ).GetSafeComponent<UILabel>().text = str;
		// The confirmation dialog's close result is handled in OnClosedNemeEntryDialogCallback.
		m_dialogCtrl.Open( OnClosedNemeEntryDialogCallback );
	}


	/** 確認ダイアログのコールバック*/
	public void OnClosedNemeEntryDialogCallback()
	{
		string btn_name = m_dialogCtrl.GetClickBtnName();
		switch( btn_name ) {

		case "DecideBtn"	:
			string hit_word = string.Empty;
			
			string check_str = m_entry_name.Replace(" " , string.Empty).Replace("　" , string.Empty );
			// The NG check runs on the name with spaces removed. On a hit, hit_word receives that
			// text with the matched part wrapped in the given colour tags.
			bool flag = Singleton<MasterStatus>.GetInstance().CheckNgWord( MasterData.NgWord.TYPE.NAME , check_str , out hit_word , "[ff0000]" , "[-]" );
			if( true == flag ) {
				string errorStr = "[000000]" + hit_word +"　さん";
				m_errorCtrl.transform.SafeFind( "DialogPanel/InfoDialogBase/MsgLabel" ).GetSafeComponent<UILabel>().text = errorStr;
				m_errorCtrl.Open( OnClosedErrorDialogCallback );
				
			} else {
				// チュートリアル完了
				// 通信
				MonoSingleton<RequestManager>.GetInstance().RequestOrderEntryPlayerNameBoth( m_entry_name , _isForce:true );
				
				m_controller.SetSceneModeConnectCallback( OnFinishedSendNameCallback );
				m_controller.SceneMode = TutorialNameEntryController.SCENE_MODE.ENTRY;
			}
			break;
		
		case "CancelBtn"	:
			// Cancelling only rolls a new placeholder, and any typed text is left in the field.
			m_nameEntryBase.nameInput.defaultText = GetRandomName();
			break;
		
		case "CloseBtn"		:
			break;
		}
	}

	public void OnClosedErrorDialogCallback()
	{
		string btn_name = m_dialogCtrl.GetClickBtnName();
		switch( btn_name ) {

		case "DecideBtn"	:
		case "CloseBtn"		:
			break;
		}
	}

	
	/** 名前送信のコールバック*/
	public void OnFinishedSendNameCallback()
	{
		m_fadeFillter.Out( OnFinishedFadeOutToNextTutorial , 0.0f );
	}
	public void OnFinishedFadeOutToNextTutorial()
	{
		// Queuing FINISH makes the controller send the tutorial update and load the rhythm scene.
		m_controller.SceneMode = TutorialNameEntryController.SCENE_MODE.FINISH;
	}

	public void OnClickText()
	{
		// 短文送り
		if( false == m_charaMsgWndCtrl.IsDispFinished() ) {
			m_charaMsgWndCtrl.SetDispAllMes();
			AdxSoundManager.GetInstance().PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_01" );		// skip
			m_charaMsgWndCursor.enabled = false;

			m_step = TUTORIAL_STEP.CHECK_NEXT;
			return;
		}

		// 次へ
		m_charaMsgWndCursor.enabled = false;
		m_step = TUTORIAL_STEP.CHECK_NEXT;
	}

	private void Update( )
	{
		if( m_msgWait > 0.0f ) {
			m_msgWait -= Time.deltaTime;
			return;
		}
		
		switch( m_step ) {
		case TUTORIAL_STEP.WAIT :
			break;

		case TUTORIAL_STEP.MSG_SHOW :	// ウィンドウ開くまで待って表示
			switch( m_msgMode ) {
			case MSG_MODE.OPEN_NAMEENTRY :
				m_charaMsgWndCtrl.Open( TutorialMessageList[0] );
				break;
			}

			// Taps are enabled only once the message window has been asked to open.
			m_checkTouch.enabled = true;
			m_step = TUTORIAL_STEP.MSG_WAIT;
			break;

		case TUTORIAL_STEP.MSG_WAIT :
			break;

		case TUTORIAL_STEP.CHECK_NEXT :	// 次は何を開くかチェック
			switch( m_msgMode ) {
			case MSG_MODE.OPEN_NAMEENTRY :
				break;
			}

			// After OPEN_NAMEENTRY there is no further message, so the machine returns to WAIT.
			if( m_step == TUTORIAL_STEP.CHECK_NEXT ) {
				m_step = TUTORIAL_STEP.WAIT;
			}
			break;
		}
	}
}
