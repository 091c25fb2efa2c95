/*
 * Tracks which cells of a scroll list are visible while it moves. Init works out how many cells
 * fit in the clip area and hooks the scroll view's drag-start and stopped-moving events. It also
 * adds a 0.3 second tween and, when fitting is on, a ScrollListBuilderFitting component. Update
 * runs only while enabled, during a drag or a SetTweenScrollPos move. It recomputes the top index
 * from the position and, when that index changes, toggles cell visibility and raises the renew
 * callback. When movement ends, fitting, if on, snaps to the nearest cell.
 */
using UnityEngine;

/**
 * @class ScrollListBuilderUpdate
 * @brief ScrollListBuilderの管理クラス
 */
public class ScrollListBuilderUpdate : SystemCtrlBase
{
    ScrollListBuilder       m_builder;
    int                     m_clipActiveNum;
    int                     m_topIdx;
    EventDelegate           m_onRenewIndex;
    TweenBase               m_scrollTween;
    bool                    m_isScroll;
    Vector3                 m_from;
    Vector3                 m_move;
    Vector3                 m_to;
    EventDelegate           m_tweenScrollCb;
    ScrollListBuilderFitting m_fitting;


    public int ClipActiveNum {
        get { return m_clipActiveNum; }
    }

    public int TopIdx {
        get { return m_topIdx; }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public ScrollListBuilderUpdate Init(ScrollListBuilder builder_)
    {
        m_builder = builder_;

        if (m_builder.movement == UIScrollView.Movement.Horizontal) {
            // Whole cells plus one, truncated: a 350 clip over 100 cells gives 1 + 3.5 = 4.5,
            // stored as 4. Any other movement mode leaves the count at 0.
            m_clipActiveNum = (int)(1 + m_builder.clipSize.x / m_builder.listCellSize.x);
        } else if (m_builder.movement == UIScrollView.Movement.Vertical) {
            m_clipActiveNum = (int)(1 + m_builder.clipSize.y / m_builder.listCellSize.y);
        }

        Debug.Log("clipActiveNum = " + m_clipActiveNum);

        // リストの自動スクロールが終わる時にイベント呼び出し
        m_builder.ScrollView.onDragStarted    = OnScrollViewDragStarted;
        m_builder.ScrollView.onStoppedMoving  = OnScrollViewStoppedMoving;

        m_topIdx = 0;

        m_scrollTween = gameObject.AddComponent<TweenBase>();
        m_scrollTween.duration = 0.3f;
        m_scrollTween.animationCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);

        // フィッティング処理
        if (m_builder.isFitting == true) {
            m_fitting = gameObject.AddComponent<ScrollListBuilderFitting>();
            m_fitting.Init(m_builder, this);
        }

        // Kept off until a drag or a tweened scroll begins, so Update does no work while the list
        // is still.
        enabled = false;

        return this;
    }

    public ScrollListBuilderUpdate Reset()
    {
        // Only the index is cleared; cell visibility stays as it was until ClipObjectActive runs.
        m_topIdx = 0;
        return this;
    }

    public ScrollListBuilderUpdate SetOnRenewIndex(EventDelegate.Callback cb_)
    {
        // cb_ must be an instance method on a MonoBehaviour, since its target is cast to one and
        // the method is looked up again by name.
        m_onRenewIndex = new EventDelegate((MonoBehaviour)cb_.Target, cb_.Method.Name);
        return this;
    }

