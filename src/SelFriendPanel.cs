/*
 * Caches references to the widgets of one friend selection panel, found by fixed child paths under
 * ButtonFriend, so SelFriendPanelController can update them without repeated lookups. It holds no
 * logic beyond the constructor, which needs a transform that has the full prefab hierarchy.
 */
using UnityEngine;

internal class SelFriendPanel
{
	public UISprite m_SpriteBasePanel;

	public UILabel m_LabelFriendName;

	public UILabel m_LabelFriendRank;

	public UILabel m_LabelGetPoint;

	public UILabel m_LabelLeaderSkillFlavor;

	public UILabel m_LabelLeaderSkillName;

	public UISprite m_SpriteFriendIcon;

	public UISprite m_SpriteMainCharaPanel;

	public UILabel m_LabelMainCharaLevel;

	/// <summary>
	/// Texture slot for the main card's small icon; the controller hides its LoadingIcon child, if
	/// any, once the load finishes.
	/// </summary>
	public UITexture m_SpriteMainCharaIcon;

	public UILabel m_LabelMainCharaParaText;

	public UISprite m_LabelMainCharaParaSprite;

	/// <summary>
	/// Kept as GameObjects because they are only switched on or off: the first marks a card
	/// attribute matching the current one, the second a matching series.
	/// </summary>
	public GameObject m_SpriteEffect;

	public GameObject m_SpriteEffect2;

	/// <summary>
	/// Exposed by the controller as m_button so the list can attach its click and long-press
	/// delegates.
	/// </summary>
	public UIButtonCustom m_ButtonFriend;

	/// <summary>
	/// Gacha point display: the base sprite and the two label colors change with whether the point
	/// count is zero.
	/// </summary>
	public UISprite m_SpriteGachaBase;

	public UILabel m_SpriteGachaLabelPlus;

	public UILabel m_SpriteGachaLabelNum;

	/// <summary>
	/// Every lookup path must exist under tr; the child named SpriteEffect02 is stored in
	/// m_SpriteEffect2.
	/// </summary>
	public SelFriendPanel(Transform tr)
	{
		this.m_SpriteBasePanel = tr.FindChild("ButtonFriend/SpriteBasePanel").GetComponent<UISprite>();
		this.m_LabelFriendName = tr.FindChild("ButtonFriend/SpriteBasePanel/LabelFriendName").GetComponent<UILabel>();
		this.m_LabelFriendRank = tr.FindChild("ButtonFriend/SpriteBasePanel/LabelFriendRank").GetComponent<UILabel>();
		this.m_LabelGetPoint = tr.FindChild("ButtonFriend/SpriteBasePanel/LabelGetPoint").GetComponent<UILabel>();
		this.m_LabelLeaderSkillFlavor = tr.FindChild("ButtonFriend/SpriteBasePanel/LabelLeaderSkillFlavor").GetComponent<UILabel>();
		this.m_LabelLeaderSkillName = tr.FindChild("ButtonFriend/SpriteBasePanel/LabelLeaderSkillName").GetComponent<UILabel>();
		this.m_SpriteFriendIcon = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteFriendIcon").GetComponent<UISprite>();
		this.m_SpriteMainCharaPanel = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel").GetComponent<UISprite>();
		this.m_LabelMainCharaLevel = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/LabelMainCharaLevel").GetComponent<UILabel>();
		this.m_LabelMainCharaParaText = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/LabelMainCharaParaText").GetComponent<UILabel>();
		this.m_LabelMainCharaParaSprite = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/LabelMainCharaParaSprite").GetComponent<UISprite>();
		this.m_SpriteMainCharaIcon = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/SpriteMainCharaIcon").GetComponent<UITexture>();
		this.m_SpriteEffect = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/SpriteEffect").gameObject;
		this.m_SpriteEffect2 = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/SpriteEffect02").gameObject;
		this.m_ButtonFriend = tr.FindChild("ButtonFriend").GetComponent<UIButtonCustom>();
		this.m_SpriteGachaBase = tr.FindChild("ButtonFriend/SpriteBasePanel/ContainerGacha/SpriteBase").GetComponent<UISprite>();
		this.m_SpriteGachaLabelPlus = tr.FindChild("ButtonFriend/SpriteBasePanel/ContainerGacha/SpriteBase/LabelPlus").GetComponent<UILabel>();
		this.m_SpriteGachaLabelNum = tr.FindChild("ButtonFriend/SpriteBasePanel/ContainerGacha/SpriteBase/LabelNum").GetComponent<UILabel>();
	}
}
