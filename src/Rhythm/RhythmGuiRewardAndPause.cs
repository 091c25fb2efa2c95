/*
 * Drives the reward screen shown after a rhythm stage, the pause menu used during play, and a
 * pop-up that announces an item sent to a box. RhythmGuiRewardController is prepared in two calls:
 * MakeDictionary queues texture loads, then SetParameter fills the rank and combo slots from
 * RhythmGameData. StartEffect then begins an Update-driven state machine keyed on effectStep that
 * runs a tutorial, opens new rewards through staggered coroutines, shows notices and stops at
 * 9999. RhythmPauseMenuContoller chains two SimpleDialogCtrl dialogs and records the player's
 * choice in flags that its owner polls through GetResult. PanelPauseWindow only caches the pause
 * panel's widgets, and RhythmRewardDialogController scales its dialog in and out and fires a
 * callback once it has closed.
 */
using UnityEngine;
using System.Collections;

namespace Rhythm {
	/// <summary>
	/// Starts inactive, and StartEffect activates it. Update and the two click handlers move
	/// effectStep forward, and isPlayEffect reports true until the sequence reaches 9999.
	/// </summary>
	public class RhythmGuiRewardController : MonoBehaviour {

		/// <summary>
		/// Runs the tutorial step that follows the intro clip: SetupTutorial(3) is called once,
		/// then UpdateTutorial is polled until it reports done.
		/// </summary>
		private RhythmController m_tutorialController;

		/// <summary>
		/// Current state of the sequence in Update. The normal path is 2500, 101, 1, 2, 5, 6,
		/// optionally 600 and 601, 7, optionally 700 to 702, 8, 9, 9999. ClickOkButton and
		/// ClickDialogButton only move it forward by one.
		/// </summary>
		public int effectStep = 0;

		/// <summary>
		/// m_animation drives this panel's own clips. m_obsAnimation is whichever animation the
		/// state machine is currently waiting on, and it is reassigned to different objects at
		/// steps 7, 8 and 9.
		/// </summary>
		private Animation m_animation;
		private Animation m_obsAnimation;

		private ParticleWrapper m_obsParticleSystem;

		/// <summary>
		/// Running point totals shown on the result labels. SetParameter seeds them, and each
		/// OpenReward raises them as it starts, so each reward shows the total including itself.
		/// </summary>
		private int m_dispFriendPoint;
		private int m_dispLovePoint;
		private int m_dispGachaPoint;

		/// <summary>
		/// Rarity per combo slot for rewards earned in this play. Slots never assigned keep the
		/// enum's default value, and Update opens only slots whose value differs from NONE. The
		/// slot right after the combo slots holds the solo reward.
		/// </summary>
		private MusicalData.RewardData.RARITY[] comboReward = new MusicalData.RewardData.RARITY[MusicalData.MAX_COMBO_REWARD_TYPE_NUM];
		private RhythmGameData m_rhythmGameData;

		public SimpleDialogCtrl m_dialog;
	
		/// <summary>
		/// Gate for ClickOkButton and ClickDialogButton. It is set true when a state waits for the
		/// player and cleared by the first click, so one click advances effectStep exactly once.
		/// </summary>
		private bool m_buttonEnable;

		private TextureLoderWrapper m_textureLoderWrapper;

		void Awake() {
			m_animation = this.gameObject.GetComponent<Animation>();
			// Deactivated at once so nothing is shown or updated until StartEffect.
			this.gameObject.SetActive(false);
		}

		/// <summary>
		/// RT_NOT and RT_NEW both show the locked icon. Only RT_ALREADY shows the got icon and
		/// resizes it to 124x122, and any other value leaves the sprite unchanged.
		/// </summary>
		public static void SetSpriteByRankState(ref UISprite sprite, RewardGetType sta) {
			if (sta == RewardGetType.RT_NOT) {
				sprite.spriteName = "rankpresent_lock";
			} else if (sta == RewardGetType.RT_NEW) {
				sprite.spriteName = "rankpresent_lock";
			} else if (sta == RewardGetType.RT_ALREADY) {
				sprite.spriteName = "rankpresent_got";
				sprite.width = 124;
				sprite.height = 122;
			}
		}

		/// <summary>
		/// Moves 501 to 502 or 701 to 702 in Update.
		/// </summary>
		public void ClickOkButton() {
			if (this.m_buttonEnable) {
				this.m_buttonEnable = false;
				effectStep++;
			}
		}

		/// <summary>
		/// Callback for the notice dialog opened at step 6. idx is not read, so any button moves
		/// 600 to 601.
		/// </summary>
		public void ClickDialogButton(int idx) {
			if (this.m_buttonEnable) {
				this.m_buttonEnable = false;
				effectStep++;
			}
		}

