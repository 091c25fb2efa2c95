/*
 * Builds a three-tab list of event rewards. Update runs a one-shot step machine: it requests story
 * data, waits until the request manager is idle, fills each tab's window with stacked reward
 * frames from the event data, and then selects tab 0. UpdateFrame creates one frame for each
 * reward entry that has items. The nested SpriteFrame fills in that frame's title, clear badge and
 * item rows. Switching tabs shows only the chosen window and resets the scroll view.
 */
using System.Collections.Generic;
using UnityEngine;
using AssetData;

public class EventRewardController : MonoBehaviour
{	
	#region フィールド
	public GameObject				FramePrefab;		// 枠プレハブ
	public GameObject				ItemPrefab;			// アイテムプレハブ

	/// <summary>
	/// Holds one window per tab index. Awake fills slot i from the child ContainerWindow0i, so tab
	/// indices 0 to 2 map directly onto this array.
	/// </summary>
	private GameObject[]			m_window = new GameObject[3];
	private UIScrollView			m_scrollView;

	private TabButtonManager		m_tabButton;

	/// <summary>
	/// Drives Update: 0 sends the request, 1 waits for it, 2 builds the frames, and 3 selects the
	/// first tab. Any larger value leaves Update idle.
	/// </summary>
	private int						m_step;
	#endregion

	#region MonoBehaviourメソッド
	/// <summary>
	/// Wraps one instantiated frame prefab and caches its child widgets by fixed child names. If
	/// LabelTitle, SpriteClear or ContainerReward is missing, the constructor fails with a null
	/// reference.
	/// </summary>
	private class SpriteFrame
	{
		public GameObject		m_ItemPrefab;
		public UISprite			m_SpriteFrame;
		public UISprite			m_SpriteClear;
		public UILabel			m_LabelTitle;
		public Transform		m_ContainerReward;
		public SpriteFrame(Transform tr, GameObject prefab)
		{
			m_ItemPrefab = prefab;
			m_SpriteFrame = tr.GetComponent<UISprite>();
			m_LabelTitle = tr.FindChild("LabelTitle").GetComponent<UILabel>();
			m_SpriteClear = tr.FindChild("SpriteClear").GetComponent<UISprite>();
			m_ContainerReward = tr.FindChild("ContainerReward").transform;
		}
		public void SetParameter(string title, List<Asset> assetList, int clearType)
		{
			m_LabelTitle.text = title;
			// The frame grows 80 for each item plus 60, so 3 items give a height of 300.
			// UpdateFrame reads this height to place the next frame.
			m_SpriteFrame.height = assetList.Count * 80 + 60;
			// clearType 0 hides the badge. A value of 2 shows the achieved sprite, and any other
			// nonzero value shows the not-achieved sprite.
			m_SpriteClear.gameObject.SetActive(!(clearType == 0));
			m_SpriteClear.spriteName = clearType == 2 ? "event_reward_achieve" : "event_reward_noachieve";
			for(int idx = 0; idx < assetList.Count; idx++)
			{
				GameObject go = (GameObject)Instantiate(m_ItemPrefab);
				go.transform.parent = m_ContainerReward;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = new Vector3(0, 0, 0);
				UITexture tex = go.transform.GetComponent<UITexture>();
				UILabel label = go.transform.FindChild("_Sprite/LabelRewrd").GetComponent<UILabel>();
				UISprite agreeIcon = go.transform.FindChild("_Sprite/SpriteAgree").GetComponent<UISprite>();

				tex.gameObject.SetActive(true);
				// The icon load reports back through OnFinishedLoadTex, which hides the item's
				// loading icon.
				new TextureAssetCallBack(ref tex, assetList[idx].fileIconS, OnFinishedLoadTex);

				string name = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster((TYPE)assetList[idx].assetType, assetList[idx].assetId, true);
				// A card shows its bare name plus a rarity line sprite. Rarities other than the
				// three listed keep the icon active with the prefab's own sprite. Every other
				// asset shows its name with a count, such as "name ×3".
				if(assetList[idx].assetType == (int)TYPE.CARD)
				{
					label.text = name;
					agreeIcon.gameObject.SetActive(true);
					switch(assetList[idx].dropRarity)
					{
						case (int)RARITY.RARE: agreeIcon.spriteName = "event_ranking_line_copper"; break;
						case (int)RARITY.VERYRARE: agreeIcon.spriteName = "event_ranking_line_silver"; break;
						case (int)RARITY.ULTRARARE: agreeIcon.spriteName = "event_ranking_line_gold"; break;
					}
				}
				else
				{
					label.text = name + " ×" + assetList[idx].assetNum;
				}

			}
		}

