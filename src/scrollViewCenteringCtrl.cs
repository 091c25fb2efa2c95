/*
 * Snaps a horizontally scrolled NGUI panel to the nearest page of width cellSize.x once dragging
 * or momentum settles. Scroll view events set m_isFitting. Update then picks the page from the
 * panel clip offset and plays a TweenParam toward it, mirroring the tween value into clip offset
 * and panel position each frame. OnFinishedTween places the exact final position and raises
 * OnFinishedCentering.
 */
using UnityEngine;

public class ScrollViewCenteringCtrl : MonoBehaviour
{
    public Vector3 startPosition;
    public Vector2 cellSize;
    public EventDelegate OnStartDragging;
    public EventDelegate OnFinishedCentering;

    UIPanel m_panel;
    UIScrollView m_scrollView;
    TweenParam m_tween;
    float m_prevOffset = -1;        // モーメンタムの計算に使う
    bool m_isFitting = false;       // 調整中かどうか
    bool m_isPageScroll;            // ページスクロールするかどうか
    bool m_isMomentum;
    int m_pageNo;
	
	public float momentumCut	= 0.5f;

    /// <summary>
    /// Needs UIPanel and UIScrollView on the same object and removes only this component otherwise;
    /// a missing TweenParam is added with a 0.3 s duration that ignores time scale.
    /// </summary>
    void Awake()
    {
        m_panel = transform.GetComponent<UIPanel>();
        if(m_panel == null)
        {
            Destroy(this);
            return;
        }

        m_scrollView = transform.GetComponent<UIScrollView>();
        if (m_scrollView == null)
        {
            Destroy(this);
            return;
        }
        
        m_scrollView.onMomentumMove = OnScroll;
        m_scrollView.onDragStarted = OnScrollStart;
        m_scrollView.onStoppedMoving = OnScrollStop;

        m_scrollView.onMomentumMove = OnScrollMomentum;
        
        m_tween = transform.GetComponent<TweenParam>();
        if (m_tween == null)
        {
            m_tween = transform.gameObject.AddComponent<TweenParam>();
            m_tween.duration = 0.3f;
            m_tween.ignoreTimeScale = true;
        }
        EventDelegate.Set(m_tween.onFinished, OnFinishedTween);

        m_pageNo = 0;
    }
	
	public int GetPageNo(){
		return m_pageNo;
	}

    void OnFinishedTween()
    {
        // 現在のページ位置にセット
		float f = startPosition.x + (float)(m_pageNo) * cellSize.x;
        m_panel.transform.localPosition = new Vector3(-f,0,0);
        m_panel.clipOffset = new Vector2(f, 0);
        
        m_isFitting = false;

        if (OnFinishedCentering != null)
            OnFinishedCentering.Execute();
    }

    void OnScrollStart()
    {
        m_isFitting = false;
        
        m_tween.enabled = false;
        m_prevOffset = -1;              // 初期化

        if (OnStartDragging != null)
            OnStartDragging.Execute();
    }
    
    void OnScrollStop()
    {
        m_isFitting = true;
    }
    
    void OnScrollMomentum()
    {
        // -1 marks the first momentum call after a drag starts, which only records the offset;
        // later calls start fitting once the offset moves less than momentumCut between calls.
        if( m_prevOffset == -1 )
        {
            m_prevOffset = m_panel.clipOffset.x;
            return;
        }

		m_isMomentum = true;

		float prev = Mathf.Abs(m_panel.clipOffset.x - m_prevOffset);
		if (prev < momentumCut){
			m_isFitting = true;
		}

        m_prevOffset = m_panel.clipOffset.x;
    }

    void OnScroll()
    {
    }
    
    void Update()
    {
        if (m_isFitting == false)
            return;

        if (m_tween.enabled == true)
        {
            // The panel moves opposite to its clip offset, the same pairing OnFinishedTween uses
            // for the final position.
            m_panel.transform.localPosition = new Vector3(-m_tween.value.x, 0, 0);
            m_panel.clipOffset = new Vector2(m_tween.value.x, 0);
            return;
        }
        
        // ずらした半分以上、ずらしていたら切り替え
        m_pageNo = (int)((m_panel.clipOffset.x + cellSize.x / 2.0f) / cellSize.x);
        
        m_tween.ResetToBeginning();
        m_tween.from = new Vector3(m_panel.clipOffset.x, 0, 0);
        // The tween target adds startPosition, and OnFinishedTween also applies it when placing the
        // final position.
        m_tween.to = startPosition + new Vector3(m_pageNo * cellSize.x, 0, 0);
        m_tween.PlayForward();
    }
}
