/*
 * Shows the player's items of one type in a list with a use button on each row, uses one item per
 * tap through the server, and then shows a result panel with before and after values. Open fills
 * the title and message and queues an item list request. The callback for that request filters the
 * stocked items by type, builds the rows and calls Open with the finish callback. A use tap
 * records the current stat and queues the use and player requests; their callback fills the result
 * labels, updates the row, and reverses the list tween so that OnFinishedTweenItemList swaps in
 * the result panel. isBtnClick blocks further taps while one of these steps is in flight.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemUseDialogCtrl : CommonDialogCtrl
{
    /// <summary>
    /// Passed on to Open once the item list has arrived.
    /// </summary>
    private EventDelegate.Callback m_finishCallback;
    private ItemData.TYPE m_targetType;
    /// <summary>
    /// Items of m_targetType in stock order. Their indexes match m_contentsList and the suffix on
    /// each row's use button.
    /// </summary>
    private List<ItemData> m_itemList;
    
    private ItemData m_targetItem;
    private int m_targetIdx;

    private UILabel m_titleLabel;
    private UILabel m_messageLabel;
    private UIPanel m_scrollPanel;
    private TweenScale m_dialogScale;

    private UILabel m_resultTitleLabel;
    private UILabel m_resultMessageLabel;
    private UILabel m_resultValueLabel;
    private UILabel m_resultNumLabel;
    private TweenScale m_resultDialogScale;
    private List<GameObject> m_contentsList;
    private RequestCtrl m_requestCtrl;

    private string m_titleSet;
    private string m_messageSet;
    private string m_resultSet;
    
    /// <summary>
    /// m_prevValue and m_newValue hold the stat that CheckValue reads before and after a use, and
    /// the result panel shows both.
    /// </summary>
    private int m_prevValue;
    private int m_newValue;

    private bool m_isUse;
    public bool IsUse
    {
        get { return m_isUse; }
    }

    public bool isBtnClick;

    public void Open(string title_, string message_, string result_, ItemData.TYPE type_, EventDelegate.Callback cb_ = null)
    {
        // All list panel references are looked up on the first Open only; a non-null m_requestCtrl
        // marks that the lookup is done.
        if(m_requestCtrl == null)
        {
            m_dialogScale  = base.transform.SafeFind("DialogPanel/InfoDialogBase").GetSafeComponent<TweenScale>();
            m_titleLabel   = m_dialogScale.transform.SafeFind("TitleLabel").GetSafeComponent<UILabel>();
            m_messageLabel = m_dialogScale.transform.SafeFind("MsgLabel").GetSafeComponent<UILabel>();
            m_scrollPanel = m_dialogScale.transform.SafeFind("ScrollPanel").GetSafeComponent<UIPanel>();
            m_requestCtrl  = base.transform.SafeFind("RequestCtrl").GetSafeComponent<RequestCtrl>();
        }
        // Cleared on each open so that OnFinishedTweenItemList shows no result panel unless an
        // item is used this time.
        m_isUse = false;

        m_finishCallback = cb_;

        m_titleSet   = title_;
        m_messageSet = message_;
        m_resultSet  = result_;
        m_targetType = type_;

        m_titleLabel.text   = m_titleSet;
        m_messageLabel.text = m_messageSet;

        m_requestCtrl.OrderRequest(RequestOrderItemList, RequestCallbackItemList);
        // Set replaces any handler left from a previous use, so collapsing the list tween again
        // closes the whole dialog.
        EventDelegate.Set(m_dialogScale.onFinished, OnFinishedCloseTweenItemList);
        base.transform.gameObject.SetActive(true);
        isBtnClick = false;
    }

#region フロー
    public void RequestOrderItemList()
    {
		MonoSingleton<RequestManager>.GetInstance().RequestItemList(false, true, true);
    }
 
    public void RequestCallbackItemList()
    {
        SettingTargetItemList();  // keep only the items of the target type
        SettingDialogItemList();
        Open(m_finishCallback);
    }

    void SettingTargetItemList()
    {
        m_itemList = new List<ItemData>();
        // Stock is read from the user status singleton. If no item matches the type, the list
        // stays empty and no rows are built.
        foreach(ItemData each in Singleton<UserStatus>.GetInstance().itemStock)
        {
            if (each.type != m_targetType)
                continue;

            m_itemList.Add(each);
        }
    }

    void SettingDialogItemList()
    {
        Transform info = m_scrollPanel.transform.SafeFind("ItemContentsBase");
        m_contentsList = new List<GameObject>();
        // Rows start at y 133 and step down by 133, so items 0, 1 and 2 sit at 133, 0 and -133.
        float y = 133f;
        for (int i=0; i<m_itemList.Count; i++)
        {
            ItemData itemData = m_itemList[i];

            // The ItemContentsBase child is the template. Each clone gets the item's icon, name
            // and count, and its flavour text is hidden.
            GameObject contents = (GameObject)Instantiate(info.gameObject);
            contents.transform.parent = m_scrollPanel.transform;
            contents.transform.localPosition = new Vector3(0, y, 0);
            y -= 133f;
            contents.transform.localScale = Vector3.one;

            // apply each item's info 
            UITexture icon = contents.transform.SafeFind("IconTex").GetSafeComponent<UITexture>();
            new TextureAssetCallBack(ref icon, itemData.fileIconS, null);
            contents.transform.SafeFind("NameLabel").GetSafeComponent<UILabel>().text = itemData.name;
            contents.transform.SafeFind("FlavorLabel").gameObject.SetActive(false);
            contents.transform.SafeFind("NumBase/NumLabel").GetSafeComponent<UILabel>().text = itemData.num.ToString();

            // when no item is left
            if (itemData.num <= 0)
            {
                // invalidate the use button
                UIButtonCustom useBtn = contents.transform.SafeFind("UseBtn").GetSafeComponent<UIButtonCustom>();
                // Rows with no stock get a disabled, greyed use button, and its name gets no index
                // suffix.
                useBtn.enabled = false;
                UISprite useBtnSprite = useBtn.transform.SafeFind("ButtonImage").GetSafeComponent<UISprite>();
                Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(useBtnSprite, "layout_button_black");
                useBtnSprite.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>().color = Singleton<DorviTra>.GetInstance().Color(197, 197, 197, 255);
            }
            else
            {
                // in existing itemData, set index of the target to make it easy to search 
                UIButtonCustom useBtn = contents.transform.SafeFind("UseBtn").GetSafeComponent<UIButtonCustom>();
                // Appends the row index, as in UseBtn_2. OnClickUse and RequestCallbackItemUse use
                // that name to find this row again.
                useBtn.transform.name += "_" + i;
            }

            // add info to contents
            contents.SetActive(true);
            m_contentsList.Add(contents);
        }
    }

    private void Term()
    {
        // Destroys every row clone; the template stays in place for the next open.
        foreach(GameObject each in m_contentsList)
        {
            Destroy(each);
        }

        Debug.Log("Term ItemUseDialog");
    }

    public void OnClickUse()
    {
        if (isBtnClick) return;

        // The parent of the current tweener is taken to be the tapped use button, whose name
        // carries the row index: UseBtn_2 splits at the underscore into index 2.
        int itemIndex_ = System.Int32.Parse(UITweener.current.transform.parent.name.Split("_"[0])[1]);  // described in SettingDialogItemList

        m_targetItem = m_itemList[itemIndex_];
        m_targetIdx = itemIndex_;
        // Records the stat before the use, so the result panel can compare it with the value read
        // in RequestCallbackItemUse.
        CheckValue(false);
        m_requestCtrl.OrderRequest(RequestOrderItemUse, RequestCallbackItemUse);

        isBtnClick = true;
    }

    private void CheckValue(bool isNew_)
    {
        if (isNew_)
        {
            m_newValue = 0;
            // JEWEL and HEAL both read localSp and STAFF reads giftSendNum; every other type
            // leaves the value at 0.
            switch (m_targetType)
            {
                case ItemData.TYPE.JEWEL:
                    m_newValue = Singleton<UserStatus>.GetInstance().playerState.localSp;
                    break;
                case ItemData.TYPE.HEAL:
                    m_newValue = Singleton<UserStatus>.GetInstance().playerState.localSp;
                    break;
                case ItemData.TYPE.GACHA_TICKET:
                    break;
                case ItemData.TYPE.POINT_UP:
                    break;
                case ItemData.TYPE.STAFF:
                    m_newValue = Singleton<UserStatus>.GetInstance().playerState.giftSendNum;
                    break;
                case ItemData.TYPE.CARD_HAVE:
                    break;
            }
        }
        else
        {

            m_prevValue = 0;
            switch (m_targetType)
            {
                case ItemData.TYPE.JEWEL:
                    m_prevValue = Singleton<UserStatus>.GetInstance().playerState.localSp;
                    break;
                case ItemData.TYPE.HEAL:
                    m_prevValue = Singleton<UserStatus>.GetInstance().playerState.localSp;
                    break;
                case ItemData.TYPE.GACHA_TICKET:
                    break;
                case ItemData.TYPE.POINT_UP:
                    break;
                case ItemData.TYPE.STAFF:
                    m_prevValue = Singleton<UserStatus>.GetInstance().playerState.giftSendNum;
                    break;
                case ItemData.TYPE.CARD_HAVE:
                    break;
            }
        }
    }

    public void OnFinishedTweenItemList()
    {
        Term();
        // Without a use, this handler only clears the rows. After a use it also opens the result
        // panel and frees the buttons for its Decide tap.
        if (m_isUse)
        {
            m_resultDialogScale.enabled = true;
            m_resultDialogScale.transform.gameObject.SetActive(true);
            m_resultDialogScale.PlayForward();
            isBtnClick = false;
        }
    }

    public void RequestOrderItemUse()
    {
        // Uses one unit of the chosen item, then asks for the player's basic data.
        MonoSingleton<RequestManager>.GetInstance().RequestOrderUseItem(m_targetItem.mstId, 1, false, true, true);
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(true, true, true);
    }

    public void RequestCallbackItemUse()  // after use something
    {
        m_isUse = true;

        // result Task
        if (m_resultDialogScale == null)
        {
            m_resultDialogScale  = base.transform.SafeFind("DialogPanel/ResultDialogBase").GetSafeComponent<TweenScale>();
            m_resultTitleLabel   = m_resultDialogScale.transform.SafeFind("TitleLabel").GetSafeComponent<UILabel>();
            m_resultMessageLabel = m_resultDialogScale.transform.SafeFind("MsgLabel").GetSafeComponent<UILabel>();
            m_resultValueLabel   = m_resultDialogScale.transform.SafeFind("ResultValueLabel").GetSafeComponent<UILabel>();
            m_resultNumLabel     = m_resultDialogScale.transform.SafeFind("ResultNumLabel").GetSafeComponent<UILabel>();
        }

        // Reads the stat again after the requests, as the new value.
        CheckValue(true);

        m_resultTitleLabel.text   = m_titleSet + "完了";
        m_resultMessageLabel.text = m_resultSet;
        const string BLUE = "[F08C00]";
        // The bracketed hex codes are NGUI inline colour tags. The line reads unitTitle: prev
        // unitValue → new unitValue, with the new part in a second colour.
        m_resultValueLabel.text = "[343434]" + m_targetItem.unitTitle + "：" + m_prevValue + m_targetItem.unitValue + "→" +  BLUE + m_newValue + m_targetItem.unitValue;
        // Built before the decrement, so with 3 items left it reads 3→2.
        m_resultNumLabel.text = "[343434]" + m_targetItem.name + "：" + m_targetItem.num + "→" + "[47A8EA]" + (m_targetItem.num -1);

        m_targetItem.num -= 1;

        ItemData target = m_targetItem;
        // m_targetIdx also indexes the row, because the rows were built in item list order.
        GameObject contents = m_contentsList[m_targetIdx];
        contents.transform.SafeFind("NumBase/NumLabel").GetSafeComponent<UILabel>().text = target.num.ToString();

        if (target.num <= 0)
        {
            // invalidate the use button
            UIButtonCustom useBtn = contents.transform.SafeFind("UseBtn_" + m_targetIdx).GetSafeComponent<UIButtonCustom>();
            useBtn.enabled = false;

            UISprite useBtnSprite = useBtn.transform.SafeFind("ButtonImage").GetSafeComponent<UISprite>();
            Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(useBtnSprite, "layout_button_black");
            useBtnSprite.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>().color = Singleton<DorviTra>.GetInstance().Color(197, 197, 197, 255);
        }

        // Switches the list tween's handler, so collapsing the list now leads to the result panel
        // instead of closing the dialog.
        EventDelegate.Set(m_dialogScale.onFinished, OnFinishedTweenItemList);
        m_dialogScale.PlayReverse();
    }
    
    public void OnClickCancel()
    {
        if (isBtnClick) return;

        m_dialogScale.PlayReverse();
        isBtnClick = true;
    }

    public void OnFinishedCloseTweenItemList()
    {
        // Closes only when the list has collapsed to zero width; a tween that ends at any other
        // scale is ignored.
        if (m_dialogScale.value.x == 0)
        {
            Term();
            OnCloseDialog();
        }
    }

    public void OnClickDecide()
    {
        if (isBtnClick) return;

        m_resultDialogScale.PlayReverse();
        isBtnClick = true;
    }

    public void OnFinishedCloseTweenItemUse()
    {
        // Same zero-scale check for the result panel, which ends the whole dialog through
        // OnCloseDialog.
        if (m_resultDialogScale.value.x == 0)
        {
            OnCloseDialog();
        }
    }
#endregion フロー
}
