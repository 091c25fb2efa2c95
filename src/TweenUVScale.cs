/*
 * A UITweener that changes the UV width and height of a UITexture on the same GameObject. Each
 * update interpolates between from and to, and the value setter writes x into uvRect's width and y
 * into its height while keeping its x and y; z is never applied.
 */
using UnityEngine;

/// <summary>
/// Tween the texture's UV scale.
/// </summary>

[AddComponentMenu("NGUI/Tween/Tween UVPosition")]
public class TweenUVScale : UITweener
{
	public Vector3 from;
	public Vector3 to;
	
	[HideInInspector]
	public bool worldSpace = false;

    UIRect mRect;
    UITexture mTexture;
	Transform mTrans;

    void Awake()
    {
        mRect = GetComponent<UIRect>();
        mTexture = GetComponent<UITexture>();

        // Without a UITexture the component removes itself.
        if (mTexture == null)
        {
            Destroy(this);
        }
    }

	[System.Obsolete("Use 'value' instead")]
	public Vector3 position { get { return this.value; } set { this.value = value; } }

    Vector3 dummy = Vector3.zero;

    public Vector3 value
    {
		get {
			return dummy;
		}
		set {
			dummy = value;

            if (mTexture != null)
            {
                // uvRect is read, changed and assigned back as a whole.
                Rect rect = mTexture.uvRect;
                rect.width = value.x;
                rect.height = value.y;
                mTexture.uvRect = rect;
            }
		}
	}

	/// <summary>
	/// Cached transform.
	/// </summary>
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	/// <summary>
	/// Tween the value.
	/// </summary>
	protected override void OnUpdate (float factor, bool isFinished) {
		// With factor 0.5, from (1,1,0) and to (2,2,0) give a uvRect width and height of 1.5.
		value = from * (1f - factor) + to * factor;
	}

	/// <summary>
	/// Start the tweening operation.
	/// </summary>
	static public TweenUVScale Begin (GameObject go, float duration, Vector3 pos) {
		TweenUVScale comp = UITweener.Begin<TweenUVScale>(go, duration);
		comp.from = comp.value;
		comp.to = pos;

		// A duration of zero or less jumps straight to pos and leaves the tween disabled.
		if (duration <= 0f) {
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}

	[ContextMenu("Set 'From' to current value")]
	public override void SetStartToCurrentValue () { from = value; }

	[ContextMenu("Set 'To' to current value")]
	public override void SetEndToCurrentValue () { to = value; }

	[ContextMenu("Assume value of 'From'")]
	void SetCurrentValueToStart () { value = from; }

	[ContextMenu("Assume value of 'To'")]
	void SetCurrentValueToEnd () { value = to; }
}
