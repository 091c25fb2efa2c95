/*
 * Shows the matching screen on the rhythm-game song-select scene. It works as a step machine that
 * Update advances once per frame. UpdateParameter fills the music title section and sets step 1,
 * which sends the battle user-list request. Step 2 polls until the request ends, then parks at 200
 * while a one-second coroutine bumps the step to 201. The later steps fill the player panels, play
 * a sound and animation, and run a countdown that a tap can cut short. Awake must run before
 * UpdateParameter, because it looks up the panels and labels that UpdateParameter uses.
 */
using UnityEngine;
using System.Collections;

namespace Rhythm
{
    /**
     * リズムゲーム選曲シーンで、マッチング情報を表示する為のコントローラー
     */
    public class SelMatchingInfoController : MonoBehaviour
    {
        //!< 表示する楽曲情報
        private MusicalGameData m_musicalGameData;

        //!< カウントダウン表示用のラベル
        private UILabel m_labelCountdown;

        //!< 楽曲表示のセクション情報を管理
        private MusicalTitle m_MusicalTitle;

        //!< 選曲することを親クラスに知らせるデリゲート
        public SelMatchingInfoController.FinishDelegate m_selectFinishDelegate;

        //!< リクエスト実行時に機能するステップ実行用のステップ
        private int m_step;

        /// <summary>
        /// Index into the local player's playerDecks, used in step 3 to build panel 0.
        /// </summary>
        private int m_deckIndex;

        /// <summary>イベントマッチング参加プレイヤーの情報</summary>
        private EventMatchingUserInfoController[] m_eventMatchingUserInfo = new EventMatchingUserInfoController[4];

        /// <summary>カウントダウンの数字</summary>
        private float m_countNum = 0;

        void Awake()
        {
            // Binds four panels from the children named PanelEventMatchingUserInfo0 to 3. Slot 0
            // is the local player and slots 1 to 3 are the matched users.
            for (int i = 0; i < m_eventMatchingUserInfo.Length; ++i)
            {
                m_eventMatchingUserInfo[i] = transform.FindChild("ContainerMatchingInfo/PanelEventMatchingUserInfo" + i).GetComponent<EventMatchingUserInfoController>();
            }
            m_MusicalTitle = new MusicalTitle(transform.FindChild("SpriteMusicalTitle"));

            m_labelCountdown = transform.FindChild("SpriteTime/LabelNum").GetComponent<UILabel>();
        }

        // Use this for initialization
        void Start()
        {

        }
        
        /// <summary>
        /// 選曲画面からパラメーターを取得
        /// </summary>
        public void UpdateParameter(MusicalGameData mgd, int deckIndex)
        {
            m_musicalGameData = mgd; //表示する楽曲の情報を設定する
            // Stored here, read only later in step 3.
            m_deckIndex = deckIndex;

            // マッチング情報のコンテナを非表示にしておく
            m_eventMatchingUserInfo[0].transform.parent.gameObject.SetActive(false);

            //楽曲情報の表示はここで
            m_MusicalTitle.m_LabelMusicTitle.text = m_musicalGameData.mm_title;
            MusicalGameUtill.SetupUILabelByRank(m_MusicalTitle.m_LabelMusicDiffculty, m_musicalGameData.mm_rank);
            m_MusicalTitle.m_SpriteElementType.spriteName = SelRhythmMusicalController.AttributeType2SprName(m_musicalGameData.mm_attribute);
            m_MusicalTitle.m_LabelPart.text = MusicalGameUtill.Segment2Name(m_musicalGameData.mm_segment);
            
            // Update does nothing while m_step is 0 or any other value without a case. Setting 1
            // makes the next frame issue the request.
            m_step = 1; //リクエスト用ステップを開始する
        }

        // Update is called once per frame
        void Update()
        {
            switch (m_step)
            {
                case 1:
                {
                    //リクエストの発行
                    MonoSingleton<RequestManager>.GetInstance().RequestMusicalBattleUserList(m_musicalGameData.mm_mstID);
                    m_step = 2;
                }
                break;             

                case 2:
                //リクエストが終了したか確認する
                if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
                {
                    //演出を少し見せたいので、Waittimeに少し待たせてから
                    StartCoroutine(WaitTime(1.0f));
                    // 2 * 100 gives 200, which has no case, so Update idles and IsConnecting
                    // returns true. WaitTime adds one after a second to reach 201.
                    m_step *= 100;
                }
                break;

                // Reached only through WaitTime. It moves straight on to filling the panels.
                case 201:
                {
                    // 待機ステップ
                    m_step = 3;
                }
                break;

                case 3:
                {
                    //プレイヤー情報の表示はここで
                    m_eventMatchingUserInfo[0].Setting(RhythmEventMatchingUserInfo.MakeDataByUserStatus(Singleton<UserStatus>.GetInstance(), Singleton<UserStatus>.GetInstance().playerDecks[m_deckIndex]), 0);
                    // Index i + 1 must stay below four, so this list can hold at most three users.
                    // Panels past the list length are not set here.
                    for (int i = 0; i < Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList.Count; ++i)
                    {
                        // プレイヤーを設定
                        m_eventMatchingUserInfo[i + 1].Setting(Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList[i], 0);
                    }

                    m_step = 4;
                }
                break;

                case 4:
                {
                    // SE再生
                    AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08", false);
                    animation.Play("guiSelMatchingInfo00");
                    m_step = 5;
                }
                break;

                case 5:
                {
                    if (!animation.isPlaying)
                    {
                        // The extra second offsets the (int) truncation below. With a countdown
                        // time of 5, the value starts at 6.0 and the first frame shows 5. The
                        // label then counts down to 0, and 0 is shown during the last second.
                        m_countNum = EventDataAccessor.Score.MatchingStartCountdownTime + 1;
                        m_step = 6;
                    }
                }
                break;

                case 6:
                {
                    m_countNum -= Time.deltaTime;

                    // On timeout or on a left click or tap, both branches hide the timer and tap
                    // prompt, play the same sound and call the delegate. The delegate must be
                    // assigned first, since it is invoked without a null check.
                    if (m_countNum <= 0)
                    {
                        m_labelCountdown.transform.parent.gameObject.SetActive(false);
                        transform.FindChild("SpriteTap").gameObject.SetActive(false);
                        //選曲シーンに遷移するのをこのオブジェクトがやります
                        AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_29", false);
                        m_selectFinishDelegate();
                        // Step 7 has no case, so the state machine stops here.
                        m_step = 7;
                    }
                    else if (Input.GetMouseButtonDown(0))
                    {
                        m_labelCountdown.transform.parent.gameObject.SetActive(false);
                        transform.FindChild("SpriteTap").gameObject.SetActive(false);
                        AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_29", false);
                        // タッチでも遷移
                        m_selectFinishDelegate();
                        m_step = 7;
                    }
                    else
                    {
                        m_labelCountdown.text = ((int)m_countNum).ToString();
                    }
                }
                break;

            }
        }

        /// <summary>
        /// 現在通信中か否かを取得する
        /// </summary>
        /// <returns></returns>
        public bool IsConnecting()
        {
            // True only for step values 200 and 201, that is, the one-second wait after the
            // request. While step 2 is polling, it returns false.
            return (m_step >= 100);
        }
        /// <summary>
        /// WaitTime
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private IEnumerator WaitTime(float time)
        {
            yield return new WaitForSeconds(time);
            // Turns the parked 200 into 201, which lets Update resume.
            m_step += 1;
        }

        /// <summary>
        /// コールバックデリゲート
        /// </summary>
        public delegate bool FinishDelegate();
    }
}
