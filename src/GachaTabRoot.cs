/// <summary>
/// Groups a list of GachaData into four tabs by tab type, keeps one current data item per tab, and
/// drives the matching info panels, tab buttons and background sprite. Initialize must run first:
/// it builds the per-tab counts and an index list that maps each data item to its position within
/// its tab, sets up panels and buttons, then calls ChangeTab. ChangeIndex uses the index list to
/// swap the item a tab shows. OnPressTabButton sends "OnChangeTab" to the parent object before
/// switching tabs itself.
/// </summary>
public class GachaTabRoot : UnityEngine.MonoBehaviour
{

	public UISprite tabBg;

	public string[] tabSpriteNameArray = new string[4];

    public GachaTabInfo[] tabInfoArray = new GachaTabInfo[4];
    
    public GachaTabButton[] tabButtonArray = new GachaTabButton[4];

	/// <summary>
	/// Starts as Max so the first ChangeTab call with a real tab type gets past the unchanged-tab
	/// check.
	/// </summary>
	private GachaData.TabType currentTabType = GachaData.TabType.Max;

	private UnityEngine.GameObject parentObject;

	private System.Collections.Generic.List<GachaData> gachaDataList;

	/// <summary>
	/// One entry per tab type 0..3, holding how many data items fall in that tab and which one is
	/// shown.
	/// </summary>
	private GachaTabRoot.GachaTabCount[] gachaTabCountArray;

	/// <summary>
	/// One entry per data item, in list order, holding the item's position within its own tab.
	/// </summary>
	private System.Collections.Generic.List<GachaTabRoot.GachaTabIndex> gachaTabIndexList;

	public GachaTabRoot()
	{
	}

	public void Initialize(System.Collections.Generic.List<GachaData> _gachaDataList, UnityEngine.GameObject _parent, GachaData.TabType _tabType, int _gachaDataIndex = 0)
	{
		this.parentObject = _parent;
		this.gachaDataList = _gachaDataList;
		// Counts and index list are rebuilt on every call, so Initialize can be run again with a
		// new list.
		this.gachaTabCountArray = new GachaTabRoot.GachaTabCount[4];
		int i = 0;
		while (i < 4) {
			this.gachaTabCountArray[i] = new GachaTabRoot.GachaTabCount((GachaData.TabType)i);
			i++;
		}
		this.gachaTabIndexList = new System.Collections.Generic.List<GachaTabRoot.GachaTabIndex>();
		int count = this.gachaDataList.Count;
		i = 0;
		while (i < count) {
			GachaData gachaData = this.gachaDataList[i];
			GachaData.TabType gachaTabType = gachaData.GachaTabType;
			GachaTabRoot.GachaTabIndex gachaTabIndex = new GachaTabRoot.GachaTabIndex();
			gachaTabIndex.tabType = gachaTabType;
			gachaTabIndex.dataIndex = i;
			// Types 4 and above are not counted; their index entry keeps index 0.
			if ((int)gachaTabType < 4) {
				GachaTabRoot.GachaTabCount gachaTabCount = this.gachaTabCountArray[(int)gachaTabType];
				// For example, with _tabType 1 and _gachaDataIndex 2, the third item of tab 1
				// becomes current. Other tabs keep their first item, as does tab 1 if it has fewer
				// than three items.
				if (gachaTabType == _tabType && gachaTabCount.num == _gachaDataIndex) {
					gachaTabCount.currentData = gachaData;
				}
				else if (gachaTabCount.currentData == null) {
					gachaTabCount.currentData = gachaData;
				}
				// Zero-based position within the tab: list types [0, 1, 0] give indices 0, 0, 1.
				gachaTabIndex.index = gachaTabCount.num;
				gachaTabCount.num++;
				this.gachaTabCountArray[(int)gachaTabType] = gachaTabCount;
			}
			this.gachaTabIndexList.Add(gachaTabIndex);
			i++;
		}
        for (i = 0; i < 4; i++)
        {
            GachaTabInfo gachaTabInfo = this.tabInfoArray[i];
            // Tabs with no data leave their info panel uninitialized.
            if (this.gachaTabCountArray[i].currentData != null)
            {
                gachaTabInfo.Initialize(this.gachaTabCountArray[i].currentData, base.gameObject);
            }
        }
        for (i = 0; i < 4; i++)
        {
            GachaTabButton gachaTabButton = this.tabButtonArray[i];
            if (gachaTabButton != null)
            {
                // Buttons for empty tabs and for the starting tab are created disabled.
                bool isDisableButton = this.gachaTabCountArray[i].num == 0 || i == (int)_tabType;
                gachaTabButton.Initialize((GachaData.TabType)i, base.gameObject, isDisableButton);
            }
        }
		this.ChangeTab(_tabType, false);
	}

