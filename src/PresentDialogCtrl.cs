/*
 * Runs a present-received dialog with up to two item slots that opens and closes with a
 * TweenScale. OpenPresentDrop fills and places the slots, plays a sound and starts the opening
 * scale. Each button handler only records which button was pressed and starts the closing scale.
 * OnFinishedScale acts only once the scale reaches zero: it hides the slots and the dialog, then
 * runs the callback registered for the recorded button. Those callbacks are registered beforehand
 * through the Set…Callback methods.
 */
using UnityEngine;

public class PresentDialogCtrl : MonoBehaviour
{
    public enum BTN_TYPE
    {
        POSITIVE,
        NEGATIVE,
        GO_BACKSTAGE,
        NONE
    }

    class PresentDrop
    {
        public Transform parent;
        public UITexture image;
        public UILabel name;
    }
    /// <summary>
    /// Two slots, built in Awake from Present_0 and Present_1 under PresentDrop.
    /// </summary>
    PresentDrop[] m_presentDropList;

    TweenScale m_scale;
    EventDelegate m_positiveCallback;
    EventDelegate m_negativeCallback;
    EventDelegate m_goBackstageCallback;

    /// <summary>
    /// The last pressed button, read only when the closing scale finishes. Before any press it
    /// holds POSITIVE, the enum's first value.
    /// </summary>
    BTN_TYPE m_pushBtnType;

    void Awake()
    {
        m_presentDropList = new PresentDrop[2];

        Transform tmpTransform = transform.SafeFind("PresentDrop");
        for (int i = 0; i < m_presentDropList.Length; ++i)
        {
            m_presentDropList[i] = new PresentDrop();
            m_presentDropList[i].parent = tmpTransform.SafeFind("Present_" + i.ToString());
            m_presentDropList[i].image = m_presentDropList[i].parent.SafeFind("Image").GetSafeComponent<UITexture>();
            m_presentDropList[i].name = m_presentDropList[i].parent.SafeFind("background/Name").GetSafeComponent<UILabel>();
        }

        UITexture titleTex = transform.SafeFind("TitleTex").GetSafeComponent<UITexture>();
        new TextureAssetCallBack(ref titleTex, "my_title_presentget");

        m_scale = transform.GetSafeComponent<TweenScale>();

        // The dialog starts inactive; OpenPresentDrop uses activeSelf as its is-open flag.
        gameObject.SetActive(false);
    }

    //********************************
    //プレゼント受け取りダイアログを開く.
    //********************************
    public bool OpenPresentDrop(string title_, string msg_, string[] name_, string[] image_)
    {
        // Returns false without changing anything while the dialog is open, so a second open
        // cannot overwrite the shown slots.
        if (gameObject.activeSelf == true)
        {
            return false;
        }

        MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.GET_PRESENT);

        // Slot i gets name_[i] and image_[i]. So image_ needs at least as many entries as name_,
        // and name_ can have at most as many entries as there are slots.
        for (int i = 0; i < name_.Length; ++i)
        {
            new TextureAssetCallBack(ref m_presentDropList[i].image, image_[i]);
            m_presentDropList[i].name.text = name_[i];

            m_presentDropList[i].parent.gameObject.SetActive(true);
        }

        // One name centres slot 0 at x 0; two names place the slots at x -120 and 120. Both cases
        // use y 25, and any other length leaves positions unchanged.
        switch (name_.Length)
        {
            case 1:
                m_presentDropList[0].parent.localPosition = new Vector3(0.0f, 25.0f, 0.0f);
                break;

            case 2:
                m_presentDropList[0].parent.localPosition = new Vector3(-120.0f, 25.0f, 0.0f);
                m_presentDropList[1].parent.localPosition = new Vector3(120.0f, 25.0f, 0.0f);
                break;
        }

        m_scale.PlayForward();
        gameObject.SetActive(true);

        return true;
    }

    //********************************
    //プレゼントを受け取るボタンの処理登録.
    //********************************
    public void SetPositiveCallback(EventDelegate.Callback positiveCallback_)
    {
        m_positiveCallback = new EventDelegate();
        // The callback is stored by target and method name. The target must be a MonoBehaviour,
        // since otherwise the cast yields null, and each call replaces the earlier callback.
        m_positiveCallback.Set(positiveCallback_.Target as MonoBehaviour, positiveCallback_.Method.Name);
    }

    //********************************
    //プレゼントを受け取らないボタンの処理登録.
    //********************************
    public void SetNegativeCallback(EventDelegate.Callback negativeCallback_)
    {
        m_negativeCallback = new EventDelegate();
        m_negativeCallback.Set(negativeCallback_.Target as MonoBehaviour, negativeCallback_.Method.Name);
    }

    //********************************
    //楽屋に戻るボタンの処理登録.
    //********************************
    public void SetGoBackstageCallback(EventDelegate.Callback cb_)
    {
        m_goBackstageCallback = new EventDelegate();
        m_goBackstageCallback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
    }

    /***********************************************
     * Button.
     ***********************************************/
    //プレゼントを受け取るボタン.
    public void OnClickBtnDecide()
    {
        // Only records the button and starts the close; the callback runs later from
        // OnFinishedScale.
        m_scale.PlayReverse();
        m_pushBtnType = BTN_TYPE.POSITIVE;
    }

    //プレゼントを受け取らないボタン.
    public void OnClickBtnCancel()
    {
        m_scale.PlayReverse();
        m_pushBtnType = BTN_TYPE.NEGATIVE;
    }

    //楽屋に戻るボタン.
    public void OnClickGoBackstage()
    {
        m_scale.PlayReverse();
        m_pushBtnType = BTN_TYPE.GO_BACKSTAGE;
    }

    //********************************
    //プレゼント受け取りダイアログを閉じる
    //********************************
    private void dlgTerm()
    {
        // Hiding every slot means the next open shows only the slots it fills.
        for (int i = 0; i < m_presentDropList.Length; ++i)
        {
            m_presentDropList[i].parent.gameObject.SetActive(false);
        }
    }

    //********************************
    //フェードアウトアニメーション終了時のコールバック.
    //********************************
    public void OnFinishedScale()
    {
        // This handler also fires when the opening scale ends; only a finished close, at zero
        // scale, continues.
        if (transform.localScale == Vector3.zero)
        {
            dlgTerm();

            m_scale.enabled = false;
            // Deactivating before the callback lets a callback open the dialog again, because
            // OpenPresentDrop checks activeSelf.
            gameObject.SetActive(false);

            // A button with no registered callback just closes the dialog, and NONE runs nothing.
            switch (m_pushBtnType)
            {
                case BTN_TYPE.POSITIVE:
                    if (m_positiveCallback != null)
                    {
                        m_positiveCallback.Execute();
                    }
                    break;
                case BTN_TYPE.NEGATIVE:
                    if (m_negativeCallback != null)
                    {
                        m_negativeCallback.Execute();
                    }
                    break;
                case BTN_TYPE.GO_BACKSTAGE:
                    if (m_goBackstageCallback != null)
                    {
                        m_goBackstageCallback.Execute();
                    }
                    break;
            }
        }
    }
}
