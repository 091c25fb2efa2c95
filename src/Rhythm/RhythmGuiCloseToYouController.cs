/*
 * Shows the leader character's post-game love-level result: character and line animations, a gauge
 * that fills through each level gained, love story dialogs or a level-up dialog, a tutorial, and a
 * final tap. SetParameter takes the level and exp before the game from the game data and the
 * values after it from UserStatus. It either prepares the gauge or sets effectStep to 9999 so that
 * StartEffect does nothing. Update runs an effectStep state machine. FinishCallBack,
 * ClickDialogButton, WaitTime and the GageEffect coroutine each move the same counter, so the
 * numeric values of the steps must stay in agreement across all of them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Rhythm
{
    public class RhythmGuiCloseToYouController : MonoBehaviour
    {
        public SimpleDialogCtrl m_dialog;

        private RhythmController m_tutorialController;

        /// <summary>
        /// Step counter shared by Update, callbacks and coroutines; 9999 means finished or not
        /// shown.
        /// </summary>
        public int effectStep;

        private Animation m_animation;

        /// <summary>
        /// Animation currently being waited on; the step that starts one reassigns it, and the next
        /// step polls it.
        /// </summary>
        private Animation m_obsAnimation;

        private OpenStoryDialogController m_openStoryDialog;

        private int m_storyOffsetCount;

        private Transform baseLineTrns;

        private Transform m_panelGage;

        /// <summary>
        /// Replaced by the game data's own pre-game snapshot in SetParameter; the new instance is
        /// only a default.
        /// </summary>
        private RhythmSnapGameData m_rhythmPreGameData = new RhythmSnapGameData();

        /// <summary>
        /// Filled by SnapParameter from the current UserStatus, so it holds the level and exp after
        /// the game.
        /// </summary>
        private RhythmSnapGameData m_rhythmPostGameData = new RhythmSnapGameData();

        private int param_addExp;

        /// <summary>
        /// Level after which the next story opens: index 0 is computed from the pre-game level and
        /// index 1 from the post-game level, with 0 meaning none.
        /// </summary>
        private int[] m_nextOpenStoryLevel = new int[2];

        private bool m_skipFlag;

        /// <summary>
        /// Lets ClickDialogButton advance effectStep only once per opened dialog.
        /// </summary>
        private bool m_buttonEnable;

        /// <summary>
        /// Scans levels from nowLevel up to the list count for the first master entry with a
        /// non-zero story id and returns that entry's level plus one. It returns 0 when none is
        /// found or the list is null. Example: with nowLevel 2 and the first story at level 3, it
        /// returns 4.
        /// </summary>
        private int calcNextOpenStoryLevel(List<MasterData.CharacterLovely> mstList, int nowLevel)
        {
            if (mstList != null)
            {
                for (int i = nowLevel; i < mstList.Count + 1; i++)
                {
                    // Find runs before the loop goes on, so the lambda always sees the current i.
                    MasterData.CharacterLovely characterLovely = mstList.Find((MasterData.CharacterLovely item) => item.level == i);
                    if (characterLovely != null && characterLovely.story_mst_id != 0)
                    {
                        return characterLovely.level + 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Must be called after Awake, because it uses m_panelGage, and before StartEffect, since
        /// it may set effectStep to 9999.
        /// </summary>
        public void SetParameter(RhythmGameData mgd, RhythmController tutorialController)
        {
            m_rhythmPreGameData = mgd.m_preGameData;
            m_tutorialController = tutorialController;
            m_rhythmPostGameData.SnapParameter(Singleton<UserStatus>.GetInstance(), mgd.m_preGameData.m_leaderCharaId);
            param_addExp = mgd.GetRewardPoint(AssetData.TYPE.LOVELY, false);
            Debug.Log(string.Concat(new object[6]
            {
                "lv:",
                m_rhythmPreGameData.m_lovelyLevel.ToString(),
                " exp:",
                m_rhythmPreGameData.m_lovelyExp.ToString(),
                " expmax:",
                m_rhythmPreGameData.m_lovelyExpMax
            }));
            Debug.Log(string.Concat(new object[6]
            {
                "lv:",
                m_rhythmPostGameData.m_lovelyLevel.ToString(),
                " exp:",
                m_rhythmPostGameData.m_lovelyExp.ToString(),
                " expmax:",
                m_rhythmPostGameData.m_lovelyExpMax
            }));
            CardData cardDataByLeader = mgd.GetCardDataByLeader();
            // With no host, fixed sample values are used, with two levels gained.
            if (MonoSingleton<RequestManager>.GetInstance().isNoHost)
            {
                m_rhythmPreGameData.m_lovelyLevel = 2;
                m_rhythmPreGameData.m_lovelyLevelMax = 2;
                m_rhythmPreGameData.m_lovelyExp = 10;
                m_rhythmPreGameData.m_lovelyExpMax = 30;
                m_rhythmPostGameData.m_lovelyLevel = 4;
                m_rhythmPostGameData.m_lovelyLevelMax = 4;
                m_rhythmPostGameData.m_lovelyExp = 0;
                m_rhythmPostGameData.m_lovelyExpMax = 0;
                m_nextOpenStoryLevel[0] = 3;
                m_nextOpenStoryLevel[1] = 0;
            }
            else if (cardDataByLeader != null && cardDataByLeader.isMainCharacter && m_rhythmPreGameData.m_lovelyExpMax > 0 && param_addExp > 0)
            {
                List<MasterData.CharacterLovely> characterLovely = Singleton<MasterStatus>.GetInstance().GetCharacterLovely(cardDataByLeader.characterId);
                m_nextOpenStoryLevel[0] = calcNextOpenStoryLevel(characterLovely, m_rhythmPreGameData.m_lovelyLevel);
                m_nextOpenStoryLevel[1] = calcNextOpenStoryLevel(characterLovely, m_rhythmPostGameData.m_lovelyLevel);
            }
            else
            {
                GameObject.Find("Panels").gameObject.SetActive(false);
                effectStep = 9999;
            }
            m_panelGage.FindChild("LabelExp").GetComponent<UILabel>().text = param_addExp.ToString();
            SetLoveLevelLabel(m_rhythmPreGameData.m_lovelyLevel);
            // The gauge starts at the pre-game fill.
            m_panelGage.FindChild("SpriteGage").GetComponent<UISprite>().fillAmount = (float)m_rhythmPreGameData.m_lovelyExp / (float)m_rhythmPreGameData.m_lovelyExpMax;
            base.transform.FindChild("EffLines/LineH/CharaName/LabelLv").GetComponent<UILabel>().text = m_nextOpenStoryLevel[0].ToString();
            // A 0 means no upcoming story level, so the label is hidden.
            if (m_nextOpenStoryLevel[0] == 0)
            {
                base.transform.FindChild("EffLines/LineH/CharaName/LabelLv").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Does nothing when SetParameter has already set step 9999. A true firstSkip sets the skip
        /// flag and makes the opening animation run at 100x speed.
        /// </summary>
        public void StartEffect(bool firstSkip)
        {
            m_skipFlag = firstSkip;
            if (isPlayEffect())
            {
                base.gameObject.SetActive(true);
                effectStep = 1;
                m_animation["guiCloseToYouAnime0"].speed = (firstSkip ? 100f : 1f);
            }
        }

        public bool isPlayEffect()
        {
            return effectStep != 9999;
        }

        public void FinishCallBack()
        {
            effectStep++;
        }

        private System.Collections.IEnumerator WaitTime(float time)
        {
            yield return new WaitForSeconds(time);
            effectStep++;
        }

        /// <summary>
        /// Caches scene objects and hides this object until StartEffect activates it.
        /// </summary>
        private void Awake()
        {
            m_animation = base.gameObject.GetComponent<Animation>();
            baseLineTrns = GameObject.Find("Lines").transform;
            m_panelGage = base.transform.FindChild("PanelGage");
            base.gameObject.SetActive(false);
            Transform transform = GameObject.Find("Dialogs").transform;
            m_openStoryDialog = transform.FindChild("OpenStoryDialog").GetComponent<OpenStoryDialogController>();
        }

        private void Start()
        {
        }

        private bool isSkipAction()
        {
            return m_skipFlag;
        }

        /// <summary>
        /// Chooses the voice id from bands of the post-game level: up to 14, 29, 44 and 59, then
        /// above. Example: level 30 falls in the third band and plays 803.
        /// </summary>
        private void PlayLoveVoice()
        {
            int num = 801;
            if (m_rhythmPostGameData.m_lovelyLevel <= 14)
            {
                num = 801;
            }
            else if (m_rhythmPostGameData.m_lovelyLevel <= 29)
            {
                num = 802;
            }
            else if (m_rhythmPostGameData.m_lovelyLevel <= 44)
            {
                num = 803;
            }
            else if (m_rhythmPostGameData.m_lovelyLevel <= 59)
            {
                num = 804;
            }
            else
            {
                num = 805;
            }
            AdxSoundManager.GetInstance(true).PlayVoice(m_rhythmPostGameData.m_leaderCharaId, num, "sv_");
        }

        private void Update()
        {
            // Any tap sets the skip flag, which speeds up later animations and shortens
            // GageEffect.
            if (TapFallThrough.IsMouseButtonDown)
            {
                m_skipFlag = true;
            }
            if (effectStep == 1)
            {
                effectStep++;
                Transform transform = GameObject.Find("Panels").transform;
                // Animation suffix for each of the eight panels; entries 2 and 6 are never used
                // because those panels are skipped.
                int[] array = new int[8]
                {
                    3,
                    3,
                    4,
                    4,
                    3,
                    3,
                    4,
                    4
                };
                for (int i = 0; i < 8; i++)
                {
                    GameObject gameObject = transform.FindChild("PEx" + i).gameObject;
                    if ((bool)gameObject && i != 2 && i != 6)
                    {
                        gameObject.SetActive(true);
                        m_obsAnimation = gameObject.transform.FindChild("BackLayer").FindChild("Chara").GetComponent<Animation>();
                        m_obsAnimation.Play("charaAnime" + array[i]);
                        // After the loop, m_obsAnimation holds the last panel's animation, and
                        // step 2 waits on it.
                        m_obsAnimation["charaAnime" + array[i]].speed = ((!m_skipFlag) ? 1 : 100);
                    }
                }
                m_animation.Play("guiCloseToYouAnime0");
            }
            else if (effectStep == 2 && !m_obsAnimation.isPlaying)
            {
                if (!m_obsAnimation.isPlaying)
                {
                    effectStep++;
                    m_obsAnimation = baseLineTrns.GetComponent<Animation>();
                    // Starting at the clip's end with negative speed plays the line animation
                    // backwards, at double speed or 100x when skipping.
                    m_obsAnimation["lineAnimeAll"].time = m_obsAnimation.clip.length;
                    m_obsAnimation["lineAnimeAll"].speed = ((!m_skipFlag) ? (-2f) : (-100f));
                    m_obsAnimation.Play("lineAnimeAll");
                }
            }
            else if (effectStep == 3 && !m_obsAnimation.isPlaying)
            {
                m_obsAnimation = GameObject.Find("UI Root").GetComponent<Animation>();
                m_obsAnimation.Play("guiGameResultCharaAnime3");
                m_obsAnimation["guiGameResultCharaAnime3"].speed = ((!m_skipFlag) ? 1 : 100);
                m_animation.Play("guiCloseToYouAnime1");
                m_animation["guiCloseToYouAnime1"].speed = ((!m_skipFlag) ? 1 : 100);
                AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08", false);
                // Jumps to 256, outside the numbered story steps.
                effectStep = 256;
            }
            else if (effectStep == 256 && !m_animation.isPlaying)
            {
                // Step 256 clears the skip flag and goes to 257. WaitTime then raises it to 258
                // after 0.5 s, and step 258 starts GageEffect.
                m_skipFlag = false;
                StartCoroutine(WaitTime(0.5f));
                effectStep++;
            }
            else if (effectStep == 258 && !m_animation.isPlaying)
            {
                // Step 5 matches no branch, so nothing happens until GageEffect itself sets step
                // 9.
                effectStep = 5;
                StartCoroutine(GageEffect());
            }
            else if (effectStep == 8)
            {
                PlayLoveVoice();
                // Replaces the dialog's callbacks with FinishCallBack only, so closing the story
                // advances this state machine.
                m_openStoryDialog.m_finishCallback.Clear();
                m_openStoryDialog.m_finishCallback = new EventDelegate(FinishCallBack);
                m_openStoryDialog.OpenDialog(DramaData.STORY_TYPE.LOVELY, Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList[m_storyOffsetCount], false);
                // After the first story, the label moves to the next story level counted from the
                // post-game level.
                base.transform.FindChild("EffLines/LineH/CharaName/LabelLv").GetComponent<UILabel>().text = m_nextOpenStoryLevel[1].ToString();
                if (m_nextOpenStoryLevel[1] == 0)
                {
                    base.transform.FindChild("EffLines/LineH/CharaName/LabelLv").gameObject.SetActive(false);
                }
                m_storyOffsetCount++;
                // Step 8 becomes 800; FinishCallBack turns it into 801.
                effectStep *= 100;
            }
            // A separate if rather than an else-if, so in a single frame the steps below can run
            // right after the chain above.
            if (effectStep == 801)
            {
                effectStep = 9;
            }
            else if (effectStep == 9)
            {
                // Step 9 opens love stories while entries remain. When no story was shown but the
                // level changed, the level-up dialog opens instead. Otherwise it waits 0.3 s,
                // which brings the step from 10 to 11.
                if (Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList != null && Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList.Count > m_storyOffsetCount)
                {
                    effectStep = 8;
                }
                else if (m_storyOffsetCount == 0 && m_rhythmPreGameData.m_lovelyLevel != m_rhythmPostGameData.m_lovelyLevel)
                {
                    effectStep = 15;
                }
                else
                {
                    StartCoroutine(WaitTime(0.3f));
                    effectStep++;
                }
            }
            else if (effectStep == 15)
            {
                PlayLoveVoice();
                string text = base.transform.FindChild("EffLines/LineH/CharaName/Label").GetComponent<UILabel>().text;
                List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> list = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
                list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
                m_dialog.Open("ラブＬｖ ＵＰ！", "きずなが深まり、\nミュージカルで「" + text + "」をタップしたとき、\nより力を発揮できるようになった！", list, false, ClickDialogButton);
                // Step 1500 is held until ClickDialogButton raises it to 1501.
                effectStep *= 100;
                m_buttonEnable = true;
            }
            else if (effectStep == 1501)
            {
                effectStep = 11;
            }
            else if (effectStep == 11)
            {
                m_tutorialController.SetupTutorial(5);
                effectStep = 101;
            }
            else if (effectStep == 101)
            {
                bool argFlag = false;
                // Repeats each frame until the tutorial reports that it is done.
                if (m_tutorialController.UpdateTutorial(ref argFlag))
                {
                    m_animation.transform.parent.FindChild("SpriteTap").gameObject.SetActive(true);
                    effectStep = 12;
                }
            }
            else if (effectStep == 12 && TapFallThrough.IsMouseButtonDown)
            {
                m_animation.transform.parent.FindChild("SpriteTap").gameObject.SetActive(false);
                effectStep = 9999;
            }
        }

        /// <summary>
        /// Advances effectStep only while a dialog opened by step 15 is awaiting its first click;
        /// any button index counts.
        /// </summary>
        public void ClickDialogButton(int idx)
        {
            if (m_buttonEnable)
            {
                m_buttonEnable = false;
                effectStep++;
            }
        }

        /// <summary>
        /// At the post-game maximum level, the level number is replaced by the max sprite.
        /// </summary>
        private void SetLoveLevelLabel(int targetLevel)
        {
            if (m_rhythmPostGameData.m_lovelyLevelMax == targetLevel)
            {
                m_panelGage.FindChild("LabelLv").gameObject.SetActive(false);
                m_panelGage.FindChild("SpriteLevelMax").gameObject.SetActive(true);
            }
            else
            {
                m_panelGage.FindChild("LabelLv").gameObject.SetActive(true);
                m_panelGage.FindChild("LabelLv").GetComponent<UILabel>().text = targetLevel.ToString();
                m_panelGage.FindChild("SpriteLevelMax").gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Fills the gauge in steps of 0.01 s, first to the post-game fill or, after a level-up, to
        /// full. Each level gained shows the particle and the new level, and the last level then
        /// fills from empty to the post-game fill. At the end it sets effectStep to 9.
        /// </summary>
        private System.Collections.IEnumerator GageEffect()
        {
            Transform spe = base.transform.FindChild("PanelGage");
            UISprite spriteExpGage = spe.FindChild("SpriteGage").GetComponent<UISprite>();
            ParticleWrapper rankupParticle = spe.FindChild("effect").GetComponent<ParticleWrapper>();
            int preLv = m_rhythmPreGameData.m_lovelyLevel;
            int preExp = m_rhythmPreGameData.m_lovelyExp;
            int preExpMax = m_rhythmPreGameData.m_lovelyExpMax;
            int postLv = m_rhythmPostGameData.m_lovelyLevel;
            int postExp = m_rhythmPostGameData.m_lovelyExp;
            int postExpMax = m_rhythmPostGameData.m_lovelyExpMax;
            // The fill is a fraction of the level's exp maximum, such as 10 / 30 ≈ 0.33 for the
            // no-host sample.
            float nowFill = (float)preExp / (float)preExpMax;
            float targetFill = (float)postExp / (float)postExpMax;
            if (preLv < postLv)
            {
                targetFill = 1f;
            }
            if (!isSkipAction())
            {
                yield return new WaitForSeconds(0.5f);
            }
            UILabel labelGetExp = spe.FindChild("LabelExp").GetComponent<UILabel>();
            CriAtomExPlayback? cep = AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_81", false);
            spriteExpGage.fillAmount = nowFill;
            // Twenty increments cover the whole change. With skip set, the loop ends early only
            // once the sound playback has been removed, and the value is then snapped to the
            // target.
            for (int i = 0; i < 20; i++)
            {
                yield return new WaitForSeconds(0.01f);
                spriteExpGage.fillAmount += (targetFill - nowFill) / 20f;
                if (isSkipAction() && cep.Value.status == CriAtomExPlayback.Status.Removed)
                {
                    break;
                }
            }
            spriteExpGage.fillAmount = targetFill;
            if (preLv < postLv)
            {
                cep.Value.Stop();
                rankupParticle.gameObject.SetActive(true);
                SetLoveLevelLabel(preLv + 1);
                while (rankupParticle.isPlaying)
                {
                    yield return null;
                }
                rankupParticle.gameObject.SetActive(false);
                if (preLv + 1 < postLv)
                {
                    // Runs once for each level between the first and the last one gained. Example:
                    // pre level 2 and post level 5 show level 3 above, then levels 4 and 5 here.
                    for (int j = 0; j < postLv - preLv - 1; j++)
                    {
                        cep = AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_81", false);
                        spriteExpGage.fillAmount = 0f;
                        for (int i = 0; i < 20; i++)
                        {
                            spriteExpGage.fillAmount += 0.05f;
                            if (isSkipAction())
                            {
                                break;
                            }
                            yield return new WaitForSeconds(0.01f);
                        }
                        spriteExpGage.fillAmount = 1f;
                        cep.Value.Stop();
                        rankupParticle.gameObject.SetActive(true);
                        SetLoveLevelLabel(preLv + 2 + j);
                        cep.Value.Stop();
                        while (rankupParticle.isPlaying)
                        {
                            yield return null;
                        }
                        rankupParticle.gameObject.SetActive(false);
                    }
                }
                spriteExpGage.fillAmount = 0f;
                // After a level-up, the gauge starts empty and fills to the post-game fraction
                // within the new level.
                targetFill = (float)postExp / (float)postExpMax;
                cep = AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_81", false);
                for (int i = 0; i < 20; i++)
                {
                    spriteExpGage.fillAmount += targetFill / 20f;
                    if (isSkipAction())
                    {
                        break;
                    }
                    yield return new WaitForSeconds(0.01f);
                }
                spriteExpGage.fillAmount = targetFill;
                yield return new WaitForSeconds(0.2f);
            }
            // Hands control back to Update's step 9, whether or not a level was gained.
            effectStep = 9;
        }
    }
}
