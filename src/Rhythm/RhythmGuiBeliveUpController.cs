/*
 * Plays a staged post-game animation in which seven character plates each gain the same
 * friendly-point reward and fill their gauges, one max-out at a time. SetParameter loads each
 * plate's current and maximum points and must run after Awake has cached the plates. StartEffect
 * then activates the object and sets effectStep to 1. Update, FinishCallBack and the WaitTime
 * coroutine all advance the shared effectStep counter, which runs through gauge filling, member
 * story dialogs, a tutorial and a final tap-and-animation. Callers poll isPlayEffect until
 * effectStep reaches 9999.
 */
using UnityEngine;

namespace Rhythm
{
    public class RhythmGuiBeliveUpController : MonoBehaviour
    {
        /// <summary>
        /// Per-plate state; isHapenEvent marks a plate whose gauge is already full, so later steps
        /// skip its animation and max-out handling.
        /// </summary>
        private class CharaPlateData
        {
            public Transform baseTr;

            public UISprite gageSpr;

            public bool isHapenEvent;
        }

        private RhythmController m_tutorialController;

        /// <summary>
        /// Step counter for the Update state machine; Update, callbacks and coroutines all change
        /// it, and 9999 means the sequence is over.
        /// </summary>
        public int effectStep;

        private Animation m_animation;

        /// <summary>
        /// Holds the last plate animation started in step 1; step 2 waits only on this one before
        /// going on.
        /// </summary>
        private Animation m_obsAnimation;

        /// <summary>
        /// Level-up particle; stays null until the first max-out, and step 2 also waits for it to
        /// stop.
        /// </summary>
        private ParticleWrapper m_obsParticle;

        private OpenStoryDialogController m_openStoryDialog;

        /// <summary>
        /// Index of the next entry in the member story list to open.
        /// </summary>
        private int m_storyOffsetCount;

        private CharaPlateData[] charaPlate = new CharaPlateData[7];

        /// <summary>
        /// Maps each plate index to a rhythm card index; rhythm index 2 has no plate.
        /// </summary>
        private int[] charaPanel = new int[7]
        {
            0,
            1,
            3,
            4,
            5,
            6,
            7
        };

        private int[] charaExp = new int[7];

        private int[] charaExpMax = new int[7];

        /// <summary>
        /// Reward points a plate still has to apply; reduced as each round of gauge filling uses
        /// part of it.
        /// </summary>
        private int[] charaGetExp = new int[7];

        /// <summary>
        /// Plate chosen to max out in the current round, or -1 when none reaches its maximum.
        /// </summary>
        private int effectCharaIndex = -1;

        private bool m_skipFlag;

        /// <summary>
        /// Points needed by the chosen plate to reach its maximum; every plate advances by at most
        /// this amount in that round.
        /// </summary>
        private int addExpOffset;

        /// <summary>
        /// Reads each plate's current and maximum points and sets the starting gauges. A plate that
        /// is already full shows its max sprite and is marked so that later steps skip it.
        /// </summary>
        public void SetParameter(RhythmGameData rgd, RhythmController tutorialController)
        {
            m_tutorialController = tutorialController;
            if (MonoSingleton<RequestManager>.GetInstance().isNoHost)
            {
                // With no host, fixed values are written to all eight rhythm indices, including
                // index 2, which has no plate.
                for (int i = 0; i < 8; i++)
                {
                    rgd.GetCardDataByRhythmIndex(i).friendlyNum = 20;
                    rgd.GetCardDataByRhythmIndex(i).friendlyMax = 100;
                }
            }
            for (int j = 0; j < charaPanel.Length; j++)
            {
                CardData cardDataByRhythmIndex = rgd.GetCardDataByRhythmIndex(charaPanel[j]);
                if (cardDataByRhythmIndex != null)
                {
                    charaExp[j] = cardDataByRhythmIndex.friendlyNum;
                    charaExpMax[j] = cardDataByRhythmIndex.friendlyMax;
                }
            }
            // Every plate receives the same reward amount.
            int rewardPoint = rgd.GetRewardPoint(AssetData.TYPE.FRIENDLY, false);
            for (int k = 0; k < charaPlate.Length; k++)
            {
                charaGetExp[k] = rewardPoint;
                Transform transform = charaPlate[k].baseTr.FindChild("LabelNum");
                transform.GetComponent<UILabel>().text = "+" + charaGetExp[k];
                transform.gameObject.SetActive(false);
                charaPlate[k].gageSpr.fillAmount = (float)charaExp[k] / (float)charaExpMax[k];
                if (charaPlate[k].gageSpr.fillAmount >= 1f)
                {
                    charaPlate[k].baseTr.FindChild("LabelNum").gameObject.SetActive(false);
                    charaPlate[k].baseTr.FindChild("SpriteMax").gameObject.SetActive(true);
                    charaPlate[k].isHapenEvent = true;
                }
            }
        }

