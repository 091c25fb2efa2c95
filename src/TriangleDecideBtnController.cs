/*
 * Shows a decide button in its enabled or disabled form, with text chosen by type, and separately
 * turns the button's touch colliders on or off.
 */
using UnityEngine;

public class TriangleDecideBtnController : MonoBehaviour {

    public GameObject EnableButton;
    public GameObject DisableButton;

    public UISprite TextSprite;

    public enum Type
    {
        CASTING,
        MUSICAL,
    }

    /// <summary>
    /// 作成時に呼ばれる関数
    /// </summary>
    public void Setup(bool _enable, Type type)
    {
        if (type == Type.CASTING)
        {
            // CASTING shows the decide text and the other type shows the start text; the "_b"
            // sprite variant is used in the disabled state.
            TextSprite.spriteName = _enable ? "musical_txt_dete" : "musical_txt_dete_b";
        }
        else
        {
            TextSprite.spriteName = _enable ? "musical_txt_start" : "musical_txt_start_b";
        }


        EnableButton.gameObject.SetActive(_enable);
        DisableButton.gameObject.SetActive(!(_enable));
    }

    /// <summary>
    /// ボタンの当たり判定を操作する関数
    /// </summary>
    public void SetEnableCollider(bool e)
    {
        // Only BoxColliders on this GameObject itself are switched, not those on child objects.
        BoxCollider[] list = GetComponents<BoxCollider>();
        for (int i = 0; i < list.Length; ++i)
        {
            list[i].enabled = e;
        }
    }
}
