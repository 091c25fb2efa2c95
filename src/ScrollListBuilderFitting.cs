/*
 * Snaps a scroll list to the nearest cell once scrolling stops. ScrollListBuilderUpdate calls Init
 * once and later Begin. Begin picks the target cell from the current position and starts a 0.2
 * second ease-in-out tween. Update then moves the transform and the panel clip offset each frame,
 * and when the tween is no longer enabled it lands on the target, refreshes the top index and cell
 * visibility, and disables itself.
 */
using UnityEngine;

/**
 * @class ScrollListBuilderFitting
 * @brief ScrollViewのフィッティング処理
 */
public class ScrollListBuilderFitting : SystemCtrlBase
{
    ScrollListBuilder           m_builder;
    ScrollListBuilderUpdate     m_update;
    TweenBase                   m_tween;
    Vector3                     m_from;
    Vector3                     m_move;
    Vector3                     m_to;

    public void Init(ScrollListBuilder builder_, ScrollListBuilderUpdate update_)
    {
        m_builder = builder_;
        m_update  = update_;

        m_tween = gameObject.AddComponent<TweenBase>();
        m_tween.duration = 0.2f;
        m_tween.animationCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);

        // Kept off until Begin so Update never reads the tween or the unset from and to points.
        enabled = false;
    }

    public void Begin()
    {
        // Shifting a copy by half a cell makes the truncating CalcTopIdx round to the nearest
        // cell: with 100 wide cells and a position 130 left of the start, the copy sits 180 away
        // and gives index 1, while 160 left becomes 210 and gives index 2.
        var pos = transform.localPosition;
        if (m_builder.movement == UIScrollView.Movement.Horizontal) {
            pos.x -= m_builder.listCellSize.x / 2;
        } else if (m_builder.movement == UIScrollView.Movement.Vertical) {
            pos.y += m_builder.listCellSize.y / 2;
        } else {
            // Any other movement mode leaves the list where it is and the component disabled.
            return;
        }

        int idx   = m_update.CalcTopIdx(pos);
        m_from    = transform.localPosition;
        m_to      = m_builder.GetScrollLocalPosition(idx);
        m_move    = m_to - m_from;

        m_tween.ResetToBeginning();
        m_tween.PlayForward();

        enabled = true;
    }

    void Update()
    {
        if (m_tween.enabled == true) {
            transform.localPosition       = m_from + m_move * m_tween.tweenFactor;
            // The panel clip offset is recomputed from the moved transform so the visible area
            // follows it.
            m_builder.Panel.clipOffset    = m_builder.ConvScrollPanelOffset(transform.localPosition);
        } else {
            transform.localPosition    = m_to;
            m_builder.Panel.clipOffset = m_builder.ConvScrollPanelOffset(transform.localPosition);

            // なくても幸せになれるけどタイミングがずれる
            m_update.RenewTopIdx();
            m_update.ClipObjectActive();
            
            enabled = false;
        }
    }
}
