/*
 * Turns an NGUI slider into a two-state switch whose value rests at 0 or 1. A tap without sliding
 * plays a TweenParam from the current end to the other with the colliders off, while Update copies
 * the tween value into the slider. When the tween ends, the sound plays, colliders come back and
 * the user callback fires. A slide instead snaps to the nearer end on release and fires the sound
 * and callback only if the side differs from the one at press time.
 */
using UnityEngine;

/// <summary>
/// スイッチ切り替え
/// </summary>
public class ContainerSwitchCtrl : UISlider
{
	public string m_onSeName = "yt_22";
	public string m_offSeName = "yt_22";

	/// <summary>
	/// スイッチ入/切
	/// </summary>
	/// <value><c>true</c> ON</value>
	public bool valueSw
	{
		// Only values above 0.5 count as on, so 0.5 itself reads as off.
		get { return value > 0.5f; }
		set
		{
			this.value = value ? 1 : 0;
		}
	}
	
	public EventDelegate m_onChangeValueSw;

	private BoxCollider[] m_collList;

	/// <summary>
	/// コリジョン(ボタン操作)有効/無効を切り替える
	/// </summary>
	public bool ColliderEnable
	{
		set
		{
			if (m_collList != null)
			{
				foreach (BoxCollider col in m_collList)
				{
					col.enabled = value;
				}
			}
		}
	}

	/// <summary>
	/// Tween再生中か
	/// </summary>
	public bool IsTweenEnable
	{
		get { return m_tweenParam != null && m_tweenParam.enabled; }
	}

	private bool m_pressValueSw;			// true=Onを押した

	private bool m_isValChange;

	private TweenParam m_tweenParam;

	private void Awake()
	{
		m_collList = GetComponentsInChildren<BoxCollider>();
		m_tweenParam = GetComponent<TweenParam>();
	}

	void Update()
	{
		// Requires a TweenParam on the same object; its enabled flag serves as the playing state.
		if (m_tweenParam.enabled)
		{
			value = m_tweenParam.value.x;
		}
	}
	
	protected override void OnStart()
	{
		onChange.Add(new EventDelegate(OnValChange));
		m_tweenParam.onFinished.Add(new EventDelegate(OnFinishedTween));

		// Press and drag listeners go on the background if it has a collider, otherwise on this
		// object, and on the thumb only when it has its own collider and is not the foreground.
		GameObject bgCol = (mBG != null && (mBG.collider != null || mBG.GetComponent<Collider2D>() != null)) ? mBG.gameObject : gameObject;

		UIEventListener listenerBg = UIEventListener.Get(bgCol);
		listenerBg.onPress += OnPressObj;
		listenerBg.onDrag += OnDragBackground;

		if (thumb != null && (thumb.collider != null || thumb.GetComponent<Collider2D>() != null) &&
		    (mFG == null || thumb != mFG.cachedTransform))
		{
			UIEventListener listenerThumb = UIEventListener.Get(thumb.gameObject);
			listenerThumb.onPress += OnPressObj;
			listenerThumb.onDrag += OnDragForeground;
		}
	}
	
	/// <summary>
	/// 値が変わったら、頭出しTweenの割り込みを封じる
	/// </summary>
	void OnValChange()
	{
		m_isValChange = true;
	}

	void OnFinishedTween()
	{
		AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, valueSw ? m_onSeName : m_offSeName, false);

		ColliderEnable = true;

		// ユーザコール
		if (m_onChangeValueSw != null)
		{
			// current is set only for the duration of the call, so the handler can read which
			// control fired.
			UIProgressBar.current = this;
			m_onChangeValueSw.Execute();
            UIProgressBar.current = null;

			//ここの初期化はコール後!!!
			value = valueSw ? 1 : 0;
		}
	}

	/// <summary>
	/// ThumbはBoxColliderだと遅延が問題
	/// </summary>
	/// <param name="isPressed">true押した瞬間</param>
	void OnPressObj(GameObject go, bool isPressed)
	{
		// Input from the controller scheme skips this handler.
		if (UICamera.currentScheme == UICamera.ControlScheme.Controller) return;
		
		if (isPressed)
		{
			m_pressValueSw = valueSw;
			m_isValChange = false;
		}
		else
		{
			// スライドさせた
			if (m_isValChange)
			{
				// Example: pressed at on (1), dragged to 0.3 and released, the value snaps to 0,
				// the side differs, so the sound and callback run; released at 0.7, it snaps back
				// to 1 and nothing fires.
				value = (value > 0.5f) ? 1 : 0;
				if (m_pressValueSw != valueSw)
				{
					AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, valueSw ? m_onSeName : m_offSeName, false);

					// ユーザコール
					if (m_onChangeValueSw != null)
					{
						UIProgressBar.current = this;
						m_onChangeValueSw.Execute();
						UIProgressBar.current = null;
					}
				}
			}
			// Tweenを再生
			else
			{
				ColliderEnable = false;

				m_tweenParam.from.x = valueSw ? 1 : 0;
				m_tweenParam.to.x   = valueSw ? 0 : 1;
				m_tweenParam.ResetToBeginning();

				m_tweenParam.PlayForward();
			}
		}
	}

    void OnDisable()
	{
		// Stopping the tween and reassigning valueSw snaps a half-finished value to the nearer
		// end, e.g. 0.4 becomes 0.
		m_tweenParam.enabled = false;

		valueSw = valueSw;
	}
}
