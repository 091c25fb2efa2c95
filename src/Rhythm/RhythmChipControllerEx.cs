/*
 * Animates one note chip on a rhythm panel and holds the timing records that drive it. The
 * controller's constructor builds a ControlObj, which finds bars, corner panels, hold lines and
 * particles under baseObj by fixed child names and hides them. The caller then calls StartAction
 * with a PutChipData, UpdateAction each frame, HoldAction when a hold begins and FinishAction to
 * hide everything. UpdateAction maps time to a ratio: for the first half (borderPow 0.5) the
 * corners fade in at their start positions, and for the second half they slide to the panel
 * centre. While holding, the tail shrinks back as the detach time approaches.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Rhythm;

namespace Rhythm {
    /// <summary>
    /// Holds a component together with its GameObject and Transform, captured once at construction.
    /// </summary>
    public class GameObjectAccessor<T> where T : Component {
        public T baseObj;
        public GameObject gameObject;
        public Transform transform;

        public GameObjectAccessor(T comp)
        {
            baseObj = comp;
            gameObject = comp.gameObject;
            transform = comp.transform;
        }
    }

    /// <summary>
    /// シャッターアクション管理クラス
    /// </summary>
    public class RhythmChipControllerEx : ChipActionObserver {

        /// <summary>
        /// Holds every visual part one chip needs. All lookups happen in its constructor, so each
        /// named child must exist under baseObj.
        /// </summary>
        class ControlObj {
            // ゲージ光関連
            public GameObject[] gageObj = new GameObject[4];

            public GameObjectAccessor<Transform> pressEffect;

            // パネル光
            public CornerObj[] cornerObj = new CornerObj[4];

            // ライン光
            public GameObjectAccessor<SpriteRenderer>[] lineShutter = new GameObjectAccessor<SpriteRenderer>[2];
            public GameObjectAccessor<SpriteRenderer>[] lineTailShutter = new GameObjectAccessor<SpriteRenderer>[2];
            public GameObjectAccessor<LineRenderer>[] lineConnect = new GameObjectAccessor<LineRenderer>[2];

            private RhythmReferenceData m_reference;

            public ControlObj(RhythmReferenceData reference, GameObject baseObj, int flipIdx, RhythmTextureController.VerticesInfo[] verticesInfo)
            {
                m_reference = reference;

                // BackLayer and FrontLayer must exist. FindChild returns null for a missing name,
                // and the chained calls below would then throw NullReferenceException.
                Transform backLayer = baseObj.transform.FindChild("BackLayer");
                Transform frontLayer = baseObj.transform.FindChild("FrontLayer");

                gageObj[0] = backLayer.FindChild("Gage0").gameObject;
                gageObj[1] = backLayer.FindChild("Gage1").gameObject;
                gageObj[2] = frontLayer.FindChild("Gage2").gameObject;
                gageObj[3] = backLayer.FindChild("Gage3").gameObject;

                for (int i = 0; i < 2; ++i)
                {
                    // Index 0 is the top bar and index 1 the bottom bar. For example, flipIdx 1
                    // with i 0 looks up "GPL1/BarTop". DecideShutter pairs index 0 with corner 0
                    // and index 1 with corner 2.
                    GameObject gageLine = gageObj[3].transform.FindChild("GPL" + flipIdx
                                                                    + (i != 0 ? "/BarBottom" : "/BarTop")).gameObject;
                    lineShutter[i] = new GameObjectAccessor<SpriteRenderer>(
                        gageLine.transform.FindChild("BarMain").GetComponent<SpriteRenderer>());
                    lineTailShutter[i] = new GameObjectAccessor<SpriteRenderer>(
                        gageLine.transform.FindChild("BarTail").GetComponent<SpriteRenderer>());
                    lineConnect[i] = new GameObjectAccessor<LineRenderer>(
                        gageLine.transform.FindChild("BarLine").GetComponent<LineRenderer>());
                    // Both ends are half transparent (alpha 128 of 255), with a colour gradient
                    // from start to end.
                    lineConnect[i].baseObj.SetColors(
                        new Color32(27, 242, 255, 128),
                        new Color32(167, 223, 234, 128));
                }

                pressEffect = new GameObjectAccessor<Transform>(
                                        gageObj[2].transform.FindChild("press").transform);

                // 押下エフェクトが低画質化されていたば無効化
                if (Singleton<OptionMenuData>.GetInstance().typeRhythmQuality 
                        != OptionMenuData.RhythmQuality.HIGH) {
                    // Disabling the component stops its Update and OnEnable. A later
                    // SetActive(true) on the press object therefore does not start playback
                    // through OnEnable.
                    pressEffect.transform.GetComponent<ParticleWrapper>().enabled = false;
                    // Hides the "(Clone)" child, which is the object Instantiate produced for the
                    // press effect.
                    pressEffect.transform.FindChild("press(Clone)").gameObject.SetActive(false);
                }

                for (int i = 0; i < 4; ++i)
                {
                    cornerObj[i] = new CornerObj();

                    cornerObj[i].lightPanel = gageObj[2].transform.FindChild("GPC" + flipIdx)
                                                        .FindChild("GP3_" + i).gameObject;
                    cornerObj[i].lightPanelTF = cornerObj[i].lightPanel.transform;
                    cornerObj[i].holdLine = new GameObjectAccessor<SimpleLineRenderer>(
                        cornerObj[i].lightPanelTF.FindChild("HoldLine")
                                                 .GetComponent<SimpleLineRenderer>());
                    cornerObj[i].holdLine.baseObj.SetColor(
                        new Color32(45, 255, 255, 135));
                    cornerObj[i].tailPanel = new GameObjectAccessor<Transform>(
                                            cornerObj[i].lightPanelTF.FindChild("TAIL"));
                    cornerObj[i].startEff = new GameObjectAccessor<SpriteRenderer>(
                        cornerObj[i].lightPanelTF.FindChild("StartEff").GetComponent<SpriteRenderer>());

                    Transform tmpTF;
                    tmpTF = cornerObj[i].lightPanelTF.FindChild("MainEff").GetComponent<ParticleWrapper>().ParticleData.transform;
                    // particleList[0] is the MainEff renderer and particleList[1] is the TAIL
                    // renderer. SetSprite reads both indices, so this order must stay.
                    // ParticleData is non-null only after that ParticleWrapper's Awake found a
                    // ParticleSystem.
                    cornerObj[i].particleList.Add(tmpTF.GetComponent<ParticleSystemRenderer>());

                    tmpTF = cornerObj[i].lightPanelTF.FindChild("TAIL").GetComponent<ParticleWrapper>().ParticleData.transform;
                    cornerObj[i].particleList.Add(tmpTF.GetComponent<ParticleSystemRenderer>());
                }

                // Everything starts hidden until StartAction runs SetUpByDefault.
                SetActiveAll(false);
            }

            // アクティブ状態を切り替える
            public void SetActiveAll(bool a)
            {
                for (int i = 0; i < lineShutter.Length; ++i)
                {
                    // The three bar arrays all have length 2, so one index serves all of them.
                    lineShutter[i].gameObject.SetActive(a);
                    lineTailShutter[i].gameObject.SetActive(a);
                    lineConnect[i].gameObject.SetActive(a);
                }
                for (int i = 0; i < cornerObj.Length; i++)
                {
                    cornerObj[i].lightPanel.SetActive(a);
                    cornerObj[i].holdLine.gameObject.SetActive(a);
                    cornerObj[i].tailPanel.gameObject.SetActive(a);
                }
                pressEffect.gameObject.SetActive(a);
            }

            // スプライト・マテリアルセット切り替え
            public void SetSprite(int setIndex, bool isSkill)
            {
                // Callers use setIndex 0 for an unconnected chip, 1 for a connected chip and 2 for
                // a hold. Both particle renderers of a corner get the same material from the
                // reference data.
                for (int i = 0; i < cornerObj.Length; i++)
                {
                    var tmp = cornerObj[i].particleList[0];
                    Material mat = m_reference.m_spriteNoteMaterial[setIndex];
                    cornerObj[i].particleList[1].material = mat;
                    tmp.material = mat;
                    cornerObj[i].startEff.baseObj.sprite = m_reference.m_spriteNote[setIndex];
                }

                for (int i = 0; i < lineShutter.Length; ++i)
                {
                    // Only the main bar switches to the skill sprite. The tail bar always uses the
                    // normal shutter sprite.
                    lineShutter[i].baseObj.sprite = !isSkill ?
                        m_reference.m_spriteShutter[setIndex] : m_reference.m_spriteSkillShutter[setIndex];
                    lineTailShutter[i].baseObj.sprite = m_reference.m_spriteShutter[setIndex];
                }
            }

            public void SetUpByDefault(RhythmTextureController.VerticesInfo[] verticesInfo, Vector3 corePos)
            {
                for (int i = 0; i < gageObj.Length; ++i)
                {
                    gageObj[i].SetActive(true);
                }

                int[] horizonFlipIdx = new int[] { 2, 3, 0, 1 };
                for (int i = 0; i < cornerObj.Length; i++)
                {
                    // Corner i is placed on panel vertex i, so verticesInfo needs at least four
                    // entries.
                    cornerObj[i].lightPanelTF.localPosition = RhythmController.SetVectorZ(verticesInfo[i].vert, -1f);
                }

                // パネル内
                for (int i = 0; i < cornerObj.Length; i++)
                {
                    cornerObj[i].lightPanel.SetActive(true);
                    int flip = (i % 2 != 0) ? -1 : 1;
                    int flipTateIdx = i >= 2 ? -1 : 1;
                    cornerObj[i].lightPanelStartPos = cornerObj[i].lightPanelTF.localPosition;
                    // Offset per corner: i=0 (+0.3, -0.3), i=1 (-0.3, -0.3), i=2 (+0.3, +0.3), i=3
                    // (-0.3, +0.3). GetStartCornerPos repeats this formula, so the two must change
                    // together. Every corner targets the same centre.
                    cornerObj[i].lightPanelStartPos += new Vector3(StartOffset * flip, -StartOffset * flipTateIdx, 0f);
                    cornerObj[i].lightPanelTargetPos = corePos;

                    // パーティクルクリア
                    for (int j = 0; j < cornerObj[i].particleList.Count; ++j)
                    {
                        // The controller is reused from chip to chip, so particles left over from
                        // an earlier StartAction are cleared here.
                        cornerObj[i].particleList[j].particleSystem.Clear(true);
                    }

                    cornerObj[i].lightPanelTF.FindChild("MainEff")
                        .gameObject.SetActive(false);
                    cornerObj[i].holdLine.gameObject.SetActive(false);
                    cornerObj[i].tailPanel.gameObject.SetActive(false);
                    cornerObj[i].startEff.gameObject.SetActive(true);
                }

                for (int i = 0; i < lineShutter.Length; i++)
                {
                    var tmp = lineShutter[i].transform;
                    var scale = new Vector3(1f, 1f, 1f);
                    lineTailShutter[i].transform.localScale = scale;
                    // DecideLineByHold can shrink the bars' y scale when main and tail bars get
                    // close, and this is the point where the scale returns to 1.
                    tmp.localScale = scale;
                    // Line
                    lineShutter[i].gameObject.SetActive(true);
                    // White with full alpha. During the fade-in UpdateAction overwrites the alpha
                    // each frame.
                    lineShutter[i].baseObj.color = Color.white;
                }

                // 押下エフェクト
                pressEffect.gameObject.SetActive(false);
            }


            public void SetUpBySync(bool isSync)
            {
            }
            public void SetUpByHold(long holdInterval, bool isSkill)
            {
                if (holdInterval != 0)
                {
                    // The hold length is capped at 4000 time units. For example, holdInterval 2000
                    // gives 0.5, so corner 0's line ends at (-0.6, 2.25). Corners 2 and 3 mirror
                    // y. UpdateAction later overwrites these positions through DecideLineByHold.
                    float toHoldTime = Mathf.Min(holdInterval / 4000f, 1f);
                    // パネル内
                    for (int i = 0; i < cornerObj.Length; i++)
                    {
                        // Corners 0 and 1 extend up (+y), and corners 2 and 3 extend down (-y).
                        int flip = (i < 2) ? 1 : -1;
                        cornerObj[i].holdLine.baseObj.SetElement(0, Vector2.zero);
                        Vector2 target = new Vector2(-1.2f, 4.5f * flip) * toHoldTime;
                        cornerObj[i].holdLine.baseObj.SetElement(1, target);
                        cornerObj[i].tailPanel.transform.localPosition = new Vector3(target.x, target.y, 0f);
                    }

                    // マテリアル切り替え
                    SetSprite(2, isSkill);
                }
            }

            public void SetUpByNextConnect(bool isNextConnect, bool isSkill)
            {
                // StartAction calls this before SetUpByHold, so a hold's set 2 replaces the set
                // chosen here.
                if (isNextConnect)
                {
                    // 繋がっているのでマテリアル切り替え
                    SetSprite(1, isSkill);
                }
                else
                {
                    SetSprite(0, isSkill);
                }
            }
        }

        /// <summary>
        /// Parts of one of the four corner panels, indexed the same way as the panel vertices.
        /// </summary>
        class CornerObj {
            // ライト光
            public GameObject lightPanel;        // ライト光セット(相対4つ分)
            public Transform lightPanelTF;      // ライト光Transform
            public GameObjectAccessor<SimpleLineRenderer> holdLine;
            public GameObjectAccessor<Transform> tailPanel;
            public Vector3 lightPanelStartPos;  // ライトスタート位置
            public Vector3 lightPanelTargetPos; // ライト目標(中心)位置
            public GameObjectAccessor<SpriteRenderer> startEff;
            public List<ParticleSystemRenderer> particleList = new List<ParticleSystemRenderer>();
        }

        /// <summary>
        /// Used both as the outward offset of each corner's start position and as the vertical gap
        /// between a bar and its tail bar.
        /// </summary>
        private static readonly float StartOffset = 0.3f;

        private static readonly int LineNum = 2;

        private ChipActionObserver m_nextChipObs;

        private bool isAction = false;          // アクション中
        public PutChipData putMusicData;        // 配置チップデータ
        
        // 可視化描画データ
        private ControlObj controlObj;

        // パネルデータ
        private RhythmTextureController.VerticesInfo[] panelVerticesInfo;     // パネル情報
        private Vector3 panelCorePos;           // パネル中心位置
        private int panelIndex;    // パネルのインデックス

        // 時間計算に使う
        private long oldTime;
        /// <summary>
        /// nowTime and oldTime are the raw times of the current and previous update. GetHitLag
        /// compares the hit time against them.
        /// </summary>
        private long nowTime;

        // 長押し関係
        public bool holdFlag = false;   // 長押しフラグ
        /// <summary>
        /// Before a hold this is 0 at m_startTime and 1 at m_hitTime. During a hold it is 0 at
        /// m_hitTime and 1 at m_detachTime.
        /// </summary>
        private float postionPow = 0f;  // 現在位置割合
        private float oldPostionPow = 0f;// 前回の現在位置割合
        /// <summary>
        /// Hold length in units of the approach time. For example, detach 500 and hit 1000 give
        /// 0.5.
        /// </summary>
        private float holdAddPow;       // 長押しの増加地点

        private RhythmReferenceData m_reference;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="panelIdx">表示パネル番号</param>
        public RhythmChipControllerEx(RhythmReferenceData reference, int panelIdx, GameObject baseObj, int flipIdx,
                            RhythmTextureController.VerticesInfo[] verticesInfo)
        {
            // 必要なデータを受け取る
            m_reference = reference;
            // Built first; it throws if the expected child hierarchy is missing.
            controlObj      = new ControlObj(reference, baseObj, flipIdx, verticesInfo);
            panelIndex      = panelIdx;
            // The centre computed next takes x halfway between vertices 0 and 1, and y halfway
            // between vertices 0 and 2. For example, v0 (-1,1), v1 (1,1) and v2 (-1,-1) give
            // (0,0), with z fixed at -1.
            panelVerticesInfo    = verticesInfo;

            // 中心位置を取得(0番の頂点から縦に半分、横に半分)
            panelCorePos = new Vector3(
                (verticesInfo[0].vert.x - (verticesInfo[0].vert.x - verticesInfo[1].vert.x) * 0.5f),
                (verticesInfo[0].vert.y - (verticesInfo[0].vert.y - verticesInfo[2].vert.y) * 0.5f), -1f);
        }

        /// <summary>
        /// 判定の始まりのパーセンテージ
        /// </summary>
        static float borderPow = 0.5f;

        /// <summary>
        /// 次のアクターのセット
        /// </summary>
        public void SetNextChipObserver(ChipActionObserver cao)
        {
            m_nextChipObs = cao;
        }

        /// <summary>
        /// アクション開始
        /// </summary>
        public void StartAction(PutChipData pcd, long crtTime)
        {
            // チップの情報、開始した時間をセット
            isAction = true;
            putMusicData = pcd;
            // 初期化
            holdFlag = false;
            postionPow = 0f;

            var isSkill = pcd.m_isTapSkill;
            // Order matters. Defaults reset visibility and positions, then the connect state picks
            // sprite set 0 or 1, then a hold overrides it with set 2.
            controlObj.SetUpByDefault(panelVerticesInfo, panelCorePos);
            controlObj.SetUpBySync(pcd.m_isSync);
            controlObj.SetUpByNextConnect(pcd.m_isNextConnect || pcd.m_isEndConnect, isSkill);
            controlObj.SetUpByHold(pcd.m_detachInterval, isSkill);

            // Both times start equal, so the first UpdateAction leaves oldTime at crtTime.
            oldTime = nowTime = crtTime;
            // Must follow the SetUp calls' data. The UpdateAction below reads it through
            // DecideShutter for hold chips.
            holdAddPow = (float)pcd.m_detachInterval / (float)pcd.m_hitInterval;

            // 最初のUpdateActionでほぼ確定できるので、ここで呼んでおく
            UpdateAction(crtTime);
        }

        /// <summary>
        /// 終了
        /// </summary>
        public void FinishAction()
        {
            isAction = false;

            // Hides parts through SetActiveAll only. Positions, scales and sprites stay as they
            // are until the next StartAction resets them.
            controlObj.SetActiveAll(false);            
        }

        /// <summary>
        /// ライン（Line・Corner）のポジション計算
        /// </summary>
        public void UpdateAction(long crtTime)
        {
            // 現在の時間の取得
            oldTime = nowTime;
            nowTime = crtTime;
            // The configured display offset shifts only the animation. GetHitLag uses the raw
            // nowTime and oldTime.
            long dispNowTime = nowTime + ConfigData.GetInstance().m_dispOffsetTime;

            // 各オブジェクトの位置などを計算し設定していく
            if (holdFlag)
            {
                // 現在の位置割合を計算
                postionPow = (float)(dispNowTime - putMusicData.m_hitTime) / (float)putMusicData.m_detachInterval;
                // Tail length remaining: holdAddPow times the unfinished fraction. For example,
                // holdAddPow 0.5 and postionPow 0.4 give 0.5 × 0.6 = 0.3. Once postionPow reaches
                // 1, the result is 0.
                float closePow = (holdAddPow - Mathf.Min(postionPow, 1f) * holdAddPow);
                // 離すまでの時間が短いチップ対策
                closePow = Mathf.Min(closePow, 1f);
                // 確定位置により必要な座標の設定
                DecideLineByHold(closePow, true);
            }
            else
            {
                // 現在の位置割合を計算
                postionPow = (float)(dispNowTime - putMusicData.m_startTime) / (float)putMusicData.m_hitInterval;


                // Fade-in half. For example, postionPow 0.25 gives alpha 0.5 and a start effect
                // scale of 0.25. Corners stay at their start positions.
                if (borderPow > postionPow)
                {
                    int flip = (panelIndex >= 4) ? -1 : 1;

                    float calcNowOpa = Mathf.Min(postionPow, borderPow) / borderPow;
                    Color c = Color.white;
                    c.a = calcNowOpa;
                    for (int i = 0; i < controlObj.cornerObj.Length; ++i)
                    {
                        controlObj.cornerObj[i].lightPanelTF.localPosition = controlObj.cornerObj[i].lightPanelStartPos;
                        controlObj.cornerObj[i].startEff.transform.localScale = 
                                new Vector3(0.5f * calcNowOpa, 0.5f * calcNowOpa, 1f);
                        controlObj.cornerObj[i].startEff.baseObj.color = c;
                    }

                    for (int i = 0; i < controlObj.lineShutter.Length; ++i)
                    {
                        controlObj.lineShutter[i].baseObj.color = c;
                    }

                    // 確定位置により必要な座標の設定
                    DecideShutter(0f);
                }
                else
                {
                    // 開始前だったら、出現開始設定
                    if (borderPow > oldPostionPow)
                    {
                        // Runs only on the update where postionPow crosses borderPow, because
                        // oldPostionPow is the previous update's ratio. It swaps the start effect
                        // for the main particle effect and, for holds, shows the hold lines, tails
                        // and tail bars.
                        for (int i = 0; i < controlObj.cornerObj.Length; ++i)
                        {
                            controlObj.cornerObj[i].lightPanelTF.FindChild("MainEff").gameObject.SetActive(true);
                            controlObj.cornerObj[i].startEff.gameObject.SetActive(false);
                            if (putMusicData.m_detachInterval != 0)
                            {
                                controlObj.cornerObj[i].holdLine.gameObject.SetActive(true);
                                controlObj.cornerObj[i].tailPanel.gameObject.SetActive(true);
                            }
                            else if (putMusicData.m_isNextConnect)
                            {

                            }
                        }

                        for (int i = 0; i < controlObj.lineShutter.Length; ++i)
                        {
                            controlObj.lineShutter[i].gameObject.SetActive(true);
                            if (putMusicData.m_detachInterval != 0)
                            {
                                controlObj.lineTailShutter[i].gameObject.SetActive(true);
                                controlObj.lineConnect[i].gameObject.SetActive(true);
                            }
                        }
                    }

                    // 判定ゾーンに入った
                    // 現在どこの位置か割合を再度求める
                    float multiNum = 1f - borderPow;
                    // Maps the second half onto 0 to 1 and clamps it. For example, postionPow 0.75
                    // gives 0.5, and any value of 1 or more gives 1, so the corners reach the
                    // centre at the hit time.
                    float calcNowPow = Mathf.Max(Mathf.Min((postionPow - borderPow), multiNum), 0f) / multiNum;
                    // 確定位置により必要な座標の設定
                    DecideShutter(calcNowPow);
                }
            }

            // The previous position is kept for the next frame's threshold check. The previous time
            // is kept at the top of this method for GetHitLag.
            oldPostionPow = postionPow;
        }

        /// <summary>
        /// ライン（Line、Corner）の値設定
        /// </summary>
        /// <param name="pow">座標の割合</param>
        private void DecideShutter(float pow)
        {
            // ライトパネルはピタッと付けておきたいので、
            // 先にこちらを設定してあげる
            for (int i = 0; i < controlObj.cornerObj.Length; ++i)
            {
                // Resetting to the start each call makes the move a plain interpolation: start +
                // (centre - start) × pow. For example, pow 0.5 puts the corner halfway.
                controlObj.cornerObj[i].lightPanelTF.localPosition = controlObj.cornerObj[i].lightPanelStartPos;
                Vector3 a = controlObj.cornerObj[i].lightPanelTF.position;
                controlObj.cornerObj[i].lightPanelTF.localPosition +=
                    (controlObj.cornerObj[i].lightPanelTargetPos - controlObj.cornerObj[i].lightPanelStartPos) * pow;
            }

            // バーは引っ付くように設定する
            Vector3 shutterPos = controlObj.cornerObj[0].lightPanelTF.localPosition;
            // The top bar follows corner 0's height and the bottom bar follows corner 2's, both
            // horizontally centred on the target x.
            shutterPos.x = controlObj.cornerObj[0].lightPanelTargetPos.x;
            controlObj.lineShutter[0].transform.localPosition = shutterPos;
            shutterPos = controlObj.cornerObj[2].lightPanelTF.localPosition;
            shutterPos.x = controlObj.cornerObj[2].lightPanelTargetPos.x;
            controlObj.lineShutter[1].transform.localPosition = shutterPos;

            // During the approach the tail grows with pow but never beyond holdAddPow.
            if (putMusicData.m_detachInterval != 0)
            {
                // ホールドの座標を設定していく
                DecideLineByHold(Mathf.Min(holdAddPow, pow), false);
            }
        }

        /// <summary>
        /// ライン(Line、Corner)の値設定(ホールド)
        /// </summary>
        /// <param name="pow">割合</param>
        private void DecideLineByHold(float pow, bool isClose)
        {
            for (int i = 0; i < controlObj.cornerObj.Length; ++i)
            {
                // The tail offset is local to the corner panel and points back from the centre
                // toward the start, scaled by pow. At pow 0 it sits on the panel itself.
                Vector3 des = (controlObj.cornerObj[i].lightPanelStartPos - controlObj.cornerObj[i].lightPanelTargetPos) * pow;
                controlObj.cornerObj[i].holdLine.baseObj.SetElement(1, des);
                controlObj.cornerObj[i].tailPanel.transform.localPosition = des;
            }

            Vector3 tmp = controlObj.cornerObj[0].tailPanel.transform.localPosition 
                        + controlObj.cornerObj[0].lightPanelTF.localPosition;
            // While approaching, the tail bar sits a full StartOffset beyond the tail. While
            // closing, the gap shrinks with pow. For example, closePow 0.3 gives 0.09.
            tmp.y += StartOffset * ((isClose == false) ? 1f : pow);
            tmp.x = controlObj.cornerObj[0].lightPanelTargetPos.x;
            controlObj.lineTailShutter[0].transform.localPosition = tmp;
            tmp = controlObj.cornerObj[2].tailPanel.transform.localPosition 
                + controlObj.cornerObj[2].lightPanelTF.localPosition;
            tmp.x = controlObj.cornerObj[2].lightPanelTargetPos.x;
            tmp.y -= StartOffset * ((isClose == false) ? 1f : pow);
            controlObj.lineTailShutter[1].transform.localPosition = tmp;

            // 不自然に移動が速くなることへの対処
            float limit = 0.4f;
            var pos = controlObj.lineShutter[0].transform.localPosition;
            float sa = Mathf.Abs(pos.y - controlObj.lineTailShutter[0].transform.localPosition.y);
            // Only the top pair's gap is measured, and both pairs get the same y scale. For
            // example, a gap of 0.1 gives a scale of 0.25. Scales return to 1 in SetUpByDefault.
            if (sa < limit)
            {
                var scale = new Vector3(1f, sa / limit, 1f);
                controlObj.lineTailShutter[0].transform.localScale = scale;
                controlObj.lineShutter[0].transform.localScale = scale;

                scale = new Vector3(1f, sa / limit, 1f);
                controlObj.lineTailShutter[1].transform.localScale = scale;
                controlObj.lineShutter[1].transform.localScale = scale;
            }

            // Line
            for (int i = 0; i < controlObj.lineShutter.Length; ++i)
            {
                Vector3 v = controlObj.lineShutter[i].transform.localPosition;
                // Each connecting line runs from the main bar to the tail bar, both pinned to the
                // panel centre's x.
                v.x = panelCorePos.x;
                controlObj.lineConnect[i].baseObj.SetPosition(0, v);

                v = controlObj.lineTailShutter[i].transform.localPosition;
                v.x = panelCorePos.x;
                controlObj.lineConnect[i].baseObj.SetPosition(1, v);
            }
        }

        /// <summary>
        /// 長押し開始
        /// </summary>
        public void HoldAction()
        {
            // From now on UpdateAction takes the hold branch. DecideShutter(1) snaps the corners
            // to the centre.
            holdFlag = true;

            DecideShutter(1f);

            controlObj.pressEffect.transform.localPosition = panelCorePos;
            controlObj.pressEffect.gameObject.SetActive(true);
        }

        /// <summary>
        /// ヒット位置とヒット座標との補正値を取得
        /// 1フレームで上下ラインに補正値が生じた場合は補正値を無しにする
        /// </summary>
        /// <returns>チップ中心とタイミング値の補正値</returns>
        public long GetHitLag()
        {
            // Before a hold the reference is the hit time; during a hold it is the detach time.
            long hitTime = (holdFlag == false) ? putMusicData.m_hitTime : putMusicData.m_detachTime;

            // A reference time inside the last update interval (oldTime, nowTime] counts as exact.
            if (hitTime <= nowTime && hitTime > oldTime)
                return 0;

            // Otherwise it returns the signed gap from whichever update time is closer. For
            // example, hit 1000, old 950 and now 980 return -20. Hit 1000, old 1010 and now 1030
            // return 10.
            long hitRet = (Mathf.Abs((float)(hitTime - nowTime)) <= Mathf.Abs((float)(hitTime - oldTime)))
                            ? nowTime - hitTime : oldTime - hitTime;

            return hitRet;
        }

        public Vector3 GetCornerPos(int index)
        {
            // This is the current local position, which moves during the approach.
            return controlObj.cornerObj[index].lightPanelTF.localPosition;
        }

        public Vector3 GetStartCornerPos(int index)
        {
            // Recomputes the same start position as SetUpByDefault from the stored vertices,
            // without moving any object.
            var ret = panelVerticesInfo[index].vert;

            int flip = (index % 2 != 0) ? -1 : 1;
            int flipTateIdx = (index >= 2) ? -1 : 1;

            ret += new Vector3(StartOffset * flip, -StartOffset * flipTateIdx, 0f);
            return ret;
        }

        public float GetStartEffectAlpha()
        {
            // All corners get the same colour during the fade, so corner 0 stands for every
            // corner.
            return controlObj.cornerObj[0].startEff.baseObj.color.a;
        }

        public bool IsAction()
        {
            return isAction;
        }

        public bool IsMoveAction()
        {
            // True once the chip is in its moving half or holding.
            return isAction && (borderPow <= postionPow || holdFlag);
        }
    }

    /// <summary>
    /// チップ配置用のデータ
    /// </summary>
    public class PutChipData
    {
        // 配置された時間(ライン接触してから判定が始まるまでの時間)
        public int m_index;                     // チップのインデックス
        public long m_startTime;                // 流れ始める時間
        public long m_hitInterval;              // デフォルト判定
        public long m_detachInterval;           // 長押し判定(0時無し)
        public bool m_isSync;                   // 同時押し判定がある
        public bool m_isNextConnect;            // 次の単発と繋がっている
        public bool m_isEndConnect;             // 次の長押しの終端と繋がっている
        public long m_hitTime;                  // 判定始まり時間
        public long m_detachTime;               // 離す判定時間
        public List<RhythmSkillController.SkillData> m_tapSkill;  // タップで使うスキル
        public bool m_isTapSkill = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PutChipData(int index, long st, long ht, long dtt, bool sync, bool nxtct, bool endct, 
                           List<RhythmSkillController.SkillData> tapSkill)
        {
            // プロパティセット
            m_startTime = st;
            m_hitInterval = ht;
            m_detachInterval = dtt;
            m_isSync = sync;
            m_isNextConnect = nxtct;
            m_isEndConnect = endct;

            // Absolute times from relative intervals. For example, start 1000, hit interval 800
            // and detach interval 400 give hit 1800 and detach 2200.
            m_hitTime = m_startTime + m_hitInterval;
            m_detachTime = m_startTime + m_hitInterval + m_detachInterval;
            m_tapSkill = tapSkill;
            // tapSkill must not be null, because Count is read unconditionally.
            m_isTapSkill = (m_tapSkill.Count > 0);
            m_index = index;
        }
    }

    /// <summary>
    /// Per-chip timing and judgement state. Unlike PutChipData, its times are derived backwards
    /// from the hit time.
    /// </summary>
    public class RhythmChipData
    {
        public readonly int m_panelIndex;

        public readonly long m_hitTime;     // ヒットタイプ
        public readonly long m_includeTime;  // ノートを表示する時間
        public readonly long m_holdTime;     // 長押しの時間
        public readonly bool m_isSync;       // 同期判定がある
        public readonly bool m_isNextConnect; // 次の単発と繋がっている
        public readonly bool m_isEndConnect;  // 次の長押しの終端と繋がっている
        public readonly int m_rowIndex;        // 配置されている列番号
        public readonly MusicalData.Segment m_segment; // 属しているセグメント
        public readonly long m_startTime;     // 移動開始時間
        public readonly long m_detachTime;    // プレッシャーを離す時間

        public RhythmChipData(int pi, long ht, long it, long hold, bool sync, 
                              int ri, bool nxtct, bool endct, MusicalData.Segment segment)
        {
            // プロパティセット
            m_panelIndex = pi;
            m_hitTime = ht;
            m_includeTime = it;
            m_holdTime = hold;
            m_isSync = sync;
            m_isNextConnect = nxtct;
            m_isEndConnect = endct;
            m_rowIndex = ri;
            m_segment = segment;

            // For example, hit 5000, include time 1200 and hold 0 give start 3800 and detach 5000.
            m_startTime = m_hitTime - m_includeTime;
            m_detachTime = m_hitTime + hold;

            // A new chip starts waiting, with no result and no hold result.
            m_oldChipState = ChipResultState.CRS_POLLING;
            m_state = State.ST_STAY;
            m_result = null;
            m_holdNoteResult = MusicalData.NoteResult.NO;
        }

        public enum State
        {
            ST_STAY = 0,         // 待機
            ST_ACTIVE = 1,       // 動作中
            ST_RESOLVED = 2      // 処理済み
        };
        public State m_state;   // チップ状態
        public ChipResultState m_oldChipState;

        public interface ResultIF {
            ChipResultData result { get; }
        }
        public ResultIF m_result;   // 現在の判定結果

        public MusicalData.NoteResult m_holdNoteResult; // 長押し即終了用
        public List<RhythmSkillController.SkillData> m_tapSkill = new List<RhythmSkillController.SkillData>();//タップ判定スキル

        /// <summary>
        /// ステータスなどの初期化
        /// </summary>
        public void Reset()
        {
            // ステータス、判定結果フラグの無効化
            m_state = State.ST_STAY;
            // Clears only the state and the result. m_oldChipState and m_holdNoteResult keep their
            // values.
            m_result = null;
        }
    }
}