		/// <summary>
		/// Must run before SetParameter and OpenReward, which read textures through the wrapper
		/// stored here. Requests the dummy card and the obtained variant of every reward texture up
		/// front; the solo and play-count rewards are skipped when their fields are null.
		/// </summary>
		public void MakeDictionary(RhythmGameData rgd, TextureLoderWrapper tlw) {

			m_textureLoderWrapper = tlw;
			m_textureLoderWrapper.RequestLoad(MusicalData.RewardData.GetDummyCardTextureName());

			for (int i = 0; i < rgd.m_personal.mm_rankRewardList.Length; i ++) {
				string path = rgd.m_personal.mm_rankRewardList[i].GetTextureName(true);
				m_textureLoderWrapper.RequestLoad(path);
			}

			for (int i = 0; i < rgd.m_personal.mm_comboRewardList.Length; i ++) {	
				string path = rgd.m_personal.mm_comboRewardList[i].GetTextureName(true);
				m_textureLoderWrapper.RequestLoad(path);
			}

			if (rgd.m_personal.mm_mcReward != null) {
				string path = rgd.m_personal.mm_mcReward.GetTextureName(true);
				m_textureLoderWrapper.RequestLoad(path);
			}

			if (rgd.m_personal.mm_playNumRewardList != null) {
				for (int i = 0; i < rgd.m_personal.mm_playNumRewardList.Length; i ++) {	
					string path = rgd.m_personal.mm_playNumRewardList[i].GetTextureName(true);
					m_textureLoderWrapper.RequestLoad(path);
				}
			}

		}

		/// <summary>
		/// Finds slots by child name ("SpriteRankReward" + i, "SpriteComboReward" + i), so the UI
		/// needs one child per index. A slot keeps its shake and rotation tweens only if it will be
		/// opened in this play.
		/// </summary>
		public void SetParameter(RhythmGameData rgd, RhythmController tutorialController) {
			m_rhythmGameData = rgd;
			m_tutorialController = tutorialController;

			Transform tfComboRewards = transform.FindChild("SpriteComboRewards");
			Transform tfRankRewards = transform.FindChild("SpriteRankRewards");

			Camera cameraRhythmUi = transform.parent.FindChild("Camera").camera;

			bool rankAllChecked = true;
	
			// One entry per rank slot; RT_NEW marks a reward earned in this play, which Update
			// opens later.
			RewardGetType[] typeRank = rgd.rewardGetTypeList;

			for (int i = 0; i < typeRank.Length; i ++) {

				Transform tfr = tfRankRewards.FindChild("SpriteRankReward" + i.ToString());

				if (typeRank[i] != RewardGetType.RT_NEW) {
					tfr.FindChild("SpriteOption").GetComponent<TweenShake>().enabled = false;
					tfr.FindChild("SpriteOption").GetComponent<TweenRotation>().enabled = false;
				}

				// Rewards that were already owned use the obtained texture variant, and the others
				// use GetTextureName(false).
				tfr.FindChild("SpriteReward").GetComponent<UITexture>().mainTexture = m_textureLoderWrapper.GetTexture(
					m_rhythmGameData.m_personal.mm_rankRewardList[i].GetTextureName(typeRank[i] == RewardGetType.RT_ALREADY)
					);

				UISprite sprOption = tfr.FindChild("SpriteOption").GetComponent<UISprite>();
				SetSpriteByRankState(ref sprOption, typeRank[i]);

				tfr.FindChild("LabelInfo").GetComponent<UILabel>().text = rgd.m_personal.mm_rankRewardList[i].GetRewardText();

				// The complete marker appears only when every rank reward was owned before this
				// play; an empty list also counts as complete.
				if (typeRank[i] != RewardGetType.RT_ALREADY) {
					rankAllChecked = false;
				}
			}

			if (rankAllChecked) {
				for (int i = 0; i < typeRank.Length; i ++) {
					Transform tfr = tfRankRewards.FindChild("SpriteRankReward" + i.ToString());
					tfr.FindChild("SpriteOption").gameObject.SetActive(false);
				}
				
				tfRankRewards.FindChild("SpriteComplete").gameObject.SetActive(true);
			}


			// Combo slots beyond the number of borders are hidden. Example: with 4 entries in
			// m_getCombRewardList but 3 borders, SpriteComboReward3 is hidden.
			for (int i = 0; i < rgd.m_getCombRewardList.Length; i ++) {
				if (i < rgd.m_personal.mm_comboBorderList.Length) {
					Transform tfr = tfComboRewards.FindChild("SpriteComboReward" + i.ToString());
					
					if (rgd.m_getCombRewardList[i]) {
						// Only earned slots get a rarity, and that rarity is what later selects
						// them for OpenReward.
						comboReward[i] = rgd.m_personal.mm_comboRewardList[i].rarity;
					}
					else {
						tfr.FindChild("SpriteOption").GetComponent<TweenShake>().enabled = false;
						tfr.FindChild("SpriteOption").GetComponent<TweenRotation>().enabled = false;
					}
					// Unearned slots show the sprite for the array's default rarity.
					tfr.FindChild("SpriteOption").GetComponent<UISprite>().spriteName = MusicalData.RewardData.Rarity2SpriteName(comboReward[i]);
					
					tfr.FindChild("LabelInfo").GetComponent<UILabel>().text = rgd.m_personal.mm_comboBorderList[i].ToString() + " COMBO";
				}
				else {
					Transform tfr = tfComboRewards.FindChild("SpriteComboReward" + i.ToString());
					tfr.gameObject.SetActive(false);
				}
			}

			// The solo reward uses the slot just after the combo entries: with 3 combo entries it
			// is SpriteComboReward3 and comboReward[3].
			int index = rgd.m_getCombRewardList.Length;

			if (rgd.m_personal.mm_mcReward != null) {

				Transform tfr = tfComboRewards.FindChild("SpriteComboReward" + index.ToString());
				// The rarity is recorded only when solo mode was cleared, which makes the slot
				// open in Update.
				if (rgd.m_isMcModeClear) {
					comboReward[index] = rgd.m_personal.mm_mcReward.rarity;
				}
				else {
					tfr.FindChild("SpriteOption").GetComponent<TweenShake>().enabled = false;
					tfr.FindChild("SpriteOption").GetComponent<TweenRotation>().enabled = false;
				}
				
				tfr.FindChild("SpriteOption").GetComponent<UISprite>().spriteName = MusicalData.RewardData.Rarity2SpriteName(comboReward[index]);

				tfr.FindChild("LabelInfo").GetComponent<UILabel>().text = "Ｓｏｌｏ";

			} else {

				Transform tfr = tfComboRewards.FindChild("SpriteComboReward" + index.ToString());
				tfr.gameObject.SetActive(false);

			}

			// Starting values for the point counters that OpenReward then increases.
			m_dispFriendPoint = rgd.GetRewardPoint(AssetData.TYPE.FRIENDLY, true);
			m_dispLovePoint   = rgd.GetRewardPoint(AssetData.TYPE.LOVELY  , true);
			m_dispGachaPoint  = rgd.GetRewardPoint(AssetData.TYPE.GACHA   , true);
		}
		
