using UnityEngine;

/// <summary>
/// Swaps the sprite of the UISprite on this object.
/// </summary>
public class SpriteCtrl : MonoBehaviour
{
	/// <summary>
	/// With isFit_ the widget takes the new sprite's size in the atlas.
	/// </summary>
	public void Change(string spriteName_, bool isFit_)
	{
		UISprite sprite = gameObject.GetSafeComponent<UISprite>();
		if (isFit_) {
			Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(sprite, spriteName_);
		} else {
			Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(sprite, spriteName_);
		}
	}
}
