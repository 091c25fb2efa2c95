/*
 * Drives the cast (deck) selection screen that comes before a rhythm round. Awake wires up child
 * UI objects and picks the starting deck, UpdateParameter loads the chosen song and friend and
 * raises a refresh flag, and Update redraws every deck frame on that flag, runs the two tutorial
 * step machines, and follows deck scrolling. ButtonDecideCasting checks the selected deck, may
 * route through a confirmation dialog via OnClickDialog, then asks the owner through
 * m_selectFinishDelegate whether to proceed and locks the deck in. The tension and event-item
 * footer switches write their on/off state into the shared RhythmRamData singleton, which
 * UpdateTensionButton and UpdateEventItem read back to redraw.
 */
namespace Rhythm
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class SelRhythmCastingController : MonoBehaviour
    {
        /// <summary>
        /// Callback stored by RequestTensionBonusEffect and called when the tension animation ends;
        /// a second request before the first ends overwrites it, so both coroutines would call the
        /// newer one.
        /// </summary>
        private FinishDelegate m_effectFinishDelegate;
        /// <summary>
        /// Asked by ButtonDecideCasting after its checks pass; only a true result locks the deck
        /// and starts the decide effects.
        /// </summary>
        public FinishDelegate m_selectFinishDelegate;
        private const int MAX_PAGE = 5;
        /// <summary>
        /// Deck index locked in by a successful decide; -1 means nothing is locked yet, and
        /// CurrentDeckIndex then follows the live scroll position.
        /// </summary>
        private int m_fixPanelIndex = -1;
        private DeckMainListBase m_deckMainListBase;
        public int m_tutorialMode;
        public int m_tutorialStep;
        private TextureLoderWrapper m_textureLoderWrapper = new TextureLoderWrapper();
        public SimpleDialogCtrl m_cmnDialog;
        /// <summary>
        /// Set on the first decide press for an event song so the vote-ranking check runs once;
        /// only a cancel in OnClickDialog clears it again.
        /// </summary>
        private bool m_eventCheckFlag;
        private bool m_oldIsMovingPanel;
        /// <summary>
        /// One slot per thumbnail position, filled in Awake from children named "0" to "6"; Update
        /// maps thumbnail index 1 to slot 0, so thumbnail indices run 1 to 7.
        /// </summary>
        private Transform[] m_attributeEffects = new Transform[7];
        private List<UITweener> m_attributeTweens = new List<UITweener>();
        /// <summary>
        /// Deck index seen on the previous frame; Update compares it with the live index to detect
        /// a scroll.
        /// </summary>
        private int m_oldPanelIndex;
        private ParticleWrapper m_decideParticle;
        private UILabel m_LabelDeckName;
        private MusicalTitle m_MusicalTitle;
        private SelRhythmTutorialContoroller m_selRhythmTutorial;
        /// <summary>
        /// True until the first refresh in Update, which reconfigures the deck frames for this
        /// screen only once.
        /// </summary>
        private bool isAllUpdateFirst = true;
        private PlayerData.Friend m_friendData;
        private CardData m_friendCardData;
        /// <summary>
        /// Raised by UpdateParameter and cleared at the end of the refresh in Update, so each
        /// UpdateParameter call causes one full redraw on the next frame.
        /// </summary>
        private bool isAllUpdate;
        private MusicalGameData m_musicalGameData;
        private FooterSwitch m_guiTensionBonus;
        private FooterSwitch m_guiEventItem;
        public GameObject m_GuardMask;
        private UISprite m_voteCharaIcon;
        private UILabel m_voteCharaName;
        private TriangleDecideBtnController m_triangleDecideBtn;

        private int currentPanelIndex
        {
            get
            {
                // Live index of the deck panel the list is scrolled to; it keeps changing after a
                // decide, unlike CurrentDeckIndex.
                return this.m_deckMainListBase.DeckSelectIndex;
            }
        }

        public int CurrentDeckIndex
        {
            get
            {
                // Once a decide has locked an index, it is returned even if the list is scrolled
                // afterwards.
                if (this.m_fixPanelIndex >= 0)
                {
                    return this.m_fixPanelIndex;
                }
                return this.currentPanelIndex;
            }
        }

        public bool isFinishDecideParticle
        {
            get
            {
                // True once the decide particle started in ButtonDecideCasting has stopped
                // playing, and also before it was ever played.
                return !this.m_decideParticle.isPlaying;
            }
        }

        private void Awake()
        {
            SelMusicalManager.SettingByNohost();
            this.m_LabelDeckName = this.transform.FindChild("SpriteDeckName").GetComponentInChildren<UILabel>();
            this.m_MusicalTitle = new MusicalTitle(base.transform.FindChild("SpriteMusicalTitle"));
            this.m_deckMainListBase = this.transform.FindChild("CardMainPanel/DeckMainListBase").GetComponent<DeckMainListBase>();
            // The stored deck index is reused only when the main-deck flag is off and that deck
            // can be used for rhythm play; in any other case the list starts on the deck marked
            // MAIN.
            if (!Singleton<RhythmRamData>.GetInstance().isMainDeckSetting && Singleton<UserStatus>.GetInstance().playerDecks[Singleton<RhythmRamData>.GetInstance().selectDeckIndex].isEnableDeckByRhythm)
            {
                this.m_deckMainListBase.startKIndex = Singleton<RhythmRamData>.GetInstance().selectDeckIndex;

            }
            else
            {
                int num = Singleton<UserStatus>.GetInstance().playerDecks.FindIndex(delegate (DeckData item)
                {
                    return item.mainFlg == DeckData.TYPE.MAIN;
                });
                // If no deck is marked MAIN, neither the stored index nor the list's start index
                // is changed.
                if (num != -1)
                {
                    Singleton<RhythmRamData>.GetInstance().selectDeckIndex = num;
                    this.m_deckMainListBase.startKIndex = num;
                }
            }

            // The main-deck flag is consumed here, so the next time this screen wakes it reuses
            // the stored deck unless the flag is raised again.
            Singleton<RhythmRamData>.GetInstance().isMainDeckSetting = false;
            // Seeding the old index keeps the first Update from treating the starting deck as a
            // scroll.
            this.m_oldPanelIndex = this.currentPanelIndex;
            Transform transform = GameObject.Find("AttributeEffects").transform;
            // Each slot gets the child whose name is its index, e.g. slot 3 gets child "3".
            for (int i = 0; i < this.m_attributeEffects.Length; i++)
            {
                this.m_attributeEffects[i] = transform.FindChild(i.ToString());
            }
            foreach (UITweener item in transform.GetComponents<UITweener>())
            {
                this.m_attributeTweens.Add(item);
            }
            this.m_guiTensionBonus = new FooterSwitch(base.transform.FindChild("TensionBonus"));
            // Toggling either footer switch calls back into this class, which writes the new value
            // to RhythmRamData and redraws the footer.
            this.m_guiTensionBonus.m_swtchCtrl.m_onChangeValueSw = new EventDelegate(new EventDelegate.Callback(this.ButtonSwitchTension));
            this.m_guiEventItem = new FooterSwitch(base.transform.FindChild("EventItem"));
            this.m_guiEventItem.m_swtchCtrl.m_onChangeValueSw = new EventDelegate(new EventDelegate.Callback(this.ButtonSwitchEventItem));
            this.m_GuardMask = GameObject.Find("UI Root (2D)").transform.FindChild("GuardMask").gameObject;
            this.m_decideParticle = base.transform.FindChild("PanelButton/particle").GetComponent<ParticleWrapper>();
            this.m_selRhythmTutorial = GameObject.Find("TutorialGui").GetComponent<SelRhythmTutorialContoroller>();
            this.m_voteCharaIcon = base.transform.FindChild("PanelVote/SpriteCharaBase/SpriteCharaIcon").GetComponent<UISprite>();
            this.m_voteCharaName = base.transform.FindChild("PanelVote/LabelName").GetComponent<UILabel>();
            this.m_triangleDecideBtn = base.transform.FindChild("PanelButton/TriangleDecideBtn").GetComponent<TriangleDecideBtnController>();
        }

        /// <summary>
        /// Handles a decide press. Nothing happens while either footer switch is still tweening. An
        /// unusable deck only plays a cue. For event songs the first press runs the vote-ranking
        /// check. Every other press goes to m_selectFinishDelegate, which decides whether the deck
        /// is locked in.
        /// </summary>
        public void ButtonDecideCasting()
        {
            if (!this.m_guiTensionBonus.m_swtchCtrl.IsTweenEnable)
            {
                if (!this.m_guiEventItem.m_swtchCtrl.IsTweenEnable)
                {
                    DeckData data = Singleton<UserStatus>.GetInstance().playerDecks[this.currentPanelIndex];
                    if (!data.isEnableDeckByRhythm)
                    {
                        AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02", false);
                    }
                    else if ((this.m_musicalGameData.mm_type == MusicalData.Type.EVENT) && !this.m_eventCheckFlag)
                    {
                        this.m_eventCheckFlag = true;
                        // An empty vote icon means UpdateVoteInfo found no ranking-eligible leader
                        // for this deck, so the player must confirm through the dialog before
                        // continuing.
                        if (EventDataAccessor.Common.isEnableVoteRanking && (this.m_voteCharaIcon.spriteName == string.Empty))
                        {
                            AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false);
                            List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btn_list = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
                            btn_list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
                            btn_list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
                            this.m_cmnDialog.Open("注意", "主演ランキング対象外のキャストが\n主演に設定されています。\n\n入手したイベントptが主演ランキングに反映されませんが\nよろしいですか？", btn_list, false, new SimpleDialogCtrl.Callback(this.OnClickDialog), null, null);
                        }
                        else
                        {
                            // No confirmation is needed, so the method calls itself; with the flag
                            // now set, that call goes straight to the select delegate.
                            this.ButtonDecideCasting();
                        }
                    }
                    else if (this.m_selectFinishDelegate())
                    {
                        // From here on CurrentDeckIndex returns this index, and the guard mask is
                        // turned on as well.
                        this.m_fixPanelIndex = this.currentPanelIndex;
                        this.m_decideParticle.Play(false);
                        // Hides the tutorial highlight that Update turns on for the decide step.
                        this.m_selRhythmTutorial.m_emphasisSprite[2].SetActive(false);
                        this.m_GuardMask.SetActive(true);
                        int index = 0;
                        int length = this.m_attributeEffects.Length;
                        while (index < length)
                        {
                            this.m_attributeEffects[index].gameObject.SetActive(false);
                            index++;
                        }
                        this.m_guiTensionBonus.m_particle.gameObject.SetActive(false);
                        this.m_guiEventItem.m_particle.gameObject.SetActive(false);
                        AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_29", false);
                    }
                    else
                    {
                        AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02", false);
                    }
                }
            }
        }

        public void ButtonSwitchEventItem()
        {
            // The switch value is stored first because UpdateEventItem reads it back from
            // RhythmRamData to choose the on or off look.
            Singleton<RhythmRamData>.GetInstance().useEventItem = this.m_guiEventItem.m_swtchCtrl.valueSw;
            this.UpdateEventItem();
        }

        public void ButtonSwitchTension()
        {
            // Same order as the event item: store the value, then redraw from it; in tutorial mode
            // 3 the redraw also moves the tutorial to step 4.
            Singleton<RhythmRamData>.GetInstance().useTensionPoint = this.m_guiTensionBonus.m_swtchCtrl.valueSw;
            this.UpdateTensionButton();
        }

        /// <summary>
        /// Empties the texture loader, then queues the cut-in file of every card slot with a card
        /// in every player deck; empty slots are skipped.
        /// </summary>
        public void MakeDictionary()
        {
            this.m_textureLoderWrapper.Clear();
            List<DeckData> playerDecks = Singleton<UserStatus>.GetInstance().playerDecks;
            using (List<DeckData>.Enumerator enumerator = playerDecks.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    DeckData current = enumerator.Current;
                    using (List<DeckData.DeckDetail>.Enumerator enumerator2 = current.cardList.GetEnumerator())
                    {
                        while (enumerator2.MoveNext())
                        {
                            DeckData.DeckDetail current2 = enumerator2.Current;
                            if (current2.cardData != null)
                            {
                                this.m_textureLoderWrapper.RequestLoad(current2.cardData.fileCutin);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dialog callback: only button index 1, the positive button, re-enters
        /// ButtonDecideCasting; any other index clears the check flag so the next press runs the
        /// vote check again.
        /// </summary>
        private void OnClickDialog(int idx)
        {
            if (idx != 1)
            {
                this.m_eventCheckFlag = false;
            }
            else
            {
                this.ButtonDecideCasting();
            }
        }

        private void OnDisable()
        {
            // Null-checked because this can run while the slots are still unfilled.
            for (int i = 0; i < this.m_attributeEffects.Length; i++)
            {
                if (this.m_attributeEffects[i] != null)
                {
                    this.m_attributeEffects[i].gameObject.SetActive(false);
                }
            }
        }

        private void OnEnable()
        {
            // Unlike OnDisable there is no null check, so every slot must already be filled when
            // this runs.
            for (int i = 0; i < this.m_attributeEffects.Length; i++)
            {
                this.m_attributeEffects[i].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Stores the finish callback, then plays the tension footer animation in a coroutine that
        /// calls it when done.
        /// </summary>
        public void RequestTensionBonusEffect(FinishDelegate fd)
        {
            this.m_effectFinishDelegate = fd;
            base.StartCoroutine(this.TensionBonusEffect());
        }

        /// <summary>
        /// Fills one leader-skill block. If isNgByNoFriend is true, only the NG label is shown and
        /// nothing else is written. If not, the first leader skill of the card is shown when the
        /// card exists and its leader skill is enabled; in any other case the name is empty, the
        /// detail reads "---" and the icon uses the empty skill sprite.
        /// </summary>
        private void SetupSkillInfo(Transform baseContainer, CardData cardData, bool isNgByNoFriend)
        {
            baseContainer.FindChild("LabelSkill").gameObject.SetActive(!isNgByNoFriend);
            baseContainer.FindChild("ImgSkill").gameObject.SetActive(!isNgByNoFriend);
            baseContainer.FindChild("ImgDetail").gameObject.SetActive(!isNgByNoFriend);
            baseContainer.FindChild("LabelDetail").gameObject.SetActive(!isNgByNoFriend);
            baseContainer.FindChild("LabelSkillNg").gameObject.SetActive(isNgByNoFriend);
            if (!isNgByNoFriend)
            {
                bool flag = (cardData != null) && cardData.isLeaderSkillEnable;
                baseContainer.FindChild("LabelSkill").GetComponent<UILabel>().text = !flag ? string.Empty : cardData.leaderSkill[0].name;
                ScrollLabel component = baseContainer.FindChild("LabelDetail/ScrollLabel").GetComponent<ScrollLabel>();
                component.Setup(!flag ? "---" : cardData.leaderSkill[0].text);
                UISprite sprite = baseContainer.FindChild("ImgSkill").GetComponent<UISprite>();
                if (flag)
                {
                    sprite.gameObject.SetActive(true);
                    sprite.GetComponent<UISprite>().spriteName = MusicalGameUtill.LeaderSkillType2SprName(cardData.leaderSkill[0].type);
                }
                else
                {
                    sprite.gameObject.SetActive(true);
                    sprite.GetComponent<UISprite>().spriteName = "musical_icon_skill_empty";
                }
            }
        }

        private void Start()
        {
        }

        /// <summary>
        /// Waits at least one frame after starting the animation, then polls once per frame until
        /// it stops, and only then calls the stored finish callback.
        /// </summary>
        private IEnumerator TensionBonusEffect()
        {
            Animation anime = base.transform.FindChild("TensionBonus").GetComponent<Animation>();
            anime.Play();
            yield return null;
            while (anime.isPlaying)
            {
                yield return null;
            }
            this.m_effectFinishDelegate();
        }

        /// <summary>
        /// Used by tutorial mode 3: Update sets the step to 0 right after starting this, so after
        /// the delay the step becomes 1, which Update's step-1 branch picks up.
        /// </summary>
        private IEnumerator Wait(float time)
        {
            yield return new WaitForSeconds(time);
            this.m_tutorialStep++;
        }

        /// <summary>
        /// Takes the song to play and the chosen friend's id, then redraws the title and footers at
        /// once; the deck frames are redrawn on the next Update. Both footer switches are reset to
        /// off in RhythmRamData on every call.
        /// </summary>
        public void UpdateParameter(MusicalGameData mdata, ulong selectFriendId)
        {
            this.m_musicalGameData = mdata;
            // A fresh empty card is the default, so the friend skill block always gets a non-null
            // card.
            this.m_friendCardData = new CardData();
            if (Singleton<UserStatus>.GetInstance().musicalFriendActorList != null)
            {
                // The friend is looked up by id among the musical friend actors; with no match,
                // m_friendData becomes null and the default empty card stays.
                this.m_friendData = Singleton<UserStatus>.GetInstance().musicalFriendActorList.Find(delegate (PlayerData.Friend item)
                {
                    return item.id == selectFriendId;
                });
                if (this.m_friendData != null)
                {
                    this.m_friendCardData = this.m_friendData.leaderCardData;
                }
            }
            this.isAllUpdate = true;
            if (this.m_MusicalTitle != null)
            {
                this.m_MusicalTitle.m_LabelMusicTitle.text = mdata.mm_title;
                MusicalGameUtill.SetupUILabelByRank(this.m_MusicalTitle.m_LabelMusicDiffculty, mdata.mm_rank);
                this.m_MusicalTitle.m_SpriteElementType.spriteName = SelRhythmMusicalController.AttributeType2SprName(mdata.mm_attribute);
                this.m_MusicalTitle.m_LabelPart.text = MusicalGameUtill.Segment2Name(mdata.mm_segment);
            }
            int tensionStockNum = Singleton<UserStatus>.GetInstance().playerState.getTensionStockNum();
            // The tension switch can be used with a stock above zero, and in tutorial mode 3 even
            // with none, so that tutorial step can be done.
            bool tensionEnable = (tensionStockNum != 0) || (this.m_tutorialMode == 3);
            Singleton<RhythmRamData>.GetInstance().useTensionPoint = false;
            Singleton<RhythmRamData>.GetInstance().useEventItem = false;
            this.m_guiTensionBonus.m_ObjectNg.SetActive(!tensionEnable);
            this.m_guiTensionBonus.m_swtchCtrl.ColliderEnable = tensionEnable;
            // The event-item footer is shown only when an event is running with point bonus items
            // enabled. In any other case only its NG overlay is hidden, and the root's visibility
            // is left as it is.
            if (EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.isPointBonusItemEnable)
            {
                this.m_guiEventItem.m_root.SetActive(true);
                bool itemEnable = EventDataAccessor.Common.UserPointBonusItemNum != 0;
                this.m_guiEventItem.m_ObjectNg.SetActive(!itemEnable);
                this.m_guiEventItem.m_swtchCtrl.ColliderEnable = itemEnable;
                this.UpdateEventItem();
            }
            else
            {
                this.m_guiEventItem.m_ObjectNg.SetActive(false);
            }
            this.UpdateTensionButton();
            this.UpdateVoteInfo(this.currentPanelIndex);
        }

        /// <summary>
        /// Runs each frame in five stages: the full refresh when flagged, the tutorial step
        /// machines, scroll handling, placing the attribute effects, and moving the footer
        /// particles. It then records the current index for the next frame's scroll check.
        /// </summary>
        private void Update()
        {
            if (this.isAllUpdate)
            {
                CardDeckFrame component;
                DeckData data;
                if (this.isAllUpdateFirst)
                {
                    // One-time setup of each deck frame for this screen: sub-label on, rhythm
                    // leader-skill frame on in place of the normal one, tap markers off, and the
                    // info label shown only for decks that cannot be used.
                    this.isAllUpdateFirst = false;
                    using (List<GameObject>.Enumerator enumerator = this.m_deckMainListBase.cardDeckFrameList.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            component = enumerator.Current.GetComponent<CardDeckFrame>();
                            component.NameLabelFrame.SetActive(false);
                            component.NameSubLabelFrame.SetActive(true);
                            component.transform.FindChild("MainFrame/CastFrame/LeaderSkillLabelFrame").gameObject.SetActive(false);
                            component.transform.FindChild("MainFrame/CastFrame/LeaderRhythmSkillLabelFrame").gameObject.SetActive(true);
                            using (List<CardThumbnail>.Enumerator enumerator2 = component.thumbnailList.GetEnumerator())
                            {
                                while (enumerator2.MoveNext())
                                {
                                    enumerator2.Current.transform.FindChild("ImgTap").gameObject.SetActive(false);
                                }
                            }
                            // The player deck matching this frame is found by its deck index
                            // field, not by list position.
                            data = Singleton<UserStatus>.GetInstance().playerDecks.Find(delegate (DeckData item)
                            {
                                return item.index == component.dackData.index;
                            });
                            component.transform.FindChild("MainFrame/LabelInfo").gameObject.SetActive(!data.isEnableDeckByRhythm);
                        }
                    }

                }
                using (List<GameObject>.Enumerator enumerator3 = this.m_deckMainListBase.cardDeckFrameList.GetEnumerator())
                {
                    while (enumerator3.MoveNext())
                    {
                        GameObject current = enumerator3.Current;
                        component = current.GetComponent<CardDeckFrame>();
                        // Recomputes each frame's stats for the current song's series and
                        // attribute and the chosen friend before the bonus rows below read
                        // deckParameter.
                        component.UpdateDeckStatusByRhythm(component.dackData, this.m_musicalGameData.mm_seriesMstId, this.m_musicalGameData.mm_attribute, this.m_friendData);
                        RhythmGameData.DeckParameter deckParameter = component.deckParameter;
                        // The friend row is shown only for usable decks with a friend; the series
                        // row only for usable decks whose non-friend series bonus is non-zero.
                        bool flag = (this.m_friendData != null) && component.dackData.isEnableDeckByRhythm;
                        bool flag2 = (deckParameter.SeriesBonusPerformanceExceptFriend != 0) && component.dackData.isEnableDeckByRhythm;
                        component.LabelPerformanceFrame.transform.FindChild("PerformanceFreindLabelFrame").gameObject.SetActive(flag);
                        // The friend performance bonus is its base plus its series bonus, e.g.
                        // 1200 and 300 show as "+1500".
                        component.LabelPerformanceFrame.transform.FindChild("PerformanceFreindLabelFrame/LabelValue").GetComponent<UILabel>().text = "+" + (deckParameter.FriendBasePerformance + deckParameter.FriendSeriesBonusPerformance).ToString();
                        component.LabelStaminaFrame.transform.FindChild("StaminaFreindLabelFrame").gameObject.SetActive(flag);
                        component.LabelStaminaFrame.transform.FindChild("StaminaFreindLabelFrame/LabelValue").GetComponent<UILabel>().text = "+" + deckParameter.FriendBaseToughness.ToString();
                        component.LabelPerformanceFrame.transform.FindChild("PerformanceSeriesLabelFrame").gameObject.SetActive(flag2);
                        component.LabelPerformanceFrame.transform.FindChild("PerformanceSeriesLabelFrame/LabelValue").GetComponent<UILabel>().text = "+" + deckParameter.SeriesBonusPerformanceExceptFriend.ToString();
                        this.SetupSkillInfo(component.transform.FindChild("MainFrame/CastFrame/LeaderRhythmSkillLabelFrame/ContainerMine"), component.GetLeaderCardData(), false);
                        // The friend skill block is replaced by the NG label only when a friend
                        // was found whose friend flag is false.
                        this.SetupSkillInfo(component.transform.FindChild("MainFrame/CastFrame/LeaderRhythmSkillLabelFrame/ContainerFreind"), this.m_friendCardData, (this.m_friendData != null) && !this.m_friendData.friend);
                        using (List<CardThumbnail>.Enumerator enumerator4 = component.thumbnailList.GetEnumerator())
                        {
                            while (enumerator4.MoveNext())
                            {
                                CardThumbnail thumbnail = enumerator4.Current;
                                // Every thumbnail is cleared first; the effect is then shown only
                                // when the card's series id is non-zero and equals the song's,
                                // passing the card's own series bonus.
                                thumbnail.ShowSeriesEffect(false, 0);
                                if (((thumbnail.ThumbnailCardData != null) && (thumbnail.ThumbnailCardData.seriesMstId != 0)) && (thumbnail.ThumbnailCardData.seriesMstId == this.m_musicalGameData.mm_seriesMstId))
                                {
                                    thumbnail.ShowSeriesEffect(true, thumbnail.ThumbnailCardData.seriesBonus);
                                }
                            }
                        }
                    }
                }
                // Tutorial mode 2 locks the screen down to the decide button: arrows hidden, all
                // colliders off and then the decide button's collider back on, footers hidden,
                // then message 2 is requested.
                if (this.m_tutorialMode == 2)
                {
                    this.m_deckMainListBase.BtnArrowLeft.SetActive(false);
                    this.m_deckMainListBase.BtnArrowRight.SetActive(false);
                    BoxCollider[] componentsInChildren = base.transform.GetComponentsInChildren<BoxCollider>();
                    for (int i = 0; i < componentsInChildren.Length; i++)
                    {
                        componentsInChildren[i].enabled = false;
                    }
                    this.m_triangleDecideBtn.SetEnableCollider(true);
                    this.m_guiTensionBonus.m_root.SetActive(false);
                    this.m_guiEventItem.m_root.SetActive(false);
                    this.m_selRhythmTutorial.RequestMeaage(2);
                    this.m_tutorialStep = 1;
                }
                else if (this.m_tutorialMode == 3)
                {
                    BoxCollider[] colliderArray2 = base.transform.GetComponentsInChildren<BoxCollider>();
                    for (int j = 0; j < colliderArray2.Length; j++)
                    {
                        colliderArray2[j].enabled = false;
                    }
                    this.m_selRhythmTutorial.m_emphasisSprite[6].SetActive(true);
                    base.StartCoroutine(this.Wait(3f));
                    this.m_tutorialStep = 0;
                }
                this.isAllUpdate = false;
            }
            // Mode 2 steps: once message 2 is closed, the decide highlight is shown;
            // ButtonDecideCasting hides it again.
            if (this.m_tutorialMode == 2)
            {
                if ((this.m_tutorialStep == 1) && !this.m_selRhythmTutorial.isMsgWindowActive)
                {
                    this.m_selRhythmTutorial.m_emphasisSprite[2].SetActive(true);
                    this.m_tutorialStep = 2;
                }
            }
            else if (this.m_tutorialMode == 3)
            {
                // Mode 3 steps: 1 shows message 3; 2 waits for it to close and then enables only
                // the tension switch; 3 waits for the player to turn it on, which
                // UpdateTensionButton turns into step 4; 4 shows message 4; 5 waits for it to
                // close, restores input and points at the decide button.
                if (this.m_tutorialStep == 1)
                {
                    this.m_selRhythmTutorial.m_emphasisSprite[6].SetActive(false);
                    BoxCollider[] colliderArray3 = base.transform.GetComponentsInChildren<BoxCollider>();
                    for (int k = 0; k < colliderArray3.Length; k++)
                    {
                        colliderArray3[k].enabled = false;
                    }
                    this.m_selRhythmTutorial.RequestMeaage(3);
                    this.m_tutorialStep = 2;
                }
                // A plain if, not else-if, so the step 2 check also runs on the frame that step 1
                // sets it.
                if ((this.m_tutorialStep == 2) && !this.m_selRhythmTutorial.isMsgWindowActive)
                {
                    base.transform.FindChild("TensionBonus/Container/SpriteBase/ContainerSwitch").GetComponent<BoxCollider>().enabled = true;
                    base.transform.FindChild("TensionBonus/Container/SpriteBase/ContainerSwitch/Thumb").GetComponent<BoxCollider>().enabled = true;
                    this.m_selRhythmTutorial.m_emphasisSprite[3].SetActive(true);
                    this.m_tutorialStep = 3;
                }
                else if (this.m_tutorialStep == 4)
                {
                    this.m_guiTensionBonus.m_particle.gameObject.SetActive(false);
                    this.m_selRhythmTutorial.m_emphasisSprite[3].SetActive(false);
                    this.m_selRhythmTutorial.RequestMeaage(4);
                    this.m_tutorialStep = 5;
                }
                else if ((this.m_tutorialStep == 5) && !this.m_selRhythmTutorial.isMsgWindowActive)
                {
                    BoxCollider[] colliderArray4 = base.transform.GetComponentsInChildren<BoxCollider>();
                    for (int m = 0; m < colliderArray4.Length; m++)
                    {
                        colliderArray4[m].enabled = true;
                    }
                    // All colliders were just enabled, so the tension switch colliders are turned
                    // off again to keep the switch on for the rest of the tutorial.
                    base.transform.FindChild("TensionBonus/Container/SpriteBase/ContainerSwitch").GetComponent<BoxCollider>().enabled = false;
                    base.transform.FindChild("TensionBonus/Container/SpriteBase/ContainerSwitch/Thumb").GetComponent<BoxCollider>().enabled = false;
                    this.m_guiTensionBonus.m_particle.gameObject.SetActive(true);
                    this.m_selRhythmTutorial.m_emphasisSprite[2].SetActive(true);
                    this.m_tutorialStep = 6;
                }
            }
            // On a scroll, the skill scroll labels of every frame restart, the decide button is
            // set up for the new deck's usability, and the vote panel is redrawn.
            if (this.m_deckMainListBase.DeckSelectIndex != this.m_oldPanelIndex)
            {
                DeckData data2 = Singleton<UserStatus>.GetInstance().playerDecks[this.currentPanelIndex];
                using (List<GameObject>.Enumerator enumerator5 = this.m_deckMainListBase.cardDeckFrameList.GetEnumerator())
                {
                    while (enumerator5.MoveNext())
                    {
                        Transform transform = enumerator5.Current.transform.FindChild("MainFrame/CastFrame/LeaderRhythmSkillLabelFrame");
                        transform.FindChild("ContainerMine/LabelDetail/ScrollLabel").GetComponent<ScrollLabel>().Reset();
                        transform.FindChild("ContainerFreind/LabelDetail/ScrollLabel").GetComponent<ScrollLabel>().Reset();
                    }
                }
                bool isEnableDeckByRhythm = data2.isEnableDeckByRhythm;
                this.m_triangleDecideBtn.Setup(isEnableDeckByRhythm, TriangleDecideBtnController.Type.MUSICAL);
                this.UpdateVoteInfo(this.currentPanelIndex);
            }
            CardDeckFrame frame2 = this.m_deckMainListBase.cardDeckFrameList[this.m_deckMainListBase.DeckSelectIndex].GetComponent<CardDeckFrame>();
            // The attribute effects are only repositioned when the selected frame's transform
            // reports a change.
            if (frame2.transform.hasChanged)
            {
                foreach (CardThumbnail thumbnail2 in frame2.thumbnailList)
                {
                    // A card matching the song's attribute gets the effect in its slot placed on
                    // its attribute frame; any other card, or an empty slot, gets its effect moved
                    // to a fixed local position.
                    if ((thumbnail2.ThumbnailCardData != null) && (thumbnail2.ThumbnailCardData.attribute == this.m_musicalGameData.mm_attribute))
                    {
                        this.m_attributeEffects[thumbnail2.ThumbnailIndex - 1].position = thumbnail2.AttributeFrame.gameObject.transform.position;
                    }
                    else
                    {
                        this.m_attributeEffects[thumbnail2.ThumbnailIndex - 1].localPosition = new Vector3(-650f, 0f, 0f);
                    }
                }
            }
            // While a card detail view exists, both footer particles are moved to a fixed local
            // offset; otherwise they sit at their local origin.
            if (this.m_deckMainListBase.mCardDetailDisp != null)
            {
                this.m_guiTensionBonus.m_particle.gameObject.transform.localPosition = new Vector3(-1650f, 0f, 0f);
                this.m_guiEventItem.m_particle.gameObject.transform.localPosition = new Vector3(-1650f, 0f, 0f);
            }
            else
            {
                this.m_guiTensionBonus.m_particle.gameObject.transform.localPosition = Vector3.zero;
                this.m_guiEventItem.m_particle.gameObject.transform.localPosition = Vector3.zero;
            }
            this.m_oldPanelIndex = this.currentPanelIndex;
        }

        /// <summary>
        /// Redraws the event-item footer from RhythmRamData. When on, the label shows the current
        /// count and the count after one use, e.g. 3 shows "×3→2", the on icon and particle are
        /// shown, and the switch is set to match.
        /// </summary>
        private void UpdateEventItem()
        {
            int userPointBonusItemNum = EventDataAccessor.Common.UserPointBonusItemNum;
            if (Singleton<RhythmRamData>.GetInstance().useEventItem)
            {
                this.m_guiEventItem.m_LabelInfo.text = string.Concat(new object[] { "[FFFFFF]×", userPointBonusItemNum, "→", Utility.ColorParameterDownStr, userPointBonusItemNum - 1 });
                this.m_guiEventItem.m_SpriteIcon.spriteName = "eventitem_button_icon_on";
                this.m_guiEventItem.m_particle.SetActive(true);
                this.m_guiEventItem.m_swtchCtrl.valueSw = true;
            }
            else
            {
                this.m_guiEventItem.m_LabelInfo.text = "[FFFFFF]×" + userPointBonusItemNum;
                this.m_guiEventItem.m_SpriteIcon.spriteName = "eventitem_button_icon_off";
                this.m_guiEventItem.m_particle.SetActive(false);
                this.m_guiEventItem.m_swtchCtrl.valueSw = false;
            }
        }

        /// <summary>
        /// Redraws the tension footer from RhythmRamData the same way as the event item, e.g. a
        /// stock of 2 shows "×2→1" when on.
        /// </summary>
        private void UpdateTensionButton()
        {
            int num = Singleton<UserStatus>.GetInstance().playerState.getTensionStockNum();
            if (Singleton<RhythmRamData>.GetInstance().useTensionPoint)
            {
                // Outside tutorial mode 3 the label shows the stock going down by one.
                if (this.m_tutorialMode != 3)
                {
                    this.m_guiTensionBonus.m_LabelInfo.text = string.Concat(new object[] { "[FFFFFF]×", num, "→", Utility.ColorParameterDownStr, num - 1 });
                }
                else
                {
                    // In tutorial mode 3, turning the switch on locks it, shows the stock
                    // unchanged, e.g. "×0→0", and moves the tutorial to step 4 for Update to
                    // handle.
                    base.transform.FindChild("TensionBonus/Container/SpriteBase/ContainerSwitch").GetComponent<BoxCollider>().enabled = false;
                    base.transform.FindChild("TensionBonus/Container/SpriteBase/ContainerSwitch/Thumb").GetComponent<BoxCollider>().enabled = false;
                    this.m_guiTensionBonus.m_LabelInfo.text = string.Concat(new object[] { "[FFFFFF]×", num, "→", num });
                    this.m_tutorialStep = 4;
                }
                this.m_guiTensionBonus.m_SpriteIcon.spriteName = "tension_button_icon_on";
                this.m_guiTensionBonus.m_particle.SetActive(true);
                this.m_guiTensionBonus.m_swtchCtrl.valueSw = true;
            }
            else
            {
                this.m_guiTensionBonus.m_LabelInfo.text = "[FFFFFF]×" + num;
                this.m_guiTensionBonus.m_SpriteIcon.spriteName = "tension_button_icon_off";
                this.m_guiTensionBonus.m_particle.SetActive(false);
                this.m_guiTensionBonus.m_swtchCtrl.valueSw = false;
            }
        }

        /// <summary>
        /// Shows the vote panel only for an event song while an event with vote ranking is running,
        /// and otherwise hides it. The panel defaults to an empty icon and "----" in white, and is
        /// filled only when the deck is usable and its leader card is a main character.
        /// </summary>
        private void UpdateVoteInfo(int currentPanelIndex)
        {
            DeckData data = Singleton<UserStatus>.GetInstance().playerDecks[currentPanelIndex];
            if ((EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.isEnableVoteRanking) && (this.m_musicalGameData.mm_type == MusicalData.Type.EVENT))
            {
                this.m_voteCharaName.parent.gameObject.SetActive(true);
                // This empty icon is the value that ButtonDecideCasting tests to decide whether
                // the confirmation dialog is needed.
                this.m_voteCharaIcon.spriteName = string.Empty;
                this.m_voteCharaName.text = "----";
                this.m_voteCharaName.color = Color.white;
                if (data.isEnableDeckByRhythm && data.leaderDeckDetail.cardData.isMainCharacter)
                {
                    int characterId = data.leaderDeckDetail.cardData.characterId;
                    // The icon name is built from the character id, e.g. id 12 gives
                    // "icon_favorite_12".
                    this.m_voteCharaIcon.spriteName = "icon_favorite_" + characterId.ToString();
                    CharacterDataProfileTable.CharacterDataMainProfile mainProfile = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)characterId);
                    this.m_voteCharaName.text = mainProfile.name;
                    this.m_voteCharaName.color = mainProfile.main_color;
                }
            }
            else
            {
                this.m_voteCharaName.parent.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Parameterless callback returning bool. It is used both for the tension effect finish,
        /// where the result is ignored, and for the decide step, where the result gates the
        /// lock-in.
        /// </summary>
        public delegate bool FinishDelegate();
    }
}
