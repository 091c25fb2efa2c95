/*
 * Shows and hides a popup with a tween, either moving its transform or fading a UIWidget or
 * UIPanel alpha, chosen by dispType. Show and Hide first cache the needed component and make the
 * object active. They then add a finish handler that removes itself once run, and play forward or
 * in reverse, while OnUpdate blends from and to by the tween factor. Hide disables the listed
 * colliders at once; they come back only when a Show finishes, while a finished Hide deactivates
 * the object.
 */
using UnityEngine;

/**
 * @class TweenDispCtrl
 * @brief ポップアップ表示のTween(Temp)
 */
public class TweenDispCtrl : TweenBase
{
    public enum DISP_TYPE {
        POSITION,
        WIDGET_ALPHA,
        PANEL_ALPHA,
    }

    public DISP_TYPE        dispType;            /// 表示方法を選ぶタイプ
    public Vector3          from;                /// Fromの値
    public Vector3          to;                  /// Toの値
    public EventDelegate    onFinishedShow;      /// Show時の終了コールバック
    public EventDelegate    onFinishedHide;      /// Hide時の終了コールバック
    public BoxCollider[]    ctrlColliderList;    /// 一斉にDisable/Enableしたいコライダーリスト

    UIWidget                m_widget;
    UIPanel                 m_panel;
    bool                    m_isSetting;

    /// <summary>
    ///  初期化
    /// </summary> 
    void Setting()
    {
        // The component is cached only once, so changing dispType later does not fetch a new one.
        if (m_isSetting == true) {
            // すでに設定が終わっている
            return;
        }

        switch (dispType) {
            case DISP_TYPE.POSITION: break;
            case DISP_TYPE.WIDGET_ALPHA: m_widget = transform.GetSafeComponent<UIWidget>(); break;
            case DISP_TYPE.PANEL_ALPHA:  m_panel  = transform.GetSafeComponent<UIPanel>();  break;
        }

        m_isSetting = true;
    }

    /// <summary>
    /// 表示
    /// </summary>
    public void Show()
    {
        Setting();
        gameObject.SetActive(true);
        // Removing the hide handler stops a Hide interrupted by this Show from deactivating the
        // object when the tween ends.
        RemoveOnFinished(OnFinishedDispCtrlHide);
        AddOnFinished(OnFinishedDispCtrlShow);
        PlayForward();
    }

    /// <summary>
    /// 非表示
    /// </summary> 
    public void Hide()
    {
        Setting();
        // The object has to be active for the reverse tween to run, even if it is currently
        // hidden.
        gameObject.SetActive(true);
        AddOnFinished(OnFinishedDispCtrlHide);
        PlayReverse();

        if (ctrlColliderList != null) {
            foreach (var item in ctrlColliderList) {
                item.enabled = false;
            }
        }
    }

    /// <summary>
    /// factorに応じた計算
    /// </summary> 
    Vector3 CalcFactor(float factor_)
    {
        // Linear blend: from (0,0,0) to (0,100,0) at factor 0.25 gives (0,25,0). The alpha types
        // use only the x component, so from.x and to.x hold the alpha range.
        return from * (1.0f - factor_) + to * factor_;
    }

    /// <summary>
    /// Update
    /// </summary> 
    protected override void OnUpdate(float factor_, bool isFinished_)
    {
        // Before Show or Hide has run, no component is cached, so updates are skipped.
        if (m_isSetting == false) { return; }

        switch (dispType) {
            case DISP_TYPE.POSITION: transform.localPosition = CalcFactor(factor_); break;
            case DISP_TYPE.WIDGET_ALPHA: m_widget.alpha      = CalcFactor(factor_).x; break;
            case DISP_TYPE.PANEL_ALPHA: m_panel.alpha        = CalcFactor(factor_).x; break;
        }
    }

    /// <summary>
    /// Show時の終了コールバック
    /// </summary> 
    void OnFinishedDispCtrlShow()
    {
        if (onFinishedShow != null) { onFinishedShow.Execute(); }
        // The handler removes itself so it runs once per Show.
        RemoveOnFinished(OnFinishedDispCtrlShow);

        if (ctrlColliderList != null) {
            foreach (var item in ctrlColliderList) {
                item.enabled = true;
            }
        }
    }

    /// <summary>
    /// Hide時の終了コールバック
    /// </summary> 
    void OnFinishedDispCtrlHide()
    {
        if (onFinishedHide != null) { onFinishedHide.Execute(); }
        RemoveOnFinished(OnFinishedDispCtrlHide);

        // Deactivated only after the hide callback has run.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 表示状態かどうか
    /// </summary> 
    public  bool IsShow()
    {
        switch (dispType) {
            // Unity's Vector3 equality is approximate, but the alpha checks are exact float
            // matches. The alpha types need Show or Hide to have cached their component first.
            case DISP_TYPE.POSITION: return (transform.localPosition == to? true: false);
            case DISP_TYPE.WIDGET_ALPHA: return (m_widget.alpha == to.x? true: false);
            case DISP_TYPE.PANEL_ALPHA: return (m_panel.alpha == to.x? true: false);
        }

        return false;
    }

    /// <summary>
    /// 非表示状態かどうか
    /// </summary> 
    public  bool IsHide()
    {
        switch (dispType) {
            case DISP_TYPE.POSITION: return (transform.localPosition == from? true: false);
            case DISP_TYPE.WIDGET_ALPHA: return (m_widget.alpha == from.x? true: false);
            case DISP_TYPE.PANEL_ALPHA: return (m_panel.alpha == from.x? true: false);
        }

        return false;
    }
}
