/*
 * Runs the tutorial's cast-selection scene: the player picks a main cast, watches a scripted
 * gacha, then sees the team screen, and guided character messages step through each part. Awake
 * wires up only the parts needed for the controller's start mode and enters that phase; in ALL_IN
 * the phases chain through fade callbacks, and in every other mode each phase ends by setting the
 * controller's SceneMode to FINISH. Fades run as Out, then a screen change, then In, and each step
 * is done in the callback of the previous fade. The chosen cast id passes between phases through
 * the static TutorialCastSelectController.decideMainCastId. Message pacing is a small state
 * machine kept in m_step and m_msgMode: fade callbacks set a mode and MSG_SHOW, Update opens the
 * text, and OnClickText sets CHECK_NEXT when the player taps.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialCastSelectBaseMain : MonoBehaviour
{
    /// <summary>
    /// Update only acts on MSG_SHOW (open the current message, then move to MSG_WAIT) and
    /// CHECK_NEXT (leave the current message). WAIT and MSG_WAIT sit idle until a callback or a tap
    /// changes the step.
    /// </summary>
    private enum TUTORIAL_STEP
    {
        WAIT = 0,
        MSG_SHOW,
        MSG_WAIT,
        CHECK_NEXT
    }

    /// <summary>
    /// Selects which message and follow-up action apply. The values are used as indexes 0–3 into
    /// TutorialMessageList, and CHECK_NEXT moves from OPEN_CASTING_0 to OPEN_CASTING_1 by adding 1,
    /// so the order of the values matters.
    /// </summary>
    private enum MSG_MODE
    {
        OPEN_GACHA = 0,
        OPEN_CASTING_0,
        OPEN_CASTING_1,
        OPEN_TO_MUSICAL
    }

    /// <summary>
    /// One entry per MSG_MODE, in the same order. The bracketed tags inside each string are passed
    /// to the message window as they are.
    /// </summary>
    private string[] TutorialMessageList = new string[] 
    { 
        "[chara:4][face:1][black]うわ～すごく良いキャストが集まったね～！[wait:30][br][black]ここからはボクがチーム編成の説明をするねっ☆[wait:30][br]"
        ,"[chara:4][face:1][black]ミュージカルを演じるには、7人のキャストで構成された[wait:30][br][red]チーム[black]が必要なんだよね～☆[wait:30][br]"
        ,"[chara:4][face:1][black]チームの[red]パフォーマンスが高い[black]ほど、[red]SCORE[black]がUP！[wait:30][br][black]クリア時の報酬がアップするよ！[wait:30][br]"
        ,"[chara:4][face:4][black]今回は、さっき手に入れたキャストをボクが編成したよ。[wait:30][br][black]今後は[red]チーム編成[black]もおねーさんに任せるから、ヨロシクね♪[wait:30][br]"
    };

    /// <summary>
    /// Seven rows by four columns: the row is the current cast page index (0–6) and the column is
    /// that page's play counter, which must stay below PLAY_VOICE_MAX.
    /// </summary>
    string[,] deatilPlayVoiceName = new string[,]
    {
        {
            "sv_01005",
            "sv_01314",
            "sv_01401",
            "sv_01105",
        },
        {
            "sv_02008",
            "sv_02315",
            "sv_02105",
            "sv_02104",
        },
        {
            "sv_03004",
            "sv_03217",
            "sv_03401",
            "sv_03105",
        },
        {
            "sv_04005",
            "sv_04103",
            "sv_04401",
            "sv_04105",
        },
        {
            "sv_05004",
            "sv_05103",
            "sv_05404",
            "sv_05106",
        },
        {
            "sv_06103",
            "sv_06005",
            "sv_06409",
            "sv_06104",
        },
        {
            "sv_07007",
            "sv_07313",
            "sv_07409",
            "sv_07105",
        }
    };
    
    //  モード.
    public TutorialCastSelectController m_controller;

    //  リクエスト受け取りガード用マスク.
    public GameObject guardMask;

    //  画面フェード用.
    private FadeCtrl2 m_fadeFillter;

    //	共通ダイアログコントローラ
    private CommonDialogCtrl m_dialogCtrl;

    //  キャスト選択用部品.
    private TutorialCastSelectMainBaseMain m_castSelectBaseMain;

    //  ガチャ演出用部品.
    private GachaAnimeBase m_gatyaAnimeBaseMain;

    //  10枚結果表示用.
    private GachaShowResultAll m_gatyaShowResultAllMain;

    //  キャラメッセージウィンドウ.
    private CharaMsgWndCtrl m_charaMsgWndCtrl;

    //  チーム編成部品
    private Transform m_castingBaseMain;
    private CardDeckFrame m_cardDeckFrameMain;

    //  タッチチェック.
    private CheckTouch m_checkTouch;

    //  決定したメインキャスト番号.
    private int m_mainCharaId;

    //  リクエストコントローラー.
    private RequestCtrl m_requestCtrl;

    //	ガチャ結果
    private OrderData.GachaResultData m_cardResult;

    private Transform m_attentionArrow;
    private Transform m_attentionArea;
    private MaskLayerCtrl m_maskLayerCtrl;

    //  ----------------------------------------------------

    //  同じボイスを2度再生しない.
    private int[] m_playVoiceIdxList;

    /// <summary>
    /// Must equal the column count of deatilPlayVoiceName, because the per-page counter wraps
    /// modulo this value.
    /// </summary>
    private const int PLAY_VOICE_MAX = 4;

    //  再生していたキャストボイス.
	private CriAtomExPlayback? m_voiceCtrl;

	/// <summary>
	/// Only Update and the fade/tap callbacks write this, and it is ignored while m_msgWait is
	/// still positive.
	/// </summary>
	private TUTORIAL_STEP m_step;

	private MSG_MODE m_msgMode;

    /// <summary>
    /// Seconds left before Update starts acting again; it holds back both opening a message and
    /// processing a tap.
    /// </summary>
    private float m_msgWait;

    /// <summary>
    /// m_controller must already be assigned before this runs, because the fade, dialog and touch
    /// parts come from it and startMode decides which child objects are looked up.
    /// </summary>
    private void Awake()
    {
        m_fadeFillter		= m_controller.GetFadeCtrl();
		m_dialogCtrl		= m_controller.GetDialogCtrl();
        m_requestCtrl       = base.transform.SafeFind("RequestCtrl").GetSafeComponent<RequestCtrl>();
        m_checkTouch        = m_controller.GetCheckTouchCtrl();

        m_step = TUTORIAL_STEP.WAIT;

        switch (m_controller.startMode)
        {
            // ALL_IN looks up the parts for all three phases, because after the request it goes on
            // into SettingGacha, and after the gacha message it goes on into SettingTeam.
            case TutorialCastSelectController.CAST_SELECT_MODE.ALL_IN:
                m_castSelectBaseMain = base.transform.SafeFind("TutorialCastSelectMainBase").GetSafeComponent<TutorialCastSelectMainBaseMain>();
                m_gatyaAnimeBaseMain = base.transform.SafeFind("GachaAnimeBase").GetSafeComponent<GachaAnimeBase>();
                m_gatyaShowResultAllMain = base.transform.SafeFind("Card10").GetSafeComponent<GachaShowResultAll>();
                m_charaMsgWndCtrl = base.transform.SafeFind("CharacterMessageWindow").GetSafeComponent<CharaMsgWndCtrl>();
                m_charaMsgWndCtrl.SetDispFinishCallback(OnFinishedDispCharaMsg);

                m_castingBaseMain = base.transform.SafeFind("CastingBase");
                m_cardDeckFrameMain = m_castingBaseMain.SafeFind("DeckFrame").GetSafeComponent<CardDeckFrame>();
                m_attentionArrow = m_castingBaseMain.SafeFind("AttentionArrow");
                m_attentionArea = m_castingBaseMain.SafeFind("AttentionArea");
                m_maskLayerCtrl = base.transform.SafeFind("MaskLayer").GetSafeComponent<MaskLayerCtrl>();
                break;

            // SELECT only gets the cast-select part, so the gacha and team fields stay null in
            // this mode and its deck request ends in FINISH.
            case TutorialCastSelectController.CAST_SELECT_MODE.SELECT:
                m_castSelectBaseMain = base.transform.SafeFind("TutorialCastSelectMainBase").GetSafeComponent<TutorialCastSelectMainBaseMain>();
                SettingSelect();
                break;

            // The gacha phase reads its cast from decideMainCastId, as stored by an earlier
            // selection, instead of from m_mainCharaId.
            case TutorialCastSelectController.CAST_SELECT_MODE.GACHA:
                m_gatyaAnimeBaseMain = base.transform.SafeFind("GachaAnimeBase").GetSafeComponent<GachaAnimeBase>();
                m_gatyaShowResultAllMain = base.transform.SafeFind("Card10").GetSafeComponent<GachaShowResultAll>();
                m_charaMsgWndCtrl = base.transform.SafeFind("CharacterMessageWindow").GetSafeComponent<CharaMsgWndCtrl>();
                m_charaMsgWndCtrl.SetDispFinishCallback(OnFinishedDispCharaMsg);
                SettingGacha();
                break;

            // DECK needs the message window as well as the casting parts, because the team
            // screen's explanations run through the same message state machine.
            case TutorialCastSelectController.CAST_SELECT_MODE.DECK:
                m_charaMsgWndCtrl = base.transform.SafeFind("CharacterMessageWindow").GetSafeComponent<CharaMsgWndCtrl>();
                m_charaMsgWndCtrl.SetDispFinishCallback(OnFinishedDispCharaMsg);

                m_castingBaseMain = base.transform.SafeFind("CastingBase");
                m_cardDeckFrameMain = m_castingBaseMain.SafeFind("DeckFrame").GetSafeComponent<CardDeckFrame>();
                m_attentionArrow = m_castingBaseMain.SafeFind("AttentionArrow");
                m_attentionArea = m_castingBaseMain.SafeFind("AttentionArea");
                m_maskLayerCtrl = base.transform.SafeFind("MaskLayer").GetSafeComponent<MaskLayerCtrl>();

                SettingTeam();
                break;
        }

        // One voice counter per cast page, matching the seven rows of deatilPlayVoiceName; the
        // counters all start at 0, so the first tap on a page plays its first voice.
        m_playVoiceIdxList = new int[7];
    }

    //  初期化 : キャスト選択.
    private void SettingSelect()
    {
        m_castSelectBaseMain.gameObject.SetActive(true);
        m_castSelectBaseMain.ChangeDispSelect();
        var dorvelioCmnLib = Singleton<DORVELIOCmnLib>.GetInstance();
        dorvelioCmnLib.PlayBGM("bgm_title01");
    }

    //  演出後の選択画面でのイベント.
    public void OnFinishedDispCharaMsg()
    {

    }

    public void OnClickCast()
    {

    }

    //  キャスト詳細を表示する.
    public void OnClickCastDetail()
    {
        // While the guard mask is active a fade is still running, so extra taps are dropped until
        // the fade-in callback hides the mask again.
        if(this.guardMask.activeSelf == true)
        {
            return;
        }

        m_fadeFillter.Out(OnFinishedFadeOutToDetail);
        this.guardMask.SetActive(true);
    }

    /// <summary>
    /// The screen switches to the detail view only while it is fully faded out, and the guard is
    /// cleared only once the fade back in has finished.
    /// </summary>
    public void OnFinishedFadeOutToDetail()
    {
        m_castSelectBaseMain.ChangeDispDetail();
        m_fadeFillter.In(this.OnFinishedFadeInDetail);
    }

    private void OnFinishedFadeInDetail()
    {
        this.guardMask.SetActive(false);
    }

    //  キャスト選択画面に戻す.
    public void OnClickCastSelect()
    {
        // Same guard-and-fade sequence as the detail view, but it switches back to the selection
        // view.
        if(this.guardMask.activeSelf == true)
        {
            return;
        }

        m_fadeFillter.Out(OnFinishedFadeOutToSelect);
        this.guardMask.SetActive(true);
    }

    public void OnFinishedFadeOutToSelect()
    {
        m_castSelectBaseMain.ChangeDispSelect();
        m_fadeFillter.In(this.OnFinishedFadeInSelect);
    }

    private void OnFinishedFadeInSelect()
    {
        this.guardMask.SetActive(false);
    }

    /// <summary>
    /// Plays the next voice for the cast on the current page and moves that page's counter on, so
    /// repeated taps go through its four lines in turn.
    /// </summary>
    public void OnClickPlayVoice()
    {
        //  再生しているボイスを停止する.
        if(m_voiceCtrl != null)
        {
            // Any voice still playing is stopped before the new one starts, so two cast voices
            // never overlap.
            if (m_voiceCtrl != null)
            {
                m_voiceCtrl.Value.Stop();
                m_voiceCtrl = null;
            }
        }

        // The page index picks the row and must be 0–6; a page outside that range would throw when
        // indexing the voice table and the counter array.
        var pageIdx = m_castSelectBaseMain.GetPageNow();

        m_voiceCtrl = Singleton<DORVELIOCmnLib>.GetInstance().PlaySE(
            deatilPlayVoiceName[pageIdx, m_playVoiceIdxList[pageIdx]],
            AdxSoundManager.CueSheetType.VOICE);

        // For example, a counter at 3 becomes (3 + 1) % 4 = 0, so the fifth tap on a page plays
        // that page's first voice again.
        m_playVoiceIdxList[pageIdx] = 
            (m_playVoiceIdxList[pageIdx] + 1) % PLAY_VOICE_MAX;
    }

    //  キャスト選択を決定する.
    public void OnClickCastDecide()
    {
        //	決定ボタン
		{
			//	共通ダイアログを開く
			m_dialogCtrl.Open(this.OnClosedDialogCallback);
		}
    }

    //	共通ダイアログが閉じた時の処理
	public void OnClosedDialogCallback()
	{
		//	押したボタンを取得する
		var btnName = m_dialogCtrl.GetClickBtnName();

		// Only "DecideBtn" moves the flow forward; Cancel, Close or any other name leaves the
		// selection screen as it is.
		switch(btnName)
		{
			//	決定
			case "DecideBtn"    : { this.DecideMainCast(); } break;

			//	キャンセル
			case "CancelBtn"	: { /* DO NOTHING */ } break;

			//	閉じる
			case "CloseBtn"		: { /* DO NOTHING */ } break;
		}
	}

    void DecideMainCast()
    {
        // Pages are counted from zero and cast ids from one, so page 0 gives cast id 1 and page 6
        // gives cast id 7.
        m_mainCharaId = m_castSelectBaseMain.GetPageNow() + 1;

        //  次のガチャ演出用に記録する.
        TutorialCastSelectController.decideMainCastId = m_mainCharaId;

        // The server request is made only after the fade-out finishes, so the player cannot touch
        // the selection screen while it runs.
        m_fadeFillter.Out(OnFinishedFadeOutToGatya);
    }

    /// <summary>
    /// The first callback builds the request content and the second runs when RequestCtrl reports
    /// that it has finished.
    /// </summary>
    public void OnFinishedFadeOutToGatya()
    {
        m_requestCtrl.OrderRequest(
            this.OnRequestOrderCreateCardDeck,
            this.OnFinishedRequestOrderCreateCardDeck);
    }

    /// <summary>
    /// Two orders go out with the same cast id: one builds the card deck and one registers that
    /// cast as leader.
    /// </summary>
    private void OnRequestOrderCreateCardDeck()
    {
        //  メインキャラの登録、チームに加えるキャストの登録.
        MonoSingleton<RequestManager>.GetInstance().RequestOrderCreateCardDeck(m_mainCharaId, true, true, false);

        //  メインキャラの設定登録.
        MonoSingleton<RequestManager>.GetInstance().RequestOrderSetLeaderChar(m_mainCharaId, true, true, false);
    }

    /// <summary>
    /// The cast-select part is hidden while the screen is still dark from the earlier fade-out, so
    /// the next phase fades in over a cleared screen.
    /// </summary>
    private void OnFinishedRequestOrderCreateCardDeck()
    {
        m_castSelectBaseMain.gameObject.SetActive(false);

        if(m_controller.startMode == TutorialCastSelectController.CAST_SELECT_MODE.ALL_IN)
        {
            SettingGacha();
        }
        else
        {
            m_controller.SceneMode = TutorialCastSelectController.SCENE_MODE.FINISH;
        }
    }

    //  初期化 : ガチャ演出.
    private void SettingGacha()
    {
        // Reads the static value back in, so this phase also works when the scene was started
        // directly in GACHA mode after an earlier selection.
        m_mainCharaId = TutorialCastSelectController.decideMainCastId;

        //	ガチャ結果
        m_cardResult = new OrderData.GachaResultData();
        m_cardResult.getBox = new List<OrderData.GachaResultData.GetBox>();
        // Always builds exactly seven results from cards 0–6 of the first player deck, so that
        // deck must hold at least seven cards when playerDecks is not null.
        for (int i = 0; i < 7; i++)
        {
            CardData c = null;

            //  取得可能カードデータの先頭...などではなく、
            //  必ずキャストのカードを取得するようにします.
            if (Singleton<UserStatus>.GetInstance().playerDecks != null)
            {
                var deckDetail = Singleton<UserStatus>.GetInstance().playerDecks[0].cardList[i];
                c = deckDetail.cardData;
            }
            else
            {
                // If there is no player deck data, every one of the seven results uses the same
                // test card.
                c = CardData.getTestData(0);
            }
            
            //	カードを取得
            OrderData.GachaResultData.GetBox g = new OrderData.GachaResultData.GetBox();
            g.card = c;
            g.isNew = true;
            // Results are numbered from 1, so the cards get indexes 1 to 7.
            g.index = i + 1;
            m_cardResult.getBox.Add(g);
        }
        m_cardResult.type = GachaData.TYPE.FIRSTSET;

        //  ガチャ演出.
        m_gatyaAnimeBaseMain.Init(m_cardResult);
        m_gatyaAnimeBaseMain.SetFinishedCallback(this.OnFinishedAnimationGacha);
        m_gatyaAnimeBaseMain.gameObject.SetActive(true);

        m_fadeFillter.In(OnFinishedFadeInStartGacha);

        var dorvelioCmnLib = Singleton<DORVELIOCmnLib>.GetInstance();
        dorvelioCmnLib.PlayBGM("bgm_home01");
    }

    /// <summary>
    /// A tap on the screen is routed to OnClickToStartGacha for as long as the gacha opening is
    /// waiting.
    /// </summary>
    public void OnFinishedFadeInStartGacha()
    {
        EventDelegate.Set(m_checkTouch.GetDelegate(), this.OnClickToStartGacha);
        m_checkTouch.enabled = true;
    }

    /// <summary>
    /// Touch is switched off and rebound to message advancing, so the next time MSG_SHOW enables
    /// it, taps drive the character messages.
    /// </summary>
    public void OnClickToStartGacha()
    {
        m_checkTouch.enabled = false;
        EventDelegate.Set(m_checkTouch.GetDelegate(), this.OnClickText);
    }

    public void OnFinishedAnimationGacha()
    {
        m_fadeFillter.Out(OnFinishedFadeOutToGachaTutorial);
    }

    /// <summary>
    /// While the screen is dark, the animation's white filler is hidden and the result list is
    /// shown, using the same seven entries for both of its arguments.
    /// </summary>
    public void OnFinishedFadeOutToGachaTutorial()
    {
        m_gatyaAnimeBaseMain.transform.SafeFind("WhiteFillter").gameObject.SetActive(false);

        m_gatyaShowResultAllMain.Init(m_cardResult.getBox, m_cardResult.getBox);
        m_gatyaShowResultAllMain.gameObject.SetActive(true);
        m_fadeFillter.In(OnFinishedFadeInToGachaTutorialMessage);
    }

    /// <summary>
    /// After the result list is visible, the gacha message opens after a 2.0 s delay that Update
    /// counts down with Time.deltaTime.
    /// </summary>
    public void OnFinishedFadeInToGachaTutorialMessage()
    {
        m_msgWait = 2.0f;
        m_msgMode = MSG_MODE.OPEN_GACHA;
        m_step = TUTORIAL_STEP.MSG_SHOW;
    }

    /// <summary>
    /// Reached from Update when the player has read the gacha message; the window is closed before
    /// the half-second fade-out.
    /// </summary>
    public void OnFinishedDispGachaTutorialMessage()
    {
        m_charaMsgWndCtrl.Close();
        m_fadeFillter.Out(OnFinishedFadeOutDispGachaTutorialMessage, 0.5f);
    }

    public void OnFinishedFadeOutDispGachaTutorialMessage()
    {
        m_gatyaShowResultAllMain.gameObject.SetActive(false);

        // Only ALL_IN goes on to the team screen; a GACHA start ends the scene here.
        if (m_controller.startMode == TutorialCastSelectController.CAST_SELECT_MODE.ALL_IN)
        {
            SettingTeam();
        }
        else
        {
            m_controller.SceneMode = TutorialCastSelectController.SCENE_MODE.FINISH;
        }
    }

    //  初期化 : チーム編成.
    private void SettingTeam()
    {
        // Reads the stored cast id again, so a DECK start uses the cast chosen in an earlier
        // scene.
        m_mainCharaId = TutorialCastSelectController.decideMainCastId;

        EventDelegate.Set(m_checkTouch.GetDelegate(), this.OnClickText);
        // Touch stays off until the first casting message opens (MSG_SHOW turns it on): a tap during the fade-in would be
        // taken for the gacha message's and end in its fade-out, which has no gacha result here.
        m_checkTouch.enabled = false;

        m_castingBaseMain.gameObject.SetActive(true);

        // Shows the first player deck, or a test deck when there is no deck data, in SELECT
        // display mode.
        if (Singleton<UserStatus>.GetInstance().playerDecks != null)
        {
            m_cardDeckFrameMain.Init(Singleton<UserStatus>.GetInstance().playerDecks[0], CardDeckFrame.TYPE.SELECT);
        }
        else
        {
            m_cardDeckFrameMain.Init(DeckData.getTestData(0), CardDeckFrame.TYPE.SELECT);
        }

        m_fadeFillter.In(OnFinishedFadeInDispCasting);

        var dorvelioCmnLib = Singleton<DORVELIOCmnLib>.GetInstance();
        dorvelioCmnLib.PlayBGM("bgm_home01");
    }

    /// <summary>
    /// The casting explanation starts one second after the team screen has faded in.
    /// </summary>
    public void OnFinishedFadeInDispCasting()
    {
        m_msgWait = 1.0f;
        m_msgMode = MSG_MODE.OPEN_CASTING_0;
        m_step = TUTORIAL_STEP.MSG_SHOW;
    }

    /// <summary>
    /// Called once the highlighted message (OPEN_CASTING_1) has been read; it moves straight on to
    /// the final message instead of returning to WAIT.
    /// </summary>
    public void OnFinishedDispCastingTutorialMessage()
    {
        m_msgMode = MSG_MODE.OPEN_TO_MUSICAL;
        m_step = TUTORIAL_STEP.MSG_SHOW;
    }

    /// <summary>
    /// The last message: the window closes, and the end of the fade-out tells the controller the
    /// scene is finished.
    /// </summary>
    public void OnFinishedDispToMusicalMessage()
    {
        m_charaMsgWndCtrl.Close();
        m_fadeFillter.Out(OnFinishedFadeOutToMusical, 0.5f);
    }

    public void OnFinishedFadeOutToMusical()
    {
        m_controller.SceneMode = TutorialCastSelectController.SCENE_MODE.FINISH;
    }

    //  メッセージ送りのタッチ処理.
    public void OnClickText()
    {
        //  タッチ直後は表示を全て完了させることを優先する.
        if (!m_charaMsgWndCtrl.IsDispFinished())
        {
            // If the player taps while text is still appearing, the rest of the text is shown at
            // once and the message is not advanced, so reading it takes a second tap.
            m_charaMsgWndCtrl.SetDispAllMes();

            //  メッセージを全て表示する操作として処理するので、
            //  この場合は「全て消す」ではなく「全て表示する」が優先となる.
            m_checkTouch.enabled = true;
        }
        else
        {
            // Update handles the step change on its next frame, once any m_msgWait delay has run
            // out.
            m_step = TUTORIAL_STEP.CHECK_NEXT;
        }
        //  決定SE再生
        var dorvelioCmnLib = Singleton<DORVELIOCmnLib>.GetInstance();
        // The decide sound plays on every tap, whether the tap completes the text or advances the
        // message.
        dorvelioCmnLib.PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE);
    }

    /// <summary>
    /// Runs one state-machine action per frame at most; for example, m_msgWait = 1.0 at 60 fps
    /// holds everything for about 60 frames before the message opens.
    /// </summary>
    private void Update()
    {
        if (m_msgWait > 0.0f)
        {
            m_msgWait -= Time.deltaTime;
            return;
        }

        switch ((TUTORIAL_STEP)m_step )
        {
            case TUTORIAL_STEP.WAIT:
                break;
            case TUTORIAL_STEP.MSG_SHOW:
                {
                    // Each mode opens its message once, and the step then moves to MSG_WAIT so the
                    // window is not opened again on the next frame.
                    switch ( (MSG_MODE)m_msgMode )
                    {
                        case MSG_MODE.OPEN_GACHA:
                            m_charaMsgWndCtrl.Open(TutorialMessageList[0]);
                            break;

                        case MSG_MODE.OPEN_CASTING_0:
                            m_charaMsgWndCtrl.Open(TutorialMessageList[1]);
                            break;

                        case MSG_MODE.OPEN_CASTING_1:
                            m_attentionArrow.gameObject.SetActive(true);

                            var lib = Singleton<DORVELIOCmnLib>.GetInstance();
                            lib.PlaySE( "yt_79", AdxSoundManager.CueSheetType.COMMON_SE );

                            m_attentionArea.gameObject.SetActive(true);
                            // The mask layer is set to a fixed rectangle while the attention arrow
                            // and area highlight part of the casting screen.
                            m_maskLayerCtrl.Setting(new Rect(-372.0f, 171f, 290.0f, 100.0f));
                            m_charaMsgWndCtrl.Open(TutorialMessageList[2]);
                            break;

                        case MSG_MODE.OPEN_TO_MUSICAL:
                            m_charaMsgWndCtrl.Open(TutorialMessageList[3]);
                            break;
                    }

                    // Touch turns on only after the message has opened, so a tap cannot reach
                    // OnClickText before the window exists.
                    m_checkTouch.enabled = true;
                    m_step = TUTORIAL_STEP.MSG_WAIT;
                }
                break;
            case TUTORIAL_STEP.MSG_WAIT:
                break;
            case TUTORIAL_STEP.CHECK_NEXT:
                {
                    switch ( (MSG_MODE)m_msgMode )
                    {
                        case MSG_MODE.OPEN_GACHA:
                            OnFinishedDispGachaTutorialMessage();
                            break;
                        case MSG_MODE.OPEN_CASTING_0:
                            // Moves from OPEN_CASTING_0 to OPEN_CASTING_1 (value 1 + 1 = 2) and
                            // sets MSG_SHOW, so the highlighted second casting message opens on
                            // the next frame.
                            m_msgMode = (MSG_MODE)m_msgMode + 1;
                            m_step = TUTORIAL_STEP.MSG_SHOW;
                            break;
                        case MSG_MODE.OPEN_CASTING_1:
                            OnFinishedDispCastingTutorialMessage();
                            break;
                        case MSG_MODE.OPEN_TO_MUSICAL:
                            OnFinishedDispToMusicalMessage();
                            break;
                    }

                    // The gacha and final handlers start a fade but leave the step unchanged;
                    // resetting to WAIT stops them from closing the window and starting the fade
                    // again on every frame.
                    if (m_step == TUTORIAL_STEP.CHECK_NEXT)
                    {
                        m_step = TUTORIAL_STEP.WAIT;
                    }
                }
                break;
        }
    }
}
