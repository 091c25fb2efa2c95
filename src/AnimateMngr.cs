using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the AnimateObjects under this object order by order. An order starts tween group
/// tweenGroup on every AnimateObject whose animGroupId is its groupId, and the next order starts
/// when they have all finished; an order marked isThrough starts them and goes on at once. After
/// the last order the callback given to Begin runs.
/// </summary>
public class AnimateMngr : MonoBehaviour {

	[System.Serializable]
	public class Order {
		public int groupId;          /// 対象のAnimateObject.animGroupId
		public int tweenGroup;       /// 再生するトゥイーングループ
		public bool isThrough;       /// 終了を待たない
	}

	public Order[] orderList = new Order[0];

	private AnimateObject[] m_objList = null;
	private EventDelegate.Callback m_onFinished = null;
	private int m_orderIdx = 0;
	private int m_waitNum = 0;
	private bool m_isPlay = false;

	/// <summary>
	/// 初期化：AnimateObjectを集め、トゥイーンを最初に戻す
	/// </summary>
	public void Init()
	{
		m_objList = GetComponentsInChildren<AnimateObject>(true);
		foreach (AnimateObject obj in m_objList) {
			obj.Reset();
		}
		m_isPlay = false;
	}

	public void Begin(EventDelegate.Callback cb_)
	{
		if (m_objList == null) { Init(); }
		m_onFinished = cb_;
		m_orderIdx = -1;
		m_isPlay = true;
		NextOrder();
	}

	/// <summary>
	/// Stops the sequence; no further order starts and the callback does not run.
	/// </summary>
	public void Clear()
	{
		m_isPlay = false;
		m_onFinished = null;
		m_waitNum = 0;
	}

	void NextOrder()
	{
		while (m_isPlay && ++m_orderIdx < orderList.Length) {
			Order order = orderList[m_orderIdx];
			List<AnimateObject> waitList = new List<AnimateObject>();
			foreach (AnimateObject obj in m_objList) {
				if (obj.animGroupId != order.groupId) { continue; }
				if (order.isThrough) {
					obj.BeginOrder(null, order.tweenGroup);
				} else if (obj.BeginOrder(OnFinishedObject, order.tweenGroup)) {
					waitList.Add(obj);
				}
			}
			m_waitNum = waitList.Count;
			// Started only after counting, so a finish can't be seen before the count is set.
			foreach (AnimateObject obj in waitList) {
				obj.Begin();
			}
			if (m_waitNum > 0) { return; }
		}

		if (m_isPlay) {
			m_isPlay = false;
			EventDelegate.Callback cb = m_onFinished;
			m_onFinished = null;
			if (cb != null) { cb(); }
		}
	}

	/// <summary>
	/// AnimateObject1つのグループ終了
	/// </summary>
	public void OnFinishedObject()
	{
		if (!m_isPlay || m_waitNum <= 0) { return; }
		if (--m_waitNum == 0) {
			NextOrder();
		}
	}
}
