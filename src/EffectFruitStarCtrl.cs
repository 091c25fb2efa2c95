/*
 * Scatters short-lived star sprites from a fixed pool of pre-made objects around a point, either
 * as a looping effect or as a single burst. Create takes the first inactive pool entries, and
 * Setting places, scales and starts a TweenScale on each. When a tween finishes, it calls either
 * Restart, which replays the sprite while its effectActive flag is still set, or Finished, which
 * returns it to the pool. Both callbacks find the pool slot by parsing the tweening object's name
 * as an integer, so each pool object must be named after its own index, and that index must stay
 * below 40. Delete stops every active sprite at once.
 */
using System;
using UnityEngine;

public class EffectFruitStarCtrl : MonoBehaviour
{
    /// <summary>
    /// Every entry must be a child-capable object carrying a TweenScale, and its name must be its
    /// index as a decimal integer (for example "0", "1"), because Restart and Finished parse the
    /// name to find its slot.
    /// </summary>
    public GameObject[] spritePool;             //!< 生成するためのプールオブジェクト
    public int num;                     //!< 一回に生成する数
    public float minSize;               //!< 生成時最小サイズ
    public float maxSize;               //!< 生成時最大サイズ
    /// <summary>
    /// The spawn distance on each axis is drawn between this inner size and ellipsoid, so sprites
    /// land in a ring rather than at the centre.
    /// </summary>
    public Vector2 ellipsoidOut;        //!< 除外する半径楕円体積のサイズ
    public Vector2 ellipsoid;           //!< 生成する範囲の半径楕円体積のサイズ
    /// <summary>
    /// Converted to seconds by dividing by 60; the int Random.Range never returns maxEmission
    /// itself.
    /// </summary>
    public int minEmission;         //!< (フレーム数　最大時間は60)
    public int maxEmission;         //!< 放射される最大微粒子寿命(frame)
    public float delayMin;              //!< 時間差で
    public float delayMax;              //!< 時間差で
    public bool randomDelay;
    /// <summary>
    /// Per-slot loop flag indexed like spritePool; Restart only replays a sprite while its flag is
    /// true, so clearing it makes a looping sprite stop after its current cycle.
    /// </summary>
    private bool[] effectActive = new bool[40];

    /// <summary>
    /// When parent_ is null the object keeps its current parent, which is how Restart re-rolls a
    /// sprite in place; pos_ is an offset in the parent's local space.
    /// </summary>
    private void Setting(Transform parent_, GameObject tgt_, Vector3 pos_, bool isOne_)
    {
        if (parent_ != null)
        {
            tgt_.transform.parent = parent_;
            tgt_.transform.localPosition = Vector3.zero;
            tgt_.transform.localScale = Vector3.one;
        }

        Vector3 pos = Vector3.zero;

        // The same random angle value feeds both Cos and Sin, and each axis has its own radius,
        // which stretches the circle into an ellipse.
        float angle = UnityEngine.Random.Range(0f, 360f);
        // Example: ellipsoidOut (10, 5) and ellipsoid (30, 15) give an x radius of 10 to 30 and a
        // y radius of 5 to 15.
        float length_x = UnityEngine.Random.Range(this.ellipsoidOut.x, this.ellipsoid.x);
        float length_y = UnityEngine.Random.Range(this.ellipsoidOut.y, this.ellipsoid.y);
        pos.x = (pos_.x + length_x * Mathf.Cos(angle));
        pos.y = (pos_.y + length_y * Mathf.Sin(angle));
        tgt_.transform.localPosition = pos;

        Vector3 scale = Vector3.one;

        // One factor is shared by x and y so the sprite keeps its aspect ratio; z stays 1.
        float rand = UnityEngine.Random.Range(minSize, maxSize);
        scale.x = scale.x * rand;
        scale.y = scale.y * rand;
        tgt_.transform.localScale = scale;

        // Set replaces any earlier callback, so a pooled object reused in the other mode does not
        // keep the old one.
        TweenScale tween = tgt_.transform.GetSafeComponent<TweenScale>();
        tween.isNoControllStartTween = true;
        if (!isOne_)
        {
            EventDelegate.Set(tween.onFinished, Restart);
        }
        else
        {
            EventDelegate.Set(tween.onFinished, Finished);
        }
        tween.ResetToBeginning();
        if (!isOne_)
        {
            // Example: minEmission 30 and maxEmission 60 give a duration from 0.5 s up to just
            // under 1 s.
            tween.duration = UnityEngine.Random.Range(minEmission, maxEmission) / 60f;
        }
        else
        {
            tween.duration = 0.3f;
        }

        if (isOne_)
        {
            tween.delay = 0f;
        }
        else if (randomDelay)
        {
            tween.delay = UnityEngine.Random.Range(delayMin, delayMax);
        }
        else
        {
            tween.delay = delayMin;
        }
        // The tween starts from the random scale just applied, so the jump to its configured
        // target begins from this sprite's own size.
        tween.from = scale;
        tween.PlayForward();
        tween.enabled = true;
    }

    /// <summary>
    /// Returns the first inactive slot, or -1 when every pooled object is in use.
    /// </summary>
    private int GetSpriteIdx()
    {
        for (int i_ = 0; i_ < spritePool.Length; i_++)
        {
            if (spritePool[i_].activeSelf == false)
            {
                return i_;
            }
        }
        return -1;
    }

    /// <summary>
    /// Stops early without error when the pool runs out, so fewer than num sprites may appear.
    /// </summary>
    public void Create(Transform parent_, int idx_, Vector3 pos_, bool isOne_ = false)
    {
        for (int i_ = 0; i_ < num; i_++)
        {
            int active_ = GetSpriteIdx();
            if (active_ == -1)
            {
                return;
            }

            // The flag is set before the sprite is activated so its first finished tween already
            // sees it as looping.
            effectActive[active_] = true;
            Setting(parent_, spritePool[active_], pos_, isOne_);
            spritePool[active_].SetActive(true);
        }
    }

    /// <summary>
    /// Reparents each active sprite back under this controller and resets its transform so the next
    /// Create starts from a known state.
    /// </summary>
    public void Delete(int idx_)
    {
        for (int i_ = 0; i_ < spritePool.Length; i_++ )
        {
            if (spritePool[i_].activeSelf == false)
            {
                continue;
            }

            effectActive[i_] = false;
            spritePool[i_].SetActive(false);
            spritePool[i_].transform.parent = gameObject.transform;
            spritePool[i_].transform.localPosition = Vector3.zero;
            spritePool[i_].transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Called from the tween's finish event; UITweener.current is the tween that just finished.
    /// </summary>
    public void Restart()
    {
        GameObject target = UITweener.current.gameObject;
        int n = int.Parse(target.name);

        if (effectActive[n] == true)
        {
            Setting(null, target, Vector3.zero, false);
        }
        else
        {
            target.SetActive(false);
        }
    }

    /// <summary>
    /// One-shot cleanup for a single sprite, doing for one slot what Delete does for all.
    /// </summary>
    public void Finished()
    {
        GameObject target = UITweener.current.gameObject;
        int n = int.Parse(target.name);

        effectActive[n] = false;
        spritePool[n].SetActive(false);
        spritePool[n].transform.parent = gameObject.transform;
        spritePool[n].transform.localPosition = Vector3.zero;
        spritePool[n].transform.localScale = Vector3.one;
    }

}
