/*
 * Runs the in-game HUD of a rhythm game and then its post-game result sequence. Awake caches
 * widgets by fixed hierarchy paths, reads the retry count, and hides the top and bottom play
 * panels. SetGameData must be called with the game data before Update does anything, because it
 * sets the score divisor, bonus panels, rank lines and life-gauge borders, and only then sets
 * isSetOk. During play, UpdateDataByTap starts short coroutines that move the target score, combo
 * label and life gauge, UpdateDataByTime redraws the score gauge and part label, and Update steps
 * the score counter and the bonus-panel reveal. StartResultEffect runs ResultEffect, which starts
 * the result sub-controllers in turn, each after the previous one stops reporting that it is
 * playing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Rhythm
{
    public class RhythmGuiController : MonoBehaviour
    {
        /// <summary>
        /// Hides the result title, leader cut-in texture, SNS button and the result, reward,
        /// BeliveUp, CloseToYou and RequestFriend panels; the event result and event order panels
        /// are left as they are.
        /// </summary>
        public void AllClear()
        {
            transform.FindChild("SpriteResultTitle").gameObject.SetActive(false);
            transform.FindChild("TextureMainChara").gameObject.SetActive(false);
            m_rggrc.gameObject.SetActive(false);
            m_rgrc.gameObject.SetActive(false);
            m_rgbuc.gameObject.SetActive(false);
            m_rgctyc.gameObject.SetActive(false);
            m_rgrfc.gameObject.SetActive(false);
            m_snsButton.SetActive(false);
        }
        /// <summary>
        /// Score gauge tint by rank reached: Awake sets entry 0, and UpdateDataByTime uses entry
        /// index+1 for the highest rank border passed, so entries 1 to 3 follow the first three
        /// borders, while a fourth border switches to a white max sprite instead.
        /// </summary>
        private static readonly Color32[] rankSprColor = new Color32[]{
            new Color32(255, 98, 67, 255),
            new Color32(255, 191, 67, 255),
            new Color32(160, 255, 67, 255),
            new Color32(67, 200, 255, 255)
        };
        /// <summary>
        /// Life gauge tint chosen in LifeEffect from the life ratio: entry 0 at 0.9 or above, 1
        /// from 0.5, 2 from 0.2, and 3 below 0.2.
        /// </summary>
        private static readonly Color32[] lifeSprColor = new Color32[]{
            new Color32(0, 252, 255, 255),
            new Color32(0, 255, 30, 255),
            new Color32(255, 246, 0, 255),
            new Color32(255, 54, 0, 255)
        };

        /// <summary>
        /// Every lookup uses a fixed child path, so a renamed or moved child makes the chained
        /// FindChild return null and the following member access throws here.
        /// </summary>
        private void Awake()
        {
            // Read once, only to pick the perform-system master row used for the retry count
            // below.
            int nowTime = Singleton<UserStatus>.GetInstance ().playerBasic.now ();
            m_uiCamera = GameObject.Find ("UI Root/Camera").GetComponent<Camera> ();

            m_buttomPanel = transform.FindChild("GameGui").FindChild("SpriteBaseBottom").gameObject;
            Transform tr_centerGui = transform.FindChild("GameGui").FindChild("SpriteBaseTop").FindChild("CenterTop");
            Transform tr_leftGui = transform.FindChild("GameGui").FindChild("SpriteBaseTop").FindChild("LeftTop");
            Transform tr_skillGui = transform.FindChild("GameGui").FindChild("SpriteBaseBottom").FindChild("PanelSkill");

            m_labelScore = tr_leftGui.FindChild("SpriteBaseGage/ContainerScore/LabelScore").gameObject.GetComponent<UILabel>();
            m_labelScore.text = "0";
            m_scoreParticle = tr_leftGui.FindChild("SpriteBaseGage/ContainerScore/effect").gameObject.GetComponent<ParticleWrapper>();
            m_lifeParticle = tr_leftGui.FindChild("SpriteBaseGage/LifeEffect").gameObject.GetComponent<ParticleWrapper>();

            m_labelCombo = tr_centerGui.FindChild("PanelCombo").FindChild("LabelCombo").gameObject.GetComponent<UILabel>();
            m_labelCombo.text = "0";
            m_comboAnime = m_labelCombo.transform.parent.GetComponent<Animation>();

            m_gageLife = tr_leftGui.FindChild("SpriteBaseGage/SpriteLifeGage").gameObject.GetComponent<UISprite>();
            m_gageLifeSub = tr_leftGui.FindChild("SpriteBaseGage/SpriteLifeGageSub").gameObject;
            m_gageLife.color = lifeSprColor[0];
            m_spriteBorderList = tr_leftGui.FindChild("SpriteBaseGage/SpriteLifeBorder").gameObject;

            m_spriteScoreGage = tr_leftGui.FindChild("SpriteBaseGage/SpriteScoreGage").gameObject.GetComponent<UISprite>();
            m_spriteScoreGage.fillAmount = 0.0f;
            m_spriteScoreGage.color = rankSprColor[0];

            m_spriteComboSkill = tr_centerGui.FindChild("PanelCombo/SpriteComboSkill").gameObject.GetComponent<UISprite>();
            m_spriteComboSkill.gameObject.SetActive(false);
            m_spriteHighScore = tr_leftGui.FindChild("SpriteBaseGage/ContainerScore/SpriteHighScore").gameObject.GetComponent<UISprite>();
            m_spriteHighScore.gameObject.SetActive(false);
            m_scoreLoveAnime = tr_leftGui.FindChild("SpriteBaseGage/ContainerScore/SpriteLoveEffect").GetComponent<Animation>();

            m_toughnessEffect = tr_leftGui.FindChild("SpriteBaseGage/ToughnessEffect").gameObject;

            // Builds five bonus panels, PanelBonus0 to PanelBonus4; the other methods treat the
            // last one as the MC reward slot and the rest as combo reward slots.
            for (int n = 0; n < 5; n++){
                m_panelBonus.Add(new PanelBonus(tr_centerGui.FindChild("PanelBonus"+n.ToString())));
            }

            // Builds three rank lines; SetGameData positions them from the first three entries of
            // the rank border list.
            for (int n = 0; n < 3; n++){
                m_spriteRankLine.Add(tr_leftGui.FindChild("SpriteBaseGage/SpriteScoreGage/SpriteRankLine"+n.ToString()).gameObject.GetComponent<UISprite>());
            }

            m_animation = transform.FindChild("GameGui").GetComponent<Animation>();
            m_rggrc = transform.FindChild("ResultGui").GetComponent<RhythmGuiGameResultController>();
            m_rgrc = transform.FindChild("RewardGui").GetComponent<RhythmGuiRewardController>();
            m_rgbuc = transform.FindChild("BeliveUpGui").GetComponent<RhythmGuiBeliveUpController>();
            m_rgctyc = transform.FindChild("CloseToYouGui").GetComponent<RhythmGuiCloseToYouController>();
            m_rgrfc = transform.FindChild("RequestFriendGui").GetComponent<RhythmGuiRequestFriendController>();
            m_rgerc = transform.FindChild("EventResultGui").GetComponent<RhythmGuiEventResultController>();
            // Hands the game result controller to the event result controller before any result
            // effect runs.
            m_rgerc.rggrc = m_rggrc;
            m_rgeoc = transform.FindChild("EventOrderGui").GetComponent<RhythmGuiEventOrderController>();
            m_snsButton = transform.FindChild("SNSButton").gameObject;
            
            transform.FindChild("GameGui").FindChild("SpriteBaseTop").gameObject.SetActive(false);
            transform.FindChild("GameGui").FindChild("SpriteBaseBottom").gameObject.SetActive(false);
            m_soundCtrl = GameObject.Find("SoundCtrl").GetComponent<RhythmSoundController>();

            // Uses 5 retry chances when no perform-system row matches the current time and system
            // id; otherwise retry_used_jewel_num from that row goes to the continue window.
            int maxChance = 5;
            int mstId = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.PERFORM_SYSTEM);
            MasterData.PerformSystem performSystem = Singleton<MasterStatus>.GetInstance().GetPerformSystem(nowTime, mstId);
            if (performSystem != null) {
                maxChance = performSystem.retry_used_jewel_num;
            }
            m_continueWindow = new GuiContinueWindow(maxChance);

            // The pause button sits under RightTop, a sibling of CenterTop under the top bar.
            m_pauseButtonCollision = tr_centerGui.parent.FindChild("RightTop/ButtonStop").GetComponent<BoxCollider>();
            m_pauseButtonSprite = m_pauseButtonCollision.transform.FindChild("ButtonImage").GetComponent<UISprite>();

            m_panelPart = transform.FindChild("GameGui/SpriteBaseBottom/ContainerPart").gameObject;
            m_labelPart = m_panelPart.transform.FindChild("Label/LabelPart").GetComponent<UISprite>();
            m_panelPart.SetActive(false);
        }

        private void Start()
        {
        }

        /// <summary>
        /// Life ratio from the previous LifeEffect call. It starts at 1.0, so the first call
        /// compares against a full gauge; it is used to detect a rise (toughness tween) and a drop
        /// below 0.2 (warning sound).
        /// </summary>
        private float oldLifePow = 1.0f;
        /// <summary>
        /// True while the continue or pause warning is open. Update recomputes it each frame and
        /// compares it with the previous frame's value.
        /// </summary>
        private bool m_isDispEffectByComboBonus = false;

        /// <summary>
        /// Runs only after SetGameData has set isSetOk, and not in calibration mode.
        /// </summary>
        private void Update()
        {
            if(isSetOk == false)
                return;
            if(m_rhythmGameData.m_calibrationMode != 0)
                return;
         
            long playTime = m_soundCtrl.getPlayTime();

            // Moves the displayed score toward the target. With a step of 999999 clamped to the
            // target, the display normally reaches the target in one frame: 1200 + 999999 becomes
            // 3400 when the target is 3400. The high-score badge turns on once the display exceeds
            // the stored high score, except in tutorial mode 1.
            if(m_dispScore < m_tagetScore){
                m_dispScore += 999999;
                m_dispScore = Mathf.Min(m_dispScore, m_tagetScore);
                m_labelScore.text = m_dispScore.ToString();
                if (m_dispScore > m_rhythmGameData.m_highScore) {
                    m_spriteHighScore.gameObject.SetActive(m_rhythmGameData.m_tutorialMode == 1? false:true);
                }
            }

            // Keeps last frame's value so the appeal-particle handling below runs only on frames
            // where the warning-open state changes.
            bool isOldDispCBF = m_isDispEffectByComboBonus;
            m_isDispEffectByComboBonus = m_continueWindow.IsOpenWarning() || m_pauseMenuWindow.IsOpenWarning();

            //パネル
            for (int index = 0; index < m_panelBonus.Count; index++) {
                if (m_panelBonus[index].m_effStep == 1 && m_panelBonus[index].m_obsParticle.isPlaying == false) {
                    m_panelBonus[index].m_obsParticle = m_panelBonus[index].m_ParticleOpen;
                    m_panelBonus[index].m_obsParticle.Play(false);

                    m_panelBonus[index].m_effStep = 2;
                    m_panelBonus[index].m_labelNum.gameObject.SetActive(false);
                    m_panelBonus[index].m_SpriteBack.gameObject.SetActive(true);

                    // The second back sprite is shown only while the next panel still displays its
                    // combo number label.
                    if (index < 3 && m_panelBonus[index + 1].m_labelNum.gameObject.activeSelf){
                        m_panelBonus[index].m_SpriteBack2.gameObject.SetActive(true);
                    }

                    m_panelBonus[index].m_SpriteMain.gameObject.SetActive(true);
                    // Panels below MAX_COMBO_REWARD_NUM show their combo reward's rarity icon; any
                    // later panel shows the MC reward's icon.
                    if (index < MusicalData.MAX_COMBO_REWARD_NUM){
                        m_panelBonus[index].m_SpriteMain.spriteName = m_rhythmGameData.m_personal.mm_comboRewardList[index].GetGameRarityIcon();
                    } else {
                        m_panelBonus[index].m_SpriteMain.spriteName = m_rhythmGameData.m_personal.mm_mcReward.GetGameRarityIcon();
                    }
                    m_panelBonus[index].m_effStep = 3;
                }else if(m_panelBonus[index].m_effStep == 2 && m_panelBonus[index].m_obsParticle.isPlaying == false){
                   continue;
                }
                else
                {
                    //報酬獲得演出。ポーズ関連でエフェクトが消されるのを考慮して無限に保証
                    if (m_panelBonus [index].m_effStep == 3 && m_isDispEffectByComboBonus != isOldDispCBF) {
                        if (m_isDispEffectByComboBonus == true) {
                            UIPanel obsPanel;
                            
                            ((ParticleWrapper)m_panelBonus[index].m_ParticleAppeal).transform.parent.gameObject.AddComponent<UIPanel> ();
                            obsPanel = ((ParticleWrapper)m_panelBonus[index].m_ParticleAppeal).transform.parent.gameObject.GetComponent<UIPanel> ();
                            obsPanel.depth = 7000;
                            ((ParticleWrapper)m_panelBonus[index].m_ParticleAppeal).transform.parent.gameObject.SetActive (false);
                            ((ParticleWrapper)m_panelBonus[index].m_ParticleAppeal).transform.parent.gameObject.SetActive (true); //パーティル描画フラグをリセット
                            ((ParticleWrapper)m_panelBonus[index].m_ParticleAppeal).gameObject.SetActive (true);
                        }else{
                            UIPanel obsPanel = ((ParticleWrapper)m_panelBonus[index].m_ParticleAppeal).transform.parent.gameObject.GetComponent<UIPanel> ();
                            if (obsPanel != null) {
                                UnityEngine.Object.Destroy (obsPanel);
                            }
                            ((ParticleWrapper)m_panelBonus[index].m_ParticleAppeal).transform.parent.gameObject.SetActive (false);
                            ((ParticleWrapper)m_panelBonus[index].m_ParticleAppeal).transform.parent.gameObject.SetActive (true); //パーティル描画フラグをリセット
                            ((ParticleWrapper)m_panelBonus[index].m_ParticleAppeal).gameObject.SetActive (false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the display one below the target so the next Update rewrites the label and rechecks
        /// the high score. With a target of 0, the display becomes -1 and is then clamped back to
        /// "0".
        /// </summary>
        public void ForceUpdateScore()
        {
            m_dispScore = m_tagetScore - 1;
        }
        
        /// <summary>
        /// Plays the GameGui opening animation; ResultEffect plays the other clip on the same
        /// Animation.
        /// </summary>
        public void StartBeginEffect()
        {
            m_animation.Play ("guiGameGuiAnime1");
        }

        /// <summary>
        /// The flag is set before the coroutine starts, so isPlayResultEffect returns true at once;
        /// only the end of ResultEffect clears it.
        /// </summary>
        public void StartResultEffect ( RhythmGameData rgd, RhythmController tutorialController) {
            m_isPlayResultEffect = true;
            StartCoroutine( ResultEffect( rgd, tutorialController ));
        }

        public bool isPlayResultEffect () {
            return m_isPlayResultEffect;
        }

        /// <summary>
        /// Order: GameGui closing animation, optional score-battle panel, game result, optional
        /// event result, reward, CloseToYou, then RequestFriend. The skip choice passes forward:
        /// game result to event result or reward, event result to reward, and reward to CloseToYou.
        /// RequestFriend receives none.
        /// </summary>
        public IEnumerator ResultEffect ( RhythmGameData rgd, RhythmController tutorialController ) {
            bool isNextSkip = false;

            m_animation.Play ("guiGameGuiAnime0");
            while (m_animation.isPlaying) {
                yield return 0;
            }

            //SNSボタンを表示
            if (rgd.m_tutorialMode == 0 || rgd.m_tutorialMode == 3) {
                m_snsButton.SetActive (true);
            }

            // スコアバトル演出
            if (rgd.IsScoreBattlePlay && rgd.m_spFlag_isDisableScoreBattle == false) {
                m_rgeoc.SetParameter (rgd);
                m_rgeoc.StartEffect (false);
                while (m_rgeoc.isPlayEffect ()) {
                    yield return 0;
                }

                m_rgeoc.gameObject.SetActive (false);
            }
            
            m_rggrc.StartEffect (rgd);
            while ( m_rggrc.isPlayEffect () ) {
                yield return 0;
            }
            isNextSkip = m_rggrc.isNextSkip ();

            // イベント楽曲
            if (EventDataAccessor.Common.isEventEnable) {
                if (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA ||
                    rgd.m_personal.mm_type == MusicalData.Type.EVENT) {
                    m_rgerc.SetParameter(rgd);
                    m_rgerc.StartEffect(isNextSkip);
                    while (m_rgerc.isPlayEffect()) {
                        yield return 0;
                    }
                    isNextSkip = m_rgerc.isNextSkip();
                }
            }

            m_rgrc.SetParameter (rgd, tutorialController);
            m_rgrc.StartEffect (isNextSkip);
            while ( m_rgrc.isPlayEffect () ) {
                yield return 0;
            }

            m_rgctyc.SetParameter (rgd, tutorialController);
            m_rgctyc.StartEffect (m_rgrc.isNextSkip());
            while ( m_rgctyc.isPlayEffect () ) {
                yield return 0;
            }

            m_snsButton.SetActive (false);
            m_rgrfc.SetParameter (rgd, tutorialController);
            m_rgrfc.StartEffect ();
            while ( m_rgrfc.isPlayEffect () ) {
                yield return 0;
            }

            Debug.Log("end");
            m_isPlayResultEffect = false;
        }

        /// <summary>
        /// The S-rank score border becomes the divisor for the score gauge fill and the rank line
        /// positions, so the gauge reads full at the S border.
        /// </summary>
        public void SetGameData(RhythmGameData rgd, OptionMenuData.RhythmQuality rq)
        {
            m_rhythmGameData = rgd;
            m_scoreBorderDenominator = m_rhythmGameData.m_personal.GetRankRewardPackData(MusicalData.ClearType.S).border; 
            m_dialog = GameObject.Find("DialogPanelSimple").transform.FindChild("Dialog").GetComponent<SimpleDialogCtrl>();
            m_pauseMenuWindow = new RhythmPauseMenuContoller (m_dialog.transform.FindChild ("ContainerPause"), m_dialog, rgd.m_personal);

            // Covers every panel except the last (MC) one. A panel whose index has a positive
            // combo border gets the combo base sprite and that number. A panel past the list end,
            // or with a border of 0 or less, has its number label hidden. With borders {100, 300},
            // panels 0 and 1 are labelled and panels 2 and 3 are not.
            for (int index = 0; index < m_panelBonus.Count - 1; index++) {
                if (index < m_rhythmGameData.m_personal.mm_comboBorderList.Length
                    && m_rhythmGameData.m_personal.mm_comboBorderList[index] > 0) {
                    m_panelBonus[index].m_SpriteMain.spriteName = "present_base_combo";
                    m_panelBonus[index].m_labelNum.text = m_rhythmGameData.m_personal.mm_comboBorderList[index].ToString();
                }else{
                    m_panelBonus[index].m_labelNum.gameObject.SetActive(false);
                }
            }

            // The MC panel gets its base sprite only when the MC start time is nonzero.
            if (m_rhythmGameData.m_mcStartTime != 0) {
                m_panelBonus[m_panelBonus.Count - 1].m_SpriteMain.spriteName = "present_base_mc";
            }

            // Each rank line sits at gauge width × border / S border. A 400-wide gauge with border
            // 30000 and S border 60000 puts the line at x = 200. The rank border list needs at
            // least three entries.
            for (int index = 0; index < m_spriteRankLine.Count; index++) {
                float perRankLine = (float)m_rhythmGameData.m_personal.mm_rankBorderList[index] / m_scoreBorderDenominator;
                m_spriteRankLine[index].transform.localPosition = new Vector3(m_spriteScoreGage.localSize.x * perRankLine, -4.0f, 0.0f);
            }

            // The leader cut-in and CloseToYou name labels are skipped when there is no leader
            // card, and the names also when the leader's character is not in the user's character
            // list.
            CardData leadercardData = m_rhythmGameData.GetCardDataByLeader();
            if (leadercardData != null) {
                UITexture tex_mainChara = transform.FindChild ("TextureMainChara").GetComponent<UITexture> ();
                new TextureAssetCallBack (ref tex_mainChara, leadercardData.fileCutinByShowType, null);

                CharacterData charaData = Singleton<UserStatus>.GetInstance().characterList.Find(item => item.characterId == leadercardData.characterId);
                if (charaData != null) {
                    CharacterDataProfileTable.CharacterDataMainProfile profile = Singleton<CharacterDataProfileTable>.GetInstance ().GetMainProfile ((CharacterData.ID)charaData.characterId);
                    UILabel lbl_leaderName = transform.FindChild ("CloseToYouGui/EffLines/LineH/CharaName/Label").GetComponent<UILabel>();
                    lbl_leaderName.text = profile.name;
                    UILabel lbl_leaderNameRome = transform.FindChild ("CloseToYouGui/EffLines/LineH/CharaName/Label/Label").GetComponent<UILabel>();
                    lbl_leaderNameRome.text = profile.rome_name;
                    lbl_leaderNameRome.color = profile.main_color;
                }
            }

            // The part label is allowed only for FULL-segment songs. Tutorial mode 1 turns it off
            // and hides the centre top. The pause button is hidden in tutorial mode 1 sub 0,
            // tutorial mode 2 and score battle.
            m_partEnable = rgd.m_personal.mm_segment == MusicalData.Segment.FULL;
            if (rgd.m_tutorialMode == 1) {
                Transform tf = transform.FindChild("GameGui").FindChild("SpriteBaseTop").FindChild("CenterTop");
                tf.gameObject.SetActive(false);
                m_partEnable = false;
                if(rgd.m_tutorialModeSub == 0){
                    m_pauseButtonCollision.gameObject.SetActive(false);
                }
            }else if (rgd.m_tutorialMode == 2) {
                m_pauseButtonCollision.gameObject.SetActive(false);
            }else if(rgd.IsScoreBattlePlay){
                m_pauseButtonCollision.gameObject.SetActive(false);
            }

            //エフェクトOFF
            if (rq != OptionMenuData.RhythmQuality.HIGH) {
                transform.FindChild("GameGui/SpriteBaseBottom/rhythm_base_info_bottom/rhythm_base").gameObject.SetActive(false);
                transform.FindChild("GameGui/SpriteBaseTop/rhythm_base_info_top/rhythm_base").gameObject.SetActive(false);
            }

            // Splits the life gauge into segments of damageList[1]: count = ceil(life / damage).
            // Life 1000 with damage 300 gives 3 remainder 100, so 4 segments. A 400-wide gauge
            // then gives 100 per segment.
            if (m_rhythmGameData.m_personal.mm_damageList != null) {
                int damage = m_rhythmGameData.m_personal.mm_damageList[1];
                m_borderCount = m_rhythmGameData.m_life / damage;
                int borderRest = m_rhythmGameData.m_life - (m_borderCount * damage);
                //失敗に関わる被弾数ならライフUP
                if(borderRest > 0){
                    m_borderCount+= 1;
                }

                m_borderPunctuation = (float)m_gageLife.width / m_borderCount;

                GameObject defaultBorSpr = m_spriteBorderList.transform.FindChild("BorderSprite").gameObject;
                defaultBorSpr.transform.localPosition = new Vector3 (0, 0, 0);

                // Copies of the template are placed at every segment boundary from 1 to the count
                // inclusive: x = 100, 200, 300, 400 in the example, so one copy sits at the gauge
                // end. The template itself stays at 0.
                for( float border = 1; border <= m_borderCount; border++){
                    GameObject borderSprite = Instantiate(defaultBorSpr) as GameObject;
                    borderSprite.transform.parent = m_spriteBorderList.transform;
                    borderSprite.transform.localPosition = new Vector3 (m_borderPunctuation * border, 0, 0);
                    borderSprite.transform.localScale = new Vector3 (1, 1, 1);
                }
            }

            // Set last so Update starts only once every field above is ready.
            isSetOk = true;
        }

        /// <summary>
        /// When tension points are in use, shows the current tension bonus icon and text; otherwise
        /// hides the whole tension container.
        /// </summary>
        public void SetGameDataTensionBonus(RhythmGameData rgd)
        {
            Transform tf_mttb = transform.FindChild ("GameGui/SpriteBaseBottom/ContainerTesion");
            if(Singleton<RhythmRamData>.GetInstance().useTensionPoint){
                tf_mttb.FindChild("SpriteIcon").GetComponent<UISprite>().spriteName = MusicalGameUtill.TensionBonusType2SprName(rgd.m_personal.md_tensionBonusResult.currentEffect);
                tf_mttb.FindChild("SpriteIcon/LabelInfo").GetComponent<UILabel>().text = rgd.m_personal.md_tensionBonusResult.currentEffectText;
            }else{
                tf_mttb.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Forwards to the reward controller, which builds its own lookup from the game data and
        /// texture loader.
        /// </summary>
        public void MakeDictionary(RhythmGameData rgd, TextureLoderWrapper tlw)
        {
            m_rgrc.MakeDictionary (rgd, tlw);
        }

        /// <summary>
        /// Returns early when the state is unchanged; a disabled button is tinted gray and an
        /// enabled one white.
        /// </summary>
        public void SetPauseButtonEnable(bool e)
        {
            if (m_pauseButtonCollision.enabled == e)
                return;
            
            m_pauseButtonCollision.enabled = e;
            m_pauseButtonSprite.color = e==false?Color.gray:Color.white;
        }

        /// <summary>
        /// Hides the pause button by moving its parent 1000 units to the right rather than
        /// deactivating it; the collider's enabled state is not changed.
        /// </summary>
        public void SetPauseDisp(bool e)
        {
            m_pauseButtonCollision.transform.parent.localPosition = (e == false) ? new Vector3 (1000, 0, 0) : Vector3.zero;
        }

	    /// <summary>
	    /// Moves any combo panel from step 0 to 1 once the game data marks its reward as earned.
	    /// The panel stores the tap particle so Update waits for it to finish. The MC panel follows
	    /// getMcPresent in the same way. Then starts the score, combo and life coroutines with the
	    /// current values. A null hit result still runs the combo panel check but gives no MC or
	    /// love effect.
	    /// </summary>
	    public void UpdateDataByTap(RhythmGameData.PutHitTriggerResult putHitTriggerResult, EffectWrapper obsParticle)
        {
            bool isScoreEffect = false;
            bool isLifeEffect = false;

            for (int index = 0; index < m_panelBonus.Count - 1; index++) {
                if(m_panelBonus[index].m_effStep == 0){
                    if(m_rhythmGameData.m_getCombRewardList[index]){
                        m_panelBonus[index].m_effStep = 1;
                        m_panelBonus[index].m_obsParticle = obsParticle;
                    }
                }
            }

            if (putHitTriggerResult != null) {
                if (m_panelBonus [m_panelBonus.Count - 1].m_effStep == 0 && putHitTriggerResult.getMcPresent) {
                    m_panelBonus [m_panelBonus.Count - 1].m_effStep = 1;
                    m_panelBonus [m_panelBonus.Count - 1].m_obsParticle = obsParticle;
                } else if (putHitTriggerResult.isScoreEffect) {
                }
                if (putHitTriggerResult.isComboEffect) {
                }
                if (putHitTriggerResult.isLifeEffect) {
                }
            }

            StartCoroutine (ScoreEffect(m_rhythmGameData.m_score, isScoreEffect, (putHitTriggerResult!=null && putHitTriggerResult.isLoveEffect)));
            StartCoroutine (ComboEffect (m_rhythmGameData.m_combo, false));
            StartCoroutine (LifeEffect (m_rhythmGameData.m_life, isLifeEffect));
        }

        /// <summary>
        /// Only raises the target score, never lowers it, and lets Update animate the display. The
        /// love animation plays only when the score actually rose.
        /// </summary>
        private IEnumerator ScoreEffect(int score, bool isEffect, bool isLoveEffect)
        {
            if(isEffect){
                yield return new WaitForSeconds(0.3f);
                m_scoreParticle.Play(false);
            }
            
            if(m_tagetScore < score) {
                m_tagetScore = score;
                if(isLoveEffect){
                    m_scoreLoveAnime.Play();
                }
            }
        }

        /// <summary>
        /// The life ratio is life / total toughness; any rise above the previous ratio plays the
        /// toughness tween.
        /// </summary>
        private IEnumerator LifeEffect(int life, bool isEffect)
        {
            float lifePow = (float)life / m_rhythmGameData.m_totalToughness ;

            if (lifePow > oldLifePow) {
                m_toughnessEffect.SetActive (true);
                m_toughnessEffect.GetComponent<UIPlayTween> ().Play (true);
            }

            if(isEffect){
                yield return new WaitForSeconds(0.3f);
                m_lifeParticle.Play(false);
            }
            // Snaps the gauge to whole segments: lifeCount = ceil(life / damage). Life 650 with
            // damage 300 gives 3 segments; with 100 per segment on a 400 gauge, the x scale is 300
            // / 400 = 0.75. A ratio of 0 or less gives scale 0.
            int damage = m_rhythmGameData.m_personal.mm_damageList[1];
            int m_borderRest = life - ((life / damage) * damage);
            int lifeCount = life / damage;

            if(m_borderRest != 0){
                lifeCount += 1;
            }

            m_gageLife.transform.localScale = new Vector3((lifePow > 0 )? (m_borderPunctuation * lifeCount) / m_gageLife.width : 0, 1, 1);

            if (lifePow < 0.2f) {
                m_gageLife.color = lifeSprColor[3];
            } else if(lifePow < 0.5f) {
                m_gageLife.color = lifeSprColor[2];
            } else if(lifePow < 0.9f) {
                m_gageLife.color = lifeSprColor[1];
            } else{
                m_gageLife.color = lifeSprColor[0];
            }
            // The sub gauge shows only when the ratio is below 0.2 and life is still above 0.
            m_gageLifeSub.SetActive ((lifePow < 0.2f && life > 0));
            // The warning sound plays once when the ratio falls from 0.2 or above to below 0.2. It
            // can play again only after the ratio returns to 1.0 or more.
            if (oldLifePow >= 0.2f && lifePow < 0.2f && isPlayAssertSE == false) {
                AdxSoundManager.GetInstance (true).PlayAdx (AdxSoundManager.CueSheetType.COMMON_SE, "yt_41", false);
                isPlayAssertSE = true;
            } else if (lifePow >= 1.0f) {
                isPlayAssertSE = false;
            }
            oldLifePow = lifePow;
        }

        /// <summary>
        /// UpdateDataByTap passes false, so PlayComboEffect runs at once without the 0.3 s wait.
        /// </summary>
        private IEnumerator ComboEffect(int combo, bool isEffect)
        {
            if(isEffect){
                yield return new WaitForSeconds(0.3f);
            }
            PlayComboEffect (combo);
        }

        /// <summary>
        /// Updates only on a change of exactly one or a reset to zero; other jumps leave the label
        /// as it is. 5→6 plays guiComboAnime0, 5→0 plays guiComboAnime1, and 5→7 does nothing.
        /// </summary>
        public void PlayComboEffect(int toCombo)
        {
            if(Mathf.Abs(m_dispCombo - toCombo) == 1 ||( toCombo == 0 && m_dispCombo != 0) ){
                m_comboAnime.Play ((m_dispCombo >= toCombo)? "guiComboAnime1":"guiComboAnime0");
                m_dispCombo = toCombo;
                m_labelCombo.text = toCombo.ToString();
            }
        }

        /// <summary>
        /// Fill is displayed score / S border, e.g. 30000 / 60000 = 0.5. The loop scans rank
        /// borders from highest to lowest, and the first one reached sets the color.
        /// </summary>
        public void UpdateDataByTime(long nowTime, MusicalData.Segment segment, bool isMcMode)
        {
            // for score.
            float percentScore = (float)((float)m_dispScore / m_scoreBorderDenominator);
            m_spriteScoreGage.fillAmount = percentScore;

            for (int index = m_rhythmGameData.m_personal.mm_rankBorderList.Length - 1; index >= 0; index--) {
                if (m_dispScore >= m_rhythmGameData.m_personal.mm_rankBorderList[index]) {
                    // Reaching the fourth border (index 3) swaps in the white max sprite instead
                    // of a color from the table.
                    if(index + 1 != 4){
                        m_spriteScoreGage.color = rankSprColor[index+1];
                    }else{
                        m_spriteScoreGage.color = Color.white;
                        m_spriteScoreGage.spriteName = "score_gauge_max";
                    }
                    break;
                }
            }

            // for pagenumber.
            if (nowTime > 0 && m_partEnable == true) {
                m_panelPart.SetActive(true);
                string[] partLabelNames = new string[]{
                    "musical_select_Parta",
                    "musical_select_Parta",
                    "musical_select_Parta",
                    "musical_select_Partb",
                    "musical_select_Partc"};
                m_labelPart.spriteName = partLabelNames[(int)segment];
            } else {
                m_panelPart.SetActive (false);
            }
        }

        /// <summary>
        /// Reactivates the object and scales it from 0 to 1 over 0.2 s; the close helper below
        /// scales 1 to 0 and leaves the object active.
        /// </summary>
        public static void SetupTweenByOpenWindow(TweenScale ts)
        {
            ts.gameObject.SetActive (true);
            ts.duration = 0.2f;
            ts.from = new Vector3 (0, 0, 1);
            ts.to = new Vector3 (1, 1, 1);
            ts.ResetToBeginning ();
            ts.PlayForward ();
        }

        public static void SetupTweenByCloseWindow(TweenScale ts)
        {
            ts.gameObject.SetActive (true);
            ts.duration = 0.2f;
            ts.from = new Vector3 (1, 1, 1);
            ts.to = new Vector3 (0, 0, 1);
            ts.ResetToBeginning ();
            ts.PlayForward ();
        }

        /// <summary>
        /// Forwards the shop dialog's end to the continue window.
        /// </summary>
        public void OnFinishShopDialog() {
            m_continueWindow.OnFinishShopDialog ();
        }

        /// <summary>
        /// One bonus panel, found by fixed child names. m_effStep holds the reveal state used by
        /// Update and UpdateDataByTap. m_obsParticle is the effect Update waits on: first the tap
        /// effect, then the open particle.
        /// </summary>
        class PanelBonus{
            public int m_effStep;
            public UILabel m_labelNum;
            public UISprite m_SpriteMain;
            public UISprite m_SpriteBack;
            public UISprite m_SpriteBack2;
            public ParticleWrapper m_ParticleOpen;
            public ParticleWrapper m_ParticleAppeal;
            public EffectWrapper m_obsParticle;

            public PanelBonus(Transform tr){
                m_effStep = 0;
                m_labelNum = tr.FindChild("LabelNum").gameObject.GetComponent<UILabel>();
                m_SpriteBack = tr.FindChild("SpriteBack").gameObject.GetComponent<UISprite>();
                m_SpriteBack2 = tr.FindChild("SpriteBack2").gameObject.GetComponent<UISprite>();
                m_SpriteMain = tr.FindChild("SpriteBonus").gameObject.GetComponent<UISprite>();
                m_ParticleOpen = tr.FindChild("particle0").gameObject.GetComponent<ParticleWrapper>();
                m_ParticleAppeal = tr.FindChild("particle1").gameObject.GetComponent<ParticleWrapper>();
            }
        }

        #region Variable

        /// <summary>
        /// Five entries after Awake; the last is the MC reward panel.
        /// </summary>
        private List<PanelBonus> m_panelBonus = new List<PanelBonus>();

        /// <summary>
        /// Displayed score trails the target score; only Update and ForceUpdateScore change it, and
        /// ScoreEffect only ever raises the target.
        /// </summary>
        private int m_dispScore = 0;
        private int m_tagetScore = 0;
        private UILabel m_labelScore;

	    private List<UISprite> m_spriteRankLine = new List<UISprite> ();
        /// <summary>
        /// S-rank score border set in SetGameData; divisor for the gauge fill and the rank line
        /// positions.
        /// </summary>
        private float m_scoreBorderDenominator;
        private ParticleWrapper m_scoreParticle;
        private ParticleWrapper m_lifeParticle;
        private GameObject m_toughnessEffect;

        /// <summary>
        /// Combo shown on the label; PlayComboEffect compares each new combo with it.
        /// </summary>
        private int m_dispCombo = 0;
        private UILabel m_labelCombo;
        private Animation m_comboAnime;

        private UISprite m_gageLife;
        private GameObject m_gageLifeSub;
        private UISprite m_spriteLifeSkill;

        private UISprite m_spriteComboSkill;
        private UISprite m_spriteScoreGage;
        private GameObject m_spriteBorderList;
        private UISprite m_spriteHighScore;
        private Animation m_scoreLoveAnime;

        private bool m_partEnable;
        private GameObject m_panelPart;
        private UISprite m_labelPart;

        private Animation m_animation;
	    private RhythmGuiGameResultController m_rggrc;
        private RhythmGuiRewardController m_rgrc;
        private RhythmGuiBeliveUpController m_rgbuc;
        private RhythmGuiCloseToYouController m_rgctyc;
        private RhythmGuiRequestFriendController m_rgrfc;
        private RhythmGuiEventResultController m_rgerc;
        private RhythmGuiEventOrderController m_rgeoc;
        public GuiContinueWindow m_continueWindow;
        public RhythmPauseMenuContoller m_pauseMenuWindow;
        SimpleDialogCtrl m_dialog;
        private BoxCollider m_pauseButtonCollision;
        private UISprite m_pauseButtonSprite;
        public GameObject m_buttomPanel;
        private GameObject m_snsButton;
        private RhythmSoundController m_soundCtrl;

        private RhythmGameData m_rhythmGameData;
        public Camera m_uiCamera;
        /// <summary>
        /// Gauge width per life segment; stays 0 unless SetGameData finds a damage list.
        /// </summary>
        private float m_borderPunctuation = 0.0f;
        /// <summary>
        /// Number of life segments, ceil(life / damage), computed in SetGameData.
        /// </summary>
        private int m_borderCount = 0;
        private bool m_isPlayResultEffect = false;
        private bool isSetOk = false;
        /// <summary>
        /// Whether the low-life sound has played since life was last full.
        /// </summary>
        private bool isPlayAssertSE = false;
        #endregion
    }
}
