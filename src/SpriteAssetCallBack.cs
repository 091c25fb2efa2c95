/*
 * Requests an asset by name from AssetbundleLoader on construction. When BaseCallBack receives it,
 * the whole texture becomes a centre-pivot Sprite, m_isReady is set, and the optional callback
 * gets the sprite.
 */
using UnityEngine;

public class SpriteAssetCallBack : AssetCallBackBase
    {
        public delegate void CallBack(Sprite _sprite);

        private Sprite m_sprite = null;

        private CallBack m_extCallBack = null;

        public SpriteAssetCallBack(ref Sprite _sprite, string _name, SpriteAssetCallBack.CallBack _extCb = null)
        {
            // The ref argument is only read; the caller's variable is not updated when the sprite
            // loads.
            m_sprite = _sprite;
            m_assetName = _name;
            m_extCallBack = _extCb;
            AssetbundleLoader.getInstance().Load(_name, BaseCallBack);
        }
        public Sprite GetSprite()
        {
            return m_sprite;
        }
        public Texture GetTexture()
        {
            return m_sprite.texture;
        }
        public void BaseCallBack(UnityEngine.Object _obj)
        {
            // A null asset is logged and ignored, so m_isReady and the external callback are left
            // untouched.
            if (_obj == null)
            {
                Dorbetor.Log.e("Sprite call back : null.");
                return;
            }
            Texture2D tex = (Texture2D)_obj;
            Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            m_sprite = sp;

            m_isReady = true;

            if (m_extCallBack != null)
            {
                m_extCallBack(m_sprite);
            }
        }
    }
