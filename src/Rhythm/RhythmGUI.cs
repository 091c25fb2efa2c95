/*
 * Drives two result-screen effects in a rhythm game. NumEffectCtr is a coroutine that counts a
 * label up or down to a target number in fixed steps while a sound cue plays, and it can update a
 * second label and drain a gauge along the way. RhythmGuiRequestFriendController runs a
 * friend-request popup as an integer step machine in Update, and its button handlers move it
 * between steps. SetParameter must run before StartEffect, because both read the friend data it
 * stores. FriendPanelGui looks up and holds the popup's labels and sprites by their child paths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rhythm;

namespace Rhythm
{
	public class NumEffectCtr
	{
		/// <summary>
		/// Counts from 0, because Clear resets startNum, and wraps each shown value with postStr.
		/// </summary>
		public NumEffectCtr(UILabel t, int tn, FinishDelegate ffunc, string posts = "")
		{
			this.Clear();
			this.target = t;
			this.tagetNum = tn;
			this.finishFunc = ffunc;
			this.postStr = posts;
		}

		/// <summary>
		/// Takes an explicit start value; a nonzero cfn replaces the computed step size in
		/// CoroutineAct.
		/// </summary>
		public NumEffectCtr(UILabel t, int tn, int sn, int cfn, FinishDelegate ffunc = null)
		{
			this.Clear();
			this.target = t;
			this.tagetNum = tn;
			this.startNum = sn;
			this.finishFunc = ffunc;
			this.countFixNum = (float)cfn;
		}

		public NumEffectCtr(UILabel t, int tn, int sn, float cfn, FinishDelegate ffunc, LinkageGage lg)
		{
			this.Clear();
			this.target = t;
			this.tagetNum = tn;
			this.startNum = sn;
			this.finishFunc = ffunc;
			this.countFixNum = cfn;
			this.linkageGage = lg;
		}

		/// <summary>
		/// Counts from 0 with a prefix, and raises t2 as well whenever its number falls below the
		/// running count.
		/// </summary>
		public NumEffectCtr(UILabel t, UILabel t2, int tn, string pres, FinishDelegate ffunc)
		{
			this.Clear();
			this.target = t;
			this.target2 = t2;
			this.tagetNum = tn;
			this.preStr = pres;
			this.finishFunc = ffunc;
		}

		~NumEffectCtr()
		{
		}

		/// <summary>
		/// Resets every field, so each constructor sets only what it needs; countInterval always
		/// returns to 50 steps. checkSkipFunc is set by no constructor and must be assigned through
		/// the public field after construction.
		/// </summary>
		private void Clear()
		{
			this.target = (this.target2 = null);
			this.startNum = (this.tagetNum = 0);
			this.preStr = string.Empty;
			this.postStr = string.Empty;
			this.finishFunc = null;
			this.checkSkipFunc = null;
			this.countInterval = 50;
			this.countFixNum = 0f;
			this.linkageGage = null;
		}

		/// <summary>
		/// The caller must run this with StartCoroutine. Each step waits 0.01 s, so the default 50
		/// steps take at least half a second.
		/// </summary>
		public IEnumerator CoroutineAct()
		{
			// Step size for the default 50 steps; for example, 0 to 200 gives addNum 4 and limit
			// 50.
			float addNum = (float)(this.tagetNum - this.startNum) / (float)this.countInterval;
			int limit = this.countInterval;
			// Small ranges count in half steps instead; for example, 0 to 10 gives 0.2, which
			// becomes 0.5 with limit 20. If target equals start, limit is 0, and a small downward
			// range gives a negative limit, so the loop runs zero times.
			if (Mathf.Abs(addNum) < 0.5f)
			{
				addNum = ((addNum > 0f) ? 0.5f : (-0.5f));
				limit = (this.tagetNum - this.startNum) * 2;
			}
			// A fixed step overrides both cases above; for example, 0 to 100 with step 3 gives
			// limit 33.
			if (this.countFixNum != 0f)
			{
				addNum = this.countFixNum;
				limit = (int)((float)(this.tagetNum - this.startNum) / this.countFixNum);
			}
			// Switches the cue on with the flag true; it is switched again with false after the
			// count ends.
			CriAtomExPlayback? cep = AdxSoundManager.GetInstance(true).SwitchPlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_30", true, false);
			for (int i = 0; i < limit; i++)
			{
				// The cast truncates toward zero, so the last shown value stays below the target,
				// for example 196 of 200. The exact target is written after the loop.
				int setnum = this.startNum + (int)(addNum * (float)i);
				if (this.linkageGage != null)
				{
					// The gauge receives the distance moved so far, not the shown number.
					this.linkageGage.SetupGage((int)(addNum * (float)i));
				}
				this.target.text = setnum.ToString();
				// The implicit Unity bool test skips target2 when it is null or destroyed; its
				// text must parse as an int.
				if (this.target2 && int.Parse(this.target2.text) < setnum)
				{
					this.target2.text = setnum.ToString();
				}
				// The number is written first, then wrapped with preStr and postStr.
				this.target.text = this.preStr + this.target.text + this.postStr;
				yield return new WaitForSeconds(0.01f);
				// The skip check runs after each wait. When skip is requested, the loop is left at
				// once, whether or not the sound playback is still alive.
				if (this.checkSkipFunc != null && this.checkSkipFunc.Invoke())
				{
					if (cep.HasValue && cep.Value.status != CriAtomExPlayback.Status.Removed)
					{
						break;
					}
					break;
				}
			}
			// Runs whether the loop completed or was skipped, so the label always ends on the
			// exact target.
			this.target.text = this.tagetNum.ToString();
			if (this.linkageGage != null)
			{
				// Moves the gauge by the full distance, so it ends where a complete count would
				// leave it.
				this.linkageGage.SetupGage(this.tagetNum - this.startNum);
			}
			if (this.target2 && int.Parse(this.target2.text) < this.tagetNum)
			{
				this.target2.text = this.tagetNum.ToString();
			}
			this.target.text = this.preStr + this.target.text + this.postStr;
			// finishFunc is called before the sound cue is switched off.
			if (this.finishFunc != null)
			{
				this.finishFunc.Invoke();
			}
			AdxSoundManager.GetInstance(true).SwitchPlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_30", false, false);
			yield break;
		}

		public UILabel target;

		public UILabel target2;

		public int startNum;

		public int tagetNum;

		public string preStr;

		public string postStr;

		public int countInterval;

		public float countFixNum;

		public NumEffectCtr.FinishDelegate finishFunc;

		public NumEffectCtr.CheckSkipDelegate checkSkipFunc;

		public NumEffectCtr.LinkageGage linkageGage;

		public delegate void FinishDelegate();

		public delegate bool CheckSkipDelegate();

		/// <summary>
		/// Fills a sprite from a starting value minus the amount moved. With nowNum 80, maxNum 100
		/// and move 30, the fill is 0.5.
		/// </summary>
		public class LinkageGage
		{
			public LinkageGage(UISprite t, int nn, int mn)
			{
				this.target = t;
				this.nowNum = nn;
				this.maxNum = mn;
			}

			public void SetupGage(int moveNum)
			{
				this.target.fillAmount = (float)(this.nowNum - moveNum) / (float)this.maxNum;
			}

			private UISprite target;

			private int nowNum;

			private int maxNum;
		}
	}

	public class RhythmGuiRequestFriendController : MonoBehaviour
	{
		/// <summary>
		/// Sentinel step; isPlayEffect reports false only at this value.
		/// </summary>
		private static int FinishStep
		{
			get
			{
				return 9999;
			}
		}

		/// <summary>
		/// Caches the popup parts and hides the popup until StartEffect activates it. The profile
		/// layer is looked up under a sibling, so the parent must contain MenuCommonDisp.
		/// </summary>
		private void Awake()
		{
			this.m_friendBase = base.transform.FindChild("_SpriteBase").gameObject;
			this.friendPanel = new FriendPanelGui(this.m_friendBase.transform);
			this.m_profileCtrl = base.transform.parent.FindChild("MenuCommonDisp").transform.SafeFind("ProfileLayer").GetSafeComponent<ProfileCtrl>();
			this.m_cmnWindow = base.transform.SafeFind("CmnWindowPanel");
			base.gameObject.SetActive(false);
		}

		private void Start()
		{
		}

		/// <summary>
		/// Steps 1 to 3 open the popup and run tutorial 6 with input blocked. Step 4 idles until a
		/// button is pressed. Steps 10 and 11 send the request and show its result, step 12 idles
		/// until OnClickResultOK, and step 20 waits for the closing tween.
		/// </summary>
		private void Update()
		{
			if (this.effectStep == 1)
			{
				// Colliders stay off so buttons cannot be pressed while the open tween and the
				// tutorial run.
				this.m_friendBase.GetComponent<TweenScale>().enabled = true;
				foreach (BoxCollider boxCollider in this.m_friendBase.GetComponentsInChildren<BoxCollider>(true))
				{
					boxCollider.enabled = false;
				}
				this.effectStep++;
			}
			else if (this.effectStep == 2)
			{
				this.m_tutorialController.SetupTutorial(6);
				this.effectStep++;
			}
			else if (this.effectStep == 3)
			{
				bool tutorialEnd = false;
				// Colliders are re-enabled only after UpdateTutorial returns true.
				if (this.m_tutorialController.UpdateTutorial(ref tutorialEnd))
				{
					foreach (BoxCollider boxCollider in this.m_friendBase.GetComponentsInChildren<BoxCollider>(true))
					{
						boxCollider.enabled = true;
					}
					this.effectStep++;
				}
			}
			else if (this.effectStep == 10)
			{
				List<ulong> li = new List<ulong>();
				// Sends a request for exactly one friend id.
				li.Add(this.m_rhythmGameData.m_friendData.id);
				MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendReq(li, PlayerData.FRIEND_REQ_STAT.MUSICAL, false, true, false);
				this.effectStep++;
			}
			else if (this.effectStep == 11)
			{
				// Waits for the request to finish before reading its stored result.
				bool isRequesting = MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false);
				if (!isRequesting)
				{
					if (Singleton<UserStatus>.GetInstance().orderFriendReq != null)
					{
						Debug.Log(Singleton<UserStatus>.GetInstance().orderFriendReq[0]);
						// Only the first result entry is read, because exactly one id was sent.
						// Unlisted results and a null result list both show the generic failure
						// window.
						switch (Singleton<UserStatus>.GetInstance().orderFriendReq[0])
						{
						case OrderData.FRIEND_RESULT.SUCCESS:
							this.OpenCmnWindow(FriendMainController.CmnWindowType.REQUEST_FRIEND_OK);
							break;
						case OrderData.FRIEND_RESULT.OVER_BY_SELF:
							this.OpenCmnWindow(FriendMainController.CmnWindowType.REQUEST_FRIEND_NG_OVER_BY_SELF);
							break;
						case OrderData.FRIEND_RESULT.OVER_BY_FRIEND:
							this.OpenCmnWindow(FriendMainController.CmnWindowType.REQUEST_FRIEND_NG_OVER_BY_FRIEND);
							break;
						case OrderData.FRIEND_RESULT.REQUESTED:
							this.OpenCmnWindow(FriendMainController.CmnWindowType.REQUEST_FRIEND_NG_REQUESTED);
							break;
						case OrderData.FRIEND_RESULT.ALREADY:
							this.OpenCmnWindow(FriendMainController.CmnWindowType.REQUEST_FRIEND_NG_ALREADY);
							break;
						default:
							this.OpenCmnWindow(FriendMainController.CmnWindowType.REQUEST_FRIEND_NG_OTHER);
							break;
						}
					}
					else
					{
						this.OpenCmnWindow(FriendMainController.CmnWindowType.REQUEST_FRIEND_NG_OTHER);
					}
					this.effectStep++;
				}
			}
			else if (this.effectStep == 20)
			{
				// A disabled TweenScale means the reverse tween has finished, so the popup has
				// closed.
				if (!base.transform.FindChild("_SpriteBase").GetComponent<TweenScale>().enabled)
				{
					this.effectStep = RhythmGuiRequestFriendController.FinishStep;
				}
			}
		}

		private void OpenCmnWindow(FriendMainController.CmnWindowType cwt)
		{
			FriendMainController.OpenCmnWindowSP(cwt, this.m_cmnWindow, this.m_rhythmGameData.m_friendData);
		}

		/// <summary>
		/// Opens the profile for the friend and enables its return button; OnClickProfileReturn
		/// disables it again.
		/// </summary>
		public void OnLongPressFrientPanel()
		{
			PlayerData.Friend fd = this.m_rhythmGameData.m_friendData;
			if (fd != null)
			{
				this.m_profileCtrl.transform.parent.gameObject.SetActive(true);
				this.m_profileCtrl.Setting(fd);
				this.m_profileCtrl.transform.FindChild("ProfilePlaneBase/ReturnBtn").collider.enabled = true;
			}
		}

		/// <summary>
		/// The panel is filled only for players who are not already friends. StartEffect shows the
		/// popup only in that case.
		/// </summary>
		public void SetParameter(RhythmGameData rgd, RhythmController tutorialController)
		{
			this.m_rhythmGameData = rgd;
			this.m_tutorialController = tutorialController;
			PlayerData.Friend fd = this.m_rhythmGameData.m_friendData;
		
			if (fd != null)
			{
				if (!fd.friend)
				{
					this.friendPanel.m_LabelLevel.text = fd.level.ToString();
					this.friendPanel.m_LabelName.text = fd.name;
					// Puts the name in the prompt, coloured with NGUI colour markup.
					this.friendPanel.m_LabelQuestion.text = "[ED549B]" + fd.name + "[-] " + Utility.ColorDefaultTextStr + "さんに\nフレンド申請を送りますか？[-]";
					string convertedMessage = FriendMainController.MessageConvert(fd.message);
					this.friendPanel.m_LabelCommect.text = convertedMessage;
					this.friendPanel.m_SpriteMainCharaPanel.spriteName = MusicalGameUtill.ElementType2FriendSprName(fd.leaderCardData.attribute);
					UITexture uitexture = this.friendPanel.m_SpriteMainCharaIcon;
					// Starts an icon load; OnFinishedLoadTex runs when it completes.
					new TextureAssetCallBack(ref uitexture, fd.leaderCardData.fileIconS, new TextureAssetCallBack.CallBack(this.OnFinishedLoadTex));
					this.friendPanel.m_LabelMainCharaLevel.text = fd.leaderCardData.levelNum.ToString();
				}
			}
		}

		public void OnFinishedLoadTex(UITexture tex_)
		{
			// Hides the loading spinner, if the texture has one, once the icon has loaded.
			Transform trLoad = tex_.transform.FindChild("LoadingIcon");
			if (trLoad != null)
			{
				trLoad.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Closes the popup with a reverse tween and moves to step 10; the request is sent during
		/// that tween.
		/// </summary>
		public void OnClickOkReturn()
		{
			TweenScale component = base.transform.FindChild("_SpriteBase").GetComponent<TweenScale>();
			component.enabled = true;
			component.PlayReverse();
			this.effectStep = 10;
		}

		/// <summary>
		/// Closing without sending goes straight to the step that waits for the tween to end.
		/// </summary>
		public void OnClickCancelReturn()
		{
			TweenScale component = base.transform.FindChild("_SpriteBase").GetComponent<TweenScale>();
			component.enabled = true;
			component.PlayReverse();
			this.effectStep = 20;
		}

		public void OnClickProfileReturn()
		{
			this.m_profileCtrl.transform.FindChild("ProfilePlaneBase/ReturnBtn").collider.enabled = false;
		}

		public void OnClickResultOK()
		{
			AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01", false);
			TweenScale component = base.transform.FindChild("_SpriteBase").GetComponent<TweenScale>();
			component.enabled = true;
			component.PlayReverse();
			this.effectStep = 20;
		}

		public void StartEffect()
		{
			PlayerData.Friend fd = this.m_rhythmGameData.m_friendData;
			// An id of 0 also skips the popup, and the step machine finishes at once.
			if (fd != null && !fd.friend && fd.id != 0UL)
			{
				base.gameObject.SetActive(true);
				this.effectStep = 1;
			}
			else
			{
				this.effectStep = RhythmGuiRequestFriendController.FinishStep;
			}
		}

		public bool isPlayEffect()
		{
			// Before StartEffect, effectStep is 0, so this already returns true.
			return this.effectStep != RhythmGuiRequestFriendController.FinishStep;
		}

		private RhythmController m_tutorialController;

		private int effectStep;

		private FriendPanelGui friendPanel;

		private GameObject m_friendBase;

		private ProfileCtrl m_profileCtrl;

		private Transform m_cmnWindow;

		private RhythmGameData m_rhythmGameData;
	}

	internal class FriendPanelGui
	{
		public UILabel m_LabelQuestion;

		public UISprite m_SpriteInfo;

		public UILabel m_LabelName;

		public UILabel m_LabelLevel;

		public UISprite m_SpriteMainCharaPanel;

		public UILabel m_LabelMainCharaParaText;

		public UILabel m_LabelMainCharaLevel;

		public UITexture m_SpriteMainCharaIcon;

		public UILabel m_LabelCommect;

		/// <summary>
		/// Index 0 is the ButtonExit image and index 1 the ButtonRestart image; the same order
		/// holds for m_ButtonLabel.
		/// </summary>
		public UISprite[] m_ButtonImage = new UISprite[2];

		public UILabel[] m_ButtonLabel = new UILabel[2];
		

		/// <summary>
		/// Every path must exist under tr; a missing child makes the chained GetComponent call
		/// fail.
		/// </summary>
		public FriendPanelGui(Transform tr)
		{
			this.m_ButtonImage[0] = tr.FindChild("ButtonExit/ButtonImage").GetComponent<UISprite>();
			this.m_ButtonImage[0] = tr.FindChild("ButtonExit/ButtonImage").GetComponent<UISprite>();
			this.m_ButtonImage[1] = tr.FindChild("ButtonRestart/ButtonImage").GetComponent<UISprite>();
			this.m_ButtonLabel[0] = tr.FindChild("ButtonExit/ButtonImage/ButtonLabel").GetComponent<UILabel>();
			this.m_ButtonLabel[1] = tr.FindChild("ButtonRestart/ButtonImage/ButtonLabel").GetComponent<UILabel>();
			this.m_LabelQuestion = tr.FindChild("LabelMscTitle/LabelQuestion").GetComponent<UILabel>();
			this.m_SpriteInfo = tr.FindChild("_SpriteFriend/SpriteInfo").GetComponent<UISprite>();
			this.m_LabelName = tr.FindChild("_SpriteFriend/SpriteInfo/LabelName").GetComponent<UILabel>();
			this.m_LabelLevel = tr.FindChild("_SpriteFriend/SpriteInfo/LabelLevel").GetComponent<UILabel>();
			this.m_SpriteMainCharaPanel = tr.FindChild("_SpriteFriend/SpriteMainCharaPanel").GetComponent<UISprite>();
			this.m_LabelMainCharaParaText = tr.FindChild("_SpriteFriend/SpriteMainCharaPanel/LabelMainCharaParaText").GetComponent<UILabel>();
			this.m_LabelMainCharaLevel = tr.FindChild("_SpriteFriend/SpriteMainCharaPanel/LabelMainCharaLevel").GetComponent<UILabel>();
			this.m_SpriteMainCharaIcon = tr.FindChild("_SpriteFriend/SpriteMainCharaPanel/SpriteMainCharaIcon").GetComponent<UITexture>();
			this.m_LabelCommect = tr.FindChild("_SpriteFriend/LabelCommect").GetComponent<UILabel>();
		}
	}
}
