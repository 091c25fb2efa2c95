/*
 * Animates a present box dropping, bouncing, spinning and opening, as a string-keyed state machine
 * that Update advances with the per-frame count. Setting must run first: it lifts the box to a
 * higher parent, aims the bounce and picks a random delay. OnFinishedDrop and OnFinishedBoundOn
 * supply the transitions Update cannot reach itself. OnFinishedFade restores the box's original
 * parent and deactivates it, which is the signal ExtraAction's DROP_PRESENT case waits for.
 */
using UnityEngine;

public class DropBoxUpdate : MonoBehaviour
{
	UISprite m_spr;
	/// <summary>
	/// Original parent, restored by ResetSetting.
	/// </summary>
	Transform m_parent;
	TweenPosition m_tp;
	TweenScale m_ts;
	/// <summary>
	/// Current phase; Update handles each one, and OnFinishedDrop and OnFinishedBoundOn set BoundOn
	/// and Bound.
	/// </summary>
	string m_mode;
	/// <summary>
	/// Bounce velocity per count unit; its y part falls during Bound.
	/// </summary>
	Vector3 m_move;
	float m_rot;
	GameObject m_effect;

	float m_count;
	float m_delay;

	/// <summary>
	/// Must run before the component is enabled, because Update relies on m_mode and m_tp set here.
	/// </summary>
	public void Setting()
	{
		if( m_spr == null )
		{
			m_spr = transform.GetSafeComponent<UISprite>();
		}
		m_spr.pivot = UIWidget.Pivot.Bottom;

		m_parent = transform.parent;
		transform.parent = transform.parent.parent.parent.parent;	// いちばん上にしてカメラ移動の影響を受けないようにしてる
		transform.localScale = Vector3.one;
		if( m_tp == null )
		{
			m_tp = transform.GetSafeComponent<TweenPosition>();
		}
		// Read after reparenting, so the tween starts from the box's position in the new parent's
		// space.
		m_tp.from = transform.localPosition;
		// The drop direction scaled to length 8 with y mirrored, so a box falling along (0,-1)
		// bounces up at (0,8) and keeps its sideways direction.
		m_move = (m_tp.to - m_tp.from).normalized * 8f;
		m_move.y *= -1f;

		// 回転セッティング
		transform.eulerAngles = new Vector3( 0f, 0f, 350f);
		m_rot = -16f;
		// Tilt and spin follow the drop direction: rightward drops start at 350° and spin -16 per
		// count unit, leftward ones start at 10° and spin +16.
		if( m_tp.to.x < m_tp.from.x )
		{
			m_rot *= -1f;
			transform.eulerAngles = new Vector3( 0f, 0f, 10f);
		}

		m_count = 0f;

		// ランダムでディレイをかける
		m_delay = UnityEngine.Random.Range( 0f, 30f );

		// Waits in Delay for the random 0–30 count units before the drop tween starts.
		m_mode = "Delay";
	}

	/// <summary>
	/// Undoes Setting so the box can be set up again: back under the original parent at the origin,
	/// fully opaque, with the closed-box sprite.
	/// </summary>
	void ResetSetting()
	{
		m_tp.ResetToBeginning();
		transform.parent = m_parent;
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;
		transform.GetSafeComponent<UISprite>().alpha = 1f;

		m_delay = 0f;
		m_count = 0f;

		DorviTra.GetInstance().ChangeSpriteNGUI( m_spr, "theatre_presentbox" );
	}

	public void OnFinishedDrop()
	{
		// 着弾判定
		if( m_ts == null )
		{
			m_ts = transform.GetSafeComponent<TweenScale>();
		}

		// サウンド
		MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.EFC_PRESENT_TOUCHDOWN, false, false );

