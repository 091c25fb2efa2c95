/// <summary>
/// Switches the present box screen between three modes by node key: the list panel with background
/// and menu, the newbie panel alone, or the card list panel with background only. Each case sets
/// all five node objects explicitly, so no panel from the previous mode stays visible. Awake opens
/// the list mode after SettingTree.
/// </summary>
public class PresentBoxMain : SystemTreeCtrlBase
{
    private void Awake()
    {
        SettingTree();
        ActiveNode("PresentBoxListPanel", true);
    }

    public override SystemTreeCtrlBase ActiveNode(string key_, bool isActive_, object value_ = null)
    {
        switch(key_)
        {
            case "PresentBoxListPanel":
                ActiveNodeObject("BgPanel", true);
                ActiveNodeObject("MenuCommonDispPanel", true);
                ActiveNodeObject("PresentBoxListPanel", true);
                ActiveNodeObject("CardNewbiePanel", false);
                ActiveNodeObject("CardListPanel", false);
                return AccessNode(key_);

            case "CardNewbiePanel":
                ActiveNodeObject("BgPanel", false);
                ActiveNodeObject("MenuCommonDispPanel", false);
                ActiveNodeObject("PresentBoxListPanel", false);
                ActiveNodeObject("CardNewbiePanel", true);
                ActiveNodeObject("CardListPanel", false);
                return AccessNode(key_);

            case "CardListPanel":
                ActiveNodeObject("BgPanel", true);
                ActiveNodeObject("MenuCommonDispPanel", false);
                ActiveNodeObject("PresentBoxListPanel", false);
                ActiveNodeObject("CardNewbiePanel", false);
                ActiveNodeObject("CardListPanel", true);
                return AccessNode(key_);
        }

        // Other keys fall through to the base method without value_, and return this instead of a
        // node.
        base.ActiveNode(key_, isActive_);
        return this;
    }
}
