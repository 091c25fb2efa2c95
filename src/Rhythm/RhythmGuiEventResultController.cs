/*
 * Plays the animated event-points panel on the rhythm-game result screen. SetParameter works out
 * four snapshots of each counter (before play, after base points, after the tension bonus, after
 * all bonuses) and fills the labels with the before values. StartEffect then activates the object
 * and sets m_step to 1, and Update runs a numbered state machine through animations, counting
 * effects, reward and drama dialogs and a final tap. Wait and the counters' NumEffectFinish
 * callback move the machine on by incrementing m_step, so many steps sit on an unmatched value
 * until that increment lands. A tap at any time sets m_skipFlag, which speeds up animations and is
 * read by the counters.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace Rhythm
{
	public class RhythmGuiEventResultController : MonoBehaviour
	{
		/// <summary>
		/// Write-only link to the owning result controller; it must be set before step 9 runs,
		/// since that step starts its OpenTesionReward coroutine.
		/// </summary>
		public RhythmGuiGameResultController rggrc{
			set{m_rggrc = value;}
		}

		/// <summary>
		/// Cached widget lookups built in Awake; SetParameter writes into them, so Awake must have
		/// run before SetParameter is called.
		/// </summary>
		private EventResultGui m_guiData;
		private EveptBonus m_eveptBonus;
		/// <summary>
		/// Found under the global "Dialogs" object; its isActive flag is polled to wait for each
		/// reward or drama dialog to close.
		/// </summary>
		private RhythmRewardDialogController m_rewardDialog;

		private RhythmGuiGameResultController m_rggrc;

		/// <summary>
		/// Each group below holds four snapshots: bef (before this play), base (after base points),
		/// mid (after the tension bonus) and aft (after every bonus); the counters animate bef to
		/// base, base to mid and mid to aft in turn.
		/// </summary>
		private int m_befTotalEventPoint;
		private int m_baseTotalEventPoint;
		private int m_midTotalEventPoint;
		private int m_aftTotalEventPoint;
		
		/// <summary>
		/// Points still needed for the reward pending before play, clamped at zero for base, mid
		/// and aft; last holds the gap to the next reward after play and is used when the reward
		/// dialogs end.
		/// </summary>
		private int m_befNextRewardPoint;
		private int m_baseNextRewardPoint;
		private int m_midNextRewardPoint;
		private int m_aftNextRewardPoint;
		private int m_lastNextRewardPoint;

		/// <summary>
		/// Same layout as the reward gaps, for the next drama unlock.
		/// </summary>
		private int m_befNextStoryPoint;
		private int m_baseNextStoryPoint;
		private int m_midNextStoryPoint;
		private int m_aftNextStoryPoint;
		private int m_lastNextStoryPoint;

		/// <summary>
		/// Filled only when the vote dictionary exists and the leader card is a main character;
		/// otherwise they keep their previous values, zero on first use.
		/// </summary>
		private int m_befTotalVotePoint;
		private int m_baseTotalVotePoint;
		private int m_midTotalVotePoint;
		private int m_aftTotalVotePoint;

		/// <summary>
		/// Points earned in this play, not totals: base, base plus tension bonus, and the full
		/// amount.
		/// </summary>
		private int m_midEventPoint;
		private int m_baseEventPoint;
		private int m_aftEventPoint;

		/// <summary>
		/// Multipliers shown in the bonus panel; they also decide how many decimals every ratio
		/// label uses.
		/// </summary>
		private float m_orderBounusRatio;
		private float m_musicalBounusRatio;
		private float m_rankBounusAddRatio;
		private float m_rankBounusTotalRatio;
		private float m_itemBounusRatio;
		private float m_boostBounusRatio;

		/// <summary>
		/// bef starts as the reward pending before play; during the dialog loop it moves forward
		/// one entry at a time until it reaches the last unlocked reward.
		/// </summary>
		private EventDataAccessor.PointReward m_befNextPointReward;
		private EventDataAccessor.PointReward m_aftNextPointReward;

		private EventDataAccessor.StoryContents m_befNextStoryContents;
		private EventDataAccessor.StoryContents m_aftNextStoryContents;

		/// <summary>
		/// State of the Update machine. Single-digit values start a stage, which then multiplies by
		/// 100 or sets a nearby value that a coroutine later increments into the next case. 0
		/// before StartEffect, 999 when finished.
		/// </summary>
		private int m_step;
		/// <summary>
		/// Set by any tap; cleared at step 102, before the tension-bonus stage and when the closing
		/// tap is taken, so one tap does not skip several stages.
		/// </summary>
		private bool m_skipFlag;

		RhythmGameData m_rhythmGameData;


		void Awake()
		{
			m_guiData       = new EventResultGui(transform);
			m_eveptBonus    = new EveptBonus(transform.FindChild("SpriteFrame00/ContainerBonus/EveptBonus"));
			m_rewardDialog  = GameObject.Find("Dialogs").transform.FindChild("RewardDialog").GetComponent<RhythmRewardDialogController>();
			
			// Keeps Update idle until StartEffect; the object has to be active in the scene for
			// Awake to run and build the caches.
			gameObject.SetActive(false);
		}

		// Update is called once per frame
		void Update ()
		{
			// Checked before the switch so a tap in any step takes effect in the same frame.
			if(TapFallThrough.IsMouseButtonDown)
			{
				m_skipFlag = true;
			}

			switch (m_step) {
			case   1:
				AdxSoundManager.GetInstance().PlayAdx (
					AdxSoundManager.CueSheetType.COMMON_SE,
					"yt_08",
					false
				);
				animation.Play("guiEventResultAnime0");
				// 1 becomes 100, which waits for the intro animation.
				m_step *= 100;
				break;
			case   2:
				// Set to 200 before the counters start; the total-points counter is handed
				// NumEffectFinish, which raises the step to 201.
				m_step *= 100;

				// 繰り上がる数時/50　0の場合は１に
				var wait = (m_baseEventPoint / 50);
				// For example 120 base points give 2, and 30 give 0, which becomes 1.
				wait = wait != 0 ? wait : 1;

				// トータルイベントpt
				var numEffectTotalEventPt = new NumEffectCtr(m_guiData.m_LabelTotalEventPoint, m_baseTotalEventPoint, m_befTotalEventPoint, wait, NumEffectFinish);
				// Each counter gets the value to reach and the value its label starts from; only
				// the total-points counter carries the finish callback, so the machine waits on
				// that counter alone.
				numEffectTotalEventPt.checkSkipFunc = this.isSkipAction;
				this.StartCoroutine(numEffectTotalEventPt.CoroutineAct());

				//　基礎ゲットイベント
				var numEffectBaseEventPt = new NumEffectCtr(m_guiData.m_LabelEventPoint, m_baseEventPoint, 0, wait);
				numEffectBaseEventPt.checkSkipFunc = this.isSkipAction;
				this.StartCoroutine(numEffectBaseEventPt.CoroutineAct());
				
				// 次報酬
				var numEffectNextRewardPoint = new NumEffectCtr(m_guiData.m_LabelNextRewardPoint, m_baseNextRewardPoint, m_befNextRewardPoint, -wait);
				numEffectNextRewardPoint.checkSkipFunc = this.isSkipAction;
				this.StartCoroutine(numEffectNextRewardPoint.CoroutineAct());

				// Only the vote or the drama counter is started, matching the frame SetParameter
				// left visible.
				if(EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE)
				{
					// 総選挙投票pt
					var numEffectTotalVotePoint = new NumEffectCtr(m_guiData.m_LabelTotalVotePoint, m_baseTotalVotePoint, m_befTotalVotePoint, wait);
					numEffectTotalVotePoint.checkSkipFunc = this.isSkipAction;
					this.StartCoroutine(numEffectTotalVotePoint.CoroutineAct());
				}
				else if(EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA)
				{
					// 次のイベントドラマ
					var numEffectNextStoryPoint = new NumEffectCtr(m_guiData.m_LabelNextStoryPoint, m_baseNextStoryPoint, m_befNextStoryPoint, -wait);
					numEffectNextStoryPoint.checkSkipFunc = this.isSkipAction;
					this.StartCoroutine(numEffectNextStoryPoint.CoroutineAct());
				}
				break;
			case   9:
				m_step *= 100;
				// Shows the tension bonus reward through the parent controller; this class does
				// not wait on it, only on its own timer in step 900.
				StartCoroutine(m_rggrc.OpenTesionReward(m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect));
				break;
			case   900:
				this.StartCoroutine(this.Wait(0.6f));
				// Wait increments after its delay, so 902 becomes 903 about 0.6 s later.
				m_step = 902;
				break;
			case   903:
				// 繰り上がる数時/50　0の場合は１に
				var wait2 = ((m_midEventPoint - m_baseEventPoint) / 50);
				wait2 = wait2 != 0 ? wait2 : 1;
				
				// トータルイベントpt
				var numEffectTotalEventPt2 = new NumEffectCtr(m_guiData.m_LabelTotalEventPoint, m_midTotalEventPoint, m_baseTotalEventPoint, wait2, NumEffectFinish);
				numEffectTotalEventPt2.checkSkipFunc = this.isSkipAction;
				this.StartCoroutine(numEffectTotalEventPt2.CoroutineAct());
				
				//　基礎ゲットイベント
				var numEffectBaseEventPt2 = new NumEffectCtr(m_guiData.m_LabelEventPoint, m_midEventPoint, m_baseEventPoint, wait2);
				numEffectBaseEventPt2.checkSkipFunc = this.isSkipAction;
				this.StartCoroutine(numEffectBaseEventPt2.CoroutineAct());
				
				// 次報酬
				var numEffectNextRewardPoint2 = new NumEffectCtr(m_guiData.m_LabelNextRewardPoint, m_midNextRewardPoint, m_baseNextRewardPoint, -wait2);
				numEffectNextRewardPoint2.checkSkipFunc = this.isSkipAction;
				this.StartCoroutine(numEffectNextRewardPoint2.CoroutineAct());
				
				if(EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE)
				{
					// 総選挙投票pt
					var numEffectTotalVotePoint2 = new NumEffectCtr(m_guiData.m_LabelTotalVotePoint, m_midTotalVotePoint, m_baseTotalVotePoint, wait2);
					numEffectTotalVotePoint2.checkSkipFunc = this.isSkipAction;
					this.StartCoroutine(numEffectTotalVotePoint2.CoroutineAct());
				}
				else if(EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA)
				{
					// 次のイベントドラマ
					var numEffectNextStoryPoint2 = new NumEffectCtr(m_guiData.m_LabelNextStoryPoint, m_midNextStoryPoint, m_baseNextStoryPoint, -wait2);
					numEffectNextStoryPoint2.checkSkipFunc = this.isSkipAction;
					this.StartCoroutine(numEffectNextStoryPoint2.CoroutineAct());
				}
				// 904 stays idle until the total counter's callback raises it to 905, which hands
				// over to step 3.
				m_step = 904;
				break;
			case   905:
				m_step = 3;
				break;
			case   3:
				// Shows the bonus panel; step 4 then waits for its animation.
				m_eveptBonus.m_root.SetActive(true);
				m_step = 4;
				break;
			case   4:
				// Tested every frame while in step 4; once the animation stops the step becomes
				// 400 and the last counters run from mid to aft, with the total counter's callback
				// later raising it to 401.
				if(!m_eveptBonus.m_animation.isPlaying)
				{
					m_step *= 100;
					
					// 繰り上がる数時/50　0の場合は１に
					var wait3 = ((m_aftEventPoint - m_midEventPoint) / 50);
					wait3 = wait3 != 0 ? wait3 : 1;
					
					// トータルイベントpt
					var numEffectTotalEventPt3 = new NumEffectCtr(m_guiData.m_LabelTotalEventPoint, m_aftTotalEventPoint, m_midTotalEventPoint, wait3, NumEffectFinish);
					numEffectTotalEventPt3.checkSkipFunc = this.isSkipAction;
					this.StartCoroutine(numEffectTotalEventPt3.CoroutineAct());
					
					//　基礎ゲットイベント
					var numEffectBaseEventPt3 = new NumEffectCtr(m_guiData.m_LabelEventPoint, m_aftEventPoint, m_midEventPoint, wait3);
					numEffectBaseEventPt3.checkSkipFunc = this.isSkipAction;
					this.StartCoroutine(numEffectBaseEventPt3.CoroutineAct());
					
					// 次報酬
					var numEffectNextRewardPoint3 = new NumEffectCtr(m_guiData.m_LabelNextRewardPoint, m_aftNextRewardPoint, m_midNextRewardPoint, -wait3);
					numEffectNextRewardPoint3.checkSkipFunc = this.isSkipAction;
					this.StartCoroutine(numEffectNextRewardPoint3.CoroutineAct());
					
					if(EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE)
					{
						// 総選挙投票pt
						var numEffectTotalVotePoint3 = new NumEffectCtr(m_guiData.m_LabelTotalVotePoint, m_aftTotalVotePoint, m_midTotalVotePoint, wait3);
						numEffectTotalVotePoint3.checkSkipFunc = this.isSkipAction;
						this.StartCoroutine(numEffectTotalVotePoint3.CoroutineAct());
					}
					else if(EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA)
					{
						// 次のイベントドラマ
						var numEffectNextStoryPoint3 = new NumEffectCtr(m_guiData.m_LabelNextStoryPoint, m_aftNextStoryPoint, m_midNextStoryPoint, -wait3);
						numEffectNextStoryPoint3.checkSkipFunc = this.isSkipAction;
						this.StartCoroutine(numEffectNextStoryPoint3.CoroutineAct());
					}
				}
				else if(m_skipFlag)
				{
					// Speeds the bonus animation so a tap ends it almost at once.
					m_eveptBonus.m_animation["EveptBonus"].speed = 100;
				}
				break;
			case   5:
				m_step = 500;
				// Shows the tap prompt, found under the parent; step 500 waits for the tap.
				transform.parent.FindChild("SpriteTap").gameObject.SetActive(true);
				break;
			case   6:
				// Step 500 already played this clip before moving to 6, so it is started a second
				// time here.
				animation.Play("guiEventResultAnime2");
				m_step = 7;
				break;
			case   7:
				if(!animation.isPlaying)
				{
					m_step = 8;
				}
				else if(m_skipFlag)
				{
					animation["guiEventResultAnime2"].speed = 100;
				}
				break;
			case   8:
				// 999 ends the effect: isPlayEffect turns false and no case matches any more.
				m_step = 999;
				break;
			default:
				// The nested switches act as one; values matched nowhere (101, 200, 202, 400,
				// 4010, 4020, 902, 904) leave Update idle until a coroutine increments them.
				switch (m_step) {
				case   100:
					if(!animation.isPlaying)
					{
						// A 0.2 s pause after the intro moves 101 to 102.
						this.StartCoroutine(this.Wait(0.2f));
						m_step = 101;
					}
					else if(m_skipFlag)
					{
						animation["guiEventResultAnime0"].speed = 100;
					}
					break;
				case   102:
					// Clears a skip made during the intro so it does not also skip the counters.
					m_skipFlag = false;
					m_step = 2;
					break;
				case   201:
					// Reached when the first counters finish. With a skip pending, the pause is
					// dropped and the same test as step 203 runs at once.
					if(m_skipFlag)
					{
						// The tension stage runs only when tension points are in use, a reward was
						// obtained and its effect is an event bonus, the same conditions under
						// which SetParameter adds the bonus to mid; otherwise mid equals base and
						// the machine goes straight to 3.
						if(Singleton<RhythmRamData>.GetInstance().useTensionPoint)
						{
							if(m_rhythmGameData.m_personal.isGetTensionBonusReward())
							{
								if(m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect.type == MusicalData.TensionBonusResult.EffectType.EVENT_BONUS)
								{
									m_skipFlag = false;
									m_step = 9;
									break;
								}
							}
						}
						m_step = 3;
						break;
					}
					// Without a skip, 202 waits 0.2 s and becomes 203.
					this.StartCoroutine(this.Wait(0.2f));
					m_step = 202;
					break;
				case   203:
					if(Singleton<RhythmRamData>.GetInstance().useTensionPoint)
					{
						if(m_rhythmGameData.m_personal.isGetTensionBonusReward())
						{
							if(m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect.type == MusicalData.TensionBonusResult.EffectType.EVENT_BONUS)
							{
								m_skipFlag = false;
								m_step = 9;
								break;
							}
						}
					}
					m_step = 3;
					break;
				case   4011:
				{
					// Only the first entry of rewardList is shown, so the list must hold at least
					// one.
					var nextReward = m_befNextPointReward.rewardList[0];
					var name = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster(nextReward.AssetType,nextReward.assetId);
					m_rewardDialog.OpenDialog("event_result_title_pt_achieve","イベントpt到達報酬を獲得しました！",nextReward.fileIconS, name,0);
					m_step = 4012;
				}
					break;
				case   4012:
					// Each closed dialog refreshes the reward panel with the after-play gap; both
					// blocks test the same condition, so the step chosen in the second block
					// replaces 402.
					if(!m_rewardDialog.isActive)
					{
						SetRewardParam(m_lastNextRewardPoint,m_aftNextPointReward);
						m_step = 402;
					}
					
					if(!m_rewardDialog.isActive)
					{
						// Walks every reward unlocked in this play: bef index 3 and last unlocked
						// index 5 give dialogs for 3, 4 and 5, then 4013. The next entry is taken
						// by list position index + 1.
						var num = EventDataAccessor.Common.UserReleasePointRewardsLastIndex - m_befNextPointReward.index;
						if(num > 0)
						{
							m_befNextPointReward = EventDataAccessor.Common.GetPointRewardList()[m_befNextPointReward.index + 1];
							m_step = 4011;
						}
						else
						{
							m_step = 4013;
						}
					}
					break;
				case   4013:
					
					// The dialog is already closed when coming from 4012, so this moves on the
					// next frame.
					if(!m_rewardDialog.isActive)
					{
						m_step = 402;
					}
					
					break;
				case   4021:
				{
					// The drama dialog names the story held in m_befNextStoryContents, which the
					// loop below moves forward.
					m_rewardDialog.OpenDialog("event_result_title_drama_open","新しいイベントドラマが開放されました！","item_event_drama", m_befNextStoryContents.story_event.title,1);
					m_step = 4022;
				}
					break;
				case   4022:
					if(!m_rewardDialog.isActive)
					{
						// Same loop as the rewards, over story contents up to the last unlocked
						// index.
						var num = EventDataAccessor.Drama.UserReleaseStoryContentsLastIndex - m_befNextStoryContents.index;
						if(num > 0 )
						{
							m_befNextStoryContents = EventDataAccessor.Drama.GetStoryContentsList()[m_befNextStoryContents.index + 1];
							m_step = 4021;
						}
						else
						{
							m_step = 4023;
						}
					}
					break;
				case   4023:
					// Unlike the reward panel, the story panel is refreshed once, after all drama
					// dialogs.
					SetStoryParam(m_lastNextStoryPoint,m_aftNextStoryContents);
					m_step = 5;
					break;
				default:
					switch (m_step) {
					case   401:
						// Zero after play with a nonzero gap before means the pending reward was
						// reached in this play; bef is 0 when no reward was pending, which skips
						// the dialogs. After 0.3 s, 4010 becomes 4011.
						if(m_aftNextRewardPoint == 0 && m_befNextRewardPoint != 0)
						{
							this.StartCoroutine(this.Wait(0.3f));
							m_step = 4010;
						}
						else
						{
							m_step = 402;
						}
						break;
					case   402:
						// Same test for the drama unlock; after 0.3 s, 4020 becomes 4021.
						if(m_aftNextStoryPoint == 0 && m_befNextStoryPoint != 0)
						{
							this.StartCoroutine(this.Wait(0.3f));
							m_step = 4020;
						}	
						else
						{
							m_step = 5;
						}
						break;
					case   500:
						if(TapFallThrough.IsMouseButtonDown)
						{
							// The same tap has just set m_skipFlag at the top of Update; clearing
							// it keeps the closing animation at normal speed until a later tap.
							m_skipFlag = false;
							transform.parent.FindChild("SpriteTap").gameObject.SetActive(false);
							animation.Play("guiEventResultAnime2");
							m_step = 6;
						}
						break;
			default:
						break;
					}
			break;
				}
				break;
			}
		}

		IEnumerator Wait(float time)
		{
			// Callers set m_step to one below the case that should follow, since the increment
			// lands after the delay.
			yield return new WaitForSeconds(time);
			m_step++;
		}

		/// <summary>
		/// Handed to every counter as checkSkipFunc so they all read the one shared flag.
		/// </summary>
		bool isSkipAction()
		{
			return m_skipFlag;
		}

		/// <summary>
		/// Given only to the total-points counter of each stage; it moves 200, 904 and 400 on to
		/// 201, 905 and 401.
		/// </summary>
		void NumEffectFinish()
		{
			m_step++;
		}

		/// <summary>
		/// Shows the next-reward panel when both a gap and a reward are given; a zero gap or null
		/// reward switches to the completed panel and clears name, count and icon. Called with
		/// before-play values from SetParameter and with the after-play gap once a reward dialog
		/// closes.
		/// </summary>
		void SetRewardParam(int point, EventDataAccessor.PointReward reward)
		{
			if(point != 0 && reward != null)
			{
				var nextReward = reward.rewardList[0];
				
				m_guiData.m_ContainerNextRewrd.gameObject.SetActive(true);
				m_guiData.m_ContainerCompleteReward.gameObject.SetActive(false);
				
				m_guiData.m_LabelNextRewardPoint.text = point.ToString();
				new TextureAssetCallBack(ref m_guiData.m_TextureRewardIcon, nextReward.fileIconS, null);
				m_guiData.m_LabelRewardName.text = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster(nextReward.AssetType,nextReward.assetId);
				m_guiData.m_LabelRewardNum.text = "×" + nextReward.assetNum.ToString() + nextReward.unitString;
			}
			else
			{
				m_guiData.m_ContainerNextRewrd.gameObject.SetActive(false);
				m_guiData.m_ContainerCompleteReward.gameObject.SetActive(true);
				
				m_guiData.m_LabelRewardNum.text = string.Empty;
				m_guiData.m_LabelRewardName.text = string.Empty;

				m_guiData.m_TextureRewardIcon.mainTexture = null;
			}
		}
		
		/// <summary>
		/// Same pattern as SetRewardParam for the drama panel, with the completion text in the name
		/// label.
		/// </summary>
		void SetStoryParam(int point, EventDataAccessor.StoryContents story)
		{
			if(point != 0 && story != null)
			{
				m_guiData.m_ContainerNextStory.gameObject.SetActive(true);
				m_guiData.m_ContainerCompleteStory.gameObject.SetActive(false);
				
				m_guiData.m_LabelNextStoryPoint.text = point.ToString();
				m_guiData.m_LabelStoryName.text = story.story_event.title;
			}
			else
			{
				m_guiData.m_ContainerNextStory.gameObject.SetActive(false);
				m_guiData.m_ContainerCompleteStory.gameObject.SetActive(true);

				m_guiData.m_LabelStoryName.text = "全て達成しました！";
			}
		}

		/// <summary>
		/// Must be called after Awake and before StartEffect, since steps 9, 201 and 203 read the
		/// game data stored here. It reads totals from EventDataAccessor and the last play's
		/// results from UserStatus, works back to the earlier snapshots and writes the starting
		/// label values.
		/// </summary>
		public void SetParameter(RhythmGameData rgd)
		{
			m_rhythmGameData = rgd;
			
			// 総選挙順位ボーナス
			m_orderBounusRatio = EventDataAccessor.Score.MusicalOrder2BonusRatio(EventDataAccessor.Score.UserNowOrder); 

			// イベントドラマ楽曲ボーナス
			m_musicalBounusRatio = EventDataAccessor.Drama.MusicalMstId2BonusRatio(rgd.m_personal.mm_mstID); 

			// 獲得イベントpt
			m_aftEventPoint = EventDataAccessor.Common.UserNowEventPoint;

			// アイテムボーナス
			m_itemBounusRatio = Singleton<UserStatus>.GetInstance().musicalFinishResult.addItemBonusRatio; 

			// ブーストボーナス
			m_boostBounusRatio = Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostActivePoint;

			// 基礎pt
			m_baseEventPoint = Singleton<UserStatus>.GetInstance().musicalFinishResult.addBaseEventPoint;

			// 上限突破ボーナス
			m_rankBounusAddRatio = Singleton<UserStatus>.GetInstance().musicalFinishResult.addRankBreakBonusRatio;
			
			// ランクボーナス
			m_rankBounusTotalRatio = Singleton<UserStatus>.GetInstance().musicalFinishResult.addRankBonusRatio;
			// A non-positive rank ratio from the result falls back to the table value for the
			// clear type.
			if(m_rankBounusTotalRatio <= 0)
			{
				m_rankBounusTotalRatio = EventDataAccessor.Common.ClearRank2BonusRatio(rgd.scoreClearType); 
			}

			// Nonzero only under the same three checks as steps 201 and 203.
			var tensionBonusEventBonus = 0;
			if(Singleton<RhythmRamData>.GetInstance().useTensionPoint)
			{
				if(m_rhythmGameData.m_personal.isGetTensionBonusReward())
				{
					if(m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect.type == MusicalData.TensionBonusResult.EffectType.EVENT_BONUS)
					{
						tensionBonusEventBonus = m_rhythmGameData.m_personal.md_tensionBonusResult.currentEffect.value;
					}
				}
			}

			// 開始時も控えていたゲッとイベントptを反映する
			m_midEventPoint = m_baseEventPoint + tensionBonusEventBonus;

			// Example: gained 400 (aft), base 200, tension bonus 50 so mid 250, total after 10000.
			// Then bef total 9600, mid total 10000-150 = 9850 and base total 9850-50 = 9800, and
			// 9600+200 = 9800 confirms the chain.
			m_aftTotalEventPoint = EventDataAccessor.Common.UserEventPoint;
			m_befTotalEventPoint = m_aftTotalEventPoint - m_aftEventPoint;

			m_midTotalEventPoint = m_aftTotalEventPoint - (m_aftEventPoint - m_midEventPoint);
			m_baseTotalEventPoint = m_midTotalEventPoint - tensionBonusEventBonus;

			Debug.Log("m_aftEventPoint:"+m_aftEventPoint);
			Debug.Log("m_aftTotalEventPoint:"+m_aftTotalEventPoint);


			// Vote totals are worked back from the leader's character entry by subtracting event
			// points the same way, so each event point earned counts as one vote point.
			var dic = EventDataAccessor.Score.UserVotePointByChara;
			if(dic != null)
			{
				if(rgd.m_leaderCard.isMainCharacter)
				{
					m_aftTotalVotePoint = dic [(CharacterData.ID)rgd.m_leaderCard.characterId];
					m_befTotalVotePoint = m_aftTotalVotePoint - m_aftEventPoint;

					m_midTotalVotePoint = m_aftTotalVotePoint - (m_aftEventPoint - m_midEventPoint);
					m_baseTotalVotePoint = m_midTotalVotePoint - tensionBonusEventBonus;
				}
			}

			// アフターの次報酬取得
			m_aftNextPointReward = EventDataAccessor.Common.GetNextPointReward();
			// ビフォアの次報酬取得
			m_befNextPointReward = rgd.m_preGameData.m_nextPointReward;
			

			// Without a pending reward all gaps are zero, which shows the completed panel and
			// skips the reward dialogs at step 401.
			if(m_befNextPointReward != null)
			{
				// With the totals above and a reward at 9900, aft is max(-100,0) = 0 and bef is
				// 300, so step 401 opens the dialogs.
				m_aftNextRewardPoint = Mathf.Max(
					m_befNextPointReward.point_range - m_aftTotalEventPoint, 0);

				m_befNextRewardPoint = 
					m_befNextPointReward.point_range 
						- m_befTotalEventPoint;
				
				// Worked back from the before count: with 500 needed, mid 350 and base 300 gives
				// mid 150 and base max(500-300,0)=200. Both values are therefore derived from the
				// before count directly.
				m_midNextRewardPoint = 
					Mathf.Max(
							m_befNextRewardPoint // ゲーム前の報酬までのポイント
							- m_midEventPoint, 0); // ゲットイベントpt

				m_baseNextRewardPoint = 
					Mathf.Max(
							m_befNextRewardPoint	// ゲーム前の報酬までのポイント
							- m_baseEventPoint, 0);	// 基礎の差し引きよってこれが開始時となる
				
				// Not clamped; a null after-play reward gives 0, which shows the completed panel.
				m_lastNextRewardPoint = m_aftNextPointReward == null ? 0 : m_aftNextPointReward.point_range - m_aftTotalEventPoint;
			}
			else
			{
				m_aftNextRewardPoint = 0;
				m_befNextRewardPoint = 0;
				m_midNextRewardPoint = 0;
				m_lastNextRewardPoint = 0;
				m_baseNextRewardPoint = 0;
			}

			// アフターの次報酬取得
			m_aftNextStoryContents = EventDataAccessor.Drama.GetNextStoryContents ();
			// ビフォアの次報酬取得
			m_befNextStoryContents = rgd.m_preGameData.m_nextStoryContents;
			
			// Same derivation as the rewards, for the next drama contents.
			if(m_befNextStoryContents != null)
			{
				m_aftNextStoryPoint = Mathf.Max(
					m_befNextStoryContents.point_range - m_aftTotalEventPoint, 0);
				
				m_befNextStoryPoint = 
					m_befNextStoryContents.point_range - m_befTotalEventPoint;
				
				m_midNextStoryPoint = 
					Mathf.Max(
							m_befNextStoryPoint // ゲーム前の報酬までのポイント
						 - m_midEventPoint, 0); // ゲットイベントpt

				m_baseNextStoryPoint = 
					Mathf.Max(
						m_befNextStoryPoint	// ゲーム前の報酬までのポイント
						- m_baseEventPoint, 0);	// 基礎の差し引きよってこれが開始時となる
				
				m_lastNextStoryPoint = m_aftNextStoryContents == null ? 0 :m_aftNextStoryContents.point_range - m_aftTotalEventPoint;
			}
			else
			{
				m_aftNextStoryPoint = 0;
				m_befNextStoryPoint = 0;
				m_midNextStoryPoint = 0;
				m_baseNextStoryPoint = 0;
				m_lastNextStoryPoint = 0;
			}

			var format = "f1";
			// The decimal count comes from the ratios' default string form: the largest digit
			// count after '.' that is at most 3, with 1 as the floor. 1.5 and 1.25 give "f2"; a
			// ratio printing more than three decimals is ignored.
			float[] arr = {m_rankBounusAddRatio,m_rankBounusTotalRatio,m_itemBounusRatio,m_orderBounusRatio,m_musicalBounusRatio,m_boostBounusRatio};
			var maxCount = 1;
			foreach(var ratio in arr)
			{
				var str = ratio.ToString();
				var dotCount = str.IndexOf(".");
				if(dotCount != -1)
				{
					var decimalCount = str.Substring(dotCount+1).Length;
					if(maxCount < decimalCount && decimalCount <= 3)
					{
						maxCount = decimalCount;
					}
				}
			}

			format = "f"+maxCount;
			// Labels start at the before values so the step 2 counters begin where the labels
			// already stand.
			m_guiData.m_LabelTotalEventPoint.text = m_befTotalEventPoint.ToString ();
			m_guiData.m_LabelEventPoint.text = 0.ToString ();

			// Bonus label slots: 0 item, 1 rank, 2 order or music, 3 boost. The limit-break text
			// shows only for a positive add ratio, otherwise its sprite is hidden; the rank total
			// is shown either way.
			if(m_rankBounusAddRatio > 0)
			{
				m_eveptBonus.m_LabelLimit.text = "上限突破＋";
				m_eveptBonus.m_LabelLimit.text += m_rankBounusAddRatio.ToString(format);
				m_eveptBonus.m_LabelBonusNum[1].text = m_rankBounusTotalRatio.ToString (format);
			}
			else
			{
				m_eveptBonus.m_LabelBonusNum[1].text = m_rankBounusTotalRatio.ToString (format);
				m_eveptBonus.m_LimitBreak.gameObject.SetActive(false);
			}
			
			// Item and boost rows are hidden when their ratio is not positive.
			if(m_itemBounusRatio > 0)
			{
				m_eveptBonus.m_LabelBonusNum[0].text = m_itemBounusRatio.ToString (format);
			}
			else
			{
				m_eveptBonus.m_ItemBonusObj.SetActive(false);
			}
			
			if(m_boostBounusRatio > 0)
			{
				m_eveptBonus.m_LabelBonusNum[3].text = m_boostBounusRatio.ToString (format);
			}
			else
			{
				m_eveptBonus.m_BoostBonusObj.SetActive(false);
			}

			m_guiData.m_LabelTotalVotePoint.text = m_befTotalVotePoint.ToString ();
			
			SetRewardParam(m_befNextRewardPoint,m_befNextPointReward);
			
			SetStoryParam(m_befNextStoryPoint,m_befNextStoryContents);

			m_guiData.m_SpriteCharaIcon.spriteName = string.Empty;
			m_guiData.m_LabelCharaName.text = "なし";
			m_guiData.m_LabelCharaName.color = Color.black;
			// Icon and name only for a main-character leader; otherwise a blank icon and fixed
			// black text.
			if(rgd.m_leaderCard.isMainCharacter)
			{
				m_guiData.m_SpriteCharaIcon.spriteName = "icon_favorite_" + rgd.m_leaderCard.characterId;

				var model = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)rgd.m_leaderCard.characterId);
				m_guiData.m_LabelCharaName.text = model.name;
				m_guiData.m_LabelCharaName.color = model.sub_color;
			}
			// Frame 2 holds votes and frame 3 drama. SCORE hides drama and shows votes only when
			// vote ranking is enabled; DRAMA shows only the drama frame. Bonus slot 2 shows the
			// order ratio for SCORE and the music ratio for DRAMA.
			if(EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE)
			{
				if(EventDataAccessor.Common.isEnableVoteRanking)
				{
					m_guiData.m_SpriteFrame[2].gameObject.SetActive(true);
				}
				else
				{
					m_guiData.m_SpriteFrame[1].width = 769; //圧縮前のサイズに戻す
					m_guiData.m_SpriteFrame[2].gameObject.SetActive(false);
				}
				m_guiData.m_SpriteFrame[3].gameObject.SetActive(false);
				m_eveptBonus.m_LabelBonusNum[2].text = m_orderBounusRatio.ToString (format);
				m_eveptBonus.m_LabelBonusTitle[2].text = "順位ボーナス×";
			}
			else if(EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA)
			{
				m_guiData.m_SpriteFrame[2].gameObject.SetActive(false);
				m_guiData.m_SpriteFrame[3].gameObject.SetActive(true);
				m_eveptBonus.m_LabelBonusNum[2].text = m_musicalBounusRatio.ToString (format);
				m_eveptBonus.m_LabelBonusTitle[2].text = "楽曲ボーナス×";
			}
		}
		/// <summary>
		/// Looks up each label and container once by fixed child path; a renamed node makes
		/// FindChild return null and the GetComponent call throw.
		/// </summary>
		class EventResultGui
		{
			//SpriteFrame00
			public UILabel	   m_LabelEventPoint;
			public UILabel	   m_LabelTotalEventPoint;
			//SpriteFrame10
			public UITexture   m_TextureRewardIcon;
			public UILabel	   m_LabelNextRewardPoint;
			public UILabel	   m_LabelRewardName;		
			public UILabel	   m_LabelRewardNum;
			public UIWidget	   m_ContainerCompleteReward;
			public UIWidget	   m_ContainerNextRewrd;
			//SpriteFrame11
			public UILabel	   m_LabelTotalVotePoint;
			public UILabel	   m_LabelCharaName;
			public UISprite	   m_SpriteCharaIcon;
			
			//SpriteFrame12
			public UILabel	   m_LabelNextStoryPoint;
			public UILabel	   m_LabelStoryName;
			public UIWidget	   m_ContainerCompleteStory;
			public UIWidget	   m_ContainerNextStory;
			
			/// <summary>
			/// Entries 0 to 3 hold SpriteFrame00, 10, 11 and 12.
			/// </summary>
			public UISprite[]	m_SpriteFrame = new UISprite[4];
			public EventResultGui(Transform tr)
			{
				m_SpriteFrame[0]				= tr.FindChild ("SpriteFrame00").GetComponent<UISprite>();
				m_SpriteFrame[1]				= tr.FindChild ("SpriteFrame10").GetComponent<UISprite>();
				m_SpriteFrame[2]				= tr.FindChild ("SpriteFrame11").GetComponent<UISprite>();
				m_SpriteFrame[3]				= tr.FindChild ("SpriteFrame12").GetComponent<UISprite>();
				m_LabelEventPoint				= tr.FindChild ("SpriteFrame00/LabelEventPoint").GetComponent<UILabel>();
				m_LabelTotalEventPoint			= tr.FindChild ("SpriteFrame00/_Container/LabelTotalEventPoint").GetComponent<UILabel>();
				m_TextureRewardIcon				= tr.FindChild ("SpriteFrame10/TextureRewardIcon").GetComponent<UITexture>();
				m_LabelNextRewardPoint			= tr.FindChild ("SpriteFrame10/ContainerNextRewrd/LabelNextRewardPoint").GetComponent<UILabel>();
				m_LabelRewardName				= tr.FindChild ("SpriteFrame10/LabelRewardName").GetComponent<UILabel>();
				m_LabelRewardNum				= tr.FindChild ("SpriteFrame10/LabelRewardName/LabelRewardNum").GetComponent<UILabel>();
				m_LabelTotalVotePoint			= tr.FindChild ("SpriteFrame11/_Container/LabelTotalVotePoint").GetComponent<UILabel>();
				m_LabelCharaName				= tr.FindChild ("SpriteFrame11/LabelCharaName").GetComponent<UILabel>();
				m_SpriteCharaIcon				= tr.FindChild ("SpriteFrame11/SpriteCharaIcon").GetComponent<UISprite>();
				m_LabelNextStoryPoint			= tr.FindChild ("SpriteFrame12/ContainerNestStory/LabelNextStoryPoint").GetComponent<UILabel>();
				m_LabelStoryName				= tr.FindChild ("SpriteFrame12/LabelStoryName").GetComponent<UILabel>();
				
				m_ContainerCompleteReward		= tr.FindChild ("SpriteFrame10/ContainerComplete").GetComponent<UIWidget>();
				m_ContainerNextRewrd			= tr.FindChild ("SpriteFrame10/ContainerNextRewrd").GetComponent<UIWidget>();
				m_ContainerCompleteStory		= tr.FindChild ("SpriteFrame12/ContainerCompleteStory").GetComponent<UIWidget>();
				m_ContainerNextStory			= tr.FindChild ("SpriteFrame12/ContainerNestStory").GetComponent<UIWidget>();
			}
		}

		/// <summary>
		/// Built from the EveptBonus node; m_root is its parent, activated at step 3, and
		/// m_animation is the node's legacy Animation, whose "EveptBonus" state is sped up on skip.
		/// </summary>
		class EveptBonus
		{
			public GameObject	m_root;
			public UISprite		m_ArrowBase;
			public UISprite		m_IconItem;
			public UISprite		m_ArrowItemBonus;
			public UISprite		m_LimitBreak;
			
			public UILabel		m_LabelLimit;
			
			public UILabel[]   m_LabelBonusTitle = new UILabel[4];
			public UILabel[]   m_LabelBonusNum = new UILabel[4];

			public Animation	m_animation;
			public GameObject	m_ItemBonusObj;
			public GameObject	m_RegularBonusObj;
			public GameObject	m_BoostBonusObj;

			public EveptBonus(Transform tr)
			{
				m_root				= tr.parent.gameObject;
				m_animation			= tr.animation;
				m_ArrowBase			= tr.FindChild ("ArrowBase").GetComponent<UISprite>();
				m_ItemBonusObj		= tr.FindChild ("Bonus3").gameObject;
				m_BoostBonusObj		= tr.FindChild ("Bonus4").gameObject;
				m_RegularBonusObj	= tr.FindChild ("BonusRegular").gameObject;
				m_IconItem			= tr.FindChild ("Bonus3/IconItem").GetComponent<UISprite>();
				m_ArrowItemBonus	= tr.FindChild ("Bonus3/ArrowItemBonus").GetComponent<UISprite>();
				m_LabelBonusTitle[0]= tr.FindChild ("Bonus3/ArrowItemBonus/LabelBonusTitle3").GetComponent<UILabel>();
				m_LabelBonusTitle[1]= tr.FindChild ("BonusRegular/Bonus1/LabelBonusTitle1").GetComponent<UILabel>();
				m_LabelBonusTitle[2]= tr.FindChild ("BonusRegular/Bonus2/LabelBonusTitle2").GetComponent<UILabel>();
				m_LabelBonusTitle[3]= tr.FindChild ("Bonus4/ArrowPtBoost/LabelBonusTitle4").GetComponent<UILabel>();
				m_LabelBonusNum[0]	= tr.FindChild ("Bonus3/ArrowItemBonus/LabelBonusNum3").GetComponent<UILabel>();
				m_LabelBonusNum[1]	= tr.FindChild ("BonusRegular/Bonus1/LabelBonusNum1").GetComponent<UILabel>();
				m_LabelBonusNum[2]	= tr.FindChild ("BonusRegular/Bonus2/LabelBonusNum2").GetComponent<UILabel>();
				m_LabelBonusNum[3]	= tr.FindChild ("Bonus4/ArrowPtBoost/LabelBonusNum4").GetComponent<UILabel>();
				m_LimitBreak		= tr.FindChild ("BonusRegular/LimitBreak").GetComponent<UISprite>();
				m_LabelLimit		= tr.FindChild ("BonusRegular/LimitBreak/Label").GetComponent<UILabel>();
			}
		}
		
		public bool isPlayEffect()
		{
			// True from creation until step 999, including before StartEffect while the step is 0.
			return !(m_step == 999);
		}
		
		public bool isNextSkip()
		{
			// Since the closing tap clears the flag, this tells whether another tap came during
			// the last animation or after it.
			return m_skipFlag;
		}

		public void StartEffect(bool skipFlag)
		{
			// Requires SetParameter first. A true flag speeds only the intro animation, because
			// step 102 clears it before the counters.
			m_skipFlag = skipFlag;
			gameObject.SetActive(true);
			m_step = 1;
		}

	}
}
