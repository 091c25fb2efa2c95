using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ボタンの押したらオンをカスタマイズ
/// </summary>
[AddComponentMenu("NGUI/Interaction/Button")]
public class UIButtonCustom : UIButtonColorCustom
{
	/// <summary>
	/// Set only while onClick or onLongPress handlers run, so a handler can read which button
	/// fired; null at all other times.
	/// </summary>
	static public UIButtonCustom current;

	/// <summary>
	/// If true, the hover event will be processed even when the mouse is dragging something.
	/// Keep it disabled if you want buttons to highlight when something is hovering over them.
	/// </summary>
	public bool dragHighlight = false;

	/// <summary>
	/// The button click event handler.
	/// </summary>
	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>
	/// The button long press event handler.
	/// </summary>
	public List<EventDelegate> onLongPress = new List<EventDelegate>();

	/// <summary>
	/// 長押し検知
	/// </summary>
	public float longPressTime = 1.0f;

	/// <summary>
	/// 長押しリピート
	/// </summary>
	public bool isLongPressRepeat = false;

	/// <summary>
	/// 長押し最初のリピートタイム
	/// </summary>
	public float repeatPressFirst = 1.0f;

	/// <summary>
	/// 長押しでリピートの処理タイミング（OnLongPressが２回使われるため、最低：repeatPressFirst + repeatPressTiming
	/// </summary>
	public float repeatPressTiming = 0.1f;

	/// <summary>
	/// 長押し処理中フラッグ
	/// </summary>
	private bool isPressHold = false;

	/// <summary>
	/// 長押し計測
	/// </summary>
	private float pressHoldCount;

	/// <summary>
	/// タッチデータ保持
	/// </summary>
	private UICamera.MouseOrTouch currentPress;

	/// <summary>
	/// 押したら動く地点
	/// </summary>
	public Vector3 from = Vector3.zero;

	/// <summary>
	/// 押したら動く地点
	/// </summary>
	public Vector3 to = Vector3.zero;

	/// <summary>
	/// アニメーションカーブ
	/// </summary>
	public AnimationCurve curve = new AnimationCurve();

	/// <summary>
	/// アニメーションduration
	/// </summary>
	public float tpDuration = 0.033f;

	/// <summary>
	/// クリック時の位置トゥイーン
	/// </summary>
	private TweenPosition onClickTweener;

	/// <summary>
	/// すべてのボタンをクリックを無効にしない
	/// </summary>
	public bool isNoAllBtnClickCancel = false;

	/// <summary>
	/// ADXボタンクリック時の再生キューシート
	/// </summary>
	public AdxSoundManager.CueSheetType adxCueSheet = AdxSoundManager.CueSheetType.COMMON_SE;

	/// <summary>
	/// ADX名：クリック時
	/// </summary>
	public string adxCueNameByOnClick = string.Empty;

	/// <summary>
	/// ADX名：長押し時
	/// </summary>
	public string adxCueNameByOnLongPress = string.Empty;

	/// <summary>
	/// Color to tint the target with when the button gets disabled.
	/// </summary>
	public Color disabledColor = Color.grey;

	/// <summary>
	/// Whether the button is currently enabled.
	/// </summary>
	public virtual bool isEnabled
	{
		get
		{
			// A disabled component counts as disabled even if its collider is on, and a button
			// with no collider is never enabled.
			if (!enabled) return false;
			Collider col = collider;
			return col && col.enabled;
		}
		set
		{
			Collider col = collider;
			// Without a collider the component's own enabled flag carries the state instead.
			if (col != null) col.enabled = value;
			else enabled = value;
			UpdateColor(value, false);
		}
	}

	/// <summary>
	/// Forwards the OnEnable event, but only if the component is enabled.
	/// </summary>
	protected override void OnEnable()
	{
		if (isEnabled)
		{
			// Before Start has run, Init has not set the colours yet, so hover and colour updates
			// are skipped.
			if (mStarted)
			{
				if (UICamera.currentScheme == UICamera.ControlScheme.Controller)
				{
					OnHover(UICamera.selectedObject == gameObject);
				}
				else if (UICamera.currentScheme == UICamera.ControlScheme.Mouse)
				{
					OnHover(UICamera.hoveredObject == gameObject);
				}
				else
				{
					UpdateColor(true, false);
				}
			}
		}
		else
		{
			UpdateColor(false, true);
		}
	}

