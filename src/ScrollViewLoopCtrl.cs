using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A page scroller whose pages wrap around: after the last page comes the first again. The pages
/// are the objects given to SetContains, or else this object's active children in order (an
/// inactive child is a template the caller copies pages from; pages hidden by isDispObjectClip stay
/// pages). Page i sits at startPosition + (i - position) * cellWidth along the movement axis,
/// taken the short way round the loop, so both neighbours of the shown page are always beside it.
/// A drag moves the pages; on release a flick turns one page, or without isFlick the pages run on
/// (slowed by momentumCut) and then fit to the nearest page. The move callback runs when a move
/// ends on another page.
/// </summary>
public class ScrollViewLoopCtrl : MonoBehaviour
{
	public enum MOVEMENT {
		HORIZONTAL,
		VERTICAL,
	}

	enum MODE {
		NONE,
		DRAG,
		MOMENTUM,
		FIT,
	}

	const float FIT_TIME      = 0.3f;     /// ページ合わせの時間
	const float FLICK_MIN     = 0.05f;    /// フリック判定の移動量(ページ)
	const float MOMENTUM_STOP = 0.5f;     /// 慣性終了の速さ(ページ/秒)

	public MOVEMENT movement = MOVEMENT.HORIZONTAL;
	public Vector3  startPosition = Vector3.zero;
	public float    cellWidth = 100.0f;
	public float    momentumCut = 2.0f;               /// 慣性の減衰(1/秒)
	public bool     isFlick = true;                   /// フリックで1ページ送る
	public bool     isDispObjectClip = true;          /// 隣以外のページを非表示

	List<GameObject>        m_contains;
	List<GameObject>        m_mats;
	HashSet<GameObject>     m_hidden = new HashSet<GameObject>();   /// isDispObjectClipで隠したページ
	EventDelegate.Callback  m_moveCallback;
	bool                    m_canDrag = true;

	MODE    m_mode = MODE.NONE;
	float   m_pos = 0.0f;                             /// 表示位置(ページ単位)
	int     m_page = 0;                               /// 移動開始時のページ
	float   m_pressPos;
	float   m_velocity;
	float   m_fitFrom;
	float   m_fitTo;
	float   m_fitTime;

	public void Init(int page_)
	{
		SetPageNo(page_);
	}

	/// <summary>
	/// bases_ are the pages; mats_ (may be null) are the parts hidden by isDispObjectClip, one a
	/// page.
	/// </summary>
	public void SetContains(List<GameObject> bases_, List<GameObject> mats_)
	{
		m_contains = bases_;
		m_mats     = mats_;
		SetPageNo(m_page);
	}

	public void SetMoveCallback(EventDelegate.Callback cb_) { m_moveCallback = cb_; }

	/// <summary>
	/// false: drags are ignored.
	/// </summary>
	public void SetFlickFlag(bool flag_) { m_canDrag = flag_; }

	public bool IsWorking()  { return m_mode != MODE.NONE; }
	public bool IsMomentum() { return m_mode == MODE.MOMENTUM; }
	public bool IsFitting()  { return m_mode == MODE.FIT; }

	public int GetPageNo() { return Wrap(Mathf.RoundToInt(m_pos)); }

	/// <summary>
	/// Jumps to the page at once (wrapped into the pages), stopping any move.
	/// </summary>
	public void SetPageNo(int page_)
	{
		m_mode = MODE.NONE;
		m_page = Wrap(page_);
		m_pos  = m_page;
		Layout();
	}

	public void PageScrollNext() { Fit(Mathf.Round(m_pos) + 1.0f); }

	public void OnClickPageScrollNext()
	{
		if (IsWorking()) { return; }
		Fit(Mathf.Round(m_pos) + 1.0f);
	}

	public void OnClickPageScrollBack()
	{
		if (IsWorking()) { return; }
		Fit(Mathf.Round(m_pos) - 1.0f);
	}

	// ---- NGUI events ----

