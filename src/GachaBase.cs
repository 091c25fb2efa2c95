/*
 * Shared base for gacha screens, holding the selected GachaData, the draw count, the main-screen
 * interface and the dialog controller that derived screens set up and use.
 */
using UnityEngine;

public class GachaBase : MonoBehaviour
{
    //------------------------------------------------------------------------

    protected GachaMainInterface mGachaMainInterface = null;

    protected SimpleDialogCtrl mDialogCtrl = null;

    
    protected GachaData mGachaData = null;

    public GachaData GachaSelected { get { return mGachaData; } }


    protected int kDrawCount = 0;


    public void SetGachaMainInterface(GachaMainInterface _interface)
    {
        mGachaMainInterface = _interface;
    }

    public void SetDialogCtrl(SimpleDialogCtrl _dialog)
    {
        mDialogCtrl = _dialog;
    }


    /// <summary>
    /// Resizes the sprite to the atlas entry's native width and height after switching its name.
    /// </summary>
    protected void ChangeSprite(UISprite spr_, string name_)
    {
        spr_.spriteName = name_;
        UISpriteData atls_sprite_ = spr_.GetAtlasSprite();
        spr_.width = atls_sprite_.width;
        spr_.height = atls_sprite_.height;
    }
}
