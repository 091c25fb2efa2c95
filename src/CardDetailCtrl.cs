/*
 * Shows a detail panel for one card: rarity, attribute, level, experience, stats, first skill and
 * first leader skill, with tabs for the unawakened form, the awakened form and a max-level view.
 * Setting with a list and index resolves the selected card's unawakened and awakened counterparts
 * through the user's card pictorial table, then the single-card Setting looks up child widgets on
 * its first call, picks the starting tab and fills the widgets through CardDataSetting. The panel
 * fades in once the background texture has loaded, fades out on return, and runs the stored finish
 * callback when its alpha reaches zero. Paging left or right clones the detail frame, refills the
 * original with the neighbouring owned card and slides both; OnFinishedFrameTween destroys the
 * clone and unlocks the arrows.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardDetailCtrl : MonoBehaviour
{
	/// <summary>
	/// Alpha tween on this object: played forward to fade the panel in, reversed by OnClickReturn
	/// to fade it out.
	/// </summary>
	private TweenAlpha		   		tweener;
	private UITexture				bgTex;
	private UITexture				cardTex;
	private UITexture				cardDispTex;
	/// <summary>
	/// Position, scale and rotation tweens on the enlarged card display; they are played together
	/// in the same direction.
	/// </summary>
	private List<UITweener>    		cardDispTweenList;
	private UISprite				rareIcon;
	private UISprite				rareStarIcon;
	private UISprite				typeIcon;
	private UILabel					cardNameLabel;
	private UILabel					lvLabel;
	private UISprite				expGage;
	private UILabel					performLabel;
	private UILabel					toughnessLabel;
	private UISprite			    skillTypeIcon;
	private UILabel			    	skillNameLabel;
	private UILabel			  		skillLvLabel;
	private UILabel			    	skillEffectLabel;	
	private UISprite				leaderSkillTypeIcon;
	private UILabel					leaderSkillNameLabel;
	private UILabel					leaderSkillEffectLabel;
	private TabSwitchAction			m_normalTab;
	private TabSwitchAction			m_awakeTab;
	private TabSwitchAction			m_maxTab;
	/// <summary>
	/// Built from the callback passed to the first Setting call only, and executed in
	/// OnFinishedDispAlpha after the fade-out.
	/// </summary>
	private EventDelegate			m_finishCallback;

	/// <summary>
	/// Selects what the panel shows: NORMAL uses m_orgCardData, AWAKE uses m_awakeCardData, MAX
	/// uses m_clickCardData with its max values.
	/// </summary>
	enum INFO_MODE{
		NORMAL,
		AWAKE,
		MAX
	}

	private List<CardData>			m_cardList;
	/// <summary>
	/// Position of m_clickCardData within m_cardList; moved by ChangeCardListIndex.
	/// </summary>
	private int						m_cardListIdx;
	private INFO_MODE				m_infoMode;
	/// <summary>
	/// m_clickCardData is the selected card; m_orgCardData and m_awakeCardData are its unawakened
	/// and awakened forms, one of which is the selected card itself and the other looked up by id
	/// or null when that id is 0.
	/// </summary>
	private CardData				m_clickCardData;
	private CardData				m_orgCardData;
	private CardData				m_awakeCardData;
	/// <summary>
	/// m_baseDetail is the frame that stays on screen; m_copyDetail is a temporary clone that
	/// exists only while a page slide runs.
	/// </summary>
	private GameObject              m_baseDetail;
	private GameObject              m_copyDetail;
	/// <summary>
	/// True from the start of a page slide until OnFinishedFrameTween, so arrow presses during a
	/// slide are ignored.
	/// </summary>
	private bool					m_isBtnLock;

	public void Setting(List<CardData> cardList_, int startIdx_, EventDelegate.Callback cb_ = null)
	{
		m_cardList = cardList_;
		m_cardListIdx = startIdx_;
		m_clickCardData = m_cardList[m_cardListIdx];

		// An awake value of 0 marks an unawakened card; its awakened form is found through
		// awakeAfterId, while an awakened card finds its original through awakeOriginalId.
		if (0 == m_clickCardData.awake)
		{
			m_orgCardData = m_clickCardData;

			if (0 != m_clickCardData.awakeAfterId)
			{
				m_awakeCardData = (CardData)UserStatus.GetInstance().cardPictorialTable[m_clickCardData.awakeAfterId];
			}
			else
			{
				m_awakeCardData = null;
			}
		}
		else
		{
			if (0 != m_clickCardData.awakeOriginalId)
			{
				m_orgCardData = (CardData)UserStatus.GetInstance().cardPictorialTable[m_clickCardData.awakeOriginalId];
			}
			else
			{
				m_orgCardData = null;
			}

			m_awakeCardData = m_clickCardData;
		}

		// The widgets are filled by the single-card overload; the arrow buttons are shown only
		// here, because paging needs m_cardList.
		Setting(m_clickCardData, false, cb_);

		Extensions.SafeFind(transform, "AllowBtnLeft").gameObject.SetActive(true);
		Extensions.SafeFind(transform, "AllowBtnRight").gameObject.SetActive(true);
		m_isBtnLock = false;
	}

	public void Setting(CardData data_, bool isMax_, EventDelegate.Callback cb_ = null)
	{
		bool isSetting = false;

		// bgTex is null only before the first call, so every widget lookup below runs once; later
		// calls skip it and set isSetting instead.
		if (null == bgTex)
		{
			if(cb_ != null)
			{
				// The callback is stored as an EventDelegate built from its target and method
				// name; on later calls cb_ is ignored because this block is skipped.
				m_finishCallback = new EventDelegate();
				m_finishCallback.Set( cb_.Target as MonoBehaviour, cb_.Method.Name );
			}

			tweener = transform.GetSafeComponent<TweenAlpha>();
			bgTex = Extensions.SafeFind(this.transform,
			                                           "Bg").GetSafeComponent<UITexture>();
			// OnFinishedBgLoad runs when the background texture is loaded, which activates the
			// panel and starts the fade-in.
			new TextureAssetCallBack(ref bgTex,
			                         "cast_bg_common_yellow",
			                         OnFinishedBgLoad);

			Transform detailBase =  Extensions.SafeFind(transform,
			                                            "DetailBase");
			m_baseDetail = Extensions.SafeFind(detailBase, 
				"DetailFrame").gameObject;

			m_normalTab = Extensions.SafeFind(detailBase, 
				"TabNormal").GetSafeComponent<TabSwitchAction>();
			m_awakeTab = Extensions.SafeFind(detailBase,
			                                 "TabAwake").GetSafeComponent<TabSwitchAction>();
			m_maxTab = Extensions.SafeFind(detailBase,
			                               "TabMax").GetSafeComponent<TabSwitchAction>();
			

			Transform cardBase =  Extensions.SafeFind(m_baseDetail.transform,
			                                          "CardBase");
			cardTex = Extensions.SafeFind(cardBase,
			                                          "CardTex").GetSafeComponent<UITexture>();

			Transform dispBase =  Extensions.SafeFind(transform,
			                                          "CardDispBase/CardBase");

			cardDispTweenList = new List<UITweener>();

			cardDispTweenList.Add(dispBase.GetSafeComponent<TweenPosition>());
			cardDispTweenList.Add(dispBase.GetSafeComponent<TweenScale>());
			cardDispTweenList.Add(dispBase.GetSafeComponent<TweenRotation>());

			cardDispTex = Extensions.SafeFind(dispBase,
			                                          "CardDispTex").GetSafeComponent<UITexture>();

			Transform nameBase =  Extensions.SafeFind(m_baseDetail.transform,
			                                          "NameBase");
			rareIcon =  Extensions.SafeFind(nameBase,
			                                            "RareIcon").GetSafeComponent<UISprite>();		
			rareStarIcon =  Extensions.SafeFind(nameBase,
			                                            "RareStarIcon").GetSafeComponent<UISprite>();
			typeIcon =  Extensions.SafeFind(nameBase,
			                                            "TypeIcon").GetSafeComponent<UISprite>();
			cardNameLabel =  Extensions.SafeFind(nameBase,
			                                             "NameLabel").GetSafeComponent<UILabel>();

			Transform statusBase =  Extensions.SafeFind(m_baseDetail.transform,
			                                            "StatusBase");
			Transform lvBase =  Extensions.SafeFind(statusBase,
			                                        "LvBase");
			lvLabel =  Extensions.SafeFind(lvBase,
			                                           "LvLabel").GetSafeComponent<UILabel>();
			expGage =  Extensions.SafeFind(lvBase,
			                                           "ExpGageBase/ExpGage").GetSafeComponent<UISprite>();
			Transform paramBase =  Extensions.SafeFind(statusBase,
			                                           "ParamBase");
			performLabel =  Extensions.SafeFind(paramBase,
			                                                "PerformBase/PerformLabel").GetSafeComponent<UILabel>();
			toughnessLabel =  Extensions.SafeFind(paramBase,
			                                                  "ToughnessBase/ToughnessLabel").GetSafeComponent<UILabel>();
			Transform skillBase =  Extensions.SafeFind(statusBase,
			                                           "SkillBase");
			Transform skillNameBase =  Extensions.SafeFind(skillBase,
			                                               "SkillNameBase");			
			skillTypeIcon =  Extensions.SafeFind(skillNameBase,
			                                                 "SkillTypeIcon").GetSafeComponent<UISprite>();
			skillNameLabel =  Extensions.SafeFind(skillNameBase,
			                                                  "SkillNameLabel").GetSafeComponent<UILabel>();		
			skillLvLabel =  Extensions.SafeFind(skillNameBase,
			                                                "SkillLvLabel").GetSafeComponent<UILabel>();
			skillEffectLabel =  Extensions.SafeFind(skillBase,
			                                                    "EffectBase/EffectLabel").GetSafeComponent<UILabel>();
			
			Transform leaderSkillBase =  Extensions.SafeFind(statusBase,
			                                                 "LeaderSkillBase");
			Transform leaderSkillNameBase =  Extensions.SafeFind(leaderSkillBase,
			                                                     "SkillNameBase");
			leaderSkillTypeIcon =  Extensions.SafeFind(leaderSkillNameBase,
			                                                       "SkillTypeIcon").GetSafeComponent<UISprite>();
			leaderSkillNameLabel =  Extensions.SafeFind(leaderSkillNameBase,
			                                                        "SkillNameLabel").GetSafeComponent<UILabel>();
			leaderSkillEffectLabel =  Extensions.SafeFind(leaderSkillBase,
			                                                          "EffectBase/EffectLabel").GetSafeComponent<UILabel>();
		}
		else
		{
			isSetting = true;
		}
		
		// The awake tab is re-enabled first so that a disabled state left by an earlier card does
		// not carry over.
		m_awakeTab.Disable(false);

		if (0 == data_.awake)
		{
			m_normalTab.Switch();
			m_infoMode = INFO_MODE.NORMAL;

			// The awake tab is disabled when the card has no awakened form or the user owns none
			// of it (totalNum 0); when the table is null or empty the tab stays enabled.
			if (null != UserStatus.GetInstance().cardPictorialTable
			    && UserStatus.GetInstance().cardPictorialTable.Count > 0)
			{
				if(0 == data_.awakeAfterId
				   || 0 == (UserStatus.GetInstance().cardPictorialTable[
					data_.awakeAfterId] as CardData).totalNum)
				{
					m_awakeTab.Disable(true);
				}
			}
		}
		else
		{
			m_awakeTab.Switch();
			m_infoMode = INFO_MODE.AWAKE;
		}
		
		CardDataSetting(data_, isMax_);
		
		// On repeat calls no background load is requested, so the fade-in is started directly.
		if (isSetting)
		{
			OnFinishedBgLoad(null);
		}
	}

	/// <summary>
	/// Fills every detail widget from one card; isMax_ selects max level and max stats in place of
	/// the current values. Example: mstId 1203 requests the texture "card_l_1203".
	/// </summary>
	public void CardDataSetting(CardData data_, bool isMax_)
	{
		new TextureAssetCallBack(ref cardTex,
		                         "card_l_" + data_.mstId.ToString(), null);

		// Star sprites come in two variants: for an awakened SR card the name becomes
		// "cast_star_3b", for an unawakened one "cast_star_3a".
		string suffix = "a";

		if (0 != data_.awake) suffix = "b";
		
		// A rarity or attribute outside the listed cases leaves the previous sprite in place.
		switch (data_.rarity)
		{
		case CardData.RARITY.N:
			DorviTra.GetInstance().ChangeSpriteNGUI(rareIcon, "cast_Rarity_N");
			DorviTra.GetInstance().ChangeSpriteNGUI(rareStarIcon, "cast_star_1" + suffix);
			break;
		case CardData.RARITY.R:
			DorviTra.GetInstance().ChangeSpriteNGUI(rareIcon, "cast_Rarity_R");
			DorviTra.GetInstance().ChangeSpriteNGUI(rareStarIcon, "cast_star_2" + suffix);
			break;
		case CardData.RARITY.SR:
			DorviTra.GetInstance().ChangeSpriteNGUI(rareIcon, "cast_Rarity_SR");
			DorviTra.GetInstance().ChangeSpriteNGUI(rareStarIcon, "cast_star_3" + suffix);
			break;
		case CardData.RARITY.UR:
			DorviTra.GetInstance().ChangeSpriteNGUI(rareIcon, "cast_Rarity_UR");
			DorviTra.GetInstance().ChangeSpriteNGUI(rareStarIcon, "cast_star_4" + suffix);
			break;
		}

		switch (data_.attribute)
		{
		case CardData.ATTRIBUTE.DANCE:
			DorviTra.GetInstance().ChangeSpriteNGUI(typeIcon, "common_dance_icon");
			break;
		case CardData.ATTRIBUTE.MUSIC:
			DorviTra.GetInstance().ChangeSpriteNGUI(typeIcon, "common_music_icon");
			break;
		case CardData.ATTRIBUTE.STORY:
			DorviTra.GetInstance().ChangeSpriteNGUI(typeIcon, "common_story_icon");
			break;
		case CardData.ATTRIBUTE.ALL:
			DorviTra.GetInstance().ChangeSpriteNGUI(typeIcon, "common_all_icon");
			break;
		}

		cardNameLabel.text = data_.nameMain;

		if (!isMax_)
		{
			lvLabel.text = "Lv." + data_.levelNum + "/" + data_.levelMax;
			
			// Zero experience empties the gauge without dividing, so expMax may be 0 there.
			// Otherwise the ratio is clamped to 0..1, e.g. expNum 30 of expMax 120 gives x scale
			// 0.25.
			if (0 == data_.expNum)
			{
				expGage.transform.localScale = new Vector3(0f, 1f, 1f);
			}
			else
			{
				expGage.transform.localScale = new Vector3(
					Mathf.Clamp((float)data_.expNum / data_.expMax, 0f, 1f),
						1f, 1f);
			}

			performLabel.text = data_.performance.ToString();
			toughnessLabel.text = data_.toughness.ToString();
		}
		else
		{	
			// The max view shows levelMax as both current and cap, a full gauge, and the max
			// stats.
			lvLabel.text = "Lv." + data_.levelMax + "/" + data_.levelMax;
			expGage.transform.localScale = new Vector3(1f, 1f, 1f);
			
			performLabel.text = data_.performanceMax.ToString();
			toughnessLabel.text = data_.toughnessMax.ToString();
		}
		
		// Only the first skill in the list is shown; with no skill an empty icon and dash
		// placeholders are shown, and the icon is activated in both branches.
		if (null != data_.skill && 0 < data_.skill.Count)
		{
			CardData.Skill skill = data_.skill[0];

			skillTypeIcon.gameObject.SetActive(true);
			
			DorviTra.GetInstance().ChangeSpriteNGUINoFit(
				skillTypeIcon, MusicalGameUtill.SkillType2SprName(skill.type));

			skillNameLabel.text = skill.name;

			if (!isMax_)
			{
				// The stored level is shown one higher: level 0 with max_lv 5 reads "Lv.1/5", and
				// the effect text uses the same shifted level.
				skillLvLabel.text = "Lv." + (skill.level + 1) + "/" + skill.max_lv;
				skillEffectLabel.text = skill.GetGrowSkillText(skill.level + 1);
			}
			else
			{
				skillLvLabel.text = "Lv." + skill.max_lv + "/" + skill.max_lv;
				skillEffectLabel.text = skill.GetGrowSkillText(skill.max_lv);
			}
		}
		else
		{
			skillTypeIcon.gameObject.SetActive(true);
			
			DorviTra.GetInstance().ChangeSpriteNGUINoFit(
				skillTypeIcon, "musical_icon_skill_empty");

			skillNameLabel.text = string.Empty;
			skillLvLabel.text = "--/--";
			skillEffectLabel.text = "---";
		}
		
		// As with skills, only the first leader skill is shown, and a missing one gets the empty
		// icon and "---".
		if (null != data_.leaderSkill && 0 < data_.leaderSkill.Count)
		{
			CardData.LeaderSkill leaderSkill = data_.leaderSkill[0];
			
			leaderSkillTypeIcon.gameObject.SetActive(true);
			
			DorviTra.GetInstance().ChangeSpriteNGUINoFit(
				leaderSkillTypeIcon,
					MusicalGameUtill.LeaderSkillType2SprName(leaderSkill.type));

			leaderSkillNameLabel.text = leaderSkill.name;
			leaderSkillEffectLabel.text = leaderSkill.text;
		}
		else
		{
			leaderSkillTypeIcon.gameObject.SetActive(true);
			
			DorviTra.GetInstance().ChangeSpriteNGUINoFit(
				leaderSkillTypeIcon, "musical_icon_skill_empty");
			
			leaderSkillNameLabel.text = string.Empty;
			leaderSkillEffectLabel.text = "---";
		}
	}

	/// <summary>
	/// The texture argument is unused, so Setting can also call this with null on repeat opens.
	/// </summary>
	public void OnFinishedBgLoad(UITexture _tex)
	{
		base.gameObject.SetActive(true);
		tweener.PlayForward();
	}

	public void OnClickCard()
	{
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);

		// The display parent's exact scale tells the state: 0.65 means at rest, so the card
		// texture is copied and the enlarge tweens start; 1.22 means fully enlarged, so they are
		// reversed. During a tween the scale matches neither and clicks do nothing.
		if (Vector3.one.x * 0.65f == cardDispTex.transform.parent.localScale.x)
		{
			cardDispTex.mainTexture = cardTex.mainTexture;
			cardDispTex.transform.parent.parent.gameObject.SetActive(true);

			foreach (UITweener tween in cardDispTweenList)
			{
				tween.PlayForward();
			}
		}
		else if (Vector3.one.x * 1.22f == cardDispTex.transform.parent.localScale.x)
		{
			foreach (UITweener tween in cardDispTweenList)
			{
				tween.PlayReverse();
			}
		}
	}

	public void OnFinishedTweenCardDisp()
	{
		// Runs after the card display tweens finish; the container is hidden only when the scale
		// is back at 0.65, that is after the reverse tween.
		if(Vector3.one.x * 0.65f == cardDispTex.transform.parent.localScale.x)
		{
			cardDispTex.transform.parent.parent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The target tab comes from the clicked button's name; an unrecognised name falls back to
	/// NORMAL. Clicking the current tab returns before the sound plays, while clicking a disabled
	/// awake tab plays the sound and then returns.
	/// </summary>
	public void OnClickTab()
	{
		INFO_MODE tab = INFO_MODE.NORMAL;
		
		switch (UIButton.current.name)
		{
		case "TabNormal":
			tab = INFO_MODE.NORMAL;
			break;
		case "TabAwake":
			tab = INFO_MODE.AWAKE;
			break;
		case "TabMax":
			tab = INFO_MODE.MAX;
			break;
		}

		if (tab == m_infoMode) return;

		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);
		
		if (INFO_MODE.AWAKE == tab && m_awakeTab.IsDisable())
		{
			return;
		}

		switch (tab)
		{
		case INFO_MODE.NORMAL:
			CardDataSetting(m_orgCardData, false);
			break;
		case INFO_MODE.AWAKE:
			CardDataSetting(m_awakeCardData, false);
			break;
		// The max tab always shows the selected card, whichever form it is, at its max values.
		case INFO_MODE.MAX:
			CardDataSetting(m_clickCardData ,true);
			break;
		}

		// Switch is called on the tab being left and then on the tab being entered, before
		// m_infoMode is updated.
		switch (m_infoMode)
		{
		case INFO_MODE.NORMAL:
			m_normalTab.Switch();
			break;
		case INFO_MODE.AWAKE:
			m_awakeTab.Switch();
			break;
		case INFO_MODE.MAX:
			m_maxTab.Switch();
			break;
		}

		switch (tab)
		{
		case INFO_MODE.NORMAL:
			m_normalTab.Switch();
			break;
		case INFO_MODE.AWAKE:
			m_awakeTab.Switch();
			break;
		case INFO_MODE.MAX:
			m_maxTab.Switch();
			break;
		}
		m_infoMode = tab;
	}
	
	/// <summary>
	/// Used by paging to move the tab state to mode_. The awake tab is re-enabled before the early
	/// return, so it is enabled again even when the mode does not change; the paging code disables
	/// it afterwards if needed.
	/// </summary>
	private void SetActiveTab(INFO_MODE mode_)
	{
		if(m_awakeTab.IsDisable())
		{
			m_awakeTab.Disable(false);
		}

		if (mode_ == m_infoMode) return;
		
		switch (m_infoMode)
		{
		case INFO_MODE.NORMAL:
			m_normalTab.Switch();
			break;
		case INFO_MODE.AWAKE:
			m_awakeTab.Switch();
			break;
		case INFO_MODE.MAX:
			m_maxTab.Switch();
			break;
		}
		
		switch (mode_)
		{
		case INFO_MODE.NORMAL:
			m_normalTab.Switch();
			break;
		case INFO_MODE.AWAKE:
			m_awakeTab.Switch();
			break;
		case INFO_MODE.MAX:
			m_maxTab.Switch();
			break;
		}
		m_infoMode = mode_;
	}
	
	public void OnClickReturn()
	{
		// Only acts when the panel is fully opaque, so clicks while it is fading in or out are
		// ignored.
		if(transform.GetSafeComponent<UIPanel>().alpha != 1.0f)
		{
			return;
		}

		switch (m_infoMode)
		{
		case INFO_MODE.NORMAL:
			m_normalTab.Switch();
			break;
		case INFO_MODE.AWAKE:
			m_awakeTab.Switch();
			break;
		case INFO_MODE.MAX:
			m_maxTab.Switch();
			break;
		}

		tweener.PlayReverse();
	}

	public void OnFinishedDispAlpha()
	{
		// The alpha tween also finishes after the fade-in; only a finish at alpha 0, after the
		// fade-out, runs the callback and deactivates the panel.
		if(transform.GetSafeComponent<UIPanel>().alpha == 0.0f)
		{
			if(m_finishCallback != null)
			{
				m_finishCallback.Execute();
			}
			
			this.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Steps the index by add_ with wraparound, repeating until it reaches a card with totalNum
	/// above 0, then resolves its two forms as Setting does. With 5 cards, index 4 plus 1 gives 0
	/// and index 0 minus 1 gives 4. The loop ends only if at least one card has totalNum above 0.
	/// </summary>
	private void ChangeCardListIndex(int add_)
	{		
		while (true)
		{
			if (add_ < 0)
			{
				m_cardListIdx = (m_cardListIdx + add_ < 0) ? m_cardList.Count - 1 : m_cardListIdx + add_;
			}
			else if (add_ > 0)
			{
				m_cardListIdx = (m_cardListIdx + add_ >= m_cardList.Count) ? 0 : m_cardListIdx + add_;
			}

			if (m_cardList[m_cardListIdx].totalNum > 0)
			{
				break;
			}
		}

		m_clickCardData = m_cardList[m_cardListIdx];
		
		if (0 == m_clickCardData.awake)
		{
			m_orgCardData = m_clickCardData;
		
			if (0 != m_clickCardData.awakeAfterId)
			{
				m_awakeCardData = (CardData)UserStatus.GetInstance().cardPictorialTable[m_clickCardData.awakeAfterId];
			}
			else
			{
				m_awakeCardData = null;
			}
		}
		else
		{
			if (0 != m_clickCardData.awakeOriginalId)
			{
				m_orgCardData = (CardData)UserStatus.GetInstance().cardPictorialTable[m_clickCardData.awakeOriginalId];
			}
			else
			{
				m_orgCardData = null;
			}
		
			m_awakeCardData = m_clickCardData;
		}
	}

	/// <summary>
	/// The clone keeps the old card's rendering at the current position while the original jumps to
	/// x 1048, is refilled with the next card and slides back to 0 as the clone slides out to
	/// -1048.
	/// </summary>
	public void OnClickChangeR()
	{
		if(m_isBtnLock) return;

		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_09", AdxSoundManager.CueSheetType.COMMON_SE, false);

		m_copyDetail = (GameObject)  Instantiate(m_baseDetail);
		m_copyDetail.transform.parent = m_baseDetail.transform.parent;
		m_copyDetail.transform.localScale = Vector3.one;
		m_copyDetail.transform.localPosition = m_baseDetail.transform.localPosition;
		m_baseDetail.transform.localPosition = new Vector3(1048f, 0f, 0f);

		ChangeCardListIndex(1);
		CardDataSetting(m_clickCardData, false);

		if (0 == m_clickCardData.awake)
		{
			SetActiveTab(INFO_MODE.NORMAL);

			// SetActiveTab has just re-enabled the awake tab; it is disabled again when there is
			// no awakened form, none is owned, or the table is null or empty.
			if (null != UserStatus.GetInstance().cardPictorialTable
				&& UserStatus.GetInstance().cardPictorialTable.Count > 0)
			{
				if (0 == m_clickCardData.awakeAfterId
					|| 0 == (UserStatus.GetInstance().cardPictorialTable[
						m_clickCardData.awakeAfterId] as CardData).totalNum)
				{
					m_awakeTab.Disable(true);
				}
			}
			else
			{
				m_awakeTab.Disable(true);
				
			}
		}
		else
		{
			SetActiveTab(INFO_MODE.AWAKE);
		}

		TweenPosition tween = m_baseDetail.transform.GetSafeComponent<TweenPosition>();
		tween.from = m_baseDetail.transform.localPosition;
		tween.to = new Vector3(0f, 0f, 0f);
		tween.ResetToBeginning();
		tween.PlayForward();

		tween = m_copyDetail.transform.GetSafeComponent<TweenPosition>();
		tween.from = m_copyDetail.transform.localPosition;
		tween.to = new Vector3(-1048f, 0f, 0f);
		// The clone's tween has its finish callbacks cleared, so completing the clone's slide
		// triggers nothing.
		tween.onFinished = null;
		tween.ResetToBeginning();
		tween.PlayForward();

		// Stays locked until OnFinishedFrameTween runs.
		m_isBtnLock = true;
	}

	/// <summary>
	/// Mirror of OnClickChangeR: the original enters from x -1048 with the previous owned card
	/// while the clone slides out to 1048.
	/// </summary>
	public void OnClickChangeL()
	{
		if (m_isBtnLock) return;

		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_09", AdxSoundManager.CueSheetType.COMMON_SE, false);

		m_copyDetail = (GameObject)  Instantiate(m_baseDetail);
		m_copyDetail.transform.parent = m_baseDetail.transform.parent;
		m_copyDetail.transform.localScale = Vector3.one;
		m_copyDetail.transform.localPosition = m_baseDetail.transform.localPosition;
		m_baseDetail.transform.localPosition = new Vector3(-1048f, 0f, 0f);

		ChangeCardListIndex(-1);
		CardDataSetting(m_clickCardData, false);

		if (0 == m_clickCardData.awake)
		{
			SetActiveTab(INFO_MODE.NORMAL);

			if (null != UserStatus.GetInstance().cardPictorialTable
			    && UserStatus.GetInstance().cardPictorialTable.Count > 0)
			{
				if (0 == m_clickCardData.awakeAfterId
				    || 0 == (UserStatus.GetInstance().cardPictorialTable[
						m_clickCardData.awakeAfterId] as CardData).totalNum)
				{
					m_awakeTab.Disable(true);
				}
			}
			else
			{
				m_awakeTab.Disable(true);
				
			}
		}
		else
		{
			SetActiveTab(INFO_MODE.AWAKE);
		}

		TweenPosition tween = m_baseDetail.transform.GetSafeComponent<TweenPosition>();
		tween.from = m_baseDetail.transform.localPosition;
		tween.to = new Vector3(0f, 0f, 0f);
		tween.ResetToBeginning();
		tween.PlayForward();

		tween = m_copyDetail.transform.GetSafeComponent<TweenPosition>();
		tween.from = m_copyDetail.transform.localPosition;
		tween.to = new Vector3(1048f, 0f, 0f);
		tween.onFinished = null;
		tween.ResetToBeginning();
		tween.PlayForward();

		m_isBtnLock = true;
	}

	/// <summary>
	/// Destroying the clone and unloading unused assets frees the old card's textures before paging
	/// is unlocked.
	/// </summary>
	public void OnFinishedFrameTween()
	{
		Destroy(m_copyDetail);
		AssetbundleLoader.UnloadUnusedAssets();
		m_isBtnLock = false;
	}
}