        /// <summary>
        /// A true firstSkip plays the opening animation at 100x speed, so it ends almost at once.
        /// </summary>
        public void StartEffect(bool firstSkip)
        {
            base.gameObject.SetActive(true);
            m_animation.Play("guiBeliveUpAnime0");
            AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08", false);
            effectStep = 1;
            m_animation["guiBeliveUpAnime0"].speed = (firstSkip ? 100f : 1f);
        }

        public bool isPlayEffect()
        {
            return effectStep != 9999;
        }

        public bool isNextSkip()
        {
            return m_skipFlag;
        }

        /// <summary>
        /// Passed as the finish callback to number counters and story dialogs; each call moves the
        /// state machine forward one step.
        /// </summary>
        public void FinishCallBack()
        {
            effectStep++;
        }

        /// <summary>
        /// Adds one to effectStep once the delay has passed, so the caller's step moves forward on
        /// its own.
        /// </summary>
        private System.Collections.IEnumerator WaitTime(float time)
        {
            yield return new WaitForSeconds(time);
            effectStep++;
        }

        /// <summary>
        /// Caches the animation, the story dialog and plates SpriteBeliveGage0 through
        /// SpriteBeliveGage6, then hides the object until StartEffect shows it.
        /// </summary>
        private void Awake()
        {
            m_animation = base.transform.FindChild("BaseWidget").GetComponent<Animation>();
            Transform transform = GameObject.Find("Dialogs").transform;
            m_openStoryDialog = transform.FindChild("OpenStoryDialog").GetComponent<OpenStoryDialogController>();
            for (int i = 0; i < charaPlate.Length; i++)
            {
                charaPlate[i] = new CharaPlateData();
                charaPlate[i].baseTr = base.transform.FindChild("BaseWidget").FindChild("SpriteBeliveGage" + i);
                charaPlate[i].gageSpr = charaPlate[i].baseTr.FindChild("SpriteBar").GetComponent<UISprite>();
            }
            base.gameObject.SetActive(false);
        }

        /// <summary>
        /// Because Awake deactivates the object, Unity runs Start only after StartEffect activates
        /// it, so the panel fade-out begins together with this effect.
        /// </summary>
        private void Start()
        {
            StartCoroutine(GameObject.Find("RhythmController").GetComponent<RhythmController>().EffectPanelFadeOut());
        }

        private bool isSkipAction()
        {
            return m_skipFlag;
        }

