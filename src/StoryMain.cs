using UnityEngine;

/// <summary>
/// The drama list screen that StoryMainController shows between stories (the component; the
/// master row of the same name is MasterData.StoryMain). InitStoryListBase builds the list base
/// once, RestMainEpList has the main episode list built again the next time the screen shows,
/// SetEnd closes the screen for a story, and GetIsReturn tells whether a return leaves the
/// list (only from its top).
/// </summary>
public class StoryMain : MonoBehaviour
{
	private bool m_isListBase = false;       /// リストのベース作成済み
	private bool m_isResetMainEp = false;    /// メインエピソードリスト再作成待ち
	private bool m_isTop = true;             /// 一覧のトップ表示中

	public void InitStoryListBase()
	{
		m_isListBase = true;
		m_isResetMainEp = false;
		m_isTop = true;
	}

	public void RestMainEpList()
	{
		m_isResetMainEp = true;
	}

	private void OnEnable()
	{
		if (m_isListBase && m_isResetMainEp) {
			m_isResetMainEp = false;
			m_isTop = true;
		}
	}

	public void SetEnd()
	{
		gameObject.SetActive(false);
	}

	public bool GetIsReturn()
	{
		return m_isTop;
	}
}
