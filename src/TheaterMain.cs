/*
 * Runs the idle theater floor. Setting loads the player's visitor and gift lists, caches scene
 * objects and effect pools, and seats one VisitorMain per saved visitor, or eight fixed
 * placeholders in the tutorial. Each seated visitor goes into TheaterComponent.activeVisitorList
 * and its FruitMain into m_fruitList. Update then, depending on menu mode, drives the shared fruit
 * and visitor scale pulses, the fruit-bearing check each time now() changes, random idle actions
 * and the 15-second switch to theater look. Static helpers convert between screen, floor and
 * isometric cell coordinates using scale and floor height cached by Setting, so Setting must run
 * before them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//専用屋敷背景メイン
public class TheaterMain : MonoBehaviourCtrl
{
    /// <summary>
    /// Isometric tile size in pixels; one cell step moves half of it (64, 32), as CELL_ADD_X and
    /// CELL_ADD_Y show.
    /// </summary>
    public const int TILE_W = 128;

    public const int TILE_H = 64;

    public const int FLOOR_W = 1152;

    public const int FLOOR_H = 576;

    public const float FLOOR_OFS_X = 0;

    public const float FLOOR_OFS_Y = 328.0f;

    /// <summary>
    /// Floor grid is 9 by 9 cells; IsActiveCellIdx tests against the literal 9, which equals these
    /// values.
    /// </summary>
    public const int CELL_NUM_W = 9;

    public const int CELL_NUM_H = 9;

    public const int CELL_DEPTH = 5;

    /// <summary>
    /// Per step of the cell x index the floor position moves +64 in x and -32 in y;
    /// CellIdxToFloorPosition uses these numbers and CELL_ZERO_Y (256) as literals.
    /// </summary>
    public const float CELL_ADD_X = 64.0f;

    public const float CELL_ADD_Y = -32.0f;

    public const float CELL_ZERO_X = 0;

    public const float CELL_ZERO_Y = 256.0f;

    /// <summary>
    /// GetSpeechDepth and ResetSpeechDepth use 200 and a step of 2 as literals matching these two
    /// constants.
    /// </summary>
    public const int SPEECH_BASE_DEPTH = 200;

    public const int SPEECH_DEPTH_SIZE = 2;

    private static int[] friendSetIdx = new int[] { 8, 4, 0, 5, 16, 12, 13, 17, 28, 21, 25, 29 };

    private const int VISITOR_FREND_MAX_ST = 2;

    private const int VISITOR_OTHER_MAX_ST = 2;

    //放置ビジター
    public GameObject[] visitorPool;

    public GameObject[] visitorLines;

    public GameObject floorCursor;

    public NGUIParticle effectStar;

    private FloorAttr[,] m_FlrAttrMap;

    private MenuController m_menuController;

    private TutorialMenuController m_tutorialMenuController;

    private DragTransform m_dragTransrorm;

    private TweenPosition m_TweenMove;

    private GameObject m_effectLight;

    /// <summary>
    /// Static copies shared by the static coordinate helpers; every Setting call overwrites them,
    /// so the last instance set up wins.
    /// </summary>
    private static float m_floorY;

    private static Vector3 m_ui_scale;

    private static NGUIParticle m_effectStar;

    private ArrayList m_fruitList;

    /// <summary>
    /// Tween components on this object; index 0 drives the fruit scale and index 1 the visitor
    /// scale, so at least two are needed once Update runs.
    /// </summary>
    private TweenParam[] m_tweenParams;

    private bool m_isDisp;

    private float m_count;

    private Transform[] m_aulaObjects;

    private Camera m_uiCam;

    private LocalUserStatus m_userStatus;

    /// <summary>
    /// Last depth handed out by GetSpeechDepth, kept within 200 to 999.
    /// </summary>
    private int m_speechDepth;

    /// <summary>
    /// Speeches currently shown; DispSpeechOrder raises it up to rimitSpeechNum and
    /// FinishSpeechDisp lowers it.
    /// </summary>
    private int m_speechNum;

    /// <summary>
    /// Initial from/to of m_TweenMove, saved in Setting so OnFinishedTweenMove can restore them.
    /// </summary>
    private Vector3 m_tweenMoveFrom;

    private Vector3 m_tweenMoveTo;

    /// <summary>
    /// Value of playerBasic.now() at the last fruit check; Update checks again only when now()
    /// returns a different value.
    /// </summary>
    private int m_prevFruitElapSec;

    public int rimitSpeechNum;

    public bool m_isTutorial;

    /// <summary>
    /// Seconds in MAIN mode since the last tap; reaching 15 switches to theater look.
    /// </summary>
    private float m_theaterLookTime;

    private const float AUTO_THEATER_LOOK_TIME = 15f;

    /// <summary>
    /// Count units still to wait after coming back to MAIN or THEATER_LOOK before the look timer
    /// and fruit checks resume.
    /// </summary>
    private float m_workDelay;

    /// <summary>
    /// Local view of the player's visitor and gift lists, fetched again from UserStatus on each
    /// Load.
    /// </summary>
    public class LocalUserStatus
    {
        public List<VisitorData> m_visitorList;

        public List<GiftData.GiftItem> m_giftItemList;

        public void Load()
        {
            this.m_visitorList = Singleton<UserStatus>.GetInstance().visitorList;
            // With no visitor list a single default visitor with index 1 is used, so seat slot 0
            // still gets filled.
            if (this.m_visitorList == null)
            {
                this.m_visitorList = new List<VisitorData>();
                VisitorData visitorData = new VisitorData();
                visitorData.index = 1;
                this.m_visitorList.Add(visitorData);
            }
            // A missing gift list becomes an empty one, so callers can iterate it without a null
            // check.
            this.m_giftItemList = Singleton<UserStatus>.GetInstance().giftItemList;
            if (this.m_giftItemList == null)
            {
                this.m_giftItemList = new List<GiftData.GiftItem>();
            }
        }
    }

    /// <summary>
    /// Flattens visitor seats from the line objects into one array; VisitorDisp reads slot index -
    /// 1 for a visitor with that index.
    /// </summary>
    public class VisitarLine
    {
        public const int LINE_VISITOR_NUM = 10;

        public VisitorMain[] all;

        /// <summary>
        /// Reads lines_[0] to lines_[2] only, so lines_ needs at least three entries. Visitors go
        /// in line order, then in each line's child order. GetComponentsInChildren without
        /// arguments skips inactive objects, so only visitors active at this moment are collected.
        /// </summary>
        public void Setting(GameObject[] lines_)
        {
            VisitorMain[] line0Visitors = lines_[0].GetComponentsInChildren<VisitorMain>();
            VisitorMain[] line1Visitors = lines_[1].GetComponentsInChildren<VisitorMain>();
            VisitorMain[] line2Visitors = lines_[2].GetComponentsInChildren<VisitorMain>();
            this.all = new VisitorMain[line0Visitors.Length + line1Visitors.Length + line2Visitors.Length];
            int num = 0;
            for (int i = 0; i < line0Visitors.Length; i++)
            {
                this.all[num] = line0Visitors[i];
                num++;
            }
            for (int j = 0; j < line1Visitors.Length; j++)
            {
                this.all[num] = line1Visitors[j];
                num++;
            }
            for (int k = 0; k < line2Visitors.Length; k++)
            {
                this.all[num] = line2Visitors[k];
                num++;
            }
        }

        public void SettingNoActive(GameObject[] lines_)
        {
            // Assumes ten seats per line, the value of LINE_VISITOR_NUM.
            int num = lines_.Length * 10;
            this.all = new VisitorMain[num];
            for (int i = 0; i < (int)lines_.Length; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    int seatIdx = i * 10 + j;
                    this.all[seatIdx] = lines_[i].transform.SafeFind("chair_" + seatIdx + "/Visitor_" + seatIdx).GetSafeComponent<VisitorMain>();
                }
            }
        }

        /// <summary>
        /// Hides every collected seat; VisitorDisp then shows only the seats its data names.
        /// </summary>
        public void AllVisitarDispOff()
        {
            for (int i = 0; i < (int)this.all.Length; i++)
            {
                this.all[i].gameObject.SetActive(false);
            }
        }
    }

    private struct FloorAttr
    {
        public bool isGuest;
    }

    private void Awake()
    {
    }

    public void Setting()
    {
        // A non-null m_userStatus marks setup as done, so later calls return at once.
        if (this.m_userStatus != null)
        {
            return;
        }
        this.m_userStatus = new LocalUserStatus();
        this.m_userStatus.Load();
        this.m_menuController = Singleton<TheaterComponent>.GetInstance().menuCtrl;
        // Without a MenuController the tutorial controller is used, and m_isTutorial is set below.
        if (this.m_menuController == null)
        {
            this.m_tutorialMenuController = Singleton<TheaterComponent>.GetInstance().tutorialMenuCtrl;
        }
        // The camera and the UI scale are both read from the object three levels above this one,
        // so the hierarchy depth matters.
        this.m_uiCam = base.transform.parent.parent.parent.GetComponent<Camera>();
        Transform floorObjectsParent = null;
        if (this.m_menuController != null)
        {
            floorObjectsParent = this.m_menuController.GetFloorObjectsParent();
        }
        else
        {
            floorObjectsParent = this.m_tutorialMenuController.GetFloorObjectsParent();
            this.m_isTutorial = true;
        }
        // Registers effect pools on TheaterComponent; EffectAddEp is searched under this object,
        // the others under the floor objects parent of the active controller.
        Singleton<TheaterComponent>.GetInstance().addEpParticleCtrl = Extensions.SafeFind(base.transform, "EffectAddEp").GetSafeComponent<NGUIParticlePool>();
        Singleton<TheaterComponent>.GetInstance().effectFruitHitCtrl = Extensions.SafeFind(floorObjectsParent, "EffectFruitHit").GetSafeComponent<NGUIParticlePool>();
        Singleton<TheaterComponent>.GetInstance().effectFruitMoveCtrl = Extensions.SafeFind(floorObjectsParent, "EffectFruitMove").GetSafeComponent<NGUIParticlePool>();
        Singleton<TheaterComponent>.GetInstance().effectGetPresentBoxCtrl = Extensions.SafeFind(floorObjectsParent, "EffectGetPresentBox").GetSafeComponent<NGUIParticle>();
        // Two aura effect slots; IsFreeAulaObject and GetAulaObject treat an inactive slot as
        // free.
        this.m_aulaObjects = new Transform[2];
        this.m_aulaObjects[0] = base.transform.SafeFind("FloorObjects/EffectAula00");
        this.m_aulaObjects[1] = base.transform.SafeFind("FloorObjects/EffectAula01");
        this.m_dragTransrorm = base.transform.GetSafeComponent<DragTransform>();
        this.m_TweenMove = base.transform.GetSafeComponent<TweenPosition>();
        this.m_tweenMoveFrom = this.m_TweenMove.from;
        this.m_tweenMoveTo = this.m_TweenMove.to;
        this.m_fruitList = new ArrayList();
        // Floor height used by PositionToCellIdx, cached from the local y at setup time.
        TheaterMain.m_floorY = base.transform.localPosition.y;
        TheaterMain.m_ui_scale = base.transform.parent.parent.parent.localScale;
        TheaterMain.m_effectStar = this.effectStar;
        this.m_isDisp = false;
        this.m_count = 0f;
        // Starting values match ResetSpeechDepth and an empty speech count.
        this.m_speechDepth = 200;
        this.m_speechNum = 0;
        this.m_tweenParams = base.transform.GetComponents<TweenParam>();
        // Seats visitors now; needs m_userStatus and m_fruitList, which are created above.
        this.VisitorDisp(true);
        if (!this.m_isTutorial)
        {
            this.m_menuController.LoadTheaterLayoutToStart();
        }
        // Starts the fruit-check clock at the current time, so Update checks only after now()
        // moves on.
        this.m_prevFruitElapSec = Singleton<UserStatus>.GetInstance().playerBasic.now();
    }

    private void OnEnable()
    {
        // Refreshes the lists on re-enable; before Setting has run there is nothing to refresh.
        if (this.m_userStatus != null)
        {
            this.m_userStatus.Load();
        }
    }

    //対象を成熟させる
    public void OrderCheckVisitorBearFruit()
    {
        // Checks at once instead of waiting for Update to see now() change.
        this.CheckVisitorBearFruit(Singleton<UserStatus>.GetInstance().playerBasic.now());
    }

    //全ビジターデータを再設定
    public void UpdateAllVisitorData()
    {
        this.m_userStatus.Load();
        // Each saved visitor is matched to activeVisitorList[index - 1], which relies on that
        // entry being the visitor's own seat.
        foreach (VisitorData mVisitorList in this.m_userStatus.m_visitorList)
        {
            VisitorMain item = (VisitorMain)Singleton<TheaterComponent>.GetInstance().activeVisitorList[mVisitorList.index - 1];
            item.SetVisitorData(mVisitorList);
        }
    }

    public LocalUserStatus GetLocalUserStatus()
    {
        return this.m_userStatus;
    }

    public void SetDragTransformEnable(bool flag_)
    {
        // Pending drag input is cleared before switching, so a drag begun earlier does not carry
        // over.
        this.m_dragTransrorm.InputClear();
        this.m_dragTransrorm.enabled = flag_;
    }

    public TweenPosition GetTweenMove()
    {
        return this.m_TweenMove;
    }

    public GameObject[] GetVisitorLines()
    {
        return this.visitorLines;
    }

    public ArrayList GetFruitList()
    {
        return this.m_fruitList;
    }

    public bool IsFreeAulaObject()
    {
        // True while at least one of the two aura slots is inactive; & evaluates both sides.
        return !(this.m_aulaObjects[0].gameObject.activeSelf & this.m_aulaObjects[1].gameObject.activeSelf);
    }

    public Transform GetAulaObject()
    {
        // Returns slot 0 if inactive, else slot 1 if inactive, else null.
        if (!this.m_aulaObjects[0].gameObject.activeSelf)
        {
            return this.m_aulaObjects[0];
        }
        if (!this.m_aulaObjects[1].gameObject.activeSelf)
        {
            return this.m_aulaObjects[1];
        }
        return null;
    }

    public void OnFinishedTweenMove()
    {
        this.m_TweenMove.from = this.m_tweenMoveFrom;
        this.m_TweenMove.to = this.m_tweenMoveTo;
    }

    public void DispEffectLight(bool isDisp_)
    {
        if (this.m_effectLight != null)
        {
            this.m_effectLight.SetActive(isDisp_);
        }
    }

    //ビジター放置を開始
    public void VisitorDisp(bool isDisp_)
    {
        int num;
        // Lines are shown or hidden first; when hiding, only the line objects and m_isDisp change.
        for (int i = 0; i < (int)this.visitorLines.Length; i++)
        {
            this.visitorLines[i].SetActive(isDisp_);
        }
        TheaterMain.VisitarLine visitarLine = new TheaterMain.VisitarLine();
        visitarLine.Setting(this.visitorLines);
        if (isDisp_)
        {
            // Reload so the latest visitor list is used; all seats are hidden first and only those
            // named in the data are shown again.
            this.m_userStatus.Load();
            visitarLine.AllVisitarDispOff();
            if (!this.m_isTutorial)
            {
                // Each saved visitor takes seat index - 1, e.g. index 3 goes to all[2]; the seat
                // is activated and given its data, then the visitor and its child Fruit are
                // appended to the shared lists.
                using (List<VisitorData>.Enumerator enumerator = this.m_userStatus.m_visitorList.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        VisitorData current = enumerator.Current;
                        if (current.visitorType != VisitorData.VISITOR_TYPE.NONE)
                        {
                            Debug.Log("set user visitor : index = " + (current.index - 1));
                        }
                        VisitorMain item = visitarLine.all[current.index - 1];
                        item.gameObject.SetActive(true);
                        item.Setting(current);
                        Singleton<TheaterComponent>.GetInstance().activeVisitorList.Add(item);
                        FruitMain fruit = item.transform.SafeFind("Fruit").GetSafeComponent<FruitMain>();
                        this.m_fruitList.Add(fruit);
                    }
                }
            }
            else
            {
                // The tutorial seats eight fixed placeholder visitors, indices 1 to 8, in slots 0
                // to 7.
                for (num = 0; num < 8; num++)
                {
                    VisitorData visitorData = new VisitorData()
                    {
                        index = num + 1,
                        rarity = VisitorData.DROP_RARITY.NORMAL,
                        visitorType = VisitorData.VISITOR_TYPE.NONE,
                        assetType = AssetData.TYPE.EMOTIONAL,
                        assetNum = 10
                    };
                    VisitorMain visitorMain = visitarLine.all[visitorData.index - 1];
                    visitorMain.gameObject.SetActive(true);
                    visitorMain.Setting(visitorData);
                    Singleton<TheaterComponent>.GetInstance().activeVisitorList.Add(visitorMain);
                    FruitMain fruitMain = visitorMain.transform.SafeFind("Fruit").GetSafeComponent<FruitMain>();
                    this.m_fruitList.Add(fruitMain);
                }
            }
        }
        // Update does nothing while this is false.
        this.m_isDisp = isDisp_;
    }

    //全てのビジターのネームセット表示の有無
    public void SetDispAllName(bool flag_)
    {
        foreach (VisitorMain activeVisitor in Singleton<TheaterComponent>.GetInstance().activeVisitorList)
        {
            activeVisitor.SetNameDisp(flag_);
        }
    }

    public void DispFloorCursor(bool isActive_)
    {
        this.floorCursor.SetActive(isActive_);
    }

    public void SetFloorCursorCellPos(Vector2 idx_)
    {
        // idx_ is (x, y) in cells; CellIdxToFloorPosition gives the mapping.
        this.floorCursor.transform.localPosition = TheaterMain.CellIdxToFloorPosition(idx_);
    }

    public static Vector3 GetUIScale()
    {
        return TheaterMain.m_ui_scale;
    }

    public static Vector3 GetFloorPosition(Vector3 pos_)
    {
        // Divides by the UI scale cached in Setting and leaves z at 0, e.g. scale 0.5 turns (10,
        // 20) into (20, 40).
        Vector3 floorPos = Vector3.zero;
        floorPos.x = pos_.x / TheaterMain.m_ui_scale.x;
        floorPos.y = pos_.y / TheaterMain.m_ui_scale.y;
        return floorPos;
    }

    public static bool IsActiveCellIdx(Vector2 idx_)
    {
        // Valid cells have both coordinates from 0 up to but not including 9, so (8, 8) passes and
        // (9, 0) or (-1, 2) fail.
        if (idx_.x >= 9f || idx_.y >= 9f || idx_.x < 0 || idx_.y < 0)
        {
            return false;
        }
        return true;
    }

    public static Vector2 PositionToCellIdx(Vector3 pos_)
    {
        // Shifts y so the floor origin is at 0; Screen.height / 2 is integer division.
        pos_.y = pos_.y - (TheaterMain.m_floorY + (float)(Screen.height / 2));
        // Splits the position along the two isometric axes, and (int) truncates toward zero. E.g.
        // after the shift, (128, 0) gives row 1 and col 1 and returns (1, -1); (64, 32) gives row
        // 1 and col 0 and returns (0, -1).
        int rowIdx = (int)((pos_.x + pos_.y * 2f) / 128f);
        int colIdx = (int)((pos_.x - pos_.y * 2f) / 128f);
        return new Vector2((float)colIdx, (float)(rowIdx * -1));
    }

    //セル座標に対応するフロア座標を出力
    public static Vector3 CellIdxToFloorPosition(Vector2 idx_)
    {
        // Each x step adds (64, -32) and each y step adds (-64, -32) to the origin (0, 256). E.g.
        // (0, 0) gives (0, 256), (1, 0) gives (64, 224), (0, 1) gives (-64, 224) and (8, 8) gives
        // (0, -256).
        Vector3 floorPos = Vector3.zero;
        floorPos.x = 0f + 64f * idx_.x;
        floorPos.y = 256f - 32f * idx_.x;
        floorPos.x = floorPos.x - 64f * idx_.y;
        floorPos.y = floorPos.y - 32f * idx_.y;
        return floorPos;
    }

    public static void ExecEffectStar()
    {
        // Does nothing until Setting has stored the star effect.
        if (TheaterMain.m_effectStar == null)
        {
            return;
        }
        TheaterMain.m_effectStar.EmissionUsePool();
    }

    private void CheckVisitorBearFruit(int now_)
    {
        // Visitors already holding fruit are skipped; the rest bear fruit once nextHarvestDate is
        // at or before now_, e.g. harvest 1000 with now 1000 fires, while harvest 1001 waits.
        foreach (VisitorMain activeVisitor in Singleton<TheaterComponent>.GetInstance().activeVisitorList)
        {
            if (activeVisitor.IsFruit())
            {
                continue;
            }
            int harvestDate = activeVisitor.GetVisitorData().nextHarvestDate;
            if (harvestDate > now_)
            {
                continue;
            }
            Debug.Log(string.Concat("fruit! :now ", now_, ":time ", harvestDate));
            activeVisitor.BearFruit();
        }
    }

    //ビジターのシェイクステート実行
    private void ExecVisitorIdleAction()
    {
        int count = Singleton<TheaterComponent>.GetInstance().activeVisitorList.Count;
        // Random.Range with int bounds excludes the upper one, so this gives 1 to count - 1
        // actions; with count 1 it returns 1.
        count = UnityEngine.Random.Range(1, count);
        int loopCount = 0;
        while (count > 0)
        {
            loopCount++;
            if (loopCount >= 100)
            {
                Debug.LogWarning("safeBreak: " + base.name + "->ExecShortAction");
                break;
            }
            // Visitors are drawn with replacement, so one may act more than once; the 100-pass cap
            // ends the loop regardless.
            int visitorIdx = UnityEngine.Random.Range(0, Singleton<TheaterComponent>.GetInstance().activeVisitorList.Count);
            VisitorMain item = (VisitorMain)Singleton<TheaterComponent>.GetInstance().activeVisitorList[visitorIdx];
            if (item != null)
            {
                item.transform.GetSafeComponent<VisitorIdleAction>().Action();
            }
            count--;
        }
    }

    public int GetSpeechDepth()
    {
        // Steps by 2 before returning, so the first call after a reset returns 202; from 998 the
        // next value clamps to 999 and stays there.
        this.m_speechDepth = Mathf.Clamp(this.m_speechDepth + 2, 200, 999);
        return this.m_speechDepth;
    }

    public bool DispSpeechOrder()
    {
        // Each true result must be matched by one FinishSpeechDisp call, or the count never drops
        // back; a rimitSpeechNum of 0 or less refuses every request.
        if (this.m_speechNum >= this.rimitSpeechNum)
        {
            return false;
        }
        this.m_speechNum++;
        return true;
    }

    public void FinishSpeechDisp()
    {
        this.m_speechNum--;
    }

    public void ResetSpeechDepth()
    {
        this.m_speechDepth = 200;
    }

    //果実アニメスケール更新
    private void UpdateEffectFruit()
    {
        foreach (FruitMain mFruitList in this.m_fruitList)
        {
            // Every fruit takes the same scale, so all pulse together with tween 0.
            mFruitList.transform.localScale = this.m_tweenParams[0].value;
        }
    }

    //ビジターアニメスケール更新
    private void UpdateEffectVisitor()
    {
        // Visitor scale follows tween 1 only while that tween's object is active.
        if (!this.m_tweenParams[1].gameObject.activeSelf)
        {
            return;
        }
        foreach (VisitorMain activeVisitor in Singleton<TheaterComponent>.GetInstance().activeVisitorList)
        {
            activeVisitor.transform.localScale = this.m_tweenParams[1].value;
        }
        // Tutorial frames leave Update before reaching here, so m_menuController is set. In these
        // two modes a tap on a visitor starts its touch action.
        if (this.m_menuController.TheaterMode == MenuController.THEATER_MODE.THEATER_LOOK || this.m_menuController.TheaterMode == MenuController.THEATER_MODE.FRIEND_TEATER)
        {
            if (!Singleton<DorviTra>.GetInstance().IsTap())
            {
                return;
            }
            // The tap point is turned into world space with the UI camera; a collider must overlap
            // it, then a downward raycast from that point picks the object whose name is read.
            Vector2 tapPos = this.m_uiCam.ScreenToWorldPoint(Singleton<DorviTra>.GetInstance().GetTapPoint());
            Collider2D hitCollider = Physics2D.OverlapPoint(tapPos);
            if (!hitCollider)
            {
                return;
            }
            RaycastHit2D raycastHit2D = Physics2D.Raycast(tapPos, -Vector2.up);
            if (!raycastHit2D)
            {
                return;
            }
            // Names are split on '_', e.g. Visitor_12 yields index 12 into activeVisitorList;
            // other names are ignored.
            string[] nameParts = raycastHit2D.transform.name.Split("_"[0]);
            if (nameParts[0] == "Visitor")
            {
                int visitorIdx = int.Parse(nameParts[1]);
                VisitorMain item = (VisitorMain)Singleton<TheaterComponent>.GetInstance().activeVisitorList[visitorIdx];
                item.TouchActionBegin();
                return;
            }
        }
    }

    public void SetDispVisitarFruit(bool flag_)
    {
        // Skips inactive fruit and fruit that is in its get action.
        foreach (FruitMain fruitList in this.GetFruitList())
        {
            if (!fruitList.gameObject.activeSelf)
            {
                continue;
            }
            if (fruitList.IsExecGetAction())
            {
                continue;
            }
            fruitList.DispSprite(flag_);
        }
    }

    //放置屋敷に戻る時間判定
    private void CheckTheaterLook()
    {
        // The timer runs only in MAIN with no pending mode order; any tap resets it.
        if (this.m_menuController.TheaterMode != MenuController.THEATER_MODE.MAIN || this.m_menuController.IsTheaterModeOrder())
        {
            return;
        }
        if (Singleton<DorviTra>.GetInstance().IsTap())
        {
            this.m_theaterLookTime = 0f;
        }
        // Time.deltaTime counts real seconds, so 15 untouched seconds trigger OnClickTheaterLook
        // and restart the timer.
        this.m_theaterLookTime += Time.deltaTime;
        if (this.m_theaterLookTime < 15f)
        {
            return;
        }
        this.m_theaterLookTime = 0f;
        this.m_menuController.OnClickTheaterLook();
    }

    private void Update()
    {
        // Pause and hidden state stop everything; the tutorial only pulses fruit.
        if (MonoBehaviourCtrl.IsPause())
        {
            return;
        }
        if (!this.m_isDisp)
        {
            return;
        }
        if (this.m_isTutorial)
        {
            this.UpdateEffectFruit();
            return;
        }
        // Friend theater only pulses visitors and plays idle actions.
        if (this.m_menuController.TheaterMode == MenuController.THEATER_MODE.FRIEND_TEATER)
        {
            this.UpdateEffectVisitor();
            this.m_count += Singleton<DorviTra>.GetInstance().GetCountValue();
            // Fires when the count lies within 1 past a multiple of 600, e.g. at 600, 1200 and so
            // on with steps of 1.
            if (this.m_count % 600f < 1f)
            {
                this.ExecVisitorIdleAction();
            }
            return;
        }
        // Modes ordered before MAIN in the enum skip the rest of the frame.
        if (this.m_menuController.TheaterMode < MenuController.THEATER_MODE.MAIN)
        {
            return;
        }
        if (Singleton<TheaterComponent>.GetInstance().menuCtrl.IsEtcMenuDisp || Singleton<TheaterComponent>.GetInstance().menuCtrl.IsJewelShopDisp)
        {
            return;
        }
        this.m_count += Singleton<DorviTra>.GetInstance().GetCountValue();
        // In any other mode the delay is refreshed to 30 count steps each frame. Back in MAIN or
        // THEATER_LOOK it drains by one step per frame, e.g. 30 frames with a constant step,
        // before the checks below resume.
        if (this.m_menuController.TheaterMode != MenuController.THEATER_MODE.MAIN && this.m_menuController.TheaterMode != MenuController.THEATER_MODE.THEATER_LOOK)
        {
            this.m_workDelay = Singleton<DorviTra>.GetInstance().GetCountValue() * 30f;
        }
        // A reserved mode change is applied and the rest of this frame is skipped.
        if (this.m_menuController.IsReserveNextTheaterMode())
        {
            this.m_menuController.ReflectReserveNextTheaterMode();
            return;
        }
        if (this.m_workDelay > 0f)
        {
            this.m_workDelay -= Singleton<DorviTra>.GetInstance().GetCountValue();
            return;
        }
        this.CheckTheaterLook();
        if (this.m_menuController.TheaterMode == MenuController.THEATER_MODE.MAIN)
        {
            // Fruit is checked once per change of now(), not every frame.
            int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
            if (this.m_prevFruitElapSec != now)
            {
                this.CheckVisitorBearFruit(now);
                this.m_prevFruitElapSec = now;
            }
            this.UpdateEffectFruit();
        }
        this.UpdateEffectVisitor();
        // Idle actions in MAIN use the same 600-count rhythm as friend theater.
        if (this.m_count % 600f < 1f && this.m_menuController.TheaterMode == MenuController.THEATER_MODE.MAIN)
        {
            this.ExecVisitorIdleAction();
        }
    }
}
