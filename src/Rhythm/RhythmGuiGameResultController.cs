/*
 * Runs the rhythm game's result screen as a per-frame state machine keyed on effectStep.
 * StartEffect fills every label through SetParameter, then either shows an event-boost panel first
 * (step 4000) or starts the main animation (step 1). Update then walks through the combo, score,
 * rank-count, reward and exp-gauge effects, optional interior-unlock dialogs and a final tap,
 * ending at 9999. Count-up coroutines and the exp-gauge coroutine advance effectStep through
 * FinishCallBack or by setting it directly. A tap sets a shared skip flag, which those coroutines
 * poll to jump to their end values and which Update uses to speed up animations.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Rhythm {
	/// <summary>
	/// 演出を管理するコントローラー
	/// </summary>
	public class RhythmGuiGameResultController : MonoBehaviour {
		/// <summary>
		/// Record pairing a rank, a musical master id and a story string; the constructor copies
		/// its three arguments into the fields.
		/// </summary>
		private class UnlockTest {
			public int rank;
			public int musicalMstId;
			public string storyStr;
			public UnlockTest(int r, int mid, string str) {
				rank = r;
				musicalMstId = mid;
				storyStr = str;
			}
		}
		#region field
		/// <summary>
		/// 演出段階
		/// </summary>
		public int effectStep;
		/// <summary>
		/// Main result animation on this object; its clip names are played and sped up by the
		/// Update branches.
		/// </summary>
		private Animation m_animation;
		/// <summary>
		/// Set only on the boost path in StartEffect and polled while effectStep is 4000, so it
		/// stays null when no boost was granted.
		/// </summary>
		private Animation m_boostAnimation = null;

		/// <summary>
		/// Shown at step 11 when the finish result carries a positive rank bonus ratio.
		/// </summary>
		private GameObject m_rankLimitBreak = null;

		/// <summary>
		/// Game result handed to StartEffect; most later steps read scores, counts and the pre-game
		/// snapshot from it.
		/// </summary>
		private RhythmGameData m_rhythmGameData;

		/// <summary>
		/// Opened at steps 30 and 31 when this play newly reaches an S rank or a full combo and
		/// unlocks interior items.
		/// </summary>
		private OpenInteriorDialogController m_openInteriorDialog;
		private MainQuestClearDialogController m_mainQuestClearDialog;

		/// <summary>
		/// Set by any tap in Update and cleared at steps 51 and 18, so a tap given before those
		/// points does not skip the exp gauge or the closing animation.
		/// </summary>
		private bool m_skipFlag = false;

		/// <summary>
		/// Armed at step 1601 once the rank-up animation ends; ClickOkButton consumes it once to
		/// move on to 1602.
		/// </summary>
		private bool m_buttonEnable = false;
		#endregion

		/// <summary>
		/// Looks up the animation and the dialogs once and hides the object until StartEffect shows
		/// it; a "Dialogs" object with both dialog children must exist in the scene, or Awake
		/// throws.
		/// </summary>
		private void Awake() {
			m_animation = gameObject.GetComponent<Animation>();

			gameObject.SetActive(false);

			var dialogSc = GameObject.Find("Dialogs").transform;
			m_openInteriorDialog = dialogSc.FindChild("OpenInteriorDialog").GetComponent<OpenInteriorDialogController>();
			m_mainQuestClearDialog = dialogSc.FindChild("MainQuestClearDialog").GetComponent<MainQuestClearDialogController>();
			m_rankLimitBreak = this.transform.FindChild("SpritePanelScore/RankLimitBreak").gameObject;
		}

		/// <summary>
		/// Resets every result label to its starting value (zero counts, previous high score,
		/// previous exp fill) so the later count-ups can animate from there, and fills the rank-up,
		/// tension and event panels.
		/// </summary>
		private void SetParameter(RhythmGameData rgd) {
			m_rhythmGameData = rgd;

			var ps = this.transform.FindChild("SpritePanelScore");
			var pe = this.transform.FindChild("SpritePanelExp");
			var pi = this.transform.FindChild("SpritePanelInfo");
			var pv = this.transform.FindChild("SpritePanelEvent");
			pi.FindChild("LabelTitle").GetComponent<UILabel>().text = rgd.m_personal.mm_title;
			pi.FindChild("LabelPart").GetComponent<UILabel>().text = ": " + MusicalGameUtill.Segment2Name(rgd.m_personal.mm_segment);
			MusicalGameUtill.SetupUILabelByRank(pi.FindChild("LabelDifficulty").GetComponent<UILabel>(), rgd.m_personal.mm_rank);

			// The combo label starts as "0/total"; step 1 counts up the left part and keeps
			// "/total" as a suffix.
			ps.FindChild("LabelCombo").GetComponent<UILabel>().text = "0/" + rgd.m_maxChipNum.ToString();
			ps.FindChild("LabelScore").GetComponent<UILabel>().text = "0";
			ps.FindChild("LabelHighScore").GetComponent<UILabel>().text = m_rhythmGameData.m_preHighScore.ToString();

			for (int i=0; i<5; i++) {
				this.transform.FindChild("ContainerRankCounter/SpriteRank" + i.ToString()).FindChild("LabelRank").GetComponent<UILabel>().text = "0";
			}

			ps.FindChild("LabelScore").GetComponent<UILabel>().text = "0";
			pe.FindChild("LabelGetExp").GetComponent<UILabel>().text = "+0";

			// An expMax of zero marks the previous rank as maxed: the MAX sprite is shown and the
			// gauge left empty. Otherwise the fill is the ratio, e.g. 30 exp of 120 gives 0.25.
			if (m_rhythmGameData.m_preGameData.m_userExpMax == 0) {
				pe.FindChild("SpriteExpMax").gameObject.SetActive(true);
				pe.FindChild("SpriteExpGage").GetComponent<UISprite>().fillAmount = 0.0f;
			} else {
				pe.FindChild("SpriteExpGage").GetComponent<UISprite>().fillAmount = 
					(float)m_rhythmGameData.m_preGameData.m_userExp / (float)m_rhythmGameData.m_preGameData.m_userExpMax;
			}

			// Index 0 is rank_d and 4 is rank_s, so scoreClearType cast to int must fall in 0 to
			// 4; PlayRankSound indexes its tables the same way.
			string[] sss = {"rank_d", "rank_c", "rank_b", "rank_a", "rank_s"};
			this.transform.FindChild("SpritePanelScore/SpriteRank/SpriteRank").GetComponent<UISprite>().spriteName = sss[(int)rgd.scoreClearType];
			// ホスト主導で不具合ある時のテスト用
			if (MonoSingleton<RequestManager>.GetInstance().isNoHost) {
				// Raising the level and zeroing exp and expMax makes the rank-up window appear and
				// makes ExpGageEffect treat the result as a rank-up to max.
				Singleton<UserStatus>.GetInstance().playerState.level++;
				Singleton<UserStatus>.GetInstance().playerState.expMax = 0;
				Singleton<UserStatus>.GetInstance().playerState.exp = 0;
			}
			// The NGUI colour tags wrap each part; "[-]" ends the current colour. This AP line
			// always leads the rank-up reward text.
			string aps = Utility.ColorDefaultTextStr + "・ＡＰが[-]" + Utility.ColorParameterUpStr + "全回復[-]" +
							Utility.ColorDefaultTextStr + "しました！[-]";
			
			// Snapshot of the user's current state, compared field by field against the pre-game
			// snapshot to find which maximums rose.
			RhythmSnapGameData rsd = new RhythmSnapGameData();
			rsd.SnapParameter(Singleton<UserStatus>.GetInstance(), m_rhythmGameData.m_preGameData.m_leaderCharaId);
			if (MonoSingleton<RequestManager>.GetInstance().isNoHost) {
				rsd.m_staminaMax++;
				rsd.m_friendMax++;
				rsd.m_spectatorMax++;
				rsd.m_cardMax++;
				rsd.m_emotionalMax++;
			}

			// Rank-up text is built only when the rank rose. Each maximum adds a line only if it
			// grew, e.g. AP max 100 before and 105 now appends "100 → 105" in the highlight
			// colour.
			if (rsd.m_userRank > m_rhythmGameData.m_preGameData.m_userRank) {
				if (rsd.m_staminaMax > m_rhythmGameData.m_preGameData.m_staminaMax) {
					aps +=
						"\n" + Utility.ColorDefaultTextStr + "・最大ＡＰ " +
						m_rhythmGameData.m_preGameData.m_staminaMax + 
						" → [-]" + Utility.ColorParameterUpStr + "" +
						rsd.m_staminaMax + "[-]";
				}
				if (rsd.m_friendMax > m_rhythmGameData.m_preGameData.m_friendMax) {
					aps +=
						"\n" + Utility.ColorDefaultTextStr + "・最大フレンド数 " +
						m_rhythmGameData.m_preGameData.m_friendMax + 
						" → [-]" + Utility.ColorParameterUpStr + "" +
						rsd.m_friendMax + "[-]";
				}
				if (rsd.m_spectatorMax > m_rhythmGameData.m_preGameData.m_spectatorMax) {
					aps +=
						"\n" + Utility.ColorDefaultTextStr + "・最大観客動員数 " +
						m_rhythmGameData.m_preGameData.m_spectatorMax + 
						" → [-]" + Utility.ColorParameterUpStr + "" +
						rsd.m_spectatorMax + "[-]";
				}
				if (rsd.m_cardMax > m_rhythmGameData.m_preGameData.m_cardMax) {
					aps +=
						"\n" + Utility.ColorDefaultTextStr + "・最大キャスト所持数 " +
						m_rhythmGameData.m_preGameData.m_cardMax + 
						" → [-]" + Utility.ColorParameterUpStr + "" +
						rsd.m_cardMax + "[-]";
				}
				if (rsd.m_emotionalMax > m_rhythmGameData.m_preGameData.m_emotionalMax) {
					aps +=
						"\n" + Utility.ColorDefaultTextStr + "・★の収集値 " +
						m_rhythmGameData.m_preGameData.m_emotionalMax + 
						" → [-]" + Utility.ColorParameterUpStr + "" +
						rsd.m_emotionalMax + "[-]";
				}

				var pru = this.transform.FindChild("WindowRankUp");
				pru.FindChild("LabelReward").GetComponent<UILabel>().text = aps;

				// The after value comes from the live player level and the before value from the
				// pre-game snapshot.
				pru.FindChild("LabelTheaterRankAft").GetComponent<UILabel>().text = Singleton<UserStatus>.GetInstance().playerState.level.ToString();
				pru.FindChild("LabelTheaterRankBef").GetComponent<UILabel>().text = m_rhythmGameData.m_preGameData.m_userRank.ToString();
			}

			var pt = this.transform.FindChild("ContainerPoint/SpriteTensionBase");
			// The tension panel is shown only when tension points are in use and a bonus was
			// earned. The label names the bonus type, with "？？？" for any other type, next to
			// "+value" and the type's icon.
			if (RhythmRamData.GetInstance().useTensionPoint &&
			    m_rhythmGameData.m_personal.isGetTensionBonusReward()) {

				switch(m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect.type) {
				case MusicalData.TensionBonusResult.EffectType.EXP_BONUS:
					pt.FindChild("LabelAssetName").GetComponent<UILabel>().text = "EXP";
					break;
				case MusicalData.TensionBonusResult.EffectType.GACHA_BONUS:
					pt.FindChild("LabelAssetName").GetComponent<UILabel>().text = "ガチャpt";
					break;
				case MusicalData.TensionBonusResult.EffectType.LOVELY_BONUS:
					pt.FindChild("LabelAssetName").GetComponent<UILabel>().text = "ラブpt";
					break;
				case MusicalData.TensionBonusResult.EffectType.EVENT_BONUS:
					pt.FindChild("LabelAssetName").GetComponent<UILabel>().text = "イベントpt";
					break;
				default:
					pt.FindChild("LabelAssetName").GetComponent<UILabel>().text = "？？？";
					break;
				}
				
				pt.FindChild("LabelAssetNum").GetComponent<UILabel>().text =  "+" + m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect.value.ToString();

				pt.FindChild("SpriteImage").GetComponent<UISprite>().spriteName =  MusicalGameUtill.TensionBonusType2SprName(m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect);

				pt.gameObject.SetActive(true);
			} else {
				pt.gameObject.SetActive(false);
			}

			// The event panel stays visible only when an event is active and this play granted
			// tickets; Update step 4000 restores it under the same condition.
			if(EventDataAccessor.Common.isEventEnable && Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventTicket != 0) {
				pv.transform.FindChild("LabelReward").GetComponent<UILabel>().text = "イベチケ ×" + 
						Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventTicket.ToString();
				var tex = pv.transform.FindChild("TextureImage").GetComponent<UITexture>();
				// The texture is passed by ref along with the ticket icon asset name; the created
				// object is not kept.
				new TextureAssetCallBack(ref tex, EventDataAccessor.Score.EventTicketAsset.fileIconS, null);
			} else {
				pv.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// テンション報酬
		/// </summary>
		/// <returns>The tesion reward.</returns>
		/// <param name="reward">Reward.</param>
		public IEnumerator OpenTesionReward(MusicalData.TensionBonusResult.Effect reward) {
			// Picks an icon and a target label for the bonus type, then flies the icon there.
			// Types with no target leave flyTargetObj null, and the coroutine then ends without
			// doing anything.
			var panel = this.transform.FindChild("ContainerPoint/SpriteTensionBase/SpriteImage");
			var tp = panel.FindChild("ContainerEffect/Sprite").GetComponent<TweenPosition>();
			var spr = panel.FindChild("ContainerEffect/Sprite").GetComponent<UISprite>();
			var flyTargetObj = (GameObject)null;
			switch(reward.type) {
			case MusicalData.TensionBonusResult.EffectType.EXP_BONUS:
				spr.spriteName = "icon_exp";
				flyTargetObj = GameObject.Find("ResultGui/SpritePanelExp/LabelGetExp");
				break;
			case MusicalData.TensionBonusResult.EffectType.LOVELY_BONUS:
				spr.spriteName = "icon_lovept";
				flyTargetObj = GameObject.Find("ResultGui/ContainerPoint/SpriteLovePointBase/LabelLovePointNum");
				break;
			case MusicalData.TensionBonusResult.EffectType.GACHA_BONUS:
				spr.spriteName = "icon_gachapt";
				flyTargetObj = GameObject.Find("ResultGui/ContainerPoint/SpriteGachaPointBase/LabelGachaPointNum");
				break;
			case MusicalData.TensionBonusResult.EffectType.EVENT_BONUS:
				if(effectStep!=12) {
					spr.spriteName = "icon_eventpt";
					flyTargetObj = GameObject.Find("EventResultGui/SpriteFrame00/LabelEventPoint/FlyTarget");
				}
				break;
			default:
				break;
			}


			// Putting the sprite at the target's world position and reading back localPosition
			// gives the target in the sprite's parent space. That value becomes the tween's end,
			// and the sprite is reset to the local origin so it flies from there.
			if(flyTargetObj!=null) {
				tp.transform.position = flyTargetObj.transform.position;
				tp.to = tp.transform.localPosition;
				tp.transform.localPosition = Vector3.zero;
				tp.gameObject.SetActive(true);
			}

			// The TweenPosition disables itself when done. After that the icon hides, and the
			// target plays its particle and restarts its scale tween from the beginning.
			if(flyTargetObj!=null) {
				while (tp.enabled) {
					yield return 0;
				}
				tp.gameObject.SetActive(false);
				flyTargetObj.GetComponent<ParticleWrapper>().Play(false);

				var ts = flyTargetObj.GetComponent<TweenScale>();
				ts.enabled = true;
				ts.ResetToBeginning();
				ts.PlayForward();
			}
		}

		/// <summary>
		/// 演出開始.
		/// </summary>
		public void StartEffect(RhythmGameData rgd) {
			// The object is activated and the labels reset before either branch starts an
			// animation.
			gameObject.SetActive(true);
			SetParameter(rgd);

			// With a boost, the result panels are hidden and the boost panel plays first. If a
			// ticket boost was also granted, the ticket panel replaces the point panel, and its
			// animation is the one step 4000 waits on.
			if (Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartTime != 0) {
				var pbt = this.transform.FindChild("IncEpBoostTime");
				pbt.FindChild("Information/LabelBonusNum").GetComponent<UILabel>().text = Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartPoint.ToString();
				if(Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartTicket != 0) {
					pbt = this.transform.FindChild("IncTicketBoostTime");
					pbt.FindChild("Information/LabelBonusNum").GetComponent<UILabel>().text = Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartTicket.ToString();
				}

				m_boostAnimation = pbt.GetComponent<Animation>();

				this.transform.FindChild("SpritePanelScore").gameObject.SetActive(false);
				this.transform.FindChild("SpritePanelExp").gameObject.SetActive(false);
				this.transform.FindChild("SpritePanelInfo").gameObject.SetActive(false);
				this.transform.FindChild("ContainerRankCounter").gameObject.SetActive(false);
				this.transform.FindChild("SpritePanelEvent").gameObject.SetActive(false);
				pbt.gameObject.SetActive(true);
				effectStep = 4000;
			} else {
				// This path and the end of step 4000 start the same animations and sound and both
				// set step 1.
				m_animation.Play();
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08");
				transform.parent.GetComponent<Animation>().Play("guiGameResultAnime5");
				effectStep = 1;
			}
		}

		/// <summary>
		/// 演出中か
		/// </summary>
		public bool isPlayEffect() {
			// Only step 9999 counts as finished; every other value, including 0 before
			// StartEffect, reports that the effect is still playing.
			return ! (effectStep == 9999);
		}

		/// <summary>
		/// 結果画面を飛ばせるか
		/// </summary>
		public bool isNextSkip() {
			return m_skipFlag;
		}

		// Use this for initialization
		void Start() {

		}

		/// <summary>
		/// 演出終了
		/// </summary>
		public void FinishCallBack() {
			// Each finished count-up advances the step by one. Step 5 starts five counters, so the
			// step goes from 6 to 11 only after all five finish.
			effectStep++;
		}

		private bool isSkipAction() {
			return m_skipFlag;
		}

		// Update is called once per frame
		void Update() {
			// Any tap on any frame marks skip, before the step logic runs.
			if (TapFallThrough.IsMouseButtonDown) {
				m_skipFlag = true;
			}
			// While the boost panel plays, the remaining boost time is redrawn every frame; when
			// its animation stops, the hidden panels return and the main sequence starts at step
			// 1.
			if (effectStep == 4000) {
				if (! m_boostAnimation.isPlaying) {
					this.transform.FindChild("SpritePanelScore").gameObject.SetActive(true);
					this.transform.FindChild("SpritePanelExp").gameObject.SetActive(true);
					this.transform.FindChild("SpritePanelInfo").gameObject.SetActive(true);
					this.transform.FindChild("ContainerRankCounter").gameObject.SetActive(true);
					if (EventDataAccessor.Common.isEventEnable && Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventTicket != 0) {
						this.transform.FindChild("SpritePanelEvent").gameObject.SetActive(true);
					}
					m_animation.Play();
					AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08");
					transform.parent.GetComponent<Animation>().Play("guiGameResultAnime5");
					effectStep = 1;
				}
				var cnt = Singleton<UserStatus>.GetInstance().playerState.eventPointBoostSec;
				int nt = Singleton<UserStatus>.GetInstance().playerBasic.now();
				// The unsigned difference is only shown when cnt is at least nt, so an expired
				// boost reads "00:00". Example: 125 seconds left gives 125/60 = 2 and 125%60 = 5,
				// shown as "02:05".
				var cnt2 = cnt - (ulong)nt;
				var pbt = this.transform.FindChild("IncEpBoostTime");
				if(Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartTicket != 0) {
					pbt = this.transform.FindChild("IncTicketBoostTime");
				}

				if (cnt >= (ulong)nt) {
					pbt.FindChild("Information/LabelTimeNum").GetComponent<UILabel>().text = string.Format("{0:D2}", 
						cnt2 / 60) + ":" + 
						string.Format("{0:D2}", cnt2 % 60);
				} else {
					pbt.FindChild("Information/LabelTimeNum").GetComponent<UILabel>().text = "00:00";
				}
			} else if (effectStep == 1) {
				// Once the intro animation ends, the combo counts up to the best combo with a
				// "/total" suffix; its callback moves step 2 to 3. A skip meanwhile plays both
				// intro clips at 100x speed.
				if (! m_animation.isPlaying) {
					effectStep++;
					NumEffectCtr nec = new NumEffectCtr(this.transform.FindChild("SpritePanelScore").FindChild("LabelCombo").GetComponent<UILabel>(), 
						m_rhythmGameData.m_maxCombo, new NumEffectCtr.FinishDelegate(FinishCallBack),
						"/" + m_rhythmGameData.m_maxChipNum.ToString());
					nec.checkSkipFunc = new NumEffectCtr.CheckSkipDelegate(isSkipAction);
					StartCoroutine(nec.CoroutineAct());
				} else if (m_skipFlag == true) {
					m_animation["guiGameResultAnime0"].speed = 100.0f;
					m_animation["guiGameResultAnime5"].speed = 100.0f;
				}
			} else if (effectStep == 3) {
				// The score count-up also gets the high-score label; its callback moves 4 to 5.
				effectStep++;
				NumEffectCtr nec = new NumEffectCtr(this.transform.FindChild("SpritePanelScore").FindChild("LabelScore").GetComponent<UILabel>(), 
					this.transform.FindChild("SpritePanelScore").FindChild("LabelHighScore").GetComponent<UILabel>(),
					m_rhythmGameData.m_score, string.Empty, new NumEffectCtr.FinishDelegate(FinishCallBack));
				nec.checkSkipFunc = new NumEffectCtr.CheckSkipDelegate(isSkipAction);
				StartCoroutine(nec.CoroutineAct());
			} else if (effectStep == 5) {
				effectStep++;
				// Counter i shows m_chipRankNum[5 - i], so i = 0 reads index 5 and i = 4 reads
				// index 1. The array needs at least six entries, and index 0 is not shown.
				for (int i=0; i<5; i++) {
					NumEffectCtr nec = new NumEffectCtr(this.transform.FindChild("ContainerRankCounter/SpriteRank" + i.ToString()).FindChild("LabelRank").GetComponent<UILabel>(), 
						m_rhythmGameData.m_chipRankNum[5 - i], new NumEffectCtr.FinishDelegate(FinishCallBack),
						string.Empty);
					nec.checkSkipFunc = new NumEffectCtr.CheckSkipDelegate(isSkipAction);
					StartCoroutine(nec.CoroutineAct());
				}
			} else if (effectStep == 11) {
				effectStep++;
				// New record is decided by comparing the two label texts after the score count-up,
				// so it appears when they end up equal.
				if (this.transform.FindChild("SpritePanelScore").FindChild("LabelScore").GetComponent<UILabel>().text == 
				    this.transform.FindChild("SpritePanelScore").FindChild("LabelHighScore").GetComponent<UILabel>().text) {
					this.transform.FindChild("SpritePanelScore/SpriteNewRecord").gameObject.SetActive(true);
				}
				if(Singleton<UserStatus>.GetInstance().musicalFinishResult.addRankBonusRatio > 0 ) {
					m_rankLimitBreak.SetActive(true);
				}
				m_animation.Play("guiGameResultAnime1");
				StartCoroutine(PlayRankSound());
			} else if (effectStep == 12) {
				// Only the exp counter gets FinishCallBack, so step 13 moves to 14 when exp
				// finishes; the love, friend and gacha counters run alongside without advancing
				// the step.
				if (! m_animation.isPlaying || m_skipFlag == true) {
					effectStep++;
					NumEffectCtr necExp, necLove, necFriend, necGacha;
					necExp = new NumEffectCtr(this.transform.FindChild("SpritePanelExp/LabelGetExp").GetComponent<UILabel>(), null, 	// 獲得経験値
						m_rhythmGameData.GetRewardPoint(AssetData.TYPE.EXP), "+",
						new NumEffectCtr.FinishDelegate(FinishCallBack));
					necLove = new NumEffectCtr(this.transform.FindChild("ContainerPoint/SpriteLovePointBase/LabelLovePointNum").GetComponent<UILabel>(), null, 	// ラブpt
						m_rhythmGameData.GetRewardPoint(AssetData.TYPE.LOVELY), "+",
						null);
					necFriend = new NumEffectCtr(this.transform.FindChild("ContainerPoint/SpriteFriendPointBase/LabelFriendPointNum").GetComponent<UILabel>(), null, 	// フレptpt
						m_rhythmGameData.GetRewardPoint(AssetData.TYPE.FRIENDLY), "+",
						null);
					necGacha = new NumEffectCtr(this.transform.FindChild("ContainerPoint/SpriteGachaPointBase/LabelGachaPointNum").GetComponent<UILabel>(), null, 	// ガチャpt
						m_rhythmGameData.GetRewardPoint(AssetData.TYPE.GACHA), "+",
						null);
					necExp.checkSkipFunc = new NumEffectCtr.CheckSkipDelegate(isSkipAction);
					necLove.checkSkipFunc = new NumEffectCtr.CheckSkipDelegate(isSkipAction);
					necFriend.checkSkipFunc = new NumEffectCtr.CheckSkipDelegate(isSkipAction);
					necGacha.checkSkipFunc = new NumEffectCtr.CheckSkipDelegate(isSkipAction);
					StartCoroutine(necExp.CoroutineAct());
					StartCoroutine(necLove.CoroutineAct());
					StartCoroutine(necFriend.CoroutineAct());
					StartCoroutine(necGacha.CoroutineAct());

					if(RhythmRamData.GetInstance().useTensionPoint &&
					   m_rhythmGameData.m_personal.isGetTensionBonusReward()) {
						StartCoroutine(OpenTesionReward(m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect));
					}
				}
			} else if (effectStep == 14) {
				// A 0.5 second pause: WaitTime moves 50 to 51, and then the skip flag is cleared
				// so the gauge is not skipped by an earlier tap.
				effectStep = 50;
				StartCoroutine(WaitTime(0.5f));
			} else if (effectStep == 51) {
				m_skipFlag = false;
				effectStep = 15;
				// ExpGageEffect chooses the next step itself: 16 after a rank-up, 17 otherwise.
				StartCoroutine("ExpGageEffect");
			} else if (effectStep == 16) {
				m_animation.Play("guiGameResultAnime2");
				// After the rank-up animation the machine waits at 1601 until ClickOkButton
				// advances it to 1602.
				effectStep = 1600;
			} else if (effectStep == 1600) {
				if (! m_animation.isPlaying) {
					effectStep++;
					m_buttonEnable = true;
				}
			} else if (effectStep == 1602) {
				if (! m_animation.isPlaying) {
					effectStep = 17;
					m_animation.Play("guiGameResultAnime3");
				}
			} else if (effectStep == 17) {
				if (! m_animation.isPlaying) {
					effectStep = 25;
				}
			} else if (effectStep == 18) {
				// The tap that advances is the same one that just set skip at the top of Update,
				// so the flag is cleared here to keep that tap from also fast-forwarding the
				// closing clip.
				if (TapFallThrough.IsMouseButtonDown) {
					effectStep++;
					m_animation.Play("guiGameResultAnime4");
					this.transform.parent.FindChild("SpriteTap").gameObject.SetActive(false);
					m_skipFlag = false;
				}
			} else if (effectStep == 19) {
				if (! m_animation.isPlaying) {
					AdxSoundManager.GetInstance().SwitchPlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_30", false);
					effectStep = 9999;
				} else {
					// A later tap replays the closing clip at 100x speed until it finishes, then
					// the end sound plays and the effect is done.
					if (m_skipFlag == true) {
						m_animation["guiGameResultAnime4"].speed = 100.0f;
						m_animation.Play("guiGameResultAnime4");
					}
				}
			} else if (effectStep == 25) {
				effectStep = 30;
			} else if (effectStep == 2501) {
				effectStep = 30;
			} else if (effectStep == 30) {
				// True only when the stored clear rank was below S and this play scored S.
				var isSRank = m_rhythmGameData.m_personal.md_clearRank != MusicalData.ClearType.S && m_rhythmGameData.scoreClearType == MusicalData.ClearType.S;
				var unlockSrankInteriorList = 
					m_rhythmGameData.m_personal.GetUnlockAvatarList().FindAll(item => item.unlockType == MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.S_RANK_CLEAR);

				if(isSRank && unlockSrankInteriorList.Count > 0) {
					m_openInteriorDialog.OpenDialog("Sランクを達成したので\n新しいインテリアが開放されました！", unlockSrankInteriorList);
					// Multiplying parks the machine at 3000, which no branch handles; it continues
					// only once effectStep becomes 3001, which then leads to step 31.
					effectStep *= 100;
				} else {
					effectStep = 31;
				}
			} else if(effectStep == 3001) {
				effectStep = 31;
			} else if (effectStep == 31) {
				// True only when no full combo was recorded before and this play achieved one.
				var isFullCombo = m_rhythmGameData.m_personal.md_comboStatus == MusicalData.ComboStatus.NO_ACHIEVED &&
					m_rhythmGameData.comboStatus != MusicalData.ComboStatus.NO_ACHIEVED;
				var unlockFullCombo = 
					m_rhythmGameData.m_personal.GetUnlockAvatarList().FindAll(item => item.unlockType == MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.FULL_COMBO);
				if(isFullCombo && unlockFullCombo.Count > 0) {
					m_openInteriorDialog.OpenDialog("フルコンボを達成したので\n新しいインテリアが開放されました！", unlockFullCombo);
					// Parks at 3100 in the same way; 3101 resumes at step 32.
					effectStep *= 100;
				} else {
					effectStep = 32;
				}
			} else if(effectStep == 3101) {
				effectStep = 32;
			} else if (effectStep == 32) {
				var userStatus = Singleton<UserStatus>.GetInstance();
				var isClearMainQuest =  false; 

				if(isClearMainQuest) {
					effectStep *= 100;
				} else {
					effectStep++;
				}
			} else if(effectStep == 3201) {
				effectStep = 33;
			} else if (effectStep == 33) {
				// Shows the tap prompt and waits at step 18 for the closing tap.
				effectStep = 18;
				this.transform.parent.FindChild("SpriteTap").gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Advances effectStep by one after the delay; used to move 50 to 51.
		/// </summary>
		private IEnumerator WaitTime(float time) {
			yield return new WaitForSeconds(time);
			effectStep++;
		}

		/// <summary>
		/// OKボタンの処理
		/// </summary>
		public void ClickOkButton() {
			// Ignored unless armed at step 1601, so repeated clicks advance the step at most once.
			if (m_buttonEnable) {
				m_buttonEnable = false;
				effectStep++;
			}
		}

		/// <summary>
		/// ランクのSE
		/// </summary>
		private IEnumerator PlayRankSound() {
			// Both tables use the rank-sprite order (index 0 for D, 4 for S). The rank sound plays
			// to its end before any voice starts.
			string[] rankSeName = {"yt_35", "yt_34", "yt_33", "yt_32", "yt_31"};
			int[] rankVoiceId = {313, 313, 312, 311, 310};
			CriAtomExPlayback? caep = AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE,
				rankSeName[(int)m_rhythmGameData.scoreClearType]);
			while (AdxSoundManager.IsPlay(caep)) {
				yield return 0;
			}

			int voiceId = rankVoiceId[(int)m_rhythmGameData.scoreClearType];
			// The voice plays only for a leader that is a main or collaboration character.
			if (m_rhythmGameData.m_leaderCard.isMainCharacter ||
			    m_rhythmGameData.m_leaderCard.isCollaboCharacter) {
				AdxSoundManager.GetInstance().PlayVoice(m_rhythmGameData.m_leaderCard.characterId,
					voiceId);
			}
		}

		/// <summary>
		/// Expゲージの演出
		/// </summary>
		private IEnumerator ExpGageEffect() {
			// Animates the exp gauge from the pre-game fill to the post-game fill. Each rank
			// gained gets a full sweep and a particle burst. It sets effectStep to 16 or 17 when
			// done, and shows the exp still needed unless the rank is maxed.
			var spe = this.transform.FindChild("SpritePanelExp");
			var spriteExpGage = spe.FindChild("SpriteExpGage").GetComponent<UISprite>();
			var rankupParticle = this.transform.FindChild("SpriteRankUp").GetComponent<ParticleWrapper>();

			// 演出前後の状態を得る
			var preRank = m_rhythmGameData.m_preGameData.m_userRank;
			var preExp = m_rhythmGameData.m_preGameData.m_userExp;
			var preExpMax = m_rhythmGameData.m_preGameData.m_userExpMax;
			var isPreRankMax = m_rhythmGameData.m_preGameData.m_userExpMax == 0;

			var postRank = Singleton<UserStatus>.GetInstance().playerState.level;
			var postExp = Singleton<UserStatus>.GetInstance().playerState.exp;
			var postExpMax = Singleton<UserStatus>.GetInstance().playerState.expMax;
			var isPostRankMax = Singleton<UserStatus>.GetInstance().playerState.expMax == 0;

			// ゲージの状態を決める
			var nowFill = (float)preExp / (float)preExpMax;
			var targetFill = postExpMax == 0 ? 0 : (((float)postExp) / ((float)postExpMax));

			// On a rank-up the first sweep fills the bar to 1; the final ratio is drawn after the
			// rank-up particles.
			if (preRank < postRank) {
				targetFill = 1;
			}

			if (!isSkipAction()) {
				yield return new WaitForSeconds(0.5f);
			}

			var labelGetExp = spe.FindChild("LabelGetExp").GetComponent<UILabel>();
			CriAtomExPlayback? cep = null;

			if (! isPreRankMax) {
				// ゲージ演出
				cep = AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_05");
				spriteExpGage.fillAmount = nowFill;
				// Twenty steps of 0.01 s each cover the gap, e.g. 0.25 to 0.75 adds 0.025 per
				// step. A skip breaks out, and the line after the loop snaps the bar to the exact
				// target.
				for (int i=0; i<20; i++) {
					spriteExpGage.fillAmount += (targetFill - nowFill) / 20;
					if (isSkipAction()) {
						break;
					}
					yield return new WaitForSeconds(0.01f);
				}
				spriteExpGage.fillAmount = targetFill;
				((CriAtomExPlayback)cep).Stop();
			}

			// ランクアップ演出
			if (preRank < postRank) {
				rankupParticle.gameObject.SetActive(true);
				while (rankupParticle.isPlaying) {
					yield return null;
				}
				rankupParticle.gameObject.SetActive(false);

				// 途中の経験値
				if (preRank + 1 < postRank) {
					// Each rank between the old and new one gets a full 0 to 1 sweep plus a
					// particle burst, e.g. rank 5 to 8 gives two such sweeps.
					for (int i=0; i<postRank - preRank - 1; i++) {
						cep = AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_05");
						spriteExpGage.fillAmount = 0;
						for (int ii=0; ii<20; ii++) {
							spriteExpGage.fillAmount += 0.05f;
							if (isSkipAction()) {
								break;
							}
							yield return new WaitForSeconds(0.01f);
						}
						spriteExpGage.fillAmount = 1;
						((CriAtomExPlayback)cep).Stop();
						rankupParticle.gameObject.SetActive(true);
						while (rankupParticle.isPlaying) {
							yield return null;
						}
						rankupParticle.gameObject.SetActive(false);
					}
				}
				spriteExpGage.fillAmount = 0;
				// 最後の経験値
				targetFill = postExpMax == 0 ? 0 : (((float)postExp) / ((float)postExpMax));
				if (targetFill != 0) {
					cep = AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_05");
					for (int i=0; i<20; i++) {
						spriteExpGage.fillAmount += targetFill / 20;
						if (isSkipAction()) {
							break;
						}
						yield return new WaitForSeconds(0.01f);
					}
					spriteExpGage.fillAmount = targetFill;
					((CriAtomExPlayback)cep).Stop();
				}
				if (isPostRankMax) {
					spe.FindChild("SpriteExpMax").gameObject.SetActive(true);
				}
				// Step 16 is set before the 0.2 s wait, so Update starts the rank-up animation
				// while this coroutine still waits.
				effectStep = 16;
				yield return new WaitForSeconds(0.2f);
			} else {
				effectStep = 17;
			}
			// The next-rank label shows the exp still needed, e.g. expMax 200 with exp 50 shows
			// 150.
			if (! isPostRankMax) {
				spe.FindChild("LabelNextString").gameObject.SetActive(true);
				spe.FindChild("LabelNextExp").GetComponent<UILabel>().text = (postExpMax - postExp).ToString();
			}
			yield break;
		}
	}
}
