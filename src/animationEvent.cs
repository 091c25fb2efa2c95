/*
 * Changes the target UISprite to the named sprite and resizes it to that atlas sprite's width and
 * height.
 */
using UnityEngine;

public class animationEvent : MonoBehaviour
{
    public UISprite target;

    public void ChangeSprite(string spriteName_)
    {
        target.spriteName = spriteName_;

        var si = target.GetAtlasSprite();
        target.width = si.width;
        target.height = si.height;
    }
}
