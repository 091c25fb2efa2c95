using UnityEngine;

/// <summary>
/// atlasのアセットコールバッククラス
/// UISpriteにセットする場合は<向き>_aとかのを指定する必要あり
/// modeは増えたときに[]の中で区切る
/// </summary>
public class AtlasAssetCallback : AssetCallBackBase
{
    /// <summary>
    /// Optional hook that runs after the default handling, with the loaded object.
    /// </summary>
    public delegate void CallBack( Object obj_ );   // 拡張時に上書きしたい場合

    private UISprite m_sprite = null;
    private UIAtlas m_atlas = null;
    private CallBack m_extCallBack = null;

    /// <summary>
    /// The sprite overload keeps the part of the sprite name before the first "_" and appends the
    /// part of the asset name after its first "_".
    /// </summary>
    public AtlasAssetCallback( ref UISprite sprite_, string name_ , CallBack extCb_ = null)
    {
        m_sprite = sprite_;
        m_atlas = null;
        m_assetName = name_;
        m_extCallBack = extCb_;
        AssetbundleLoader.getInstance().Load(name_, BaseCallBack);
    }
    public AtlasAssetCallback( ref UIAtlas atlas_, string name_, CallBack extCb_ = null )
    {
        m_atlas = atlas_;
        m_sprite = null;
        m_assetName = name_;
        m_extCallBack = extCb_;
        AssetbundleLoader.getInstance().Load(name_, BaseCallBack);
    }

    public void BaseCallBack(Object obj_)
    {
        // A null asset is only logged; the sprite and atlas branches are skipped for it.
        if( obj_ == null )
        {
            Dorbetor.Log.e("AtlasAssetCallBack : null.");
        }

        // base
        if( m_sprite != null && obj_ != null )
        {
            GameObject obj = obj_ as GameObject;

            UIAtlas ua = obj.GetSafeComponent<UIAtlas>();
            // e.g. sprite "icon_a" with asset "atlas_b" becomes "icon_b".
            string spriteName = m_sprite.spriteName.Split("_"[0])[0];
            m_sprite.atlas = ua;
            m_sprite.spriteName = spriteName + "_" + m_assetName.Split("_"[0])[1];
        }
        else if( m_atlas != null && obj_ != null )
        {
            // The caller's atlas becomes a reference to the loaded one, so what uses it shows the
            // loaded sprites.
            m_atlas.replacement = (obj_ as GameObject).GetSafeComponent<UIAtlas>();
        }
        // Ready is set before the extension callback runs.
        m_isReady = true;

        // ext
        if( m_extCallBack != null )
        {
            m_extCallBack( obj_ );
        }
    }
}
