using UnityEngine;

public class PagePositionFrameCtrl : MonoBehaviour {
	public int pageNum = 0;

	private int m_pageNum;
	private UISprite[] m_sprList;

	private int m_activePage;

	private Vector3 m_basePos;
	
	public float size = 42;

	void Awake () {
		if(0 < pageNum) {
			Setting(pageNum);
		}
	}

	/// <summary>
	/// pageNumを設定する
	/// </summary>
	public void Setting( int pageNum_ )
	{
		// The child list is built only on the first call. Children added later are not picked up.
		Debug.Log("in");
		if(m_sprList == null) {
			m_sprList = new UISprite[transform.childCount];
			m_basePos = transform.localPosition;
			int cnt = 0;
			foreach(Transform child in transform) {
				m_sprList[cnt] = child.GetComponent<UISprite>();
				cnt++;
			}
		}
		
		m_pageNum = pageNum_;
		// Only the first pageNum children are shown. Asking for more pages than there are children
		// just shows all of them.
		for(int i=0;i<m_sprList.Length;++i) {
			if(i < m_pageNum) {
				m_sprList[i].gameObject.SetActive(true);
			}else {
				m_sprList[i].gameObject.SetActive(false);
			}
		}
		
		Vector3 pos = m_basePos;

		// Shifts the parent left so the row of dots is centred. 3 pages at size 42 shift by 42, 4
		// pages by 63. The shift is taken from the position at the first call.
		if(m_pageNum % 2 != 0) {
			transform.localPosition = new Vector3(pos.x - (m_pageNum / 2)*size, pos.y, pos.z);
		}else {
			transform.localPosition = new Vector3(pos.x - ((m_pageNum / 2)*size - size/2), pos.y, pos.z);
		}

		for(int i=0;i<m_sprList.Length;++i) {
			m_sprList[i].gameObject.transform.localPosition = new Vector3(i*size, 0, 0);
		}
		
		m_activePage = 0;
	}

	/// <summary>
	/// UISprite型の配列を返す
	/// </summary>
	public UISprite[] GetSpriteList()
	{
		return m_sprList;
	}

	/// <summary>
	/// 選択状態になっているページの画像を変える
	/// </summary>
	public void SetActivePoint( int idx_ )
	{
		// activeの更新なしなら何もしない
		if(idx_ == m_activePage) { return; }

		// pageNumが足りないならやめる
		if(idx_ >= m_pageNum) { return; }

		// Active状態を更新
		DorviTra.GetInstance().ChangeSpriteNGUI(m_sprList[m_activePage], "musical_passive");
		DorviTra.GetInstance().ChangeSpriteNGUI(m_sprList[idx_], "musical_active");
		m_activePage = idx_;
	}
}
