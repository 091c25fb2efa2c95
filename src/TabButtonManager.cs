/*
 * Keeps one tab button in a list selected. It hooks each tab's UIButton click, runs SwitchTab on
 * the old and then the new tab, and reports the new index through switchEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TabButtonManager : MonoBehaviour
{
	public delegate void SwitchDelegate(int index);

	public List<TabSwitchAction> m_tabSwitchActionList = new List<TabSwitchAction>();

	private TabSwitchAction m_currrentButton;

	public SwitchDelegate switchEvent;

	/// <summary>
	/// -1 means no tab is selected at start.
	/// </summary>
	public int m_firstSelectIndex;

	private void Start()
	{
		if (m_firstSelectIndex != -1)
		{
			SelectTab(m_firstSelectIndex);
		}
		using (List<TabSwitchAction>.Enumerator enumerator = m_tabSwitchActionList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				TabSwitchAction current = enumerator.Current;
				current.GetComponent<UIButton>().onClick.Add(new EventDelegate(OnClickTab));
			}
		}
	}

	private void Update()
	{
	}

	private void OnClickTab()
	{
		TabSwitchAction component = UIButton.current.GetComponent<TabSwitchAction>();
		if (m_currrentButton == UIButton.current.GetComponent<TabSwitchAction>())
		{
			return;
		}
		SelectTab(m_tabSwitchActionList.IndexOf(component));
	}

	/// <summary>
	/// Changes which tab counts as current without calling SwitchTab or switchEvent, so the tab
	/// visuals must already match.
	/// </summary>
	public void SetCurrentTab(int index)
	{
		if (m_tabSwitchActionList.Count > index)
		{
			m_currrentButton = m_tabSwitchActionList[index];
		}
	}

	public void SelectTab(int index)
	{
		// An index at or past Count is ignored, as is the current tab. A negative index is not
		// checked and reaches the list indexer.
		if (m_tabSwitchActionList.Count <= index || m_currrentButton == m_tabSwitchActionList[index])
		{
			return;
		}
		if (m_currrentButton != null)
		{
			SwitchTab(m_currrentButton);
		}
		SwitchTab(m_tabSwitchActionList[index]);
		m_currrentButton = m_tabSwitchActionList[index];
		if (switchEvent != null)
		{
			switchEvent(index);
		}
	}

	private void SwitchTab(TabSwitchAction target)
	{
		target.Switch();
		Transform transform = target.transform.FindChild("Sprite");
		if (transform != null)
		{
			// The child named Sprite is coloured from SwitchFlag as it stands after Switch has
			// run.
			transform.GetComponent<UISprite>().color = ((!target.SwitchFlag) ? target.normalLabelColor : target.activeLabelColor);
		}
	}

	public void SetTabLable(int index, string name)
	{
		if (m_tabSwitchActionList.Count > index)
		{
			m_tabSwitchActionList[index].transform.FindChild("Label").GetComponent<UILabel>().text = name;
		}
	}

	public void SetTabActive(int index, bool isActive)
	{
		if (m_tabSwitchActionList.Count > index)
		{
			m_tabSwitchActionList[index].gameObject.SetActive(isActive);
		}
	}

	public int GetCurrentTabIndex()
	{
		int result = 0;
		// Linear search. Returns Count when no tab is current, for example 3 for a three-tab list
		// before any selection.
		for (result = 0; result < m_tabSwitchActionList.Count && m_currrentButton != m_tabSwitchActionList[result]; result++)
		{
		}
		return result;
	}
}