        private void Update()
        {
            // Any tap sets the skip flag, which number counters read through isSkipAction; some
            // steps clear it again.
            if (TapFallThrough.IsMouseButtonDown)
            {
                m_skipFlag = true;
            }
            // Step 1: once the opening animation ends, plates that are not full play their rise
            // animation, and the skip flag is cleared.
            if (effectStep == 1 && !m_animation.isPlaying)
            {
                effectStep++;
                for (int i = 0; i < charaPlate.Length; i++)
                {
                    charaPlate[i].baseTr.FindChild("LabelNum").gameObject.SetActive(false);
                    if (!charaPlate[i].isHapenEvent)
                    {
                        m_obsAnimation = charaPlate[i].baseTr.GetComponent<Animation>();
                        m_obsAnimation.Play("guiBeliveUpAnime1");
                    }
                }
                AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08", false);
                m_skipFlag = false;
            }
            else
            {
                if (effectStep == 2)
                {
                    // Step 2 advances to 3 and then picks the plate that is not yet full, reaches
                    // its maximum with the remaining reward and needs the fewest points. The
                    // strict less-than keeps the earliest plate on a tie. Example: plates at
                    // 90/100 and 80/100, each with 20 to gain, need 10 and 20, so plate 0 is
                    // picked and addExpOffset is 10.
                    if ((m_obsAnimation == null || !m_obsAnimation.isPlaying) && (m_obsParticle == null || !m_obsParticle.isPlaying))
                    {
                        effectStep++;
                        for (int j = 0; j < charaPlate.Length; j++)
                        {
                            if (!charaPlate[j].isHapenEvent && charaExpMax[j] <= charaExp[j] + charaGetExp[j] && (effectCharaIndex == -1 || charaExpMax[j] - charaExp[j] < charaExpMax[effectCharaIndex] - charaExp[effectCharaIndex]))
                            {
                                effectCharaIndex = j;
                                addExpOffset = charaExpMax[effectCharaIndex] - charaExp[effectCharaIndex];
                            }
                        }
                        for (int k = 0; k < charaPlate.Length; k++)
                        {
                            // Without a chosen plate, the leftover is whatever overflows the
                            // maximum. With one, each plate uses up to addExpOffset. In the
                            // example above, both plates keep 10, so they end at 100 and 90.
                            int num = Mathf.Max(charaExp[k] + charaGetExp[k] - charaExpMax[k], 0);
                            if (effectCharaIndex != -1)
                            {
                                int num2 = addExpOffset;
                                num = Mathf.Max(charaGetExp[k] - num2, 0);
                            }
                            // Each of the seven counters gets FinishCallBack; if each calls it
                            // once, effectStep goes from 3 to 10, the step handled next.
                            NumEffectCtr numEffectCtr = new NumEffectCtr(charaPlate[k].baseTr.FindChild("LabelNum").GetComponent<UILabel>(), num, charaGetExp[k], -0.2f, FinishCallBack, new NumEffectCtr.LinkageGage(charaPlate[k].gageSpr, charaExp[k], charaExpMax[k]));
                            numEffectCtr.preStr = "+";
                            numEffectCtr.checkSkipFunc = isSkipAction;
                            StartCoroutine(numEffectCtr.CoroutineAct());
                            charaExp[k] += charaGetExp[k] - num;
                            charaGetExp[k] = num;
                        }
                    }
                }
                else if (effectStep == 10)
                {
                    if (effectCharaIndex != -1)
                    {
                        effectStep++;
                        Camera camera = base.transform.parent.FindChild("Camera").GetComponent<Camera>();
                        m_obsParticle = base.transform.FindChild("lvupParticle").GetComponent<ParticleWrapper>();
                        m_obsParticle.transform.position = charaPlate[effectCharaIndex].gageSpr.transform.position;
                        m_obsParticle.Play(false);
                        charaPlate[effectCharaIndex].baseTr.FindChild("LabelNum").gameObject.SetActive(false);
                        charaPlate[effectCharaIndex].baseTr.FindChild("SpriteMax").gameObject.SetActive(true);
                        // Overrides the increment above; the loop back to step 2 is what repeats
                        // the rounds.
                        effectStep = 2;
                        charaPlate[effectCharaIndex].isHapenEvent = true;
                        effectCharaIndex = -1;
                    }
                    else
                    {
                        StartCoroutine(WaitTime(0.5f));
                        effectStep = 13;
                    }
                }
                else if (effectStep == 12)
                {
                    m_openStoryDialog.m_finishCallback.Clear();
                    m_openStoryDialog.m_finishCallback = new EventDelegate(FinishCallBack);
                    m_openStoryDialog.OpenDialog(DramaData.STORY_TYPE.MEMBER, Singleton<UserStatus>.GetInstance().musicalFinishResult.memberStoryList[m_storyOffsetCount], true);
                    m_storyOffsetCount++;
                    // Step 12 becomes 1200, and the dialog's FinishCallBack turns it into 1201,
                    // which is handled next.
                    effectStep *= 100;
                }
                else if (effectStep == 1201)
                {
                    effectStep = 14;
                }
                else if (effectStep == 14)
                {
                    // Step 14 opens another member story while entries remain; after that it
                    // starts tutorial 4.
                    if (Singleton<UserStatus>.GetInstance().musicalFinishResult.memberStoryList == null || Singleton<UserStatus>.GetInstance().musicalFinishResult.memberStoryList.Count <= m_storyOffsetCount)
                    {
                        m_tutorialController.SetupTutorial(4);
                        effectStep = 101;
                    }
                    else
                    {
                        effectStep = 12;
                    }
                }
                else if (effectStep == 101)
                {
                    // Step 101 repeats each frame until UpdateTutorial returns true, then shows
                    // the tap prompt.
                    bool argFlag = false;
                    if (m_tutorialController.UpdateTutorial(ref argFlag))
                    {
                        base.transform.parent.FindChild("SpriteTap").gameObject.SetActive(true);
                        effectStep = 16;
                    }
                }
                else if (effectStep == 16 && TapFallThrough.IsMouseButtonDown)
                {
                    base.transform.parent.FindChild("SpriteTap").gameObject.SetActive(false);
                    effectStep++;
                    m_animation.Play("guiBeliveUpAnime3");
                    // Clears the skip flag set by this same tap, so only a later tap speeds up the
                    // closing animation.
                    m_skipFlag = false;
                }
                else if (effectStep == 17)
                {
                    if (!m_animation.isPlaying)
                    {
                        effectStep = 9999;
                    }
                    else if (m_skipFlag)
                    {
                        m_animation["guiBeliveUpAnime3"].speed = 100f;
                    }
                }
            }
        }
    }
}
