/*
 * Runs the optional OnStart callback once from Unity's Start, so whoever creates a scroll-view
 * object can react when it starts.
 */
using UnityEngine;

/**
 * @class ScrollListBuilderTarget
 * @brief ScrollView内で生成されるオブジェクトのアタッチ用のクラス
 */
public class ScrollListBuilderTarget : SystemCtrlBase
{
    public delegate void OnStartDelegate();

    OnStartDelegate m_onStart;

    public OnStartDelegate OnStart
    {
        get { return m_onStart; }
        set { m_onStart = value; }
    }

    void Start()
    {
        if (m_onStart != null) {
            m_onStart();
        }
    }
}
