/*
 * Sort selector with a compact button and a popup window of option buttons. Setting labels the
 * first menuList.Count option buttons and hides the rest. It then selects an entry and shows the
 * main button when there are more entries than windowOpenNum, otherwise the sub button. A main
 * click either opens the window or cycles the selection. Picking an option in the window passes
 * its index to the callback, and a true result closes the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class SortPanelController : MonoBehaviour {

	/// <summary>
	/// Receives the new index; returning true lets OnClickSortButton close the window.
	/// </summary>
	public delegate bool SortCallBack(int inSelectIndex);

	List<UIButtonCustom>	m_buttonList = new List<UIButtonCustom>();
	Transform				m_window;
	TweenScale				m_windowScale;
	int						m_enableButtonNum;
	int						m_selectIndex;
	int						m_windowOpenNum = 6;

	public int selectIndex
	{
		get { return m_selectIndex; }
		set
		{
			m_selectIndex = value;
			// Copies the selected option button's label onto both the main and sub labels; an
			// index outside the button list throws.
			string text = m_buttonList[m_selectIndex].transform.SafeFind("ButtonImage/ButtonLabel").GetComponent<UILabel>().text;
			m_subLabel.text = text;
			m_mainLabel.text = text;
		}
	}

	public int windowOpenNum
	{
		get { return m_windowOpenNum; }
		set { m_windowOpenNum = value; }
	}

	public bool collisionEnable
	{
		set {
			m_mainButton.collider.enabled = value;
			m_subButton.collider.enabled = value;
		}
	}

	GameObject			m_mainButton;
	GameObject			m_subButton;
	UILabel				m_mainLabel;
	UILabel				m_subLabel;

	SortCallBack		m_sortCallBack;

	void Awake()
	{
		m_window = transform.SafeFind("CmnWindowPanel");
		m_windowScale = m_window.SafeFind("BaseSprite").GetSafeComponent<TweenScale>();

		Transform	tmpTrans = transform.SafeFind("CmnWindowPanel/BaseSprite/SortContainer");
		for(int i = 0; i < tmpTrans.childCount; ++i) {
			m_buttonList.Add(tmpTrans.GetChild(i).GetSafeComponent<UIButtonCustom>());
		}

		transform.FindChild("CmnWindowPanel").gameObject.SetActive(false);

		m_mainButton = transform.SafeFind("ButtonContainer/MainButton").gameObject;
		m_subButton = transform.SafeFind("ButtonContainer/SubButton").gameObject;

		m_mainLabel = m_mainButton.transform.SafeFind("ButtonImage/ButtonLabel").GetSafeComponent<UILabel>();
		m_subLabel = m_subButton.transform.SafeFind("ButtonImage/ButtonLabel").GetSafeComponent<UILabel>();

		m_mainButton.SetActive(false);
		m_subButton.SetActive(false);
	}

	public void OnClickMainButton()
	{
		if(m_enableButtonNum > windowOpenNum) {
			m_window.gameObject.SetActive(true);
			m_window.SafeFind("DialogGuardMask").gameObject.SetActive(true);
			m_windowScale.PlayForward();
		} else if(m_enableButtonNum > 0) {
			// Cycles through the entries, e.g. with 4 entries index 3 becomes (3 + 1) % 4 = 0.
			selectIndex = (selectIndex + 1) % m_enableButtonNum;
			if(m_sortCallBack != null) {
				m_sortCallBack(selectIndex);
			}
		}
	}

	public void OnClickExitButton()
	{
		m_windowScale.PlayReverse();
	}

	public void OnClickSortButton()
	{
		// IndexOf gives -1 when the clicked button is not in the list, and that makes the
		// selectIndex setter throw.
		selectIndex = m_buttonList.IndexOf(UIButtonCustom.current);
		if(m_sortCallBack != null) {
			if(m_sortCallBack(selectIndex)) {
				m_windowScale.PlayReverse();
			}
		} else {
			// Without a callback the window always closes.
			m_windowScale.PlayReverse();
		}
	}

	public void OnFinishedWindowScale()
	{
		// A scale x of 0 means the tween finished closing, so the guard mask shown on opening is
		// hidden again.
		if(m_windowScale.value.x == 0f) {
			m_window.SafeFind("DialogGuardMask").gameObject.SetActive(false);
		}
	}

	public void Setting(List<string> menuList, SortCallBack func, int si = 0)
	{
		m_sortCallBack = func;
		m_enableButtonNum = menuList.Count;
		for(int i = 0; i < m_buttonList.Count; ++i) {
			if(i < menuList.Count) {
				m_buttonList[i].gameObject.SetActive(true);
				m_buttonList[i].transform.SafeFind("ButtonImage/ButtonLabel").GetComponent<UILabel>().text = menuList[i];
			} else {
				m_buttonList[i].gameObject.SetActive(false);
			}
		}
		selectIndex = si;

		if(m_enableButtonNum > windowOpenNum) {
			m_mainButton.SetActive(true);
			m_subButton.SetActive(false);
		} else {
			m_mainButton.SetActive(false);
			m_subButton.SetActive(true);
		}
	}
}