	/// <summary>
	/// Forwards the event only if the button is enabled.
	/// </summary>
	protected override void OnHover(bool isOver) { if (isEnabled) base.OnHover(isOver); }

	/// <summary>
	/// Forwards the event only if the button is enabled.
	/// </summary>
	protected override void OnPress(bool isPressed)
	{
		if (isEnabled)
		{
			base.OnPress(isPressed);
			// Releasing also lands here, clearing the hold flag and restarting the timer, so each
			// press times from zero.
			isPressHold = isPressed;
			pressHoldCount = 0f;
			// Kept so a fired one-shot long press can clear this touch's pressed target and keep
			// the release from counting as a click.
			currentPress = UICamera.currentTouch;
		}
	}

	/// <summary>
	/// 長押し判定
	/// </summary>
	private void Update()
	{
		UpdateByLongPress();
	}

	/// <summary>
	/// 指定される時間に入っていたら、長押しフラグをオン
	/// リピート設定ならそのままリピートフラグオン
	/// </summary>
	private void UpdateByLongPress()
	{
		if (isPressHold == true)
		{
			// While the global lock is on, the hold timer does not advance, so the long press
			// waits rather than being dropped.
			if (AllBtnControllSystem.IsAllButtonClickCancel == true)
			{
				// キャンセル時は飛ばす
				string path = Singleton<DorviTra>.GetInstance().GetGameObjectPath( this.transform.gameObject );
				Debug.LogWarning("All Button Click Cancel : " + path );
				Singleton<LogCatcher>.GetInstance().LogWarning( "All Button Click Cancel : " + path );
				return;
			}

			bool isCall = false;

			pressHoldCount += Time.deltaTime;

			if (isLongPressRepeat == true)
			{
				// Repeat mode ignores longPressTime; nothing fires before repeatPressFirst.
				if (pressHoldCount < repeatPressFirst)
				{
					return;
				}
				else if (pressHoldCount >= repeatPressTiming + repeatPressFirst)
				{
					pressHoldCount -= repeatPressTiming;
					isCall = true;
				}
			}
			else
			{
				if (pressHoldCount < longPressTime)
				{
					return;
				}
				isCall = true;
				// One-shot mode fires once per press; the hold flag stays off until the next
				// press.
				isPressHold = false;
			}

			if (isCall == true)
			{
				if (onLongPress != null && onLongPress.Count > 0)
				{
					if (isLongPressRepeat == false)
					{
						// Only a one-shot long press takes the global lock; repeats leave other
						// buttons usable.
						if (isNoAllBtnClickCancel == false)
						{
							AllBtnControllSystem.AllBtnClickCancel();
						}
					}
					UIButtonCustom.current = this;
					EventDelegate.Execute(onLongPress);
					UIButtonCustom.current = null;

					if (isLongPressRepeat == false)
					{
						// CurrentPressはPrivateのためEnableにし直しするしかないようだ
						currentPress.pressed = null;
						// Re-assigning isEnabled re-runs UpdateColor so the button's look resets
						// after the press was cut off.
						isEnabled = isEnabled;

						if (isNoAllBtnClickCancel == false)
						{
							// The lock lifts 0.3 seconds later, giving the release time to pass
							// without triggering other buttons.
							AllBtnControllSystem.DelayAllBtnClickActive(0.3f);
						}
					}

				}
				// The long-press sound plays on every call even when onLongPress has no handlers.
				if( this.adxCueNameByOnLongPress != string.Empty )
				{
					// サウンド制御できたのであれば再生
					if( AdxSoundManager.GetInstance(true).IsReady == true )
					{
						AdxSoundManager.GetInstance(true).PlayAdx(
							this.adxCueSheet,
							this.adxCueNameByOnLongPress,
							false );
					}
				}
			}
		}
	}

	/// <summary>
	/// ドラッグ開始時は長押しを解除する
	/// </summary>
	private void OnDragStart() { isPressHold = false; }