		public void OnFinishedLoadTex(UITexture tex_)
		{
			Transform loading = tex_.transform.FindChild("LoadingIcon");
			
			if( loading != null )
				loading.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Awake this instance.
	/// 初期化
	/// </summary>
	private void Awake()
	{
		m_scrollView = transform.FindChild("PanelInfoFrame").GetComponent<UIScrollView>();

		m_tabButton = transform.FindChild("PanelTab/ContainerTabs").GetComponent<TabButtonManager>();
		// Tab changes are routed to OnSwitchTab.
		m_tabButton.switchEvent = new TabButtonManager.SwitchDelegate(this.OnSwitchTab);

		for(int idx = 0; idx < m_window.Length; idx++)
		{
			m_window[idx] = transform.FindChild("PanelInfoFrame/ContainerWindow0" + idx).gameObject;
		}
	}

	/// <summary>
	/// タブ切り替え時にウィンドウの切り替えを行います
	/// </summary>
	/// <param name="index">Index.</param>
	private void OnSwitchTab(int index)
	{
		foreach (GameObject go in m_window)
		{
			go.gameObject.SetActive(false);
		}

		// The index must be 0 to 2. All windows are hidden first, so exactly one window is left
		// visible.
		m_window[index].gameObject.SetActive(true);

		m_scrollView.ResetPosition();
		m_scrollView.UpdateScrollbars();
	}

	#endregion


	/// <summary>
	/// Update this instance.
	/// 更新
	/// </summary>
	private void Update()
	{
		switch(m_step)
		{
			// リクエスト
			case 0:
				RequestManager rm = MonoSingleton<RequestManager>.GetInstance();
	            rm.RequestStoryDataList(false, true, true);
				m_step++;
				break;
			case 1:
	            // Advances only once no request is pending, so step 2 reads data that arrived
	            // after the request sent in step 0.
	            if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
	            {
					m_step++;
				}
				break;
			case 2:
				List<EventDataAccessor.PointReward> pointReward = EventDataAccessor.Common.GetPointRewardList();
				// Tab 0 always shows point rewards, checked against the user's event points. The
				// ranking tabs pass -1 instead, so their frames get no clear badge.
				UpdateFrame(0, pointReward.ConvertAll(item => (EventDataAccessor.RewardIF)item), EventDataAccessor.Common.UserEventPoint);
				m_tabButton.SetTabLable(0, "pt到達報酬");
				m_tabButton.SetTabActive(0, true);

				// For SCORE, tabs 1 and 2 hold overall and vote rankings, and each is hidden when
				// disabled. For DRAMA, tab 1 holds ending rewards checked against points and tab 2
				// holds rankings. Any other config type leaves tabs 1 and 2 untouched.
				switch(EventDataAccessor.Common.configType)
				{
					case EventDataAccessor.ConfigType.SCORE:
						if(EventDataAccessor.Common.isEnableRanking)
						{
							List<EventDataAccessor.RankingReward> eventRankingReward = EventDataAccessor.Common.GetRankingRewardList();
							UpdateFrame(1, eventRankingReward.ConvertAll(item => (EventDataAccessor.RewardIF)item), -1);
							m_tabButton.SetTabLable(1, "総合ランキング");
							m_tabButton.SetTabActive(1, true);
						}
						else
						{
							m_tabButton.SetTabActive(1, false);
						}

						if(EventDataAccessor.Common.isEnableVoteRanking)
						{
							List<EventDataAccessor.RankingReward> eventRankingReward = EventDataAccessor.Common.GetVoteRankingRewardList();
							UpdateFrame(2, eventRankingReward.ConvertAll(item => (EventDataAccessor.RewardIF)item), -1);
							m_tabButton.SetTabLable(2, "キャラ貢献");
							m_tabButton.SetTabActive(2, true);
						}
						else
						{
							m_tabButton.SetTabActive(2, false);
						}
						break;
					case EventDataAccessor.ConfigType.DRAMA:
						List<EventDataAccessor.StoryContents> storyReward = EventDataAccessor.Drama.GetStoryContentsList();
						UpdateFrame(1, storyReward.ConvertAll(item => (EventDataAccessor.RewardIF)item), EventDataAccessor.Common.UserEventPoint);
						m_tabButton.SetTabLable(1, "エンディング報酬");
						m_tabButton.SetTabActive(1, true);
						if(EventDataAccessor.Common.isEnableRanking)
						{
							List<EventDataAccessor.RankingReward> eventRankingReward = EventDataAccessor.Common.GetRankingRewardList();
							UpdateFrame(2, eventRankingReward.ConvertAll(item => (EventDataAccessor.RewardIF)item), -1);
							m_tabButton.SetTabLable(2, "ランキング報酬");
							m_tabButton.SetTabActive(2, true);
						}
						else
						{
							m_tabButton.SetTabActive(2, false);
						}
						break;
				}
				m_step++;
				break;
			case 3:
				// Runs one Update after the frames are built.
				m_tabButton.SelectTab(0);
				m_step++;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// フレームの更新
	/// </summary>
	private void UpdateFrame(int index, List<EventDataAccessor.RewardIF> rewardList, int num = -1)
	{
		// Frames stack downward, and each frame's height plus 5 is subtracted for the next one.
		// For example, a 2-item frame sits at 0 with height 220, and the next frame sits at -225.
		int offset = 0;
		for(int idx = 0; idx < rewardList.Count; idx++)
		{
			// 報酬がないものは表示させない
			if(rewardList[idx].GetRewardList().Count == 0)
			{
				// Skipped entries do not move the offset, so they leave no gap.
				continue;
			}

			GameObject go = (GameObject)Instantiate(FramePrefab);
			go.transform.parent = m_window[index].transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = new Vector3(0, offset, 0);
			SpriteFrame frame = new SpriteFrame(go.transform, ItemPrefab);
			bool termsMeet = rewardList[idx].IsTermsMeet(num);
			if(rewardList[idx] is EventDataAccessor.StoryContents)
			{
				// A story entry counts as met only if the user has also read that story.
				if(termsMeet && !EventDataAccessor.Drama.IsUserReadStory((EventDataAccessor.StoryContents)rewardList[idx]))
				{
					termsMeet = false;
				}
			}
			// A num of -1 gives clearType 0, which means no badge. Otherwise the type is 1 when
			// the terms are not met and 2 when they are.
			frame.SetParameter("獲得条件：" + rewardList[idx].GetRewardTermsLabel(), rewardList[idx].GetRewardList(), num != -1 ? (!termsMeet ? 1 : 2) : 0);
			offset -= frame.m_SpriteFrame.height + 5;
		}
	}
}
