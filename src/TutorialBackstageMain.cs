/*
 * Drives the backstage tutorial as a state machine stepped once per frame. Setting wires up the
 * message window, the touch checker and the arrow, and must run before Update reaches MSG_SHOW.
 * Each message shown raises m_messageCount, and a tap on fully shown text moves to CHECK_NEXT.
 * From there, the count decides whether to show the next message, point at a door and wait for
 * BackstageMain to report END_KNOCK, or start the enter step and wait for END_IN. OnClickSkip
 * jumps straight to FINISH.
 */
using UnityEngine;
using System.Collections.Generic;

//========================================
// チュートリアル用表示制御                                           
//========================================
public class TutorialBackstageMain : MonoBehaviour
{
	// 状態
	private BackstageMain m_parentMain;
	/// <summary>
	/// Defaults to START, the first enum value, so the flow begins on the first Update.
	/// </summary>
	private TUTORIAL_STEP m_step;

	// チュートリアルメッセージ
	private List<string> m_tutorialMessage;
	private CharaMsgWndCtrl m_charaMsgWndCtrl;
	/// <summary>
	/// Number of messages already opened. CHECK_NEXT branches on this value after ShowMessage has
	/// raised it.
	/// </summary>
	private int m_messageCount;
	private CheckTouch m_checkTouch;
	private Transform m_attentionArrow;

	/// <summary>
	/// Seconds left before WAIT_TO_MSG_SHOW returns to MSG_SHOW; reduced by Time.deltaTime each
	/// frame.
	/// </summary>
	private float m_wait;

	private enum TUTORIAL_STEP
	{
		START,			// 開始
		MSG_SHOW,		// メッセージ表示開始
		MSG_WAIT,		// メッセージ待ち
		CHECK_NEXT,		// 次の行動チェック
		WAIT_TO_MSG_SHOW,	// 次のメッセージ表示待ち

		ATTENTION_DOOR,		// 扉を見る
		PLAY_WAIT_KNOCK,	// 扉を叩く
		PLAY_WAIT_IN,		// 楽屋に入るの待ち

		FINISH,			// 終了
	}

	private string[] testMessage = new string[]{
		"[chara:1][face:2][black]ここは俺たちメインキャラの7人と触れ合える[red]楽屋[black]だよ。[wait:30][br][black]今から楽屋の使い方について説明するね！[wait:30][br]",
		"[chara:1][face:1][black]楽屋では[red]差し入れ[black]を渡して[red]テンション[black]を上げることができるよ。[wait:30][br][black]試しに扉をノックして、誰か呼んでみようか。[wait:30][br]",
		"[chara:1][face:1][black]扉をノックすると[red]7人のうちの誰か[black]が出てきてくれるんだ！[wait:30][br][red]もう一度同じ場所をタップ[black]すると、部屋に入れてくれるよ。[wait:30][br]",
		"[chara:1][face:1][black]楽屋は基本的に[red]1日に5回まで[black]しか入れないんだけど、[wait:30][br][black]今回はノーカウントにしておくね。[wait:30][br]",
		"[chara:1][face:1][black]違う扉をノックすれば、他に誰がいるか確認できるけど、[wait:30][br][black]今回は伊織をタップしてみよう！[wait:30][br]",
	};
	private enum MESSAGE_STEP
	{
		START,
		INFO_SUB,
		INFO_BACKSTAGE_0,
		INFO_BACKSTAGE_1,
		INFO_IDOL,
		FINISH,
	}

	/// <summary>
	/// Paired by index with attentionRotateList, whose value is used as a z angle in degrees.
	/// </summary>
	private Vector3[] attentionPosList = new Vector3[]{
		new Vector3(-126, 208, 0),
	};

	private float[] attentionRotateList = new float[]{
		270,
	};

	// 初期化処理
	public void Setting(BackstageMain parent_)
	{
		m_parentMain = parent_;

		Transform tutorial = transform.SafeFind("Tutorial");
		tutorial.gameObject.SetActive(true);

		// メッセージセット作成
		m_tutorialMessage = new List<string>();

		m_charaMsgWndCtrl = tutorial.SafeFind("CharacterMessageWindow").GetSafeComponent<CharaMsgWndCtrl>();
		m_charaMsgWndCtrl.SetDispFinishCallback(OnDispFinishedText);

		m_checkTouch = Singleton<TheaterComponent>.GetInstance().menuCtrl.GetCheckTouchCtrl();
		// EventDelegate.Set replaces any delegates already on the list, so taps reach only
		// OnClickText.
		EventDelegate.Set(m_checkTouch.GetDelegate(), OnClickText);

		m_attentionArrow = tutorial.SafeFind("AttentionArrow");

		for(int idx = 0; idx < testMessage.Length; idx++)
		{
			m_tutorialMessage.Add(testMessage[idx]);
		}

		m_messageCount = 0;
	}

