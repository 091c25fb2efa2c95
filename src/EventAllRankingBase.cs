/// <summary>
/// Shows one of five event ranking panels, chosen by a rank mode. SetMode stores the mode and Awake
/// reads it once: it builds the node tree, then calls ActiveNode with the panel key, passing a
/// character ID for the seven character modes. ActiveNode turns the shared background and menu
/// panels on, turns the chosen panel on and the other four off, and returns the chosen node so
/// Awake can reach its component. For favorite and vote modes, the score panel's ScorePtRankingMain
/// is handed to the shown panel, though the score panel itself stays off.
/// </summary>
public class EventAllRankingBase : SystemTreeCtrlBase
{
	public enum SORT_MODE
	{
		RANK,
		OWN,
		REWARD,
		MAX
	}

	/// <summary>
	/// The drama, score and character row types carry the same fields, while favorite rows hold
	/// only a character ID and its points.
	/// </summary>
	public class DRAMA_PT_RANKING_DATA
	{
		public string name;

		public long mstId;

		public int rank;

		public int evPt;

		public int ranking;

		public CardData leaderCard;
	}

	public class SCORE_PT_RANKING_DATA
	{
		public string name;

		public long mstId;

		public int rank;

		public int evPt;

		public int ranking;

		public CardData leaderCard;
	}

	public class CHARA_PT_RANKING_DATA
	{
		public string name;

		public long mstId;

		public int rank;

		public int evPt;

		public int ranking;

		public CardData leaderCard;
	}

	public class FAVORITE_PT_RANKING_DATA
	{
		public CharacterData.ID charaId;

		public int evPt;
	}

	/// <summary>
	/// Defaults to DRAMA_PT, so if Awake runs before any SetMode call the drama panel is shown.
	/// NONE matches no case in Awake, so no panel is activated.
	/// </summary>
	private EventAllRankingController.RANK_MODE m_mode = EventAllRankingController.RANK_MODE.DRAMA_PT;

	/// <summary>
	/// Only stores the mode. The panel switch runs only in Awake, so a call made after Awake
	/// changes nothing on screen.
	/// </summary>
	public void SetMode(EventAllRankingController.RANK_MODE mode_)
	{
		m_mode = mode_;
	}

	private void Awake()
	{
		// The tree is set up before any panel key below is activated or looked up.
		SettingTree();
		switch (m_mode)
		{
		case EventAllRankingController.RANK_MODE.DRAMA_PT:
			ActiveNode("DramaPtRankingPanel");
			break;
		case EventAllRankingController.RANK_MODE.SCORE_PT:
			ActiveNode("ScorePtRankingPanel");
			break;
		case EventAllRankingController.RANK_MODE.CHARA_0_PT:
			// The seven character modes share one panel and differ only in the character ID passed
			// as value_. For example, CHARA_3_PT shows CharaPtRankingPanel with MAIN_3.
			ActiveNode("CharaPtRankingPanel", isActive_: true, CharacterData.ID.MAIN_0);
			break;
		case EventAllRankingController.RANK_MODE.CHARA_1_PT:
			ActiveNode("CharaPtRankingPanel", isActive_: true, CharacterData.ID.MAIN_1);
			break;
		case EventAllRankingController.RANK_MODE.CHARA_2_PT:
			ActiveNode("CharaPtRankingPanel", isActive_: true, CharacterData.ID.MAIN_2);
			break;
		case EventAllRankingController.RANK_MODE.CHARA_3_PT:
			ActiveNode("CharaPtRankingPanel", isActive_: true, CharacterData.ID.MAIN_3);
			break;
		case EventAllRankingController.RANK_MODE.CHARA_4_PT:
			ActiveNode("CharaPtRankingPanel", isActive_: true, CharacterData.ID.MAIN_4);
			break;
		case EventAllRankingController.RANK_MODE.CHARA_5_PT:
			ActiveNode("CharaPtRankingPanel", isActive_: true, CharacterData.ID.MAIN_5);
			break;
		case EventAllRankingController.RANK_MODE.CHARA_6_PT:
			ActiveNode("CharaPtRankingPanel", isActive_: true, CharacterData.ID.MAIN_6);
			break;
		case EventAllRankingController.RANK_MODE.FAVORITE_PT:
			// ActiveNode has just switched the score panel off, but AccessNode still reaches it,
			// and its ScorePtRankingMain is given to the favorite panel's main component.
			ActiveNode("FavoritePtRankingPanel").transform.GetSafeComponent<FavoritePtRankingMain>().SetScorePtRankingMain(AccessNode("ScorePtRankingPanel").transform.GetSafeComponent<ScorePtRankingMain>());
			break;
		case EventAllRankingController.RANK_MODE.VOTE_PT:
			ActiveNode("VotePtRankingPanel").transform.GetSafeComponent<VotePtRankingMain>().SetScorePtRankingMain(AccessNode("ScorePtRankingPanel").transform.GetSafeComponent<ScorePtRankingMain>());
			break;
		}
	}

