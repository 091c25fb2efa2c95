/*
 * Drives a tappable star item. Setting picks a texture name by type, turns the collider off,
 * mirrors the texture under a flipped grandparent, shows a placeholder and starts loading the real
 * texture. The load callback caches the group-3 alpha tween, replays the group-4 tweens and turns
 * tapping on. DispSprite fades through that cached tween, and CallHit starts the get action and
 * spawns a star effect.
 */
using UnityEngine;

public class FruitMain : MonoBehaviour
{
	public enum FRUIT_TYPE
	{
		TYPE_CMN,
		TYPE_RARE,
		TYPE_HIGH_RARE,
		TYPE_AP,
		TYPE_EVENT
	}

	public const int BEAR_FRUIT_TIME_CMN = 3;

	private UITexture m_tex;

	private FruitGetAction m_fruitGetAction;

	private TweenAlpha m_dispTa;

	private BoxCollider2D m_collider;

	private FRUIT_TYPE m_fruitType;

	public FRUIT_TYPE FruitType => m_fruitType;

	public void Setting(FRUIT_TYPE type_)
	{
		// The texture component is cached across repeated Setting calls.
		if (m_tex == null)
		{
			m_tex = base.transform.GetSafeComponent<UITexture>();
		}
		m_fruitType = type_;
		string resource_path = string.Empty;
		switch (m_fruitType)
		{
		case FRUIT_TYPE.TYPE_CMN:
			resource_path = "theatre_star_common";
			break;
		case FRUIT_TYPE.TYPE_RARE:
			resource_path = "theatre_star_rare";
			break;
		case FRUIT_TYPE.TYPE_HIGH_RARE:
			resource_path = "theatre_star_event";
			break;
		case FRUIT_TYPE.TYPE_AP:
			resource_path = "theatre_star_ap";
			break;
		case FRUIT_TYPE.TYPE_EVENT:
			resource_path = "theatre_star_eitem";
			break;
		}
		m_collider = GetComponent<BoxCollider2D>();
		// The collider stays off until the asset has loaded, so a star cannot be tapped before its
		// texture appears.
		m_collider.enabled = false;
		// Mirrors only when the grandparent's X scale is negative and the texture is not already
		// flipped.
		if (base.transform.parent.parent.localScale.x < 0f && m_tex.flip == UIBasicSprite.Flip.Nothing)
		{
			m_tex.flip = UIBasicSprite.Flip.Horizontally;
		}
		// Placeholder texture shown while the real one loads.
		m_tex.mainTexture = (Texture)Resources.Load("DORVELIO/Common/Effect/dot_clear");
		new TextureAssetCallBack(ref m_tex, resource_path, OnFinishedLoadStarAsset);
	}

	private void OnFinishedLoadStarAsset(UITexture tex_)
	{
		UITweener[] components = base.transform.GetComponents<UITweener>();
		for (int i = 0; i < components.Length; i++)
		{
			// Only the first group-3 tween is kept; DispSprite relies on it, so it must not be
			// called before this callback has run.
			if (components[i].tweenGroup == 3)
			{
				if (m_dispTa == null)
				{
					m_dispTa = (TweenAlpha)components[i];
				}
			}
			else if (components[i].tweenGroup == 4)
			{
				components[i].ResetToBeginning();
				components[i].PlayForward();
			}
		}
		m_collider.enabled = true;
	}

	public void OnFinishedPopAction()
	{
	}

	public void DispSprite(bool flag_)
	{
		if (flag_)
		{
			// true plays the alpha tween in reverse and turns tapping back on; false plays it
			// forward and turns tapping off.
			m_dispTa.PlayReverse();
			m_collider.enabled = true;
		}
		else
		{
			m_dispTa.PlayForward();
			m_collider.enabled = false;
		}
	}

	public bool IsExecGetAction()
	{
		if (m_fruitGetAction == null)
		{
			m_fruitGetAction = base.transform.GetSafeComponent<FruitGetAction>();
		}
		if (!m_fruitGetAction.IsWorking())
		{
			return false;
		}
		return true;
	}

	public void CallHit(Vector2 tap_)
	{
		// The collider is turned off first, so a second tap cannot restart the action.
		GetComponent<BoxCollider2D>().enabled = false;
		if (m_fruitGetAction == null)
		{
			m_fruitGetAction = base.transform.GetSafeComponent<FruitGetAction>();
		}
		m_fruitGetAction.Begin(tap_);
		Singleton<TheaterComponent>.GetInstance().effectFruitStarCtrl.Create(base.transform.parent, 0, base.transform.localPosition, true);
	}
}
