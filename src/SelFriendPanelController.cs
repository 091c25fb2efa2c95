/*
 * Drives one friend panel in the helper selection list. FriendData takes the server's friend
 * record, and the list controller hands it over through SetParameter together with the current
 * attribute, series id and sort label. UpdateParameter then writes the names, leader skill, match
 * effects, elapsed time, the stat chosen by the sort label and the gacha points into the widgets
 * cached by SelFriendPanel. Awake must run before m_button or UpdateParameter is used, since both
 * read the cache it creates.
 */
using UnityEngine;

public class SelFriendPanelController : MonoBehaviour
{
	public class CardDataTmp
	{
		public string m_name;

		public int m_level;

		public CardData.ATTRIBUTE m_attribute;

		public string m_leaderSkillName;

		public string m_leaderSkillFlavor;

		public int m_basePower;

		public int m_dispPower;

		public int m_life;

		public CardData.RARITY m_rare;

		public int m_seriesMstId;
	}

	public class FriendData
	{
		public string m_name;

		public int m_rank;

		public bool m_isFriend;

		public int m_getPoint;

		public int m_time;

		public CardData m_mainCard = new CardData();

		public ulong m_id;

		/// <summary>
		/// Replaces the default main card with the server's leader card; the server level becomes
		/// m_rank.
		/// </summary>
		public FriendData(PlayerData.Friend serverData, TextureLoderWrapper textureList)
		{
			this.m_id = serverData.id;
			this.m_name = serverData.name;
			this.m_rank = serverData.level;
			this.m_isFriend = serverData.friend;
			this.m_getPoint = serverData.gachaPoint;
			this.m_time = serverData.time;
			this.m_mainCard = serverData.leaderCardData;
		}

		/// <summary>
		/// Placeholder with id 0, used as the initial value before SetParameter supplies real data.
		/// </summary>
		public FriendData()
		{
			this.m_id = 0uL;
		}
	}

	private SelFriendPanel m_guiData;

	private SelFriendPanelController.FriendData m_friendData = new SelFriendPanelController.FriendData();

	private CardData.ATTRIBUTE m_currentAttribute;

	private int m_currentSeriesID;

	/// <summary>
	/// This default matches none of the UpdateParameter switch cases, so until SetParameter
	/// supplies a sort label, the stat widgets keep their prefab state.
	/// </summary>
	private string m_currentParam = "キャストLv";

	public UIButtonCustom m_button
	{
		get
		{
			return this.m_guiData.m_ButtonFriend;
		}
	}

	public ulong friendId
	{
		get
		{
			return this.m_friendData.m_id;
		}
	}

	private void Awake()
	{
		this.m_guiData = new SelFriendPanel(base.transform);
	}

	public void SetParameter(SelFriendPanelController.FriendData fdata, CardData.ATTRIBUTE currentAttribute, int currentSeriesID, string currentParam)
	{
		this.m_friendData = fdata;
		this.m_currentParam = currentParam;
		this.m_currentAttribute = currentAttribute;
		this.m_currentSeriesID = currentSeriesID;
	}

	/// <summary>
	/// Callback for the icon texture load; hides a LoadingIcon child under the texture if one is
	/// present.
	/// </summary>
	public void OnFinishedLoadTex(UITexture tex_)
	{
		Transform transform = tex_.transform.FindChild("LoadingIcon");
		if (transform != null)
		{
			transform.gameObject.SetActive(false);
		}
	}