	/// <summary>
	/// Forwards the event only if the button is enabled and visible.
	/// </summary>
	protected override void OnDragOver()
	{
		if (isEnabled && (dragHighlight || UICamera.currentTouch.pressed == gameObject))
			base.OnDragOver();
	}

	/// <summary>
	/// Forwards the event only if the button is enabled and visible.
	/// </summary>
	protected override void OnDragOut()
	{
		if (isEnabled && (dragHighlight || UICamera.currentTouch.pressed == gameObject))
			base.OnDragOut();
	}

	/// <summary>
	/// Forwards the event only if the button is enabled.
	/// </summary>
	protected override void OnSelect(bool isSelected) { if (isEnabled) base.OnSelect(isSelected); }

	/// <summary>
	/// If the OnClick event handler is specified, it gets executed.
	/// </summary>
	protected virtual void OnClick()
	{
		if (isEnabled)
		{
			Debug.Log("OnClick ButtonCustom");
			// A click during the global lock is dropped and logged, not queued.
			if (AllBtnControllSystem.IsAllButtonClickCancel == true)
			{
				// キャンセル時は飛ばす
				string path = Singleton<DorviTra>.GetInstance().GetGameObjectPath( this.transform.gameObject );
				Debug.LogWarning("All Button Click Cancel : " + path );
				Singleton<LogCatcher>.GetInstance().LogWarning( "All Button Click Cancel : " + path );
				return;
			}

			// The tween is built once, from the target's position at first click; later changes to
			// from, to or the target's position are not picked up.
			if (onClickTweener == null)
			{
				onClickTweener = tweenTarget.AddComponent<TweenPosition>();
				onClickTweener.from = this.tweenTarget.transform.localPosition + from;
				onClickTweener.to = this.tweenTarget.transform.localPosition + to;
				onClickTweener.animationCurve = curve;
				onClickTweener.duration = tpDuration;
				onClickTweener.isNoControllStartTween = true;
				EventDelegate.Set(onClickTweener.onFinished, OnFinishedTween);
			}

			// Curve and duration are copied on every click so Inspector changes take effect; from
			// and to are not.
			onClickTweener.animationCurve = curve;
			onClickTweener.duration = tpDuration;

			//全ボタンクリック禁止
			if (isNoAllBtnClickCancel == false)
			{
				AllBtnControllSystem.AllBtnClickCancel();
			}

			// onClick handlers run only when this tween finishes, in OnFinishedTween, not here.
			onClickTweener.ResetToBeginning();
			onClickTweener.PlayForward();

			// ADXキュー名が指定されていたのなら
			if( this.adxCueNameByOnClick != string.Empty )
			{
				// サウンド制御できたのであれば再生
				if( AdxSoundManager.GetInstance(true).IsReady == true )
				{
					AdxSoundManager.GetInstance(true).PlayAdx(
						this.adxCueSheet,
						this.adxCueNameByOnClick,
						false );
				}
			}
		}
	}

	/// <summary>
	/// OnFinishedTween
	/// </summary>
	private void OnFinishedTween()
	{
		UIButtonCustom.current = this;
		// Handlers run after the press animation, tpDuration seconds after the click.
		EventDelegate.Execute(onClick);
		UIButtonCustom.current = null;

		//全ボタンクリック禁止解除
		if (isNoAllBtnClickCancel == false)
		{
			// Releases the lock that OnClick took, 0.3 seconds after the handlers have run.
			AllBtnControllSystem.DelayAllBtnClickActive(0.3f);
		}
	}

	/// <summary>
	/// Update the button's visual state.
	/// </summary>
	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		if (tweenTarget)
		{
			// May be called before Start, so it runs Init itself to make sure defaultColor is set.
			if (!mStarted)
			{
				mStarted = true;
				Init();
			}
			if (isNoControllColor) return;
			Color c = shouldBeEnabled ? defaultColor : disabledColor;

			TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);
			if (tc != null)
			{
				if (immediate)
				{
					// Immediate mode jumps to the final colour and stops the tween so no fade is
					// seen.
					tc.value = c;
					tc.enabled = false;
				}
			}
		}
	}
}