    // 表示オブジェクトのチェック
    public void ClipObjectActive()
    {
        foreach (var item in m_builder.CellListFull)
        {
            // Cells from the top index to the top index plus the count are shown, both ends
            // included, which is one more than the count: top 2 and count 4 show indexes 2 through
            // 6.
            if (item.Index < m_topIdx || item.Index > m_topIdx + m_clipActiveNum) {
                item.gameObject.SetActive(false);
            } else {
                item.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// ScrollViewのスクロールに対してドラッグが開始したときのイベント
    /// </summary>
    void OnScrollViewDragStarted()
    {
        enabled  = true;
    }

    /// <summary>
    /// ScrollViewの自動スクロールが終了した時のイベント
    /// </summary>
    void OnScrollViewStoppedMoving()
    {
        // While a tweened scroll is still running, its end is handled by CheckScroll, which also
        // starts fitting.
        if (m_scrollTween.enabled == true) {
            // スクロール中なので弾く
            return;
        }
        
        enabled = false;

        if (m_builder.isFitting == true) {
            // フィッティング処理の開始
            m_fitting.Begin();
        }
    }

    /// <summary>
    /// TopIdxを更新する
    /// </summary>
    public bool RenewTopIdx()
    {
        // Returns true only when the index really changes, so Update refreshes visibility and
        // raises callbacks only when a cell boundary is crossed.
        int topIdx = CalcTopIdx(transform.localPosition);
        if (topIdx == m_topIdx) {
            return false;
        }

        m_topIdx = topIdx;
        Debug.Log("Renew Top : " + m_topIdx);

        return true;
    }


    /// <summary>
    /// Indexを計算する
    /// </summary>
    public int CalcTopIdx(Vector3 virtualPos_)
    {
        float idx = 0;

        if (m_builder.movement == UIScrollView.Movement.Horizontal) {
            // Distance from the start along the scroll axis, in cells and truncated: 250 away with
            // 100 wide cells gives 2. The absolute value ignores direction, and other movement
            // modes give 0.
            idx = Mathf.Abs(virtualPos_.x - m_builder.StartPosition.x) / m_builder.listCellSize.x;
        } else if (m_builder.movement == UIScrollView.Movement.Vertical) {
            idx = Mathf.Abs(virtualPos_.y - m_builder.StartPosition.y) / m_builder.listCellSize.y;
        }

        return (int)idx;
    }

    /// <summary>
    /// Scrollの座標にTweenで移動する
    /// </summary>
    public void SetTweenScrollPos(Vector3 to_, EventDelegate.Callback cb_ = null)
    {
        m_from    = transform.localPosition;
        m_to      = to_;
        m_move    = m_to - m_from;

        m_scrollTween.ResetToBeginning();
        m_scrollTween.PlayForward();

        // Makes Update call CheckScroll every frame until the tween ends.
        m_isScroll = true;

        if (cb_ != null) {
            // Rebuilt from target and method name, so the same MonoBehaviour rule as in
            // SetOnRenewIndex applies.
            m_tweenScrollCb = new EventDelegate((MonoBehaviour)cb_.Target, cb_.Method.Name);
        }

        enabled = true;
    }

    /// <summary>
    /// Tween座標移動
    /// </summary>
    void CheckScroll()
    {
        if (m_scrollTween.enabled == true) {
            transform.localPosition       = m_from + m_move * m_scrollTween.tweenFactor;
            m_builder.Panel.clipOffset    = m_builder.ConvScrollPanelOffset(transform.localPosition);
        } else {
            // The final position is written as m_to itself rather than computed from the tween
            // factor.
            transform.localPosition    = m_to;
            m_builder.Panel.clipOffset = m_builder.ConvScrollPanelOffset(transform.localPosition);

            // With fitting on, Update stays enabled and the fitting component does the final snap.
            if (m_builder.isFitting == true) {
                // フィッティング処理の開始
                m_fitting.Begin();
            } else {
                enabled = false;
            }

            m_isScroll = false;
            // Runs after m_isScroll is cleared, and is dropped after one use.
            if (m_tweenScrollCb != null) { m_tweenScrollCb.Execute(); }
            m_tweenScrollCb = null;
        }
    }

    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {
        // Nothing is computed until Init has set the builder and the builder reports that it is
        // initialised.
        if (m_builder == null) {
            return;
        }

        if (m_builder.IsInit == false) {
            return;
        }

        // The tweened move runs first, so the top index below uses this frame's position.
        if (m_isScroll == true) { CheckScroll(); }

        bool bRenew = RenewTopIdx();

        if (bRenew == true) {
            ClipObjectActive();

            if (m_onRenewIndex != null) {
                m_onRenewIndex.Execute();
            }
        }
    }
}