	public void UpdateParameter()
	{
		new TextureAssetCallBack(ref this.m_guiData.m_SpriteMainCharaIcon, this.m_friendData.m_mainCard.fileIconS, new TextureAssetCallBack.CallBack(this.OnFinishedLoadTex));
		string text2;
		string text;
		// Uses the first leader skill when enabled; otherwise shows fixed placeholder texts.
		if (this.m_friendData.m_mainCard.isLeaderSkillEnable)
		{
			string text3 = this.m_friendData.m_mainCard.leaderSkill[0].name;
			text2 = this.m_friendData.m_mainCard.leaderSkill[0].text;
			text = text3;
		}
		else
		{
			text = "なし";
			text2 = "---";
		}
		this.m_guiData.m_LabelFriendName.text = this.m_friendData.m_name;
		this.m_guiData.m_LabelFriendRank.text = this.m_friendData.m_rank.ToString();
		this.m_guiData.m_LabelLeaderSkillName.text = text;
		this.m_guiData.m_LabelLeaderSkillFlavor.text = text2;
		this.m_guiData.m_SpriteMainCharaPanel.spriteName = MusicalGameUtill.ElementType2FriendSprName(this.m_friendData.m_mainCard.attribute);
		// An attribute match lights SpriteEffect; SpriteEffect2 and the series bonus below both
		// need a nonzero current series id equal to the card's.
		this.m_guiData.m_SpriteEffect.SetActive(this.m_currentAttribute == this.m_friendData.m_mainCard.attribute);
		this.m_guiData.m_SpriteEffect2.SetActive(this.m_currentSeriesID != 0 && this.m_currentSeriesID == this.m_friendData.m_mainCard.seriesMstId);
		this.m_guiData.m_SpriteFriendIcon.gameObject.SetActive(this.m_friendData.m_isFriend);
		// The bonus is added only to the displayed performance: with performance 5000, seriesBonus
		// 500 and a matching series, 5500 is shown; with current series 0, 5000.
		int num = 0;
		if (this.m_currentSeriesID != 0 && this.m_currentSeriesID == this.m_friendData.m_mainCard.seriesMstId)
		{
			num = this.m_friendData.m_mainCard.seriesBonus;
		}
		string text4 = string.Empty;
		Utility.GetElapTime(this.m_friendData.m_time, out text4);
		this.m_guiData.m_LabelGetPoint.text = text4 + "前";
		// Switches on the sort label text from SortTextList. The rarity and attribute sorts show
		// the card level, while performance and toughness show that stat with an icon. Any other
		// text leaves these widgets as they were.
		switch (this.m_currentParam)
		{
		case "レアリティ":
			this.m_guiData.m_LabelMainCharaParaSprite.gameObject.SetActive(false);
			this.m_guiData.m_LabelMainCharaParaText.gameObject.SetActive(true);
			this.m_guiData.m_LabelMainCharaParaText.text = "Lv.";
			this.m_guiData.m_LabelMainCharaLevel.text = this.m_friendData.m_mainCard.levelNum.ToString();
			break;
		case "パフォーマンス":
			this.m_guiData.m_LabelMainCharaParaSprite.gameObject.SetActive(true);
			this.m_guiData.m_LabelMainCharaParaSprite.spriteName = "icon_sense";
			this.m_guiData.m_LabelMainCharaParaText.gameObject.SetActive(false);
			this.m_guiData.m_LabelMainCharaLevel.text = (this.m_friendData.m_mainCard.performance + num).ToString();
			break;
		case "タフネス":
			this.m_guiData.m_LabelMainCharaParaSprite.gameObject.SetActive(true);
			this.m_guiData.m_LabelMainCharaParaSprite.spriteName = "icon_toughness";
			this.m_guiData.m_LabelMainCharaParaText.gameObject.SetActive(false);
			this.m_guiData.m_LabelMainCharaLevel.text = this.m_friendData.m_mainCard.toughness.ToString();
			break;
		case "属性":
			this.m_guiData.m_LabelMainCharaParaSprite.gameObject.SetActive(false);
			this.m_guiData.m_LabelMainCharaParaText.gameObject.SetActive(true);
			this.m_guiData.m_LabelMainCharaParaText.text = "Lv.";
			this.m_guiData.m_LabelMainCharaLevel.text = this.m_friendData.m_mainCard.levelNum.ToString();
			break;
		}
		this.m_guiData.m_SpriteGachaLabelNum.text = this.m_friendData.m_getPoint.ToString();
		Color32 white = default(Color32);
		// Zero points use the grey base and text color, any other count the blue ones; both labels
		// share the color.
		if (this.m_friendData.m_getPoint == 0)
		{
			this.m_guiData.m_SpriteGachaBase.spriteName = "musical_gachap_0";
			white = new Color32(142, 142, 142, 255);
		}
		else
		{
			this.m_guiData.m_SpriteGachaBase.spriteName = "musical_gachap_1";
			white = new Color32(0, 172, 245, 255);
		}
		this.m_guiData.m_SpriteGachaLabelNum.color = white;
		this.m_guiData.m_SpriteGachaLabelPlus.color = white;
	}

	/// <summary>
	/// Runs after Awake, so a freshly instantiated panel refreshes once with whatever SetParameter
	/// gave it before Start.
	/// </summary>
	private void Start()
	{
		this.UpdateParameter();
	}

	private void Update()
	{
	}
}