	public override SystemTreeCtrlBase ActiveNode(string key_, bool isActive_ = true, object value_ = null)
	{
		// Each known key follows the same pattern: BgPanel and MenuCommonDispPanel on, the named
		// panel on, and the other four ranking panels off.
		switch (key_)
		{
		case "DramaPtRankingPanel":
			ActiveNodeObject("BgPanel");
			ActiveNodeObject("MenuCommonDispPanel");
			ActiveNodeObject("DramaPtRankingPanel");
			ActiveNodeObject("ScorePtRankingPanel", isActive_: false);
			ActiveNodeObject("CharaPtRankingPanel", isActive_: false);
			ActiveNodeObject("FavoritePtRankingPanel", isActive_: false);
			ActiveNodeObject("VotePtRankingPanel", isActive_: false);
			return AccessNode("DramaPtRankingPanel");
		case "ScorePtRankingPanel":
			ActiveNodeObject("BgPanel");
			ActiveNodeObject("MenuCommonDispPanel");
			ActiveNodeObject("DramaPtRankingPanel", isActive_: false);
			ActiveNodeObject("ScorePtRankingPanel");
			ActiveNodeObject("CharaPtRankingPanel", isActive_: false);
			ActiveNodeObject("FavoritePtRankingPanel", isActive_: false);
			ActiveNodeObject("VotePtRankingPanel", isActive_: false);
			return AccessNode("ScorePtRankingPanel");
		case "CharaPtRankingPanel":
			ActiveNodeObject("BgPanel");
			ActiveNodeObject("MenuCommonDispPanel");
			ActiveNodeObject("DramaPtRankingPanel", isActive_: false);
			ActiveNodeObject("ScorePtRankingPanel", isActive_: false);
			// This is the only panel that receives value_, the character ID chosen in Awake.
			ActiveNodeObject("CharaPtRankingPanel", isActive_: true, value_);
			ActiveNodeObject("FavoritePtRankingPanel", isActive_: false);
			ActiveNodeObject("VotePtRankingPanel", isActive_: false);
			return AccessNode("CharaPtRankingPanel");
		case "FavoritePtRankingPanel":
			ActiveNodeObject("BgPanel");
			ActiveNodeObject("MenuCommonDispPanel");
			ActiveNodeObject("DramaPtRankingPanel", isActive_: false);
			ActiveNodeObject("ScorePtRankingPanel", isActive_: false);
			ActiveNodeObject("CharaPtRankingPanel", isActive_: false);
			ActiveNodeObject("FavoritePtRankingPanel");
			ActiveNodeObject("VotePtRankingPanel", isActive_: false);
			return AccessNode("FavoritePtRankingPanel");
		case "VotePtRankingPanel":
			ActiveNodeObject("BgPanel");
			ActiveNodeObject("MenuCommonDispPanel");
			ActiveNodeObject("DramaPtRankingPanel", isActive_: false);
			ActiveNodeObject("ScorePtRankingPanel", isActive_: false);
			ActiveNodeObject("CharaPtRankingPanel", isActive_: false);
			ActiveNodeObject("FavoritePtRankingPanel", isActive_: false);
			ActiveNodeObject("VotePtRankingPanel");
			return AccessNode("VotePtRankingPanel");
		}
		// Any other key goes to the base with value_ dropped to null, and this object is returned
		// instead of a node.
		base.ActiveNode(key_, isActive_, null);
		return this;
	}
}
