/*
 * Holds one list cell: its position index, a contents number and the contents object, all set
 * together by Init. The contents can be swapped for a fresh copy, and a click on the cell is
 * forwarded to a stored delegate with the cell itself as argument.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * @class ScrollListBuilderObject
 * @brief ScrollListBuilderで使っているオブジェクト
 */
public class ScrollListBuilderObject : MonoBehaviour
{
    public delegate void OnClickDelegate(ScrollListBuilderObject obj_);

    /// <summary>
    /// Compared with the top index in ScrollListBuilderUpdate.ClipObjectActive to decide whether
    /// the cell is shown.
    /// </summary>
    int                          m_idx;
    int                          m_contentsNo;
    SystemCtrlObject             m_contents;
    OnClickDelegate              m_onClick;

    public int Index {
        get { return m_idx; }
    }

    public int ContentsNo {
        get { return m_contentsNo; }
    }

    public SystemCtrlObject Contents {
        get { return m_contents; }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(int idx_, int contentsNo_, SystemCtrlObject contents_)
    {
        m_idx        = idx_;
        m_contentsNo = contentsNo_;
        m_contents   = contents_;
    }

    public void AttachContentsClone(SystemCtrlObject ctrl_)
    {
        // m_contents must already be set by Init, since its game object is read here; Unity
        // destroys that object at the end of the frame.
        GameObject.Destroy(m_contents.gameObject);

        // The copy becomes a child at the local origin with unit scale, keeps the source's name,
        // and then replaces the stored contents.
        GameObject clone          = GameObject.Instantiate(ctrl_.gameObject) as GameObject;
        clone.transform.parent    = transform;
        clone.transform.localPosition = Vector3.zero;
        clone.transform.localScale    = Vector3.one;
        clone.name                    = ctrl_.transform.name;

        m_contents = clone.transform.GetSafeComponent<SystemCtrlObject>();
    }

    /// <summary>
    /// OnClickDelegateの添付
    /// </summary>
    public void AttachOnClickDelegate(List<EventDelegate> list_, OnClickDelegate delegate_)
    {
        // The list gets this cell's own handler rather than delegate_, so the handler can pass the
        // cell to the listener.
        EventDelegate.Add(list_, new EventDelegate.Callback(OnClickButton));
        m_onClick = delegate_;
    }

    /// <summary>
    /// ボタンを押された
    /// </summary>
    void OnClickButton()
    {
        // Needs AttachOnClickDelegate to have stored a delegate first.
        m_onClick(this);
    }
}
