/*
 * Runs a story scene on top of a story view component: it loads a script, fades the scene in,
 * forwards taps and menu presses to the view, and fades out at the end. Enabling the object starts
 * the sequence: OnEnable covers the screen and loads any preset script. Update waits for the
 * view's preload, then SetBeginAnim fades in and CallStartScene begins play. Taps, auto play
 * (Update) and skip modes (LateUpdate) all advance scenes through SkipEnd. When no scene is left,
 * SkipEnd runs a chain of reward window, love-story dialogs, result window, then SetSceneEnd,
 * which calls the end callback. The inherited m_isDecide flag blocks input while a transition or
 * closing tween runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;

public class StorySceneMain : MenuBase
{
	public delegate void SceneEndCallback();
	/// <summary>
	/// Called from EventSceneEnd after the fade-out finishes and the view is disposed; it may stay
	/// null.
	/// </summary>
	private SceneEndCallback m_SceneEndCallbackFunc;

	/// <summary>
	/// BGM that was playing when the scene started, resumed in EventSceneEnd unless it is empty.
	/// </summary>
	private string m_restoreBgmName = string.Empty;
	private bool m_bEnableMenuBtn;

	public UITweener[] ActiveTweeners;
	public GameObject FadeMaskFull;

	public GameObject GuardMask;
	public GameObject GuardMaskTop;
	public GameObject MenuBtn;
	public GameObject SkipBtn;

	public StorySceneView m_StorySceneView;

	public GameObject SubMenuListBase;

	public GameObject TextLogListBase;
	public GameObject TextLogList;
	public GameObject TextLogFramePrefab;

	public GameObject VolumeSettingBase;
	public ContainerSwitchCtrl AutoPlayToggleSw;

	private CriAtomSource logVoice;

	private List<GameObject> TextLogFrameObjList = new List<GameObject>();

	/// <summary>
	/// Set by a tap on fully typed text, separate from m_bAutoSkip; either flag makes LateUpdate
	/// advance scenes at 100x time scale.
	/// </summary>
	private bool m_bTapSkip;

	private bool m_bOpenRewardWindow;
	private TextureAssetCallBack m_rewardIconTexCb;
	private UITexture m_rewardIconTex;

	public GameObject ResultFrame;
	public GameObject ResultFrameS;
	public OpenStoryDialogController ResultOpenStory;

	public GameObject RewardFrame;

	private GiftData.GiftResult gift_result = new GiftData.GiftResult();
	private bool m_bOpenResultWindow;
	/// <summary>
	/// Index of the next entry of gift_result.love_storyList to show; SetResultData resets it to 0.
	/// </summary>
	private int m_openstorylist_count;

	private bool m_bAutoPlay;
	private bool m_bAutoSkip;

	private bool m_bDispOff;

	/// <summary>
	/// Filename stored by LoadScriptPreset and loaded, then cleared, on the next OnEnable.
	/// </summary>
	private string preset_script_name = string.Empty;

	private bool start_wait;
	/// <summary>
	/// Seconds of idle time before auto play advances; Update resets it to 2.0, or 0.5 while a
	/// voice plays.
	/// </summary>
	private float auto_timer = 2.0f;

	public void SetSceneEndCallback(SceneEndCallback _func)
	{
		m_SceneEndCallbackFunc = _func;
	}

	/// <summary>
	/// Shows either the menu button or the skip button, never both; TapTextArea and CallStartScene
	/// reuse the stored flag when they restore the menu button.
	/// </summary>
	public void EnableMenuBtn(bool _flg)
	{
		m_bEnableMenuBtn = _flg;
		MenuBtn.SetActive(m_bEnableMenuBtn);
		SkipBtn.SetActive(!m_bEnableMenuBtn);
	}

	/// <summary>
	/// Handles one tap in priority order: show the hidden text area again, else cancel auto skip,
	/// else skip. Only one of these actions runs per tap.
	/// </summary>
	public void TapTextArea()
	{
		if (m_isDecide == true)
			return;

		if (m_bDispOff == true)
		{
			m_StorySceneView.DispTextArea(true);
			MenuBtn.SetActive(m_bEnableMenuBtn);
			m_bDispOff = false;
		}
		else if (m_bAutoSkip == true)
		{
			m_bAutoSkip = false;
			Time.timeScale = 1.0f;
		}
		else
		{
			if (m_StorySceneView.isTapSkipEnable())
			{
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01", false);

				// With the text fully shown, the tap starts a fast-forward of the whole scene.
				// LateUpdate then calls SkipEnd once the view is idle. A second tap during this
				// does nothing.
				if (m_StorySceneView.isTextActive() == false)
				{
					if (m_bTapSkip == false)
					{
						Time.timeScale = 100.0f;
						m_bTapSkip = true;
						m_bAutoSkip = false;
						m_StorySceneView.StopAutoSkip();
					}
				}
				else
				{
					// Text is still typing, so the tap only completes the current text.
					m_StorySceneView.SkipText();
				}
			}
		}
	}

	/// <summary>
	/// Finishes the current scene and advances; callers are the skip modes, auto play, and the end
	/// of the reward, result and story windows.
	/// </summary>
	public void SkipEnd()
	{
		m_bTapSkip = false;
		m_StorySceneView.SkipScene();
		// Auto skip keeps 100x time scale across scenes; tap skip drops back to normal speed after
		// one scene.
		if (m_bAutoSkip == false)
		{
			Time.timeScale = 1.0f;
		}

		// No next scene means the script is over. Auto play and skip are turned off and input is
		// locked before the end windows open.
		if (!m_StorySceneView.SetNextScene())
		{
			m_bAutoPlay = false;
			auto_timer = 2.0f;
			m_StorySceneView.SetTextAutoEnable(m_bAutoPlay);
			m_bAutoSkip = false;
			Time.timeScale = 1.0f;
			m_isDecide = true;

			// The reward window comes first; its close path calls SkipEnd again with the reward
			// flag cleared, so the result window or the fade-out follows.
			if (m_bOpenRewardWindow == true)
				OpenRewardWindow();
			else if (m_bOpenResultWindow == true)
				OpenResultWindow();
			else
				SetSceneEnd();
		}
	}

	/// <summary>
	/// Fade-in completion callback: discards log frames from a previous run, stops the BGM, starts
	/// the view, and unlocks input. The auto-play setting is re-read from PlayerPrefs here.
	/// </summary>
	public void CallStartScene()
	{
		foreach (GameObject go in TextLogFrameObjList)
		{
			Destroy(go);
		}
		TextLogFrameObjList.Clear();

		m_restoreBgmName = AdxSoundManager.GetInstance().GetCurrentBgmName();

		AdxSoundManager.GetInstance().Stop(AdxSoundManager.CueSheetType.BGM);

		FadeMaskFull.SetActive(false);

		m_bDispOff = false;
		MenuBtn.SetActive(m_bEnableMenuBtn);

		m_StorySceneView.StartScene();

		m_bAutoPlay = PlayerPrefs.GetInt("OptionStoryAutoPlay", 0) == 1;
		m_StorySceneView.SetTextAutoEnable(m_bAutoPlay);
		auto_timer = 2.0f;

		m_isDecide = false;
	}

	/// <summary>
	/// Fades FadeMaskFull from alpha 0 to 1 over one second, then EventSceneEnd runs through the
	/// tween's one-shot finish delegate.
	/// </summary>
	private void SetSceneEnd()
	{
		m_StorySceneView.EndScene();
		FadeMaskFull.SetActive(true);
		TweenAlpha ta = null;
		SetTweenAlpha(FadeMaskFull, ref ta, 0.0f, 1.0f, 1.0f, UITweener.Method.EaseIn);
		EventDelegate ed = new EventDelegate();
		ed.Set(this, "EventSceneEnd");
		EventDelegate.Add(ta.onFinished, ed, true);
	}

	public void EventSceneEnd()
	{
		m_StorySceneView.Dispose();

		if (m_restoreBgmName != string.Empty)
		{
			AdxSoundManager.GetInstance().PlayBgm(m_restoreBgmName, false);
		}

		if (m_SceneEndCallbackFunc != null)
			m_SceneEndCallbackFunc();
	}

	/// <summary>
	/// Texture load callback: shows the icon and hides the sibling "IconLd" object that covers it
	/// during loading.
	/// </summary>
	public void IconTexLoaded(UITexture _tex)
	{
		_tex.gameObject.SetActive(true);
		_tex.gameObject.transform.parent.FindChild("IconLd").gameObject.SetActive(false);
	}

	/// <summary>
	/// Null or NONE rewards leave m_bOpenRewardWindow unchanged, so SkipEnd skips the reward
	/// window. The label reads name×count, e.g. "Ticket×3".
	/// </summary>
	public void SetRewardData(AssetData.Asset _reward)
	{
		if (_reward == null)
			return;
		if (_reward.assetType == AssetData.AssetType.NONE)
			return;

		m_bOpenRewardWindow = true;

		GameObject go = RewardFrame;
		Transform t1 = go.transform.FindChild("ItemFrame/Icon");
		m_rewardIconTex = t1.GetSafeComponent<UITexture>();
		t1.gameObject.SetActive(false);
		go.transform.FindChild("ItemFrame/IconLd").gameObject.SetActive(true);
		// The icon stays hidden behind IconLd until the callback passes the loaded texture to
		// IconTexLoaded.
		m_rewardIconTexCb = new TextureAssetCallBack(ref m_rewardIconTex, _reward.fileIconS, IconTexLoaded);

		go.transform.FindChild("ItemFrame/Name").GetSafeComponent<UILabel>().text = _reward.assetName + "×" + _reward.assetNum.ToString();
	}
	/// <summary>
	/// Clears onFinished so a SetDisable delegate left from an earlier close cannot hide the frame.
	/// Then it plays forward, rewinds and plays forward again, so the tween always starts from its
	/// beginning.
	/// </summary>
	private void OpenRewardWindow()
	{
		GuardMask.SetActive(true);

		RewardFrame.SetActive(true);

		UITweener ut = RewardFrame.GetSafeComponent<UITweener>();

		ut.onFinished.Clear();
		ut.PlayForward();
		ut.ResetToBeginning();
		ut.PlayForward();
	}

	/// <summary>
	/// The flag check makes repeated close presses harmless. After the reverse tween the frame
	/// disables itself through its ActiveCtrl. Any love-story dialogs open next; with none, SkipEnd
	/// continues the end chain.
	/// </summary>
	public void CloseRewardWindow()
	{
		if (m_bOpenRewardWindow == false)
			return;

		m_bOpenRewardWindow = false;

		GuardMask.SetActive(false);

		UITweener ut = RewardFrame.GetSafeComponent<UITweener>();
		EventDelegate ed1 = new EventDelegate();
		ed1.Set(RewardFrame.GetSafeComponent<ActiveCtrl>(), "SetDisable");
		EventDelegate.Add(ut.onFinished, ed1, true);
		ut.PlayReverse();
		ut.ResetToBeginning();
		ut.PlayReverse();

		if (OpenResultOpenStoryWindow() == false)
		{
			m_isDecide = false;
			SkipEnd();
		}
	}

	/// <summary>
	/// Null leaves the result window off. A new result restarts the love-story dialog walk from the
	/// first entry.
	/// </summary>
	public void SetResultData(GiftData.GiftResult _result)
	{
		if (_result == null)
			return;

		m_bOpenResultWindow = true;
		gift_result = _result;
		m_openstorylist_count = 0;
	}
	public bool IsOpenResultWindow()
	{
		return ResultFrame.activeSelf || ResultFrameS.activeSelf;
	}

	/// <summary>
	/// Uses the full frame when love points rose, else the smaller ResultFrameS. Tension, the
	/// result banner and one effect are set on whichever frame is used. After the open tween
	/// finishes, the frame's StartAnim runs.
	/// </summary>
	private void OpenResultWindow()
	{
		GuardMask.SetActive(true);

		GameObject go;
		StoryResultFrame srf;

		if (gift_result.love_up != 0)
		{
			go = ResultFrame;
			srf = go.GetSafeComponent<StoryResultFrame>();

			go.SetActive(true);

			//ラブレベルを表記する
			srf.SetHeart(gift_result.love_before - 100, gift_result.love_after - 100);

			string _heartlabel;
			// Love values are in steps of 100 per level, so with lovelyLvMax 5 any love_before of
			// 500 or more shows MAX instead of the gain.
			if (gift_result.love_before >= (gift_result.lovelyLvMax * 100))
			{
				_heartlabel = "[000000]・ラブLvが[ff0000]MAX[-]です";
			}
			else
			{
				_heartlabel = "[000000]・ラブptが[ff0000]" + gift_result.love_up.ToString() + "[-]アップ！";
			}
			go.transform.FindChild("HeartLabel").GetSafeComponent<UILabel>().text = _heartlabel;
		}
		else
		{
			go = ResultFrameS;
			srf = go.GetSafeComponent<StoryResultFrame>();

			go.SetActive(true);
		}

		srf.SetTension(gift_result.tension_before, gift_result.tension_after);

		string _tensionlabel;
		int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
		int _stageLv = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
		MasterData.UserDataSystem _userDataSystemle = Singleton<MasterStatus>.GetInstance().GetUserDataSystem(now, _stageLv);
		int _tensionLimit = _userDataSystemle.tension_limit;
		// The tension limit comes from master data for the current time and the player's system
		// level. Below it the gain is shown, e.g. before 30, after 45 gives "15".
		if (gift_result.tension_before < _tensionLimit)
		{
			_tensionlabel = "[000000]・テンションゲージが[ff0000]" + (gift_result.tension_after - gift_result.tension_before).ToString() + "[-]アップ！";
		}
		else
		{
			_tensionlabel = "[000000]・テンションゲージが[ff0000]MAX[-]です！";
		}
		go.transform.FindChild("TensionGaugeBase/PointLabel").GetSafeComponent<UILabel>().text = _tensionlabel;


		RenderQueueModifier rqm = go.GetSafeComponent<RenderQueueModifier>();

		// Clears the modifier and destroys effects left in "Effect" from an earlier opening before
		// a new effect is added.
		rqm.Clear();

		Transform tr = go.transform.FindChild("Effect");
		foreach (Transform child in tr)
		{
			Destroy(child.gameObject);
		}

		GameObject effect;
		GameObject np;
		// _GREAT and _GOOD pick their own banner and effect; every other result type falls through
		// to the happy one.
		if (gift_result.result == GiftData.GiftResult.RESULT_TYPE._GREAT)
		{
			go.transform.FindChild("ReFavorite").gameObject.SetActive(false);
			go.transform.FindChild("ReHappy").gameObject.SetActive(false);
			np = go.transform.FindChild("ReMarvel").gameObject;
			np.SetActive(true);
			effect = Resources.Load<GameObject>("Live2D/effect/eff_win_marvellous");
		}
		else if (gift_result.result == GiftData.GiftResult.RESULT_TYPE._GOOD)
		{
			go.transform.FindChild("ReMarvel").gameObject.SetActive(false);
			go.transform.FindChild("ReHappy").gameObject.SetActive(false);
			np = go.transform.FindChild("ReFavorite").gameObject;
			np.SetActive(true);
			effect = Resources.Load<GameObject>("Live2D/effect/eff_win_favorite");
		}
		else
		{
			go.transform.FindChild("ReMarvel").gameObject.SetActive(false);
			go.transform.FindChild("ReFavorite").gameObject.SetActive(false);
			np = go.transform.FindChild("ReHappy").gameObject;
			np.SetActive(true);
			effect = Resources.Load<GameObject>("Live2D/effect/eff_win_happy");
		}

		// The copy takes the prefab's local scale and position after parenting, so it sits under
		// Effect the way the prefab is laid out.
		GameObject _go = (GameObject)Instantiate(effect);
		_go.transform.parent = tr;
		_go.transform.localScale = effect.transform.localScale;
		_go.transform.localPosition = effect.transform.localPosition;
		_go.SetActive(true);

		// The render-queue modifier is pointed at the banner chosen above, then reset.
		rqm.m_target = np.GetSafeComponent<UIWidget>();
		rqm.Reset();

		UITweener ut = go.GetSafeComponent<UITweener>();

		ut.onFinished.Clear();
		EventDelegate ed1 = new EventDelegate();
		ed1.Set(srf, "StartAnim");
		EventDelegate.Add(ut.onFinished, ed1, true);
		ut.PlayForward();
		ut.ResetToBeginning();
		ut.PlayForward();
	}
	/// <summary>
	/// Closes whichever frame is active. It clears onFinished first, so the StartAnim delegate from
	/// opening cannot fire again on the reverse tween.
	/// </summary>
	public void CloseResultWindow()
	{
		if (m_bOpenResultWindow == false)
			return;

		m_bOpenResultWindow = false;

		GuardMask.SetActive(false);

		GameObject go;
		if (ResultFrame.activeSelf == true)
			go = ResultFrame;
		else
			go = ResultFrameS;

		UITweener ut = go.GetSafeComponent<UITweener>();
		ut.onFinished.Clear();
		EventDelegate ed1 = new EventDelegate();
		ed1.Set(go.GetSafeComponent<ActiveCtrl>(), "SetDisable");
		EventDelegate.Add(ut.onFinished, ed1, true);
		ut.PlayReverse();
		ut.ResetToBeginning();
		ut.PlayReverse();

		if (OpenResultOpenStoryWindow() == false)
		{
			m_isDecide = false;
			SkipEnd();
		}
	}
	/// <summary>
	/// Opens the next love-story dialog and returns true, or returns false when the list is null,
	/// empty or used up. Each dialog's finish calls CloseResultOpenStoryWindow, which calls this
	/// again, so the dialogs open one after another.
	/// </summary>
	private bool OpenResultOpenStoryWindow()
	{
		if (gift_result.love_storyList == null || gift_result.love_storyList.Count <= 0)
			return false;

		if (m_openstorylist_count >= gift_result.love_storyList.Count)
			return false;

		EventDelegate ed = new EventDelegate();
		ed.Set(this, "CloseResultOpenStoryWindow");
		ResultOpenStory.m_finishCallback = ed;

		ResultOpenStory.OpenDialog(DramaData.STORY_TYPE.LOVELY, gift_result.love_storyList[m_openstorylist_count], true);

		m_openstorylist_count++;

		return true;
	}
	/// <summary>
	/// Finish callback of each love-story dialog; after the last one, input is unlocked and SkipEnd
	/// continues the end chain.
	/// </summary>
	public void CloseResultOpenStoryWindow()
	{
		if (OpenResultOpenStoryWindow() == false)
		{
			m_isDecide = false;
			SkipEnd();
		}
	}

	/// <summary>
	/// Opening the sub menu stops auto play and any auto skip, so the story does not advance behind
	/// it.
	/// </summary>
	public void PressOpenSubMenuList()
	{
		if (m_isDecide == true)
			return;

		GuardMask.SetActive(true);

		SubMenuListBase.SetActive(true);

		UITweener ut = SubMenuListBase.GetSafeComponent<UITweener>();

		ut.onFinished.Clear();
		ut.PlayForward();
		ut.ResetToBeginning();
		ut.PlayForward();

		m_bAutoPlay = false;
		m_StorySceneView.SetTextAutoEnable(m_bAutoPlay);
		m_bAutoSkip = false;
		Time.timeScale = 1.0f;
	}
	public void PressCloseSubMenuList()
	{
		// Locks input until the reverse tween finishes and CloseSubMenuList runs.
		m_isDecide = true;
		UITweener ut = SubMenuListBase.GetSafeComponent<UITweener>();
		EventDelegate ed = new EventDelegate();
		ed.Set(this, "CloseSubMenuList");
		EventDelegate.Add(ut.onFinished, ed, true);
		ut.PlayReverse();
		ut.ResetToBeginning();
		ut.PlayReverse();
	}
	public void CloseSubMenuList()
	{
		SubMenuListBase.SetActive(false);

		GuardMask.SetActive(false);

		// Auto play comes back from the saved option, so a toggle change in the menu takes effect
		// here.
		m_bAutoPlay = PlayerPrefs.GetInt("OptionStoryAutoPlay", 0) == 1;
		m_StorySceneView.SetTextAutoEnable(m_bAutoPlay);

		m_isDecide = false;
	}

	/// <summary>
	/// Adds frames only for log entries beyond those already built, so reopening keeps old frames.
	/// Frames are spaced 160 units apart, e.g. entry 2 at y = -320.
	/// </summary>
	private void SetupTextLogList()
	{
		int CurrentTextLogFrameObjListCount = TextLogFrameObjList.Count;
		int TextLogDataListCount = m_StorySceneView.TextLogDataList.Count;
		if (CurrentTextLogFrameObjListCount < TextLogDataListCount)
		{
			for (int i = CurrentTextLogFrameObjListCount; i < TextLogDataListCount; i++)
			{
				GameObject obj = (GameObject)GameObject.Instantiate(TextLogFramePrefab);
				obj.transform.parent = TextLogList.transform;
				obj.transform.localScale = new Vector3(1F, 1F, 1F);
				obj.transform.localPosition = new Vector3(0F, -160F * i, 0F);
				obj.name = "TextLogFrame" + i.ToString();

				obj.transform.FindChild("LabelName").GetSafeComponent<UILabel>().text = m_StorySceneView.TextLogDataList[i].name;
				obj.transform.FindChild("LabelText").GetSafeComponent<UILabel>().text = "[000000]" + m_StorySceneView.TextLogDataList[i].text;

				GameObject voicegobj = obj.transform.FindChild("VoiceBtn").gameObject;
				if (m_StorySceneView.TextLogDataList[i].voices.Count > 0)
				{
					voicegobj.SetActive(true);
					BtnMessageOnClickID bm = voicegobj.GetSafeComponent<BtnMessageOnClickID>();
					// The button reports its entry index to this object, and
					// TextLogVoiceBtnOnClickID uses it to look up the voices.
					bm.ID = i;
					bm.OnClickNotify = this.gameObject;
				}
				else
				{
					voicegobj.SetActive(false);
				}

				TextLogFrameObjList.Add(obj);
			}

			UIScrollView sv = TextLogList.GetSafeComponent<UIScrollView>();
			// With more than three entries the list is pinned to the bottom (newest), otherwise to
			// the top. This runs only when frames were added.
			if (TextLogDataListCount > 3)
			{
				sv.contentPivot = UIWidget.Pivot.Bottom;
			}
			else
			{
				sv.contentPivot = UIWidget.Pivot.Top;
			}
			sv.ResetPosition();
		}
	}

	public void PressOpenTextLogList()
	{
		if (m_isDecide == true)
			return;

		GuardMaskTop.SetActive(true);

		TextLogListBase.SetActive(true);
		TextLogListBase.transform.localScale = Vector3.one;
		SetupTextLogList();

		UITweener ut = TextLogListBase.GetSafeComponent<UITweener>();

		ut.onFinished.Clear();
		ut.PlayForward();
		ut.ResetToBeginning();
		ut.PlayForward();
	}
	/// <summary>
	/// Locks input until the closing tween ends, and stops any log voice that is playing.
	/// </summary>
	public void PressCloseTextLogList()
	{
		m_isDecide = true;
		UITweener ut = TextLogListBase.GetSafeComponent<UITweener>();
		EventDelegate ed = new EventDelegate();
		ed.Set(this, "CloseTextLogList");
		EventDelegate.Add(ut.onFinished, ed, true);
		ut.PlayReverse();
		ut.ResetToBeginning();
		ut.PlayReverse();

		logVoice.Stop();
	}
	public void CloseTextLogList()
	{
		TextLogListBase.SetActive(false);

		GuardMaskTop.SetActive(false);

		m_isDecide = false;
	}
	/// <summary>
	/// Stops the current log voice, then assigns and plays each cue of the entry in list order on
	/// the one logVoice source.
	/// </summary>
	public void TextLogVoiceBtnOnClickID(int _id)
	{
		logVoice.Stop();
		foreach (string cuename in m_StorySceneView.TextLogDataList[_id].voices)
		{
			logVoice.cueName = cuename;
			logVoice.Play();
		}
	}

	/// <summary>
	/// Like the text log, this uses GuardMaskTop rather than GuardMask, with the same
	/// lock-then-close pattern.
	/// </summary>
	public void PressOpenVolumeSetting()
	{
		if (m_isDecide == true)
			return;

		GuardMaskTop.SetActive(true);

		VolumeSettingBase.SetActive(true);

		UITweener ut = VolumeSettingBase.GetSafeComponent<UITweener>();

		ut.onFinished.Clear();
		ut.PlayForward();
		ut.ResetToBeginning();
		ut.PlayForward();
	}
	public void PressCloseVolumeSetting()
	{
		m_isDecide = true;
		UITweener ut = VolumeSettingBase.GetSafeComponent<UITweener>();
		EventDelegate ed = new EventDelegate();
		ed.Set(this, "CloseVolumeSetting");
		EventDelegate.Add(ut.onFinished, ed, true);
		ut.PlayReverse();
		ut.ResetToBeginning();
		ut.PlayReverse();
	}
	public void CloseVolumeSetting()
	{
		VolumeSettingBase.SetActive(false);

		GuardMaskTop.SetActive(false);

		m_isDecide = false;
	}

	/// <summary>
	/// Turns auto play on for this run only; the saved option is written only by the toggle handler
	/// below.
	/// </summary>
	public void PressAutoMode()
	{
		m_bAutoPlay = true;
		m_StorySceneView.SetTextAutoEnable(m_bAutoPlay);
	}
	/// <summary>
	/// NGUI sets UIProgressBar.current during the change callback; only the saved option changes
	/// here, and it is applied in CallStartScene or CloseSubMenuList.
	/// </summary>
	public void OnValueChangeAutoPlaySw()
	{
		if (UIProgressBar.current == null)
			return;

		ContainerSwitchCtrl sw = UIProgressBar.current as ContainerSwitchCtrl;

		PlayerPrefs.SetInt("OptionStoryAutoPlay", sw.valueSw == true ? 1 : 0);
	}

	/// <summary>
	/// Runs at 100x time scale; LateUpdate keeps calling SkipEnd until a tap, the sub menu or the
	/// script end cancels it.
	/// </summary>
	public void PressSkipMode()
	{
		m_bAutoSkip = true;
		Time.timeScale = 100.0f;
	}

	/// <summary>
	/// Hides the text area and menu button; the next tap only restores them.
	/// </summary>
	public void PressDispOff()
	{
		m_bDispOff = true;
		MenuBtn.SetActive(false);
		m_StorySceneView.DispTextArea(false);
	}

	/// <summary>
	/// Deactivating the object triggers OnDisable, which saves the sound volume.
	/// </summary>
	public void SetEnd()
	{
		m_isDecide = true;
		this.gameObject.SetActive(false);

		FadeMaskFull.SetActive(false);
	}

	/// <summary>
	/// Covers the screen and makes Update poll the view's preload before fading in.
	/// </summary>
	private void SetBeginAnimWait()
	{
		FadeMaskFull.SetActive(true);
		start_wait = true;
	}

	/// <summary>
	/// Fades the mask from 1 to 0 over one second and restarts every ActiveTweener. Input stays
	/// locked until the fade's finish calls CallStartScene.
	/// </summary>
	private void SetBeginAnim()
	{
		FadeMaskFull.SetActive(true);
		TweenAlpha ta = null;
		SetTweenAlpha(FadeMaskFull, ref ta, 1.0f, 0.0f, 1.0f, UITweener.Method.EaseIn);
		EventDelegate ed = new EventDelegate();
		ed.Set(this, "CallStartScene");
		EventDelegate.Add(ta.onFinished, ed, true);

		foreach (UITweener ut in ActiveTweeners)
		{
			ut.Play(true);
			ut.ResetToBeginning();
			ut.Play(true);
		}

		m_isDecide = true;
	}

	/// <summary>
	/// Adds a CriAtomSource for log voices if none is set, starts with the skip button shown, and
	/// wires the auto-play toggle to the saved option.
	/// </summary>
	void Awake()
	{
		m_isDecide = false;
		start_wait = false;

		preset_script_name = string.Empty;

		if (logVoice == null)
		{
			logVoice = this.gameObject.AddComponent<CriAtomSource>();
		}

		EnableMenuBtn(false);

		AutoPlayToggleSw.m_onChangeValueSw = new EventDelegate(new EventDelegate.Callback(OnValueChangeAutoPlaySw));
		AutoPlayToggleSw.valueSw = PlayerPrefs.GetInt("OptionStoryAutoPlay", 0) == 1;

		m_bAutoPlay = false;
	}
	/// <summary>
	/// Each activation begins with the preload wait; the preset script is loaded after that wait is
	/// armed.
	/// </summary>
	void OnEnable()
	{
		System.GC.Collect();
		AssetbundleLoader.UnloadUnusedAssets();

		SetBeginAnimWait();

		if (preset_script_name != string.Empty)
		{
			LoadScript(preset_script_name);
			preset_script_name = string.Empty;
		}
	}
	void OnDisable()
	{
		System.GC.Collect();
		AssetbundleLoader.UnloadUnusedAssets();

		//ボリューム保存
		if (AdxSoundManager.GetInstance(false) != null)
		{
			AdxSoundManager.GetInstance().SaveVolume();
		}
	}

	/// <summary>
	/// Stores the name for the next OnEnable instead of loading now.
	/// </summary>
	public void LoadScriptPreset(string _filename)
	{
		preset_script_name = _filename;
	}
	public void LoadScript(string _filename)
	{
		m_StorySceneView.Init();
		StartCoroutine(coLoadAdxScript(_filename));
	}
	/// <summary>
	/// Any "pd_" in the name selects the gift folder, e.g. "pd_01" gives "drama/gift/pd_01.txt".
	/// The file is decoded as UTF-16, and a leading U+FEFF byte-order mark is removed. A load error
	/// uses the bundled not-found script instead.
	/// </summary>
	public IEnumerator coLoadAdxScript(string _filename)
	{
		string path;
		if (_filename.IndexOf("pd_") >= 0)
		{
			path = "drama/gift/";
		}
		else
		{
			path = "drama/story/";
		}
		CriFsLoadFileRequest request = CriFsUtility.LoadFile(AdxFileManager.GetInstance().GetBinder(), path + _filename + ".txt", 1048576);

		yield return request.WaitForDone(this);

		string _script;
		if (request.error == null)
		{
			Encoding enc = Encoding.GetEncoding("utf-16");
			_script = enc.GetString(request.bytes);
			if (0 < _script.Length && _script[0] == '\uFEFF')
			{
				_script = _script.Substring(1);
			} 
		}
		else
		{
			TextAsset _ta = Resources.Load("Live2D/script_notfound") as TextAsset;
			_script = _ta.text;
			Debug.LogError("Drama Script File Not Found : " + _filename);
		}

		SetLoadAsset(_script);
	}

	/// <summary>
	/// Relies on the caller having called Init on the view; the TextAsset overload calls Init
	/// itself.
	/// </summary>
	public void SetLoadAsset(string _script)
	{
		if (Singleton<UserStatus>.GetInstance().playerBasic != null)
		{
			m_StorySceneView.PlayerNameCalled = Singleton<UserStatus>.GetInstance().playerBasic.nameReal;
		}

		m_StorySceneView.SetScript(_script, StorySceneView.SCRIPTDATATYPE._TSV);
	}

	public void SetLoadAsset(TextAsset _script)
	{
		if (Singleton<UserStatus>.GetInstance().playerBasic != null)
		{
			m_StorySceneView.PlayerNameCalled = Singleton<UserStatus>.GetInstance().playerBasic.nameReal;
		}

		m_StorySceneView.Init();
		m_StorySceneView.SetScript(_script.text, StorySceneView.SCRIPTDATATYPE._TSV);
	}

	void Start()
	{
	}

	/// <summary>
	/// Until preload finishes, Update does nothing else. In auto play the timer runs only while
	/// text, voice, fade, animation and effects are all idle. A voice resets it to 0.5 s and
	/// anything else busy resets it to 2.0 s. So a line with voice advances 0.5 s after the voice
	/// ends, and a line without voice advances 2 s after typing ends.
	/// </summary>
	void Update()
	{
		if (start_wait == true)
		{
			if (m_StorySceneView.IsPreLoadFinshed() == true)
			{
				m_StorySceneView.PreStartScene();
				SetBeginAnim();

				start_wait = false;
			}
			return;
		}

		if (m_bAutoPlay == true)
		{
			//文章タイプしてなくて、再生中のカットインのvoice系も終了してたら、表示が終わってるので、一定時間待ってExitに
			if ((m_StorySceneView.isTextActive() == false) && (m_StorySceneView.isVoiceActive() == false)
				&& (m_StorySceneView.isFadeMaskActive() == false) && (m_StorySceneView.isAnimActive() == false)
				&& (m_StorySceneView.isEffectActive() == false))
			{
				auto_timer -= Time.deltaTime;
				if (auto_timer <= 0.0f)
				{
					SkipEnd();
				}
			}
			else if (m_StorySceneView.isVoiceActive() == true)
			{
				auto_timer = 0.5f;
			}
			else
			{
				auto_timer = 2.0f;
			}
		}
		else
		{
			auto_timer = 2.0f;
		}
	}

	/// <summary>
	/// Skip modes advance as soon as text, fade, animation and effects are idle; voices are not
	/// waited for, unlike auto play.
	/// </summary>
	void LateUpdate()
	{
		if ((m_bAutoSkip == true) || (m_bTapSkip == true))
		{
			if ((m_StorySceneView.isTextActive() == false) && (m_StorySceneView.isFadeMaskActive() == false)
				&&(m_StorySceneView.isAnimActive() == false) && (m_StorySceneView.isEffectActive() == false))
			{
				SkipEnd();
			}
		}
	}

	/// <summary>
	/// Always returns true.
	/// </summary>
	public bool GetIsReturn()
	{
		return true;
	}
}
