/*
 * Builds and orders the friend list shown when choosing a helper before a musical game.
 * UpdateParameter destroys the old panels, rebuilds the FriendData list from the user's musical
 * friend list and sets a flag. The next Update instantiates one panel per entry, adds the shared
 * click and long-press delegates to each button, then calls SortList. SortList reorders the data
 * by the index stored in RhythmRamData and pushes each entry into the panel at the same position,
 * reusing panels rather than recreating them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rhythm
{
	public class SelFriendListController : MonoBehaviour
	{
		private MusicalGameData m_musicalGameData;
		public List<EventDelegate> m_onClick = new List<EventDelegate>();
		public List<EventDelegate> m_onLongPress = new List<EventDelegate>();
		public GameObject m_FriendPanel;
		private List<GameObject> m_FriendPanelList = new List<GameObject>();
		private List<SelFriendPanelController.FriendData> m_FriendDataList = new List<SelFriendPanelController.FriendData>();
		/// <summary>
		/// Index 0 to 3 selects the sort in SortList, and the chosen label is also passed to each
		/// panel, which switches on this exact text to decide which stat to show.
		/// </summary>
		private readonly List<string> SortTextList = new List<string>
		{
			"パフォーマンス",
			"タフネス",
			"レアリティ",
			"属性"
		};
		private UIScrollBar m_scrollBar;
		private CardData.ATTRIBUTE m_currentAttribute;
		private int m_currentSeriesID;
		private SortPanelController m_sortPanel;
		private bool m_updateFlag;
		private void Awake()
		{
			this.m_scrollBar = base.transform.FindChild("Scroll Bar").GetComponentInChildren<UIScrollBar>();
			this.m_sortPanel = base.transform.FindChild("SortPanel").GetComponentInChildren<SortPanelController>();
			this.m_sortPanel.Setting(this.SortTextList, new SortPanelController.SortCallBack(this.OnClickSortButton), Singleton<RhythmRamData>.GetInstance().selectFriendSortIndex);
		}
		private void Start()
		{
		}
		private void Update()
		{
			// Each new panel first receives the attribute and series id held from before this
			// refresh; SortList below reapplies every panel with the new values.
			if (this.m_updateFlag)
			{
				Transform transform = base.transform.FindChild("Scroll View");
				for (int i = 0; i < this.m_FriendDataList.Count; i++)
				{
					GameObject gameObject = UnityEngine.Object.Instantiate(this.m_FriendPanel) as GameObject;
					SelFriendPanelController component = gameObject.GetComponent<SelFriendPanelController>();
					component.SetParameter(this.m_FriendDataList[i], this.m_currentAttribute, this.m_currentSeriesID, this.SortTextList[Singleton<RhythmRamData>.GetInstance().selectFriendSortIndex]);
					component.m_button.onClick.AddRange(this.m_onClick);
					component.m_button.onLongPress.AddRange(this.m_onLongPress);
					gameObject.transform.parent = transform;
					gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
					this.m_FriendPanelList.Add(gameObject);
				}
				transform.GetComponent<UIGrid>().Reposition();
				transform.GetComponent<UIScrollView>().ResetPosition();
				this.m_currentAttribute = this.m_musicalGameData.mm_attribute;
				this.m_currentSeriesID = this.m_musicalGameData.mm_seriesMstId;
				this.SortList();
				this.m_updateFlag = false;
			}
		}
		/// <summary>
		/// Stores the choice in RhythmRamData so later lists start with it, re-sorts, and always
		/// reports success to the sort panel.
		/// </summary>
		private bool OnClickSortButton(int selectIndex)
		{
			Singleton<RhythmRamData>.GetInstance().selectFriendSortIndex = selectIndex;
			this.SortList();
			return true;
		}
		public void UpdateParameter(MusicalGameData mdata, TextureLoderWrapper textureList)
		{
			for (int i = 0; i < this.m_FriendPanelList.Count; i++)
			{
				UnityEngine.Object.Destroy(this.m_FriendPanelList[i]);
			}
			this.m_FriendPanelList.Clear();
			this.m_FriendDataList.Clear();
			List<PlayerData.Friend> musicalFriendActorList = Singleton<UserStatus>.GetInstance().musicalFriendActorList;
			if (musicalFriendActorList != null)
			{
				using (List<PlayerData.Friend>.Enumerator enumerator = musicalFriendActorList.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						PlayerData.Friend current = enumerator.Current;
						this.m_FriendDataList.Add(new SelFriendPanelController.FriendData(current, textureList));
					}
				}
			}
			// Scroll view and bar are reset immediately, although the new panels arrive only on
			// the next Update.
			Transform transform = base.transform.FindChild("Scroll View");
			transform.GetComponent<UIScrollView>().ResetPosition();
			this.m_scrollBar.value = 0f;
			this.m_musicalGameData = mdata;
			this.m_updateFlag = true;
		}
		private void OnDisable()
		{
		}
		/// <summary>
		/// LINQ OrderBy is a stable sort, and each orderby here re-sorts the whole sequence, so the
		/// last key dominates: friends first, then the chosen stat, then ascending id. With the
		/// performance sort, a friend with 3000 comes before a non-friend with 9000, and two
		/// friends with 5000 stay in id order. The attribute sort gives cards matching the current
		/// attribute key 0, so they come first.
		/// </summary>
		private void SortList()
		{
			IOrderedEnumerable<SelFriendPanelController.FriendData> orderedEnumerable = from data in this.m_FriendDataList
			orderby data.m_id
			select data;
			switch (Singleton<RhythmRamData>.GetInstance().selectFriendSortIndex)
			{
			case 0:
				orderedEnumerable = from data in orderedEnumerable
				orderby (this.m_currentSeriesID == 0 || data.m_mainCard.seriesMstId != this.m_currentSeriesID) ? data.m_mainCard.performance : (data.m_mainCard.performance + data.m_mainCard.seriesBonus) descending
				select data;
				break;
			case 1:
				orderedEnumerable = from data in orderedEnumerable
				orderby data.m_mainCard.toughness descending
				select data;
				break;
			case 2:
				orderedEnumerable = from data in orderedEnumerable
				orderby data.m_mainCard.rarity descending
				select data;
				break;
			case 3:
				orderedEnumerable = from data in orderedEnumerable
				orderby (data.m_mainCard.attribute != this.m_currentAttribute) ? ((int)data.m_mainCard.attribute) : 0
				select data;
				break;
			}
			orderedEnumerable = from data in orderedEnumerable
			orderby data.m_isFriend descending
			select data;
			this.m_FriendDataList = orderedEnumerable.ToList<SelFriendPanelController.FriendData>();
			// Relies on m_FriendPanelList holding one panel per data entry, as Update creates
			// them.
			for (int i = 0; i < this.m_FriendDataList.Count; i++)
			{
				SelFriendPanelController component = this.m_FriendPanelList[i].GetComponent<SelFriendPanelController>();
				component.SetParameter(this.m_FriendDataList[i], this.m_currentAttribute, this.m_currentSeriesID, this.SortTextList[Singleton<RhythmRamData>.GetInstance().selectFriendSortIndex]);
				component.UpdateParameter();
			}
			this.m_scrollBar.value = 0f;
		}
	}
}
