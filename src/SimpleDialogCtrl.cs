/*
 * A reusable modal dialog with a title, a message, up to three buttons and an optional close
 * button, built from NGUI components that Awake finds by child path. Open fills in the texts,
 * sizes the window, lays out the buttons, maps the Android back key to one button and plays the
 * opening scale tween; it refuses if the dialog is already shown. A button press records the
 * chosen index and plays the tween in reverse. When the tween ends, OnFinishedScale hides the
 * dialog and passes the index to the caller's callback. One frame later it removes the dark guard
 * mask, unless the dialog was opened again. GetButtonPreset supplies cached button lists for
 * common layouts.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimpleDialogCtrl : MonoBehaviour
{
    public UIPanel m_parentPanel = null;
    public Transform m_guardMask = null;
    private UITexture m_guardMaskTexture = null;

    UISprite m_sprite = null;

    private Callback m_originalCallback = null;
    /// <summary>
    /// The index reported to the callback is the pressed entry's position in the caller's button
    /// list, or -1 for the close button.
    /// </summary>
    private int m_pushBtnIndex = 0;

    UILabel m_labelTitle = null;
    UILabel m_labelMsg = null;

    TweenScale m_scale = null;
    GameObject m_btnClose = null;

    /// <summary>
    /// Fixed slots BtnOrg0 to BtnOrg2: Open uses the middle slot for a single button and the two
    /// outer slots for a pair.
    /// </summary>
    CustomButton[] m_btnOriginal = new CustomButton[3];

    EscClickerNGUI m_escClickerNGUI = null;

    void Awake()
    {
        m_sprite = this.GetComponent<UISprite>();

        m_labelMsg = this.transform.SafeFind("LabelMsg").GetComponent<UILabel>();

        for (int i = 0; i < m_btnOriginal.Length; ++i)
        {
            m_btnOriginal[i] = new CustomButton(this.transform.SafeFind("ContainerBtn/BtnOrg" + i.ToString()));
        }

        m_btnClose = this.transform.SafeFind("CloseBtn").gameObject;

        m_labelTitle = this.transform.SafeFind("LabelTitle").GetComponent<UILabel>();

        m_scale = this.GetComponent<TweenScale>();

        m_escClickerNGUI = this.GetComponent<EscClickerNGUI>();

        // The dialog starts inactive with every button hidden, so the first call to Open passes
        // its already-shown check and finds clean slots.
        dlgTerm();
        this.gameObject.SetActive(false);

        m_guardMask.gameObject.SetActive(false);
        m_guardMaskTexture = m_guardMask.GetComponent<UITexture>();
    }

    public enum BTN_TYPE
    {
        POSITIVE = 0,
        NEGATIVE,
        PURCHASE,
        MOVE_SCENE,
        NONE
    }

    public enum PresetType
    {
        OK = 0,
        CANCEL_OK,
        MAX,
    }
    /// <summary>
    /// Each preset list is built on first request and the same instance is shared by every caller,
    /// so a list from GetButtonPreset must not be modified.
    /// </summary>
    private static List<KeyValuePair<BTN_TYPE, string>>[] PresetButtonList = new List<KeyValuePair<BTN_TYPE, string>>[(int)PresetType.MAX];

    private class CustomButton
    {
        public Transform m_transform = null;
        public UILabel m_label = null;
        public UISprite m_sprite = null;
        public UIButtonCustom m_button = null;
        public BTN_TYPE m_type = BTN_TYPE.NONE;

        public CustomButton(Transform baseTr)
        {
            m_transform = baseTr;
            m_button = m_transform.GetComponent<UIButtonCustom>();
            m_label = m_transform.FindChild("ButtonImage/ButtonLabel").GetComponent<UILabel>();
            m_sprite = m_transform.FindChild("ButtonImage").GetComponent<UISprite>();
        }

        /// <summary>
        /// Renaming the transform to the list index is how OnClickButton learns which entry was
        /// pressed. A NONE type matches no case and keeps the previous cue, colour and sprite.
        /// </summary>
        public void Setting(KeyValuePair<BTN_TYPE, string> data, int index)
        {
            m_label.text = data.Value;
            m_transform.name = index.ToString();
            m_type = data.Key;

            switch (data.Key)
            {
                case BTN_TYPE.POSITIVE:
                    m_button.adxCueNameByOnClick = "yt_03";
                    m_label.color = Color.white;
                    m_sprite.spriteName = "cmn_win_button_blue";
                    break;

                case BTN_TYPE.NEGATIVE:
                    m_button.adxCueNameByOnClick = "yt_02";
                    m_label.color = Color.white;
                    m_sprite.spriteName = "cmn_win_button_red";
                    break;

                case BTN_TYPE.PURCHASE:
                    m_button.adxCueNameByOnClick = "yt_03";
                    m_label.color = Color.white;
                    m_sprite.spriteName = "cmn_win_button_purple";
                    break;

                case BTN_TYPE.MOVE_SCENE:
                    m_button.adxCueNameByOnClick = "yt_03";
                    m_label.color = Utility.ColorDefaultText;
                    m_sprite.spriteName = "cmn_win_button_white";
                    break;
            }
        }
    }

    public delegate void Callback(int index);

    public bool Open(string title, string msg,
        List<KeyValuePair<BTN_TYPE, string>> buttonList, bool isDispColseBtn = false, Callback callback = null,
        Color32? msgColor = null,
        Vector2? winSize = null)
    {
        // The rejected call neither replaces the current callback nor registers its own, so that
        // caller is never notified.
        if (this.gameObject.activeSelf){
            // すでに表示中の場合
            return false;
        }
        
        this.gameObject.SetActive(true);
        m_guardMask.gameObject.SetActive(true);
        // The guard mask dims everything behind the dialog with half-transparent black.
        m_guardMaskTexture.color = new Color(0.0f, 0.0f, 0.0f, 0.5f);

        // ウィンドウサイズ指定があったら、内部サイズを変更
        if (winSize != null)
        {
            m_sprite.width = (int)winSize.Value.x;
            m_sprite.height = (int)winSize.Value.y;
        }
        else
        {
            // Default inner window size when no winSize is given.
            m_sprite.width = 670;
            m_sprite.height = 400;
        }
        //タイトルサイズを変更
		m_labelTitle.leftAnchor.absolute = 0;
		// The title anchors span the whole width of the window sprite, so the title follows a
		// custom winSize.
		m_labelTitle.rightAnchor.absolute = m_sprite.width;

        // メッセージ色デフォルト
        if (msgColor == null)
        {
            msgColor = Utility.ColorDefaultText;
        }

        // 情報を登録
        m_labelTitle.text = title;
        m_labelMsg.text = msg;
        m_labelMsg.color = msgColor.Value;

        m_originalCallback = callback;

        // Slots map to list indices through their names; for example, with two buttons, slot 2 is
        // named "1", so pressing it reports index 1. Counts outside 1 to 3 match no case, and all
        // slots stay hidden as dlgTerm left them.
        switch (buttonList.Count)
        {
            case 1:
                m_btnOriginal[0].m_transform.gameObject.SetActive(false);
                m_btnOriginal[1].m_transform.gameObject.SetActive(true);
                m_btnOriginal[2].m_transform.gameObject.SetActive(false);
                m_btnOriginal[1].Setting(buttonList[0], 0);
                break;

            case 2:
                m_btnOriginal[0].m_transform.gameObject.SetActive(true);
                m_btnOriginal[1].m_transform.gameObject.SetActive(false);
                m_btnOriginal[2].m_transform.gameObject.SetActive(true);
                m_btnOriginal[0].Setting(buttonList[0], 0);
                m_btnOriginal[2].Setting(buttonList[1], 1);
                break;

            case 3:
                m_btnOriginal[0].m_transform.gameObject.SetActive(true);
                m_btnOriginal[1].m_transform.gameObject.SetActive(true);
                m_btnOriginal[2].m_transform.gameObject.SetActive(true);
                m_btnOriginal[0].Setting(buttonList[0], 0);
                m_btnOriginal[1].Setting(buttonList[1], 1);
                m_btnOriginal[2].Setting(buttonList[2], 2);
                break;
        }

        m_btnClose.SetActive(isDispColseBtn);

        // Androidボタンの設定
        this.SetAndroidBackButton(null);
        // Back-key priority: the close button if shown, else the first visible NEGATIVE button,
        // else the first visible POSITIVE button, else none after the reset above.
        if (isDispColseBtn)
        {
            this.SetAndroidBackButton(m_btnClose);
        }
        else
        {
            int idx = -1;

            // m_button sits on the slot transform, so activeSelf reflects the layout just set; in
            // the CANCEL_OK preset this picks the Cancel button.
            idx = System.Array.FindIndex(m_btnOriginal, (item) => item.m_button.gameObject.activeSelf && item.m_type == BTN_TYPE.NEGATIVE);
            if (idx >= 0)
            {
                this.SetAndroidBackButton(m_btnOriginal[idx].m_button.gameObject);
            }
            else
            {
                idx = System.Array.FindIndex(m_btnOriginal, (item) => item.m_button.gameObject.activeSelf && item.m_type == BTN_TYPE.POSITIVE);
                if (idx >= 0)
                {
                    this.SetAndroidBackButton(m_btnOriginal[idx].m_button.gameObject);
                }
            }
        }

        this.OpenTween();

        return true;
    }

    /// <summary>
    /// Androidのバックボタンに対応させる関数
    /// </summary>
    private void SetAndroidBackButton(GameObject btnObject)
    {
        if (btnObject != null)
        {
            m_escClickerNGUI.tgtTransform = btnObject.transform;
            m_escClickerNGUI.tgtObject = btnObject;
            // The key handler receives the button's transform, object and collider together, and
            // all three are cleared to null when no button is given.
            m_escClickerNGUI.tgtCollider = btnObject.collider;
        }
        else
        {
            m_escClickerNGUI.tgtTransform = null;
            m_escClickerNGUI.tgtObject = null;
            m_escClickerNGUI.tgtCollider = null;
        }
    }

    /// <summary>
    /// 開く時の処理
    /// </summary>
	private void OpenTween()
    {
        // Clearing removes an OnFinishedScale left from an earlier close, so the opening tween
        // cannot close the dialog when it finishes.
        m_scale.onFinished.Clear();

        //開く時のトゥイーンを呼ぶ
        m_scale.PlayForward();
    }

    /// <summary>
    /// 閉じるときの処理
    /// </summary>
    private void CloseTween()
    {
        m_scale.onFinished.Clear();

        EventDelegate ed = new EventDelegate();
        ed.Set(this, "OnFinishedScale");
        // Added as a one-shot listener on each close, so OnFinishedScale runs once per reverse
        // tween.
        EventDelegate.Add(m_scale.onFinished, ed, true);

        // 閉じる時のトゥイーン呼ぶ
        m_scale.PlayReverse();
    }

    /// <summary>
    /// ×ボタンを押す処理
    /// </summary>
    public void OnClickCloseButton()
    {
        AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_02", false);
        CloseTween();
        // Setting the index after the tween starts still works, because the callback reads it only
        // when the reverse tween finishes.
        m_pushBtnIndex = -1;
    }

    /// <summary>
    /// ボタンをクリックしたコールバック
    /// </summary>
    public void OnClickButton()
    {
        // Parses the index that CustomButton.Setting wrote into the pressed button's name.
        m_pushBtnIndex = int.Parse(UIButtonCustom.current.name);
        CloseTween();
    }

    /// <summary>
    /// ダイアログのボタンを全て非表示にする
    /// </summary>
    private void dlgTerm()
    {
        for (int i = 0; i < m_btnOriginal.Length; ++i)
        {
            m_btnOriginal[i].m_transform.gameObject.SetActive(false);
        }
    }

    public void OnFinishedScale()
    {
        dlgTerm();
        m_scale.enabled = false;
        this.gameObject.SetActive(false);

        if (m_originalCallback != null)
        {
            // The callback runs after the dialog is already inactive, so it may call Open again to
            // chain another dialog.
            m_originalCallback(m_pushBtnIndex);
        }

        // The coroutine runs on the parent panel because this GameObject is now inactive, and
        // Unity cannot start a coroutine on an inactive object.
        m_parentPanel.StartCoroutine(this.DisableMyself());
    }

    private System.Collections.IEnumerator DisableMyself()
    {
        if (this.gameObject.activeSelf == false)
        {
            // If the dialog was not reopened, the mask drops to near-full transparency for one
            // frame and is then hidden; a reopened dialog keeps its mask.
            m_guardMaskTexture.color = new Color32(0, 0, 0, 1);
        }

        yield return null;

        if (this.gameObject.activeSelf == false)
        {
            m_guardMask.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// プリセットのボタンリストを取得
    /// </summary>
    public static List<KeyValuePair<BTN_TYPE, string>> GetButtonPreset(PresetType type)
    {
        // キャッシュがあったら、それを返す
        if (PresetButtonList[(int)type] != null)
        {
            // Returns the same cached instance on every later call for this preset.
            return PresetButtonList[(int)type];
        }

        switch (type)
        {
            case PresetType.OK:
                PresetButtonList[(int)type] = new List<KeyValuePair<BTN_TYPE, string>>();
                PresetButtonList[(int)type].Add(new KeyValuePair<BTN_TYPE, string>(BTN_TYPE.POSITIVE, "ＯＫ"));
                break;

            case PresetType.CANCEL_OK:
                PresetButtonList[(int)type] = new List<KeyValuePair<BTN_TYPE, string>>();
                PresetButtonList[(int)type].Add(new KeyValuePair<BTN_TYPE, string>(BTN_TYPE.NEGATIVE, "キャンセル"));
                PresetButtonList[(int)type].Add(new KeyValuePair<BTN_TYPE, string>(BTN_TYPE.POSITIVE, "ＯＫ"));
                break;
        }

        return PresetButtonList[(int)type];
    }
}