		// Reset before playing so the scale tween runs from its start on every landing.
		m_ts.ResetToBeginning();
		m_ts.PlayForward();
		m_mode = "BoundOn";
	}

	public void OnFinishedBoundOn()
	{
		transform.localScale = Vector3.one;
		// Center pivot makes the Bound and SpinWait spin turn about the box's middle instead of
		// its bottom edge.
		m_spr.pivot = UIWidget.Pivot.Center;
		m_mode = "Bound";
	}

	public void OnFinishedFade()
	{
		// ExtraAction's DROP_PRESENT case polls for this deactivation to finish.
		ResetSetting();
		gameObject.SetActive( false );
		enabled = false;
	}

	void Update()
	{
		float dt = DorviTra.GetInstance().GetCountValue();

		switch( m_mode )
		{
		case "Delay":
			m_delay -= dt;
			if( m_delay <= 0f )
			{
				m_delay = 0f;
				m_mode = "DropStart";
			}
			break;

		case "DropStart":
			m_tp.PlayForward();
			m_mode = "Drop";
			break;

		case "Drop":
			m_count += dt;
			// Spawns a shadow when the count is in the first half of each 2-unit span, e.g. 0.5
			// yes, 1.5 no, 2.3 yes, which leaves a dashed trail.
			if( m_count % 2f < 1f )
			{
				GameObject obj = (GameObject)GameObject.Instantiate( Resources.Load( "DORVELIO/Theater/DropBoxShadow" ));
				obj.transform.parent = transform.parent;
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = transform.localPosition;
				obj.transform.eulerAngles = transform.eulerAngles;
			}
			break;

		case "BoundOn":
			m_count += dt;
			// A non-negative count modulo 1 is always below 1, so this spawns a shadow on every
			// BoundOn frame, each copying the current scale.
			if( m_count % 1f < 1f )
			{
				GameObject obj = (GameObject)GameObject.Instantiate( Resources.Load( "DORVELIO/Theater/DropBoxShadow" ));
				obj.transform.parent = transform.parent;
				obj.transform.localScale = transform.localScale;
				obj.transform.localPosition = transform.localPosition;
				obj.transform.eulerAngles = transform.eulerAngles;
			}
			break;

		case "Bound":
			// 移動
			Vector3 move = m_move * dt;
			transform.localPosition = transform.localPosition + move;

			// 回転
			m_move.y -= 0.2f * dt;
			transform.eulerAngles = transform.eulerAngles + new Vector3( 0f, 0f, m_rot * dt );

			// 止める
			if( m_move.y < -4f )
			{
				m_count = 0f;
				m_mode = "SpinWait";
			}
			break;

		case "SpinWait":
			// スピンの止まり待ち
			transform.eulerAngles = transform.eulerAngles + new Vector3( 0f, 0f, m_rot * dt ); 
			m_count += dt;
			// m_count was reset to 0 on entering SpinWait and only grows, so this passes on the
			// first SpinWait frame: the box opens, fades, spawns its sparkle and stops.
			if( m_count >= 0f )
			{
				// 表情変更
				DorviTra.GetInstance().ChangeSpriteNGUI( m_spr, "theatre_presentbox2" );

				// サウンド
				MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.EFC_PRESENT_OPEN, false, false );

				// 回転を0に
				transform.eulerAngles = Vector3.zero;

				// フェード
				var tweenAlpha = transform.GetSafeComponent<TweenAlpha>();
				tweenAlpha.ResetToBeginning();
				tweenAlpha.PlayForward();

				// キラキラエフェクト
				m_effect = (GameObject)GameObject.Instantiate( Resources.Load( "DORVELIO/Theater/eff_boxopen" ));
				m_effect.transform.parent = transform.parent;
				m_effect.transform.localScale = new Vector3( 320f, 320f, 320f );
				m_effect.transform.localPosition = transform.localPosition;
				m_effect.SetActive( true );
				m_mode = "Stop";
			}
			break;

		case "Stop":
			// Idles until OnFinishedFade resets and deactivates the box.
			break;
		}
	}

}
