/*
 * Runs the theater-screen tutorial as a per-frame state machine. Awake copies the 18 script lines
 * into a list and wires up the message window and the touch checker, and Update steps through
 * TUTORIAL_STEP states. ShowMessage shows each line and raises m_messageCount. The player's tap
 * (OnClickText) sets CHECK_NEXT, where that count, matched against MESSAGE_STEP values, picks what
 * runs before the next line: an arrow, frame and mask highlight, a drag exercise, the play-cycle
 * panels, or the reward dialog. Wait states poll a timer, tweens, the dialog or the tutorial
 * controller before going back to MSG_SHOW; a count of 18 or the skip button ends the tutorial.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialMenuBaseMain : MonoBehaviour {

	/// <summary>
	/// Script lines in display order, with inline tags for speaker, face, colour, waits and line
	/// breaks. Line N is opened when m_messageCount is N. With 18 entries, the count after the last
	/// line is 18, which equals MESSAGE_STEP.FINISH.
	/// </summary>
	private string[] testMessage = {
		//0
		"[chara:5][face:1][black]おいおい、俺にも説明のターンが回ってくんのかよ。"
			+ "[wait:30][br]"
			+ "[black]…ったく、しょうがねーな。よーく聞けよ！[wait:30][br]",
		//1
		"[chara:5][face:1][black]ここは俺らが活動する拠点になってる[red]劇場[black]だ。"
			+ "[wait:30][br]",
		//2
		"[chara:5][face:1][black]これは劇場で利用できる機能が集まった[red]劇場メニュー[black]。"
			+ "[wait:30][br]"
			+ "[black]劇場の[red]レイアウト変更[black]や[red]おでかけ[black]が出来んぜ。[wait:30][br]",
		//3
		"[chara:5][face:1][black]これは役立つ情報満載の[red]初心者クエスト[black]だ。"
			+ "[wait:30][br]"
			+ "[red]豪華なごほうび[black]が用意されてるから、"
			+ "[black]のぞいてみな。[wait:30][br]",
		//4
		"[chara:5][face:1][black]ここには次進めるべき[red]目標[black]が表示されるぜ。"
			+ "[wait:30][br]"
			+ "[black]主演を変更すると舞台のキャラも変わるんだとよ。[wait:30][br]",
		//5
		"[chara:5][face:1][black]ここにいるのは、俺らの…もとい俺の公演を見に来た[red]客[black]だな。"
			+ "[wait:30][br]"
			+ "[black]せっかくだから感想を聞いてみたらどうだ？[wait:30][br]",
		//6
		"[chara:5][face:1][black]矢印にそって、観客をなぞってみな。[wait:30][br]",
		//7
		"[chara:5][face:2][black]こんな風に[red]☆[black]がついた観客を触ると、"
			+ "[wait:30][br]"
			+ "[black]感動エネルギーである[red]☆[black]を集めることができる。"
			+ "[wait:30][br]",
		//8
		"[chara:5][face:1][black]☆は楽屋の[red]差し入れ[black]や[red]インテリア[black]と交換できるってよ。"
			+ "[wait:30][br]"
			+ "[red]しばらくする[black]とまた[red]☆が現れる[black]から、こまめにのぞいてみな。"
			+ "[wait:30][br]",
		//9
		"[chara:1][face:1][black]みんな、説明を手伝ってくれてありがとう！[wait:30][br]"
			+ "[chara:1][face:1][black]最後に主宰である俺からゲームの流れを説明するな！[wait:30][br]",
		//10
		"[chara:1][face:1][black]まずはミュージカルを上演して、経験値[red]EXP[black]を貯めよう！"
			+ "[wait:30][br]"
			+ "[black]EXPを貯めると[red]Rankがアップ[black]するよ。[wait:30][br]",
		//11
		"[chara:1][face:2][black]Rankが上がると[red]APの最大値[black]が増えたり、"
			+ "[wait:30][br]"
			+ "[chara:1][face:2][black]劇場を訪れる[red]観客数が増えたり[black]良いことづくめ！[wait:30][br]",
		//12
		"[chara:1][face:1][black]更にミュージカルをクリアしたり、"
			+ "[wait:30][br]"
			+ "[chara:1][face:1][black]繰り返し遊んでRankを上げることで、[wait:30][br]",
		//13
		"[chara:1][face:1][black]新しい[red]ミュージカル[black]や[red]メインドラマ[black]が登場することがあるよ！"
			+ "[wait:30][br]",
		//14
		"[chara:1][face:1][black]まとめるとミュージカルを遊んで、Rankを上げて、"
			+ "[wait:30][br]"
			+ "[black]ドラマを読むってこと！これを繰り返せばバッチリ！"
			+ "[wait:30][br]",
		//15
		"[chara:1][face:2][black]ここまで読んでくれたお礼に[red]夢石20個[black]と、"
			+ "[wait:30][br]"
			+ "[black]最初に選んだ[red]主演キャスト[black]をもう1枚プレゼントするね！[wait:30][br]",
		//16
		"[chara:1][face:2][black]このキャストを[red]特別レッスン[black]で合体させると素敵な衣装に"
			+ "[wait:30][br]"
			+ "[red]大･変･身[black]するよ♪詳しくは[red]初心者クエスト[black]をチェック！"
			+ "[wait:30][br]",
		//17
		"[chara:1][face:2][black]ではこれでチュートリアルはおしまいだよ。お疲れ様！"
			+ "[wait:30][br]"
			+ "[black]まずは[red]初心者クエスト[black]から始めてみてね！[wait:30][br]",
	};

	private enum MESSAGE_STEP {
		START_0 = 0,
		START_1,
		INFO_MENU,				//劇場メニュー
		INFO_BANNAR,			//初心者クエスト
		INFO_COMMENT,			//主演変更
		INFO_VISITOR_0,		//観客
		INFO_VISITOR_1,		//観客
		INFO_GETFRUIT,			//ドラッグアクション☆
		INFO_EP,				//☆EP交換
		CYCLE_START,			//サイクル説明
		CYCLE_MUSIC,			//サイクル説明
		CYCLE_RANK,				//サイクル説明
		CYCLE_DRAMA,			//サイクル説明
		CYCLE_LOOP,				//サイクル説明
		REWARD_1,
		REWARD_2,
		REWARD_3,
		END,
		FINISH,				//終了
	}

	/// <summary>
	/// Arrow positions, indexed by MESSAGE_STEP value together with attentionRotateList. Entry 5
	/// (INFO_VISITOR_0) places the arrow at the visitors with a Z rotation of 270.
	/// </summary>
	private Vector3[] attentionPosList = {
		new Vector3(320.0f, 166.0f, 0.0f),
		new Vector3(320.0f, 051.0f, 0.0f),
		new Vector3(-310.0f, 228.0f, 0.0f),
		new Vector3(343.0f, 18.0f, 0.0f),
		new Vector3(066.0f, 223.0f, 0.0f),
		new Vector3(-62.0f, 187.0f, 0.0f),
	};

	/// <summary>
	/// Frame positions, frame sizes (attentionAreaSizeList) and mask rects (maskLayerRectList)
	/// share this index. They are read only for INFO_MENU, INFO_BANNAR and INFO_COMMENT (2 to 4),
	/// so five entries cover every lookup.
	/// </summary>
	private Vector3[] attentionAreaPosList = {
		new Vector3(506.0f, 170.0f, 0.0f),
		new Vector3(506.0f, 056.0f, 0.0f),
		new Vector3(-477.0f, 229.0f, 0.0f),
		new Vector3(372.0f, -162.0f, 0.0f),
		new Vector3(-214.0f, 206.0f, 0.0f),
	};

	private float[] attentionRotateList = {
		0.0f,
		0.0f,
		180.0f,
		270.0f,
		180.0f,
		270.0f,
	};

	private Vector2[] attentionAreaSizeList = {
		new Vector2(145.0f, 145.0f),
		new Vector2(145.0f, 145.0f),
		new Vector2(200.0f, 200.0f),
		new Vector2(409.0f, 135.0f),
		new Vector2(380.0f, 149.0f),
	};

	private Rect[] maskLayerRectList = {
		new Rect(505, 168, 158, 160),
		new Rect(505, 55, 158, 160),
		new Rect(-478.0f, 228.0f, 220.0f, 220.0f),
		new Rect(366, -168, 416, 163),
		new Rect(-215.0f, 205.0f, 413.0f, 172.0f),
	};

	//状態
	private TUTORIAL_STEP	m_step;

	//表示するメッセージを格納
	private List<string>		m_tutorialMessage;

	//キャラクター台詞表示コントローラー
	private CharaMsgWndCtrl	m_charaMsgWndCtrl;
	//表示中のメッセージ
	private int				m_messageCount;
	//タッチ判定用
	private CheckTouch		m_checkTouch;
	//矢印
	private Transform		m_attentionArrow;
	private UISprite		m_attentionAreaSpr;
	private TweenScale		m_attentionAreaScale;
	//待ち時間
	private float			m_wait;

	private TweenAlpha		m_fadeBlackFillter;
	/// <summary>
	/// The music, rank and drama cycle panels and the three arrows between them. They fade in one
	/// at a time during the CYCLE_* steps and fade out together at REWARD_1.
	/// </summary>
	private TweenAlpha[]	m_cycleSprList;
	private TweenAlpha[]	m_allowPanelList;
	private CommonDialogCtrl m_rewardDialogCtrl;
	private MaskLayerCtrl	m_maskLayerCtrl;

	//シーンメイン
	private TheaterMain		m_theaterMain;

	// Use this for initialization
	void Awake () {
		m_tutorialMessage = new List<string>();
		// The touch checker's delegate sends every tap to OnClickText, the only way the state
		// machine leaves MSG_WAIT.
		m_charaMsgWndCtrl = Singleton<TheaterComponent>.GetInstance().tutorialMenuCtrl.GetCharaMsgWndCtrl();
		m_charaMsgWndCtrl.SetDispFinishCallback( OnDispFinishedText );
		m_checkTouch = Singleton<TheaterComponent>.GetInstance().tutorialMenuCtrl.GetCheckTouchCtrl();
		EventDelegate.Set(m_checkTouch.GetDelegate(), OnClickText);

		Transform frontPanelCtrl = transform.SafeFind("FrontPanel");
		m_fadeBlackFillter = frontPanelCtrl.SafeFind("FadeBlackFillter").GetSafeComponent<TweenAlpha>();

		m_cycleSprList = new TweenAlpha[3];
		m_cycleSprList[0] = frontPanelCtrl.SafeFind("CycleMusic").GetSafeComponent<TweenAlpha>();
		m_cycleSprList[1] = frontPanelCtrl.SafeFind("CycleRank").GetSafeComponent<TweenAlpha>();
		m_cycleSprList[2] = frontPanelCtrl.SafeFind("CycleDrama").GetSafeComponent<TweenAlpha>();

		m_allowPanelList = new TweenAlpha[3];
		m_allowPanelList[0] = frontPanelCtrl.SafeFind("Arrow_0").GetSafeComponent<TweenAlpha>();
		m_allowPanelList[1] = frontPanelCtrl.SafeFind("Arrow_1").GetSafeComponent<TweenAlpha>();
		m_allowPanelList[2] = frontPanelCtrl.SafeFind("Arrow_2").GetSafeComponent<TweenAlpha>();

		m_rewardDialogCtrl = frontPanelCtrl.SafeFind("RewardDialogBase").GetSafeComponent<CommonDialogCtrl>();
		// The reward dialog's second reward shows the icon and reward name of the first card in
		// the first player deck. When playerDecks is null, those widgets are left unchanged.
		if( Singleton<UserStatus>.GetInstance().playerDecks != null ){
			DeckData.DeckDetail  mainDeck = Singleton<UserStatus>.GetInstance().playerDecks[0].cardList[0];
			CardData mainCard = mainDeck.cardData;
			UITexture tex = m_rewardDialogCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/Reward2Base/RewardTex")
				.GetSafeComponent<UITexture>();
			new TextureAssetCallBack( ref tex, mainCard.fileIconS, null );
			UILabel label = m_rewardDialogCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/Reward2Base/NameLabel")
				.GetSafeComponent<UILabel>();
			label.text = mainCard.rewardItemName;
		}

		Transform menuPanelCtrl = transform.SafeFind("MenuPanel");
		m_theaterMain = menuPanelCtrl.SafeFind("TheaterMain").GetSafeComponent<TheaterMain>();

		m_attentionArrow = menuPanelCtrl.SafeFind("AttentionArrowBase");
		m_attentionAreaScale = menuPanelCtrl.SafeFind("AttentionAreaBase").GetSafeComponent<TweenScale>();
		m_attentionAreaSpr = m_attentionAreaScale.transform.SafeFind("AttentionAreaSpr").GetSafeComponent<UISprite>();
		m_maskLayerCtrl = menuPanelCtrl.transform.SafeFind("MaskLayer").GetSafeComponent<MaskLayerCtrl>();

		//表示するメッセージをセットする
		for( int i = 0; i < testMessage.Length; i ++ ){
			m_tutorialMessage.Add(testMessage[i]);
		}

		m_messageCount = 0;
	}

	void Start () {
		// Hides the common menu's function buttons; Start runs after every Awake, before the first
		// Update.
		Singleton<TheaterComponent>.GetInstance().menuCommonDisp.SetFuncBtnActive( false );
	}

	//! 矢印を設定
	private void SetAttentionArrow( Vector3 pos_, float rotate_ )
	{
		// Activating the arrow also plays its sound, and the rotation is set as an absolute Z
		// angle in degrees.
		ShowAttentionArrow( true );
		m_attentionArrow.localPosition = pos_;
		m_attentionArrow.eulerAngles = new Vector3( 0.0f, 0.0f, rotate_ );
	}
	//! 矢印エリア部分を設定
	private void SetAttentionArea( Vector3 pos_, Vector2 size_ )
	{
		m_attentionAreaSpr.width = (int)size_.x;
		m_attentionAreaSpr.height = (int)size_.y;
		m_attentionAreaScale.transform.localPosition = pos_;
		// The scale is zeroed before the frame is shown, and the tween restarts from its
		// beginning, so each highlight plays its grow-in animation again.
		m_attentionAreaScale.transform.localScale = Vector3.zero;
		ShowAttentionArea( true );
		m_attentionAreaScale.ResetToBeginning();
		m_attentionAreaScale.PlayForward();
	}

	//! 矢印UIの表示
	private void ShowAttentionArrow( bool flag_ )
	{
		m_attentionArrow.gameObject.SetActive( flag_ );
		// The sound plays on hide as well as on show, for example when the drag exercise hides the
		// arrow.
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_79", AdxSoundManager.CueSheetType.COMMON_SE, false);
	}

	//! 矢印エリアの表示
	private void ShowAttentionArea( bool flag_ )
	{
		m_attentionAreaScale.transform.gameObject.SetActive( flag_ );
	}

	//! テキストをクリックした時のコールバック
	public void OnClickText()
	{
		// A tap during typing only reveals the rest of the line and keeps touch enabled. Only a
		// tap after the line is complete advances the tutorial.
		if( !m_charaMsgWndCtrl.IsDispFinished() )
		{
			m_charaMsgWndCtrl.SetDispAllMes();
			m_checkTouch.enabled = true;
		}
		else
		{
			m_step = TUTORIAL_STEP.CHECK_NEXT;
		}
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);
	}

	//! テキストを表示し終わった時のコールバック
	public void OnDispFinishedText()
	{
	}

	//! スキップボタン
	public void OnClickSkip()
	{
		Singleton<TheaterComponent>.GetInstance().tutorialMenuCtrl.SceneMode = TutorialMenuController.SCENE_MODE.FINISH;
		m_step = TUTORIAL_STEP.FINISH;
	}

	//! メッセージを表示する
	private bool ShowMessage()
	{
		// Returns false once all 18 lines are used. Update ignores the result, so the state stays
		// MSG_SHOW and the call repeats each frame.
		if( m_messageCount >= m_tutorialMessage.Count )
		{
			return false;
		}

		m_charaMsgWndCtrl.Open(m_tutorialMessage[m_messageCount]);
		// Raised before the tap, so CHECK_NEXT sees the index of the next line, not the one just
		// read.
		m_messageCount ++;
		m_checkTouch.enabled = true;
		m_step = TUTORIAL_STEP.MSG_WAIT;
		return true;
	}

	//! 報酬購入ボタン押下
	public void OnClickRewardDecide()
	{
	}

	/// <summary>
	/// MSG_WAIT is left only through OnClickText. The ATTENTION_* states do their work in one frame
	/// and then wait 0.5 s; PLAY_WAIT through OPEN_REWARD poll a condition every frame.
	/// </summary>
	private enum TUTORIAL_STEP
	{
		START,
		MSG_SHOW,
		MSG_WAIT,
		CHECK_NEXT,
		WAIT_TO_MSG_SHOW,
		ATTENTION_MENU,
		ATTENTION_BANNAR,
		ATTENTION_COMMENT,
		ATTENTION_VISITOR,
		PLAY_WAIT,
		FADE_BLACK,
		OPEN_PANEL_MUSIC,
		OPEN_PANEL_RANK,
		OPEN_PANEL_DRAMA,
		OPEN_ALLOW_2,
		CLOSE_CYCLE,
		OPEN_REWARD,
		FINISH,
	}

	// Update is called once per frame
	void Update () {
		switch ( m_step ) {
		case TUTORIAL_STEP.START:
			m_theaterMain.OrderCheckVisitorBearFruit();
			m_step = TUTORIAL_STEP.MSG_SHOW;
			break;
		case TUTORIAL_STEP.MSG_SHOW:
			ShowMessage();
			break;
		case TUTORIAL_STEP.MSG_WAIT:	//メッセージ表示中のステップ
			break;
		case TUTORIAL_STEP.CHECK_NEXT:
			//メッセージの数を調べて次のステップに移行する
			switch(m_messageCount){
			case (int)MESSAGE_STEP.START_0:
				break;
			case (int)MESSAGE_STEP.INFO_MENU:
				m_step = TUTORIAL_STEP.ATTENTION_MENU;
				break;
			case (int)MESSAGE_STEP.INFO_BANNAR:
				m_step = TUTORIAL_STEP.ATTENTION_BANNAR;
				break;
			case (int)MESSAGE_STEP.INFO_COMMENT:
				m_step = TUTORIAL_STEP.ATTENTION_COMMENT;
				break;
			case (int)MESSAGE_STEP.INFO_VISITOR_0:
				// The visitor step uses only the arrow, so the frame and mask left from
				// INFO_COMMENT are hidden.
				ShowAttentionArea( false );
				m_maskLayerCtrl.transform.gameObject.SetActive( false );
				m_step = TUTORIAL_STEP.ATTENTION_VISITOR;
				break;
			case (int)MESSAGE_STEP.INFO_GETFRUIT:
				m_charaMsgWndCtrl.Close();
				ShowAttentionArrow( false );
				Singleton<TheaterComponent>.GetInstance().tutorialMenuCtrl.SetAllowBaseShow( true );
				Singleton<TheaterComponent>.GetInstance().tutorialMenuCtrl.GetDragHitFruitCtrl().SetEnable( true );
				m_step = TUTORIAL_STEP.PLAY_WAIT;
				break;
			case (int)MESSAGE_STEP.CYCLE_MUSIC:
				// Activating the black filter starts its fade. FADE_BLACK brings in the first
				// cycle panel after that.
				m_fadeBlackFillter.gameObject.SetActive( true );
				m_step = TUTORIAL_STEP.FADE_BLACK;
				break;
			case (int)MESSAGE_STEP.CYCLE_RANK:
				// The rank and drama steps each fade in one panel plus the arrow leading into it.
				// For example, the rank panel uses arrow 0 and the drama panel uses arrow 1.
				m_cycleSprList[1].gameObject.SetActive( true );
				Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_47", AdxSoundManager.CueSheetType.COMMON_SE, false);
				m_allowPanelList[0].gameObject.SetActive( true );
				Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_79", AdxSoundManager.CueSheetType.COMMON_SE, false);
				m_step = TUTORIAL_STEP.OPEN_PANEL_RANK;
				break;
			case (int)MESSAGE_STEP.CYCLE_DRAMA:
				m_cycleSprList[2].gameObject.SetActive( true );
				Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_47", AdxSoundManager.CueSheetType.COMMON_SE, false);
				m_allowPanelList[1].gameObject.SetActive( true );
				Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_79", AdxSoundManager.CueSheetType.COMMON_SE, false);
				m_step = TUTORIAL_STEP.OPEN_PANEL_DRAMA;
				break;
			case (int)MESSAGE_STEP.CYCLE_LOOP:
				m_allowPanelList[2].gameObject.SetActive( true );
				Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_79", AdxSoundManager.CueSheetType.COMMON_SE, false);
				m_step = TUTORIAL_STEP.OPEN_ALLOW_2;
				break;
			case (int)MESSAGE_STEP.REWARD_1:
				// All six tweens play in reverse, but CLOSE_CYCLE waits only for the drama panel
				// to reach 0.
				for( int i = 0; i < 3; i ++ ){
					m_cycleSprList[i].PlayReverse();
					m_allowPanelList[i].PlayReverse();
				}
				m_step = TUTORIAL_STEP.CLOSE_CYCLE;
				break;
			case (int)MESSAGE_STEP.REWARD_3:
				m_rewardDialogCtrl.Open(null);
				Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_37", AdxSoundManager.CueSheetType.COMMON_SE, false);
				m_step = TUTORIAL_STEP.OPEN_REWARD;
				break;
			case (int)MESSAGE_STEP.FINISH:
				Singleton<TheaterComponent>.GetInstance().tutorialMenuCtrl.SceneMode = TutorialMenuController.SCENE_MODE.FINISH;
				m_step = TUTORIAL_STEP.FINISH;
				break;
			default:
				// Counts with no case of their own (1, 6, 8, 9, 15 and 17) go straight to the next
				// line.
				m_step = TUTORIAL_STEP.MSG_SHOW;
				break;
			}
			break;
		case TUTORIAL_STEP.WAIT_TO_MSG_SHOW:
			// Counts down the 0.5 s set by the ATTENTION_* states, so each highlight is on screen
			// before the line that explains it.
			m_wait -= Time.deltaTime;
			if( m_wait <= 0.0f ){
				m_step = TUTORIAL_STEP.MSG_SHOW;
			}
			break;
		case TUTORIAL_STEP.ATTENTION_MENU:
			m_wait = 0.5f;
			SetAttentionArrow(attentionPosList[(int)MESSAGE_STEP.INFO_MENU], attentionRotateList[(int)MESSAGE_STEP.INFO_MENU]);
			SetAttentionArea(attentionAreaPosList[(int)MESSAGE_STEP.INFO_MENU], attentionAreaSizeList[(int)MESSAGE_STEP.INFO_MENU]);
			m_maskLayerCtrl.Setting(maskLayerRectList[(int)MESSAGE_STEP.INFO_MENU]);
			m_step = TUTORIAL_STEP.WAIT_TO_MSG_SHOW;
			break;
		case TUTORIAL_STEP.ATTENTION_BANNAR:
			m_wait = 0.5f;
			SetAttentionArrow(attentionPosList[(int)MESSAGE_STEP.INFO_BANNAR], attentionRotateList[(int)MESSAGE_STEP.INFO_BANNAR]);
			SetAttentionArea(attentionAreaPosList[(int)MESSAGE_STEP.INFO_BANNAR], attentionAreaSizeList[(int)MESSAGE_STEP.INFO_BANNAR]);
			m_maskLayerCtrl.Setting(maskLayerRectList[(int)MESSAGE_STEP.INFO_BANNAR]);
			m_step = TUTORIAL_STEP.WAIT_TO_MSG_SHOW;
			break;
		case TUTORIAL_STEP.ATTENTION_COMMENT:
			m_wait = 0.5f;
			SetAttentionArrow(attentionPosList[(int)MESSAGE_STEP.INFO_COMMENT], attentionRotateList[(int)MESSAGE_STEP.INFO_COMMENT]);
			SetAttentionArea(attentionAreaPosList[(int)MESSAGE_STEP.INFO_COMMENT], attentionAreaSizeList[(int)MESSAGE_STEP.INFO_COMMENT]);
			m_maskLayerCtrl.Setting(maskLayerRectList[(int)MESSAGE_STEP.INFO_COMMENT]);
			m_step = TUTORIAL_STEP.WAIT_TO_MSG_SHOW;
			break;
		case TUTORIAL_STEP.ATTENTION_VISITOR:
			m_wait = 0.5f;
			// Only the arrow is placed here; the frame and mask stay hidden from the CHECK_NEXT
			// case.
			SetAttentionArrow(attentionPosList[(int)MESSAGE_STEP.INFO_VISITOR_0], attentionRotateList[(int)MESSAGE_STEP.INFO_VISITOR_0]);
			m_step = TUTORIAL_STEP.WAIT_TO_MSG_SHOW;
			break;
		case TUTORIAL_STEP.PLAY_WAIT:
			if( Singleton<TheaterComponent>.GetInstance().tutorialMenuCtrl.IsTutorialPlay() )
			{
				Singleton<TheaterComponent>.GetInstance().tutorialMenuCtrl.GetDragHitFruitCtrl().SetEnable( false );
				m_step = TUTORIAL_STEP.MSG_SHOW;
			}
			break;
		case TUTORIAL_STEP.FADE_BLACK:
			// Advances only when the fade's value equals exactly 0.5. The first cycle panel and
			// its sound start only after that.
			if( m_fadeBlackFillter.value == 0.5f ){
				m_cycleSprList[0].gameObject.SetActive( true );
				Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_47", AdxSoundManager.CueSheetType.COMMON_SE, false);
				m_step = TUTORIAL_STEP.OPEN_PANEL_MUSIC;
			}
			break;
		case TUTORIAL_STEP.OPEN_PANEL_MUSIC:
			// Each OPEN_* state waits for its panel or arrow tween to reach exactly 1 before the
			// line about it is shown.
			if( m_cycleSprList[0].value == 1.0f ){
				m_step = TUTORIAL_STEP.MSG_SHOW;
			}
			break;
		case TUTORIAL_STEP.OPEN_PANEL_RANK:
			if( m_cycleSprList[1].value == 1.0f ){
				m_step = TUTORIAL_STEP.MSG_SHOW;
			}
			break;
		case TUTORIAL_STEP.OPEN_PANEL_DRAMA:
			if( m_cycleSprList[2].value == 1.0f ){
				m_step = TUTORIAL_STEP.MSG_SHOW;
			}
			break;
		case TUTORIAL_STEP.OPEN_ALLOW_2:
			if( m_allowPanelList[2].value == 1.0f ){
				m_step = TUTORIAL_STEP.MSG_SHOW;
			}
			break;
		case TUTORIAL_STEP.CLOSE_CYCLE:
			if( m_cycleSprList[2].value == 0.0f ){
				m_step = TUTORIAL_STEP.MSG_SHOW;
			}
			break;
		case TUTORIAL_STEP.OPEN_REWARD:
			// activeSelf reads the dialog's own active flag, not whether its parents are active.
			if( !m_rewardDialogCtrl.gameObject.activeSelf ){
				m_step = TUTORIAL_STEP.MSG_SHOW;
			}
			break;
		case TUTORIAL_STEP.FINISH:	//終了ステップ
			break;
		}
	}
}