		/// <summary>
		/// Sets effectStep to 2500 so that Update waits for guiRewardAnime0 to finish before the
		/// tutorial starts. With firstSkip the clip runs at 100x speed and ends almost at once.
		/// </summary>
		public void StartEffect(bool firstSkip) {
			gameObject.SetActive(true);
			m_animation.Play("guiRewardAnime0");
			effectStep = 2500;

			AdxSoundManager.GetInstance(true).PlayAdx(
				AdxSoundManager.CueSheetType.COMMON_SE,
				"yt_08",
				false);

			if (firstSkip) {
				m_animation["guiRewardAnime0"].speed = 100.0f;
			} else {
				m_animation["guiRewardAnime0"].speed = 1.0f;
			}
		}

		/// <summary>
		/// Returns false only once the sequence has reached 9999.
		/// </summary>
		public bool isPlayEffect() {
			if (effectStep == 9999) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// True after any tap since the flag was last cleared, which happens at the step 1 and step
		/// 8 transitions.
		/// </summary>
		public bool isNextSkip() {
			return m_skipFlag;
		}

		void Start() {
		}

	
		/// <summary>
		/// Writes "+" followed by the running total, not the single reward amount. It then plays
		/// the label's particles and restarts its scale tween from the beginning.
		/// </summary>
		void UpdatePointByRewrd(GameObject target, int num) {
			target.GetComponent<UILabel>().text = "+" + num.ToString();
			target.GetComponent<ParticleWrapper>().Play(false);

			TweenScale ts = target.GetComponent<TweenScale>();
			ts.enabled = true;
			ts.ResetToBeginning();
			ts.PlayForward();
		}

		/// <summary>
		/// Number of OpenReward coroutines still running. Its value at launch also scales each new
		/// coroutine's delay, and step 2 waits for it to reach 0.
		/// </summary>
		private int actionParticleCnt = 0;

		/// <summary>
		/// Opens one reward slot. It picks the point icon and target label, waits waitTime (a tap
		/// cuts this short), and plays the sound and particles. The icon then flies to the label
		/// while the slot switches to its opened look, and finally the label is updated.
		/// </summary>
		private IEnumerator OpenReward(Transform panel, MusicalData.RewardData reward, float waitTime) {

			TweenPosition tp = panel.FindChild("ContainerEffect/Sprite").GetComponent<TweenPosition>();
			UISprite spr = panel.FindChild("ContainerEffect/Sprite").GetComponent<UISprite>();

			GameObject flyTargetObj = null;
			int dispPoint = 0;

			switch (reward.type) {
			case AssetData.TYPE.FRIENDLY:
				spr.spriteName = "icon_partnerpt";
				flyTargetObj = GameObject.Find("ResultGui/ContainerPoint/SpriteFriendPointBase/LabelFriendPointNum");
				// Totals grow when the coroutine starts, before its delay, so launch order decides
				// what each one shows. Example: with friend points at 100, two rewards of 10 show
				// +110 and then +120.
				m_dispFriendPoint += reward.num;
				dispPoint = m_dispFriendPoint;
				break;
				
			case AssetData.TYPE.LOVELY:
				spr.spriteName = "icon_lovept";
				flyTargetObj = GameObject.Find("ResultGui/ContainerPoint/SpriteLovePointBase/LabelLovePointNum");
				m_dispLovePoint += reward.num;
				dispPoint = m_dispLovePoint;
				// Love points display as +0 when the leader card is not the main character,
				// although the running total still grows.
				if (!m_rhythmGameData.GetCardDataByLeader().isMainCharacter) {
					dispPoint = 0;
				}
				break;
				
			case AssetData.TYPE.GACHA:
				spr.spriteName = "icon_gachapt";
				flyTargetObj = GameObject.Find("ResultGui/ContainerPoint/SpriteGachaPointBase/LabelGachaPointNum");
				m_dispGachaPoint += reward.num;
				dispPoint = m_dispGachaPoint;
				break;
			}

			// Waits on real time, polling every 0.01 s, so the delay can end early once m_skipFlag
			// is set.
			float startTime = Time.realtimeSinceStartup + waitTime;
			while (startTime > Time.realtimeSinceStartup) {
				if (m_skipFlag) break;
				yield return new WaitForSeconds(0.01f);
			}

			AdxSoundManager.GetInstance(true).PlayAdx(
				AdxSoundManager.CueSheetType.COMMON_SE,
				"yt_36",
				false);

			m_obsParticleSystem = panel.FindChild("presentget_01").GetComponent<ParticleWrapper>();
			m_obsParticleSystem.Play(false);

			// Types other than the three point types leave flyTargetObj null, so there is no
			// flight and no label update.
			if (flyTargetObj != null) {
				// Converts the label's world position into the icon's local space to use as the
				// tween end point, then moves the icon back to its origin before showing it.
				tp.transform.position = flyTargetObj.transform.position;
				tp.to = tp.transform.localPosition;
				tp.transform.localPosition = Vector3.zero;
				tp.gameObject.SetActive(true);
			}

			yield return new WaitForSeconds(0.2f);

			UISprite sprOption = panel.FindChild("SpriteOption").GetComponent<UISprite>();
			sprOption.GetComponent<UISprite>().spriteName = "rankpresent_get";
			sprOption.width = 124;
			sprOption.height = 122;
			sprOption.transform.localPosition = new Vector3(13.0f, 10.0f, 0.0f);
			
			panel.FindChild("SpriteOption").GetComponent<TweenShake>().enabled = false;
			panel.FindChild("SpriteOption").GetComponent<TweenRotation>().enabled = false;

			panel.FindChild("SpriteReward").gameObject.SetActive(true);
			panel.FindChild("SpriteReward").GetComponent<UITexture>().mainTexture = m_textureLoderWrapper.GetTexture(reward.GetTextureName(true));
			panel.FindChild("LabelInfo").GetComponent<UILabel>().text = reward.GetRewardText();

			if (flyTargetObj != null) {
				// Waits for the position tween to disable itself before hiding the icon and
				// updating the label.
				while (tp.enabled == true) {
					yield return null;
				}
				tp.gameObject.SetActive(false);
				UpdatePointByRewrd(flyTargetObj,dispPoint);
			}

			yield return new WaitForSeconds(0.5f);
			// Decremented last, so step 2 moves on only after every slot has finished all of its
			// effects.
			actionParticleCnt --;
		}

		/// <summary>
		/// Set by any tap in Update. It shortens the OpenReward delays and speeds up the closing
		/// clips at step 9.
		/// </summary>
		bool m_skipFlag = false;

		// Update is called once per frame
		void Update() {

			// Runs every frame before the state checks, so the tap that moves step 1 to 2 also
			// sets it, and that transition then clears it.
			if (TapFallThrough.IsMouseButtonDown) {
				m_skipFlag = true;
			}

			// Launches OpenReward for every RT_NEW rank slot and then for every rarity-marked
			// combo slot, delaying each by 0.6 s times the number already launched. Example: two
			// new rank rewards and one combo reward start at 0, 0.6 and 1.2 s.
			if (effectStep == 1 && !m_animation.isPlaying && TapFallThrough.IsMouseButtonDown) {
				effectStep ++;
				m_skipFlag = false;

				{
					RewardGetType[] typeRank = m_rhythmGameData.rewardGetTypeList;
					for (int i = 0; i < typeRank.Length; i ++) {
						if (typeRank[i] == RewardGetType.RT_NEW) {
							Transform tfRankRewards = transform.FindChild("SpriteRankRewards");
							Transform tfr = tfRankRewards.FindChild("SpriteRankReward" + i.ToString());

							MusicalData.RewardData reward;
							reward = m_rhythmGameData.m_personal.mm_rankRewardList[i];

							StartCoroutine(
								OpenReward(
								tfr,
								reward,
								0.6f * actionParticleCnt
								)
								);

							actionParticleCnt ++;
						}
					}
				}

				{
					for (int i = 0; i < comboReward.Length; i ++) {
						if (comboReward[i] != MusicalData.RewardData.RARITY.NONE) {
							Transform tfResult = transform.FindChild("SpriteComboRewards");
							Transform tfr = tfResult.FindChild("SpriteComboReward" + i.ToString());

							MusicalData.RewardData reward = null;
							// Marked slots with an index below MAX_COMBO_REWARD_NUM map to combo
							// rewards; any other marked slot is the solo reward.
							if (i < MusicalData.MAX_COMBO_REWARD_NUM) {
								reward = m_rhythmGameData.m_personal.mm_comboRewardList[i];
							}
							else {
								reward = m_rhythmGameData.m_personal.mm_mcReward;
							}

							StartCoroutine(
								OpenReward(
								tfr,
								reward,
								0.6f * actionParticleCnt
								)
								);
							
							actionParticleCnt ++;
						}
					}
				}
			}

			else if (effectStep == 2) {
				// Waits until every OpenReward has decremented the counter.
				if (actionParticleCnt == 0) {
					effectStep = 5;
				}
			}

			else if (effectStep == 5) {
				effectStep ++;
			}

			else if (effectStep == 500 && !m_obsAnimation.isPlaying) {
				effectStep ++;
				m_buttonEnable = true;
			}
			
			else if (effectStep == 502) {
				effectStep ++;
				m_obsAnimation.Play("guiRewardAnime2");
			}

			else if (effectStep == 503 && !m_obsAnimation.isPlaying) {
				effectStep = 6;
			}

			
			else if (effectStep == 6) {
				// When isGotoPresentBox is set, opens a notice dialog and parks at 600 until
				// ClickDialogButton moves it to 601; otherwise it goes straight to 7.
				if (Singleton<UserStatus>.GetInstance().musicalFinishResult.isGotoPresentBox) {
					var buttonPair1 = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					buttonPair1.Add(new System.Collections.Generic.KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));

					m_dialog.Open(
						"注意",
						"キャストの所持数が上限に達しています。\nあふれたキャストはプレゼントＢＯＸに送られました。",
						buttonPair1,
						false,
						new SimpleDialogCtrl.Callback(ClickDialogButton)
						);

					effectStep = 600;
					m_buttonEnable = true;

				}
				else {
					effectStep ++;
				}
			}

			else if (effectStep == 601) {
				effectStep = 7;
			}

			else if (effectStep == 7) {
				// A negative index means there is no play-count reward for now. Otherwise the
				// window shows the reward, its border and the next border if one exists, then
				// waits at 700 for guiRewardAnime1.
				int index = m_rhythmGameData.GetPlayNumRewardIndexByNow();

				if (m_rhythmGameData.GetPlayNumRewardIndexByNow() >= 0) {

					Transform tf = transform.FindChild("WindowSpRewardLR/SpriteBase");

					tf.FindChild("SpriteReward").GetComponent<UITexture>().mainTexture = m_textureLoderWrapper.GetTexture(m_rhythmGameData.m_personal.mm_playNumRewardList[index].GetTextureName(true));
					tf.FindChild("LabelMassage0").GetComponent<UILabel>().text = "上演" + m_rhythmGameData.m_personal.mm_playNumBorderList[index] + "回記念の報酬です";
					// The next-border label is hidden when this is the last play-count reward.
					if (index + 1 < m_rhythmGameData.m_personal.mm_playNumRewardList.Length) {
						tf.FindChild("LabelMassage1").GetComponent<UILabel>().text = "...NEXT " + m_rhythmGameData.m_personal.mm_playNumBorderList[index + 1] + "回上演";
					}
					else {
						tf.FindChild("LabelMassage1").gameObject.SetActive(false);
					}
					tf.FindChild("LabelMassage2").GetComponent<UILabel>().text = m_rhythmGameData.m_personal.mm_playNumRewardList[index].GetRewardText();
					
					// The watched clip belongs to the window that is the parent of SpriteBase.
					m_obsAnimation = tf.parent.GetComponent<Animation>();
					m_obsAnimation.Play("guiRewardAnime1");
					effectStep = 700;
				}
				else {
					transform.parent.FindChild("SpriteTap").gameObject.SetActive(true);
					effectStep = 8;
				}


			}
			
			else if (effectStep == 700 && !m_obsAnimation.isPlaying) {
				effectStep ++;
				m_buttonEnable = true;
			}
			
			else if (effectStep == 702) {
				effectStep = 8;
				transform.parent.FindChild("SpriteTap").gameObject.SetActive(true);
				m_obsAnimation.Play("guiRewardAnime2");

			}
			else if (effectStep == 2500 && !m_animation.isPlaying) {
				// チュートリアル
				m_tutorialController.SetupTutorial(3);
				effectStep = 101;
			}
			
			else if (effectStep == 101) {
				bool result = false;
				if (m_tutorialController.UpdateTutorial(ref result)) {
					effectStep = 1;
				}
			}

			else if (effectStep == 8) {
				// m_obsAnimation may be null here, for example when no play-count window was
				// shown; in that case only the tap is needed.
				if (m_obsAnimation == null || !m_obsAnimation.isPlaying) {
					if (TapFallThrough.IsMouseButtonDown) {
						transform.parent.FindChild("SpriteTap").gameObject.SetActive(false);
						effectStep ++;
						m_animation.Play("guiRewardAnime3");
						
						// From here the watched animation is the result screen's
						// guiGameResultAnime6, which step 9 speeds up on a skip.
						m_obsAnimation = GameObject.Find("ResultGui").GetComponent<Animation>();
						m_obsAnimation.Play("guiGameResultAnime6");
						
						m_skipFlag = false;
					}
				}
			}
			
			else if (effectStep == 9) {
				// Once guiRewardAnime3 ends, starts the character clip on UI Root (at 100x if a
				// tap came after step 8) and finishes at 9999.
				if (!m_animation.isPlaying) {
					
					m_obsAnimation = GameObject.Find("UI Root").GetComponent<Animation>();
					m_obsAnimation.Play("guiGameResultCharaAnime2");
					
					if (m_skipFlag) {
						m_obsAnimation["guiGameResultCharaAnime2"].speed
							= 100.0f;
					}

					effectStep = 9999;
				}
				else {
					// While guiRewardAnime3 plays, a tap speeds the result clip up to 100x.
					if (m_skipFlag) {
						m_obsAnimation["guiGameResultAnime6"].speed
							= 100.0f;
					}
				}
			}
		}