	// メッセージワンドウクリック
	public void OnClickText()
	{
		// A tap while text is still being revealed shows the rest at once; only a tap on fully
		// shown text moves on to CHECK_NEXT.
		if(!m_charaMsgWndCtrl.IsDispFinished())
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

	// テキスト表示終了コールバック
	public void OnDispFinishedText()
	{
	}

	// スキップボタンクリック
	public void OnClickSkip()
	{
		Singleton<TheaterComponent>.GetInstance().tutorialMenuCtrl.SceneMode = TutorialMenuController.SCENE_MODE.FINISH;
		m_step = TUTORIAL_STEP.FINISH;
	}

	// 注目矢印位置セット
	private void SetAttentionArrow(Vector3 pos_, float rotate_)
	{
		ShowAttentionArrow(true);
		m_attentionArrow.localPosition = pos_;
		m_attentionArrow.eulerAngles = new Vector3(0, 0, rotate_);
	}

	// 注目矢印の表示
	private void ShowAttentionArrow(bool flag_)
	{
		m_attentionArrow.gameObject.SetActive(flag_);
	}

	// メッセージ表示
	private bool ShowMessage()
	{
		// Returns false and leaves the step unchanged once all messages have been shown.
		if(m_messageCount >= m_tutorialMessage.Count)
		{
			return false;
		}

		m_charaMsgWndCtrl.Open(m_tutorialMessage[m_messageCount]);
		m_messageCount++;
		m_checkTouch.enabled = true;

		m_step = TUTORIAL_STEP.MSG_WAIT;

		return true;
	}

	// 更新
	void Update()
	{
		switch(m_step)
		{
		// 開始
		case TUTORIAL_STEP.START:
			m_step = TUTORIAL_STEP.MSG_SHOW;
			break;
		// メッセージ表示開始
		case TUTORIAL_STEP.MSG_SHOW:
			ShowMessage();
			break;
		// メッセージ待ち
		case TUTORIAL_STEP.MSG_WAIT:
			break;
		// 次の進行チェック
		case TUTORIAL_STEP.CHECK_NEXT:
			// Example flow: after message 1 the count is 1 and the default case shows message 2.
			// At 2 the door sequence starts, and after the knock the count rises through 3 and 4.
			// At 5, BackstageMain is told to start the enter step. A count of 0 leaves the step at
			// CHECK_NEXT.
			switch(m_messageCount)
			{
			case 0:
				break;
			case 2:
				m_step = TUTORIAL_STEP.ATTENTION_DOOR;
				break;
			case 5:
				m_parentMain.TutorialSettingIn();
				m_step = TUTORIAL_STEP.PLAY_WAIT_IN;
				break;
			default:
				m_step = TUTORIAL_STEP.MSG_SHOW;
				break;
			}
			break;
		case TUTORIAL_STEP.WAIT_TO_MSG_SHOW:
			m_wait -= Time.deltaTime;
			if(m_wait <= 0)
			{
				m_step = TUTORIAL_STEP.MSG_SHOW;
			}
			break;
		// 扉を叩く
		case TUTORIAL_STEP.ATTENTION_DOOR:
			// The arrow, sound and knock setup all happen in this one frame, and then the step
			// moves on, so they run only once.
			SetAttentionArrow(attentionPosList[0], attentionRotateList[0]);
			Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_79", AdxSoundManager.CueSheetType.COMMON_SE, false);
			m_parentMain.TutorialSettingKnock();
			m_step = TUTORIAL_STEP.PLAY_WAIT_KNOCK;
			break;
		case TUTORIAL_STEP.PLAY_WAIT_KNOCK:
			if(m_parentMain.GetTutorialStep() == BackstageMain.TUTORIAL_STEP.END_KNOCK)
			{
				// Pauses one second after the knock before the third message opens.
				m_wait = 1.0f;
				ShowAttentionArrow(false);
				m_step = TUTORIAL_STEP.WAIT_TO_MSG_SHOW;
			}
			break;
		// 楽屋入場待ち
		case TUTORIAL_STEP.PLAY_WAIT_IN:
			if(m_parentMain.GetTutorialStep() == BackstageMain.TUTORIAL_STEP.END_IN)
			{
				// Closes the message window once BackstageMain reports that the room has been
				// entered.
				m_charaMsgWndCtrl.Close();
				m_step = TUTORIAL_STEP.FINISH;
			}
			break;
		// 終了
		case TUTORIAL_STEP.FINISH:
			break;
		}
	}
}
