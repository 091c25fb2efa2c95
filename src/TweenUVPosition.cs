/*
 * A UITweener that scrolls the UV origin of a UITexture on the same GameObject. Each update
 * interpolates between from and to, and the value setter copies x and y into the texture's uvRect
 * while leaving its width and height; z is carried but never applied.
 */
using UnityEngine;

/// <summary>
/// Tween the texture's UV position.
/// </summary>

[AddComponentMenu("NGUI/Tween/Tween UVPosition")]
public class TweenUVPosition : UITweener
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

            // The last value is kept even when there is no texture to write to.
            if (mTexture != null)
            {
                // uvRect is read, changed and assigned back as a whole.
                Rect rect = mTexture.uvRect;
                rect.x = value.x;
                rect.y = value.y;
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
		// Halfway, from (0,0,0) to (1,0,0) gives a uvRect x of 0.5.
		value = from * (1f - factor) + to * factor;
	}

	/// <summary>
	/// Start the tweening operation.
	/// </summary>
	static public TweenUVPosition Begin (GameObject go, float duration, Vector3 pos) {
		TweenUVPosition comp = UITweener.Begin<TweenUVPosition>(go, duration);
		comp.from = comp.value;
		comp.to = pos;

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