	/// <summary>
	/// Finds the data item at position _gachaDataIndex within the tab. If none matches, the panel
	/// is reinitialized with the item it already had. Types 4 and above are ignored.
	/// </summary>
	public void ChangeIndex(GachaData.TabType _tabType, int _gachaDataIndex)
	{
		if ((int)_tabType < 4) {
			GachaTabRoot.GachaTabCount gachaTabCount = this.gachaTabCountArray[(int)_tabType];
			foreach (GachaTabRoot.GachaTabIndex current in this.gachaTabIndexList) {
				if (current.tabType == _tabType && current.index == _gachaDataIndex) {
					gachaTabCount.currentData = this.gachaDataList[current.dataIndex];
					break;
				}
			}
            GachaTabInfo gachaTabInfo = this.tabInfoArray[(int) _tabType];
			gachaTabInfo.Initialize(gachaTabCount.currentData, base.gameObject);
			this.gachaTabCountArray[(int)_tabType] = gachaTabCount;
		}
	}

	/// <summary>
	/// Does nothing when the tab is unchanged, unless _force is set. Only the info panel whose
	/// tabType matches is shown.
	/// </summary>
	public void ChangeTab(GachaData.TabType _tabType, bool _force = false)
	{
		if (this.currentTabType != _tabType || _force) {
            foreach (GachaTabInfo gachaTabInfo in this.tabInfoArray)
            {
                if (gachaTabInfo.tabType == _tabType)
                {
                    gachaTabInfo.ChangeDisp(true);
                }
                else
                {
                    gachaTabInfo.ChangeDisp(false);
                }
            }

            foreach (GachaTabButton gachaTabButton in this.tabButtonArray)
			{
				bool isSelected = gachaTabButton.tabType == _tabType;
				// Here a button is disabled only when its tab is empty, unlike Initialize, which
				// also disables the starting tab.
				bool isDisableButton = this.gachaTabCountArray[(int)gachaTabButton.tabType].num == 0;
				gachaTabButton.ChangeButtonSelected(isSelected, isDisableButton);
			}
			this.tabBg.spriteName = this.tabSpriteNameArray[(int)_tabType];
			this.currentTabType = _tabType;
		}
	}

	private void OnPressTabButton(GachaData.TabType _tabType)
	{
		if (this.parentObject != null) {
			this.parentObject.SendMessage("OnChangeTab", _tabType);
		}
		this.ChangeTab(_tabType, false);
	}

	/// <summary>
	/// Per-tab tally: num counts the tab's items and currentData is the item its panel shows.
	/// </summary>
	public class GachaTabCount
	{

		public GachaData.TabType type;

		public int num;

		public GachaData currentData;

        public GachaTabCount(GachaData.TabType _type)
		{
			this.type = _type;
			this.num = 0;
			this.currentData = null;
		}
	}

	/// <summary>
	/// dataIndex is the item's position in gachaDataList, and index is its position within its tab.
	/// </summary>
	public class GachaTabIndex
	{

		public GachaData.TabType tabType;

		public int index;

		public int dataIndex;

		public GachaTabIndex()
		{
		}
	}
}
