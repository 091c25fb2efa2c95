/*
 * Shows or hides left and right arrows for an NGUI scroll view, depending on whether each edge of
 * the content bounds lies inside the panel's visible area. It also moves the content by skipX per
 * button press. The bounds come from the UIScrollView and are refreshed every frame when
 * UpdateBounds is set. SkipLeft and SkipRight use the same bounds to keep the moved content within
 * the panel.
 */
using UnityEngine;

public class ScrollViewSkip : MonoBehaviour 
{
    public float skipX;
    public GameObject target;
    public GameObject m_LeftArrowObject;    // 左矢印オブジェクト
    public GameObject m_RightArrowObject;   // 右矢印オブジェクト
    public bool UpdateBounds = true;        // 更新時にバウンドデータを更新する
	public bool ForceArrowDispOff;          // 強制的に矢印を非表示にする

	private UIScrollView mScrollView;
	private UIPanel mPanel;
    private Bounds target_bounds;

    // Use this for initialization
    void Awake () 
	{
		// target must carry both UIPanel and UIScrollView; both are fetched only here.
		mPanel = target.GetComponent<UIPanel>();
        mScrollView = target.GetComponent<UIScrollView>();

        SetupBounds();
	}

    // バウンド情報設定
    public void SetupBounds()
    {
        // InvalidateBounds makes the scroll view recalculate before bounds is read, so the
        // content's current extent is used.
        mScrollView.InvalidateBounds();
        target_bounds = mScrollView.bounds;
    }

    // Update is called once per frame
    void Update () 
    {
        if ( UpdateBounds )
        {
            SetupBounds();
        }
        
		// 強制消去?
		if ( ForceArrowDispOff == true )
		{
            // ForceArrowDispOff hides both arrows and skips the edge tests entirely.
            if ( m_LeftArrowObject != null && m_LeftArrowObject.activeSelf == true )
                {m_LeftArrowObject.SetActive( false );}
            if ( m_RightArrowObject != null && m_RightArrowObject.activeSelf == true )
                {m_RightArrowObject.SetActive( false );}
			return;
		}

        // 計算
        float l_left_off;
        Vector3 left_check;
        Vector3 right_check;

        // Panel内側を計算
        Vector3 l_bTaskSize = target_bounds.size;
        // Half the content width is the distance from the bounds center to each edge. With
        // SoftClip, softness minus 0.5 is added; for example, width 400 and softness 4 give 200 +
        // 3.5 = 203.5.
        l_left_off = l_bTaskSize.x * 0.5f;  //bounds is radius * 2;

        if ( mPanel.clipping == UIDrawCall.Clipping.SoftClip )
            l_left_off += mPanel.clipSoftness.x - 0.5f;

        // 左矢印
        if( m_LeftArrowObject != null )
        {
            Vector3 l_targetBoundsCenter = target_bounds.center;
            left_check = new Vector3(l_targetBoundsCenter.x - l_left_off, target_bounds.center.y);
            // The edge point is in target's local space, so it is moved to world space before
            // IsVisible. A visible left edge means nothing is hidden on that side, so the arrow
            // goes off.
            if (mPanel.IsVisible( target.transform.localToWorldMatrix.MultiplyPoint3x4(left_check)) == true )
            {
                if ( m_LeftArrowObject.activeSelf == true )
                    m_LeftArrowObject.SetActive( false );
            }
            else
            {
                if ( m_LeftArrowObject.activeSelf == false )
                    m_LeftArrowObject.SetActive( true );
            }
        }

        // 右矢印
        if( m_RightArrowObject != null )
        {
            Vector3 l_targetBoundsCenter = target_bounds.center;
            right_check = new Vector3(l_targetBoundsCenter.x + l_left_off, target_bounds.center.y);
            // This is the same test for the right edge; the arrow shows while that edge lies
            // outside the visible area.
            if (mPanel.IsVisible( target.transform.localToWorldMatrix.MultiplyPoint3x4(right_check)) == true )
            {
                if ( m_RightArrowObject.activeSelf == true )
                    m_RightArrowObject.SetActive( false );
            }
            else
            {
                if ( m_RightArrowObject.activeSelf == false )
                    m_RightArrowObject.SetActive( true );
            }
        }
    }
    
    /// <summary>
    ///　左スキップ
    /// </summary>
    public void SkipLeft()
    {
        // 現状の位置+スキップ位置が表示できるかどうかをチェック
        
        SpringPanel l_springPanel = target.GetComponent<SpringPanel>();
        Vector3 pos;

        // コールバックが走った時点ではSpringが走っているので現在値ではなく目標値を取得する
        if( l_springPanel != null && l_springPanel.enabled == true )
        {
            pos = l_springPanel.target;
        }
        else
        {
            pos = target.transform.localPosition;
        }
        
        // A positive skipX raises the local x, moving the content right to reveal what lies on its
        // left.
        pos += new Vector3(skipX, 0, 0);
        // deltaX is how far this move would shift the content from where it is now. The shifted
        // bounds go to CalculateConstrainOffset, and its result pulls pos back so the content
        // stays within the panel.
        float deltaX = pos.x - target.transform.localPosition.x;

        Vector3 constrain = mPanel.CalculateConstrainOffset(new Vector2(target_bounds.min.x + deltaX, target_bounds.min.y), new Vector2(target_bounds.max.x + deltaX, target_bounds.max.y));

        pos += constrain;

        // x is rounded to a whole unit before SpringPanel animates toward pos with strength 13.
        pos.x = Mathf.Round( pos.x );
        SpringPanel.Begin(target, pos, 13f);
    }

    /// <summary>
    /// 右スキップ
    /// </summary>
    public void SkipRight()
    {
        SpringPanel l_springPanel = target.GetComponent<SpringPanel>();
        Vector3 pos;

        // コールバックが走った時点ではSpringが走っているので現在値ではなく目標値を取得する
        if( l_springPanel != null && l_springPanel.enabled == true )
        {
            pos = l_springPanel.target;
        }
        else
        {
            pos = target.transform.localPosition;
        }

        // This mirrors SkipLeft: it subtracts skipX, then applies the same constraint and
        // rounding.
        pos -= new Vector3(skipX, 0, 0);
        float deltaX = pos.x - target.transform.localPosition.x;

        Vector3 constrain = mPanel.CalculateConstrainOffset(new Vector2(target_bounds.min.x + deltaX, target_bounds.min.y), new Vector2(target_bounds.max.x + deltaX, target_bounds.max.y));

        pos += constrain;
        pos.x = Mathf.Round( pos.x );
        SpringPanel.Begin(target, pos, 13f);
    }
}
