/*
 * Plays the ranking result animation that compares the player's score with those of matched event
 * users. Awake caches four info panels and hides the object, SetParameter fills the song labels
 * and ranks the entries, and StartEffect shows the object and starts the step machine. Update then
 * plays the first animation, waits 0.2 seconds in a coroutine, waits for a tap, and plays the
 * second animation. Taps set a skip flag that speeds up whichever animation is playing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Rhythm
{
	public class RhythmGuiEventOrderController : MonoBehaviour {
		void Awake(){
			// The array holds four entries, so panels 0 to 3 are looked up.
			for(var i=0;i < this.m_eventMatchingUserInfo.Length;i++ ){
				this.m_eventMatchingUserInfo[i] = this.transform.FindChild("ContainerMatchingInfo/PanelEventMatchingUserInfo" + i.ToString()).GetComponent<EventMatchingUserInfoController>();
			}
			this.m_animationObserver = this.transform.GetComponent<AnimationObserver>();
			this.gameObject.SetActive(false);
		}

		//外部情報.
		private EventMatchingUserInfoController[] m_eventMatchingUserInfo = new EventMatchingUserInfoController[4];

		private AnimationObserver m_animationObserver;
		
		/// <summary>
		/// Steps: 1 starts the effect, 100 plays the first clip, 101 waits for the coroutine, 102
		/// and 2 wait for a tap, 3 plays the second clip, and 999 means done. Before StartEffect
		/// the step is 0, so isPlayEffect already returns true.
		/// </summary>
		private int m_step = 0;
		private bool m_skipFlag = false;
		void Update()
		{
			if (TapFallThrough.IsMouseButtonDown) {
				m_skipFlag = true;
			}
			
			switch (m_step) 
			{
			case 1:
				this.animation.Play("guiSelMatchingInfo01");
				m_step = 100;
				break;
			case 100:
				if(!this.animation.isPlaying)
				{
					//０番目のキャラのアニメーションが終わったら、大体のパーツが出揃う。
					//このアニメーションが再生されている時間に裏でタイマーを始める
					this.StartCoroutine(this.Wait(0.2f));
					m_step = 101;
				}
				else if(m_skipFlag)
				{
					m_animationObserver.m_muteSE = true;
					// A speed of 100 finishes the clip almost at once, with the observer's sound
					// effects muted.
					this.animation["guiSelMatchingInfo01"].speed = 100f;
					AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE,"yt_95",false);
				}
				break;
			case 102:
				m_step =2;
				break;
			case 2:
				if (TapFallThrough.IsMouseButtonDown) {
					// Clearing the flag lets the second clip play at normal speed unless the
					// player taps again.
					m_skipFlag = false;
					this.animation.Play("guiSelMatchingInfo02");
					m_step = 3;
				}
				break;
			case 3:
				if(!this.animation.isPlaying)
				{
					//アニメーションが終わったら、効果終了のステップへ.
					m_step = 4;
				}
				else if(m_skipFlag)
				{
					this.animation["guiSelMatchingInfo02"].speed = 100f;
				}
				break;
			case 4:
				m_step = 999;
				break;
			}
		}

		public bool isPlayEffect(){
			return m_step!=999;
		}
		
		public bool isNextSkip(){
			return m_skipFlag;
		}


		private IEnumerator Wait(float time){
			yield return new WaitForSeconds(time);
			m_step++;
		}
		
		private bool isSkipAction()
		{
			return m_skipFlag;
		}

		/// <summary>
		/// Sets the parameter.
		/// rgd : RhythmGameData
		/// </summary>
		public void SetParameter(RhythmGameData rgd){
			RhythmEventMatchingUserInfo myInfo = RhythmEventMatchingUserInfo.MakeDataByUserStatus(Singleton<UserStatus>.GetInstance() , rgd.m_playDeckData);
			List<RhythmEventMatchingUserInfo> ownInfos = new List<RhythmEventMatchingUserInfo>();
			Transform missionBase = this.transform.FindChild("SpritePanelInfo");
			missionBase.FindChild("LabelTitle").GetComponent<UILabel>().text = rgd.m_personal.mm_title;
			missionBase.FindChild("LabelPart").GetComponent<UILabel>().text = ": " + MusicalGameUtill.Segment2Name(rgd.m_personal.mm_segment);
			MusicalGameUtill.SetupUILabelByRank(missionBase.FindChild("LabelDifficulty").GetComponent<UILabel>(), rgd.m_personal.mm_rank);

			myInfo.resultScore = rgd.m_score;
			myInfo.resultCombo = rgd.m_maxCombo;
			ownInfos.Add( myInfo );
			for (int i = 0; i < Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList.Count; i++)
			{
				ownInfos.Add( Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList[i] );
			}
			// orderby is stable, so among equal scores the player, added first, stays ahead of
			// matched users.
			var sorted = from data in ownInfos
			orderby data.resultScore descending
				select data ;
			ownInfos = sorted.ToList();
			for (int i = 0; i < ownInfos.Count; i++)
			{
				ownInfos[i].order = i+1;
				// Tied scores share a rank: 900, 800, 800, 700 gives orders 1, 2, 2, 4.
				if( (i > 0) && (ownInfos[i].resultScore == ownInfos[i-1].resultScore) )
				{
					ownInfos[i].order = ownInfos[i-1].order;
				}
				m_eventMatchingUserInfo[i].Setting( ownInfos[i] , (int)EventMatchingUserInfoController.MODE_TYPE.RESULT_LANK );
			}
		}

		/// <summary>
		/// Starts the effect.
		/// </summary>
		/// <param name="skipFlag">If set to <c>true</c> skip flag.</param>
		public void StartEffect(bool skipFlag){
			// Passing true speeds up the first clip from its first frame.
			this.m_skipFlag = skipFlag;
			this.gameObject.SetActive(true);
			this.m_step = 1;
		}

	}
}