		/// <summary>
		/// Waits the given number of seconds, then advances effectStep by one.
		/// </summary>
		private IEnumerator WaitTime(float time) {
			yield return new WaitForSeconds(time);
			effectStep ++;
		}

	}

	/// <summary>
	/// Plain class rather than a MonoBehaviour. Its owner creates it, calls OpenWindow, and polls
	/// GetResult until it returns true.
	/// </summary>
	public class RhythmPauseMenuContoller {
		
		private PanelPauseWindow m_guiData;
		public SimpleDialogCtrl m_dialog;
		
		/// <summary>
		/// True while the quit confirmation is showing, as reported by IsOpenWarning.
		/// </summary>
		private bool m_isOpenWarning;

		// 戻り値用
		private bool m_isDecide;
		/// <summary>
		/// m_isDecide is set once the player has chosen; m_isContinue then says whether to resume
		/// (true) or quit (false).
		/// </summary>
		private bool m_isContinue;
		
		/// <summary>
		/// Fills the title, segment, rank and attribute widgets once from mgd, and keeps the panel
		/// hidden until OpenWindow.
		/// </summary>
		public RhythmPauseMenuContoller(Transform titleTr, SimpleDialogCtrl dialog, MusicalGameData mgd) {
			m_guiData = new PanelPauseWindow(titleTr);
			m_guiData.m_LabelMscSegment.text = MusicalGameUtill.Segment2Name(mgd.mm_segment); ;
			m_guiData.m_LabelMscTitle.text = mgd.mm_title;
			MusicalGameUtill.SetupUILabelByRank(m_guiData.m_LabelMscRank , mgd.mm_rank);
			m_guiData.m_SpriteAttribute.spriteName = SelRhythmMusicalController.AttributeType2SprName(mgd.mm_attribute);
			
			m_guiData.m_container.SetActive(false);
			m_dialog = dialog;
		}
		
