/*
 * Moves a transform between from and to as a TweenBase subclass. OnUpdate blends the two by the
 * factor and writes the result through value, and a finish handler added in Awake snaps to to or
 * from by play direction. value writes the world or local position, or moves an anchored UIRect so
 * its anchors follow. The static Begin helpers start an NGUI TweenPosition on a given object.
 */
using UnityEngine;

/**
 * @class TweenPositionCtrl
 * @brief UITweenPositionの改変
 */
public class TweenPositionCtrl : TweenBase
{
    public Vector3 from;
    public Vector3 to;

    [HideInInspector]
    public bool worldSpace = false;

    Transform mTrans;
    UIRect mRect;

    /// <summary>
    /// Tween'ed object's transform.
    /// </summary>

    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

    /// <summary>
    /// Tween's current value.
    /// </summary>

    public Vector3 value
    {
        get
        {
            return worldSpace ? cachedTransform.position : cachedTransform.localPosition;
        }
        set
        {
            // A plain transform write is used unless there is an anchored UIRect in local space.
            if (mRect == null || !mRect.isAnchored || worldSpace)
            {
                if (worldSpace)
                {
                    cachedTransform.position = value;
                }
                else
                {
                    cachedTransform.localPosition = value;
                }
            }
            else
            {
                // Anchored rects are moved by the offset instead: going from local (10,0,0) to
                // (30,5,0) moves the rect by 20 and 5.
                value -= cachedTransform.localPosition;
                NGUIMath.MoveRect(mRect, value.x, value.y);
            }
        }
    }

    /// <summary>
    /// Find all needed components.
    /// </summary>

    void Awake()
    {
        mRect = GetComponent<UIRect>();
        // Registered once per component, so every finish runs the snap.
        EventDelegate.Add(onFinished, OnFinishedTweener);
    }

    /// <summary>
    /// 終了コールバック
    /// </summary>

    void OnFinishedTweener()
    {
        // Forward play ends on to; any other state ends on from.
        if (move == PlayState.Forward)
        {
            value = to;
        }
        else
        {
            value = from;
        }
    }

    /// <summary>
    /// Tween the value.
    /// </summary>

    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

    /// <summary>
    /// Start the tweening operation.
    /// </summary>

    static public TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
        comp.from = comp.value;
        comp.to = pos;

        // A zero or negative duration applies the end position at once and stops the tween.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    /// <summary>
    /// Start the tweening operation.
    /// </summary>

    static public TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
    {
        TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
        // The flag is set before from is read, so the start point is in the same space as the
        // target.
        comp.worldSpace = worldSpace;
        comp.from = comp.value;
        comp.to = pos;

        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