	void OnPress(bool isPressed_)
	{
		if (!m_canDrag) { return; }
		if (isPressed_) {
			if (m_mode == MODE.NONE) { m_page = GetPageNo(); }
			m_mode     = MODE.DRAG;
			m_pressPos = m_pos;
			m_velocity = 0.0f;
			return;
		}
		if (m_mode != MODE.DRAG) { return; }

		float moved = m_pos - m_pressPos;
		if (isFlick && Mathf.Abs(moved) > FLICK_MIN) {
			Fit(Mathf.Round(m_pressPos) + Mathf.Sign(moved));
		} else if (!isFlick && Mathf.Abs(m_velocity) > MOMENTUM_STOP) {
			m_mode = MODE.MOMENTUM;
		} else {
			Fit(Mathf.Round(m_pos));
		}
	}

	void OnDrag(Vector2 delta_)
	{
		if (m_mode != MODE.DRAG || cellWidth == 0.0f) { return; }
		// Dragging left (or up) brings the next page in.
		float move = (movement == MOVEMENT.HORIZONTAL) ? -delta_.x / cellWidth : delta_.y / cellWidth;
		m_pos += move;
		if (Time.deltaTime > 0.0f) { m_velocity = move / Time.deltaTime; }
		Layout();
	}

	// ---- 動作 ----

	void Fit(float to_)
	{
		if (m_mode == MODE.NONE) { m_page = GetPageNo(); }
		m_mode    = MODE.FIT;
		m_fitFrom = m_pos;
		m_fitTo   = to_;
		m_fitTime = 0.0f;
	}

	void Update()
	{
		switch (m_mode) {
			case MODE.MOMENTUM:
				m_pos      += m_velocity * Time.deltaTime;
				m_velocity -= m_velocity * Mathf.Min(momentumCut * Time.deltaTime, 1.0f);
				if (Mathf.Abs(m_velocity) <= MOMENTUM_STOP) { Fit(Mathf.Round(m_pos)); }
				Layout();
				break;

			case MODE.FIT:
				m_fitTime += Time.deltaTime;
				float t = Mathf.Clamp01(m_fitTime / FIT_TIME);
				// Ease-out: fast at first, settling onto the page.
				m_pos = m_fitFrom + (m_fitTo - m_fitFrom) * (1.0f - (1.0f - t) * (1.0f - t));
				if (t >= 1.0f) {
					m_pos  = Wrap(Mathf.RoundToInt(m_fitTo));
					m_mode = MODE.NONE;
					Layout();
					if (GetPageNo() != m_page) {
						m_page = GetPageNo();
						if (m_moveCallback != null) { m_moveCallback(); }
					}
					break;
				}
				Layout();
				break;
		}
	}

	/// <summary>
	/// The pages: the given list, else the active children of this object and those it hid itself.
	/// </summary>
	List<GameObject> Contains()
	{
		if (m_contains != null) { return m_contains; }
		List<GameObject> list = new List<GameObject>();
		foreach (Transform child in transform) {
			if (child.gameObject.activeSelf || m_hidden.Contains(child.gameObject)) { list.Add(child.gameObject); }
		}
		return list;
	}

	int Wrap(int page_)
	{
		int num = Contains().Count;
		if (num <= 0) { return page_; }
		return ((page_ % num) + num) % num;
	}

	void Layout()
	{
		List<GameObject> list = Contains();
		int num = list.Count;
		if (num <= 0) { return; }

		Vector3 axis = (movement == MOVEMENT.HORIZONTAL) ? Vector3.right : Vector3.down;
		for (int i = 0; i < num; ++i) {
			// Offset of page i from the shown position, the short way round: -num/2 <= d < num/2.
			float d = i - m_pos;
			d -= Mathf.Floor((d + num * 0.5f) / num) * num;
			list[i].transform.localPosition = startPosition + axis * (d * cellWidth);

			if (isDispObjectClip) {
				GameObject clip = (m_mats != null && i < m_mats.Count) ? m_mats[i] : list[i];
				bool isDisp = Mathf.Abs(d) < 1.0f + 0.001f || (m_mode != MODE.NONE && Mathf.Abs(d) < 2.0f);
				if (clip.activeSelf != isDisp) {
					clip.SetActive(isDisp);
					if (isDisp) { m_hidden.Remove(clip); } else { m_hidden.Add(clip); }
				}
			}
		}
	}
}