		/// <summary>
		/// Chosen from the menu: resume play.
		/// </summary>
		public void ButtonRestart() {
			m_isDecide = true;
			m_isOpenWarning = false;
			m_isContinue = true;
		}
		
		/// <summary>
		/// Opens the quit confirmation; its answer goes to OnClickWarningDialog.
		/// </summary>
		public void ButtonExit() {
			m_isOpenWarning = true;
			
			var buttonPair1 = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			buttonPair1.Add(new System.Collections.Generic.KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "上演中止"));
			buttonPair1.Add(new System.Collections.Generic.KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "再開する"));
			
			m_dialog.Open(
				"上演の中止",
				"上演を中止すると\nこの演目で得た報酬は入手できません。",
				buttonPair1,
				true,
				new SimpleDialogCtrl.Callback(OnClickWarningDialog));
		}
		
		/// <summary>
		/// Hides the panel first. Index 0 leads to the quit confirmation, and any other index
		/// resumes.
		/// </summary>
		private void OnClickMenuDialog(int index) {
			m_guiData.m_container.SetActive(false);
			if (index == 0) {
				ButtonExit();
			}
			else {
				ButtonRestart();
			}
		}
		
		/// <summary>
		/// Index 0 confirms quitting; any other index returns to the pause menu.
		/// </summary>
		private void OnClickWarningDialog(int index) {
			m_guiData.m_container.SetActive(false);
			if (index == 0) {
				ButtonFinish();
			}
			else {
				ButtonRetry();
			}
		}
		
		public void ButtonFinish() {
			m_isDecide = true;
			m_isOpenWarning = false;
			m_isContinue = false;
		}
		
		/// <summary>
		/// Returns to the pause menu by reopening it, which also resets all flags.
		/// </summary>
		public void ButtonRetry() {
			OpenWindow();
		}

		
		/// <summary>
		/// Clears the result flags so an earlier choice does not carry into this pause, then shows
		/// the panel and opens the menu dialog.
		/// </summary>
		public void OpenWindow() {
			
			m_isDecide = false;
			m_isContinue = false;
			m_isOpenWarning = false;

			m_guiData.m_container.SetActive(true);
			
			var buttonPair1 = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			buttonPair1.Add(new System.Collections.Generic.KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "上演中止"));
			buttonPair1.Add(new System.Collections.Generic.KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "再開する"));
			
			m_dialog.Open(
				"休憩中",
				string.Empty,
				buttonPair1,
				true,
				new SimpleDialogCtrl.Callback(OnClickMenuDialog),
				null, new Vector2(762.0f, 520.0f));
		}
		
		/// <summary>
		/// Returns whether a choice was made; isContinue is meaningful only when it returns true.
		/// </summary>
		public bool GetResult(ref bool isContinue) {
			isContinue = m_isContinue;
			return m_isDecide;
		}
		
		public bool IsOpenWarning() {
			return m_isOpenWarning;
		}
		
	}

	/// <summary>
	/// Looks up the pause panel's widgets by fixed child paths once in the constructor, so a
	/// missing path fails there.
	/// </summary>
	class PanelPauseWindow {
		public GameObject m_container;

		public UILabel m_LabelMscTitle;
		public UILabel m_LabelMscRank;
		public UILabel m_LabelMscSegment;
		public UISprite m_SpriteAttribute;

		public PanelPauseWindow(Transform tr) {
			m_container = tr.gameObject;
			m_LabelMscTitle = tr.FindChild("LabelMscTitle").GetComponent<UILabel>();
			m_LabelMscRank = tr.FindChild("LabelMscTitle/_SpriteBase/LabelMusicDiffculty").GetComponent<UILabel>();
			m_LabelMscSegment = tr.FindChild("LabelMscTitle/_SpriteBase/LabelPart").GetComponent<UILabel>();
			m_SpriteAttribute = tr.FindChild("LabelMscTitle/_SpriteBase/SpriteElementType").GetComponent<UISprite>();
		}
	}

}
	// プレゼントボックスやキャストボックスにアイテムが送られた際に表示するダイアログ
	public class RhythmRewardDialogController : MonoBehaviour {
		private UILabel m_subTitleLabel;
		private UILabel m_itemLabel;
		private UITexture m_itemTexture;
		private GameObject m_itemTextureLd;

		private UISprite m_spriteTitle;
		/// <summary>
		/// Two mutually exclusive markers; OpenDialog shows only the one chosen by optionType.
		/// </summary>
		private GameObject [] m_spriteOption = new GameObject[2];

		private Transform m_dialogTransform;
		private TweenScale m_tweenScale;

		/// <summary>
		/// Executed after the close animation finishes, if it is set.
		/// </summary>
		public EventDelegate m_finishCallback;

		public bool isActive { 
			get { return gameObject.activeSelf; } 
		}

		/// <summary>
		/// Lets Awake tell a first activation by OpenDialog apart from the scene start.
		/// </summary>
		private bool m_bOpenDialog = false;

		void Awake() {

			m_subTitleLabel = transform.SafeFind("Dialog/LabelMsg").GetComponent<UILabel>();
			m_itemLabel = transform.SafeFind("Dialog/ItemData/Item_0/background/Name").GetComponent<UILabel>();
			m_itemTexture = transform.SafeFind("Dialog/ItemData/Item_0/Image").GetComponent<UITexture>();
			m_itemTextureLd = transform.SafeFind("Dialog/ItemData/Item_0/ImageLd").gameObject;
			m_spriteTitle = transform.SafeFind("Dialog/TitleSpr").GetComponent<UISprite>();

			m_spriteOption[0] = transform.SafeFind("Dialog/ItemData/Item_0/Open0").gameObject;
			m_spriteOption[1] = transform.SafeFind("Dialog/ItemData/Item_0/Open1").gameObject;

			m_dialogTransform = transform.SafeFind("Dialog");

			m_tweenScale = m_dialogTransform.GetSafeComponent<TweenScale>();
			// When the object starts inactive, its Awake runs inside OpenDialog's SetActive(true).
			// The flag, set just before that call, keeps Awake from hiding the dialog again.
			if(m_bOpenDialog == false){
				gameObject.SetActive(false);
			}
		}

		// Use this for initialization
		void Start() {
		}

		// Update is called once per frame
		void Update() {
		}

		/// <summary>
		/// Texture load callback that swaps the loading placeholder for the item image.
		/// </summary>
		public void ItemTexLoaded(UITexture _tex) {
			_tex.gameObject.SetActive(true);
			m_itemTextureLd.SetActive(false);
		}

		public void OpenDialog(
			string _titleSprite,
			string _title,
			string textureName,
			string rewardName ,
			int optionType
			)
		{
			// A second call while the dialog is showing is ignored.
			if (gameObject.activeSelf) 
			{
				return;
			}

			m_bOpenDialog = true;

			// On a first open, activating the object runs Awake, which fills m_tweenScale and the
			// other fields used below.
			gameObject.SetActive(true);
			// Clears close callbacks left over from a previous open before scaling in.
			m_tweenScale.onFinished.Clear();
			m_tweenScale.PlayForward();

			// Shows the loading placeholder until ItemTexLoaded fires for this texture.
			m_itemTexture.gameObject.SetActive(false);
			m_itemTextureLd.SetActive(true);
			new TextureAssetCallBack(ref m_itemTexture, textureName, ItemTexLoaded);

			m_subTitleLabel.text = m_spriteTitle.spriteName = _title;
			m_itemLabel.text = rewardName;
			// The title sprite ends up as _titleSprite; the chained assignment above only keeps
			// _title in the subtitle label.
			m_spriteTitle.spriteName = _titleSprite;

			foreach (GameObject obj in m_spriteOption) {
				obj.SetActive(false);
			}
			// optionType indexes the two-entry array, so only 0 and 1 are valid.
			m_spriteOption[optionType].SetActive(true);

			AdxSoundManager.GetInstance(true).PlayAdx(
				AdxSoundManager.CueSheetType.COMMON_SE,
				"yt_37",
				false);
		}
		
		/// <summary>
		/// Adds a one-shot OnFinishedScale to the tween's finish event and plays the scale-in
		/// backwards, so the dialog hides only after it has shrunk.
		/// </summary>
		public void OnClickBtnDecide() {
			EventDelegate ed = new EventDelegate();
			ed.Set(this,"OnFinishedScale");
			EventDelegate.Add(m_tweenScale.onFinished,ed,true);
			
			m_tweenScale.PlayReverse();
		}
		
		/// <summary>
		/// Disables the tween and hides the dialog before running m_finishCallback, so the callback
		/// sees the dialog already inactive.
		/// </summary>
		public void OnFinishedScale() {
			m_tweenScale.enabled = false;
			gameObject.SetActive(false);

			if (m_finishCallback != null) {
				m_finishCallback.Execute();
			}
		}

	}
