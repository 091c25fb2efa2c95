/*
 * Plays the legacy Animation component on its own GameObject and reports when the clip ends.
 * SetAnimClip attaches an AnimationEvent that calls OnEndAnimation, which passes AnimId to the
 * interface given through SetAnimationCallbackInterface.
 */
using UnityEngine;


public class AnimationCallback : MonoBehaviour
{
    public int AnimId;

    AnimationCallbackInterface mInterface;

    public void SetAnimationCallbackInterface(AnimationCallbackInterface _interface)
    {
        mInterface = _interface;
    }

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// With isAddCallBack false, _animName is ignored and whatever clip is already set plays, so
    /// the end callback fires only if that clip got its event earlier.
    /// </summary>
    public void PlayAnim(string _animName = null, bool isAddCallBack = true)
    {
        if (isAddCallBack)
        {
            SetAnimClip(_animName);
        }
        gameObject.SetActive(true);
        gameObject.animation.Play();
    }

    public void SetAnimClip(string _animName = null)
    {
        var animation = gameObject.animation;
        AnimationClip clip = (_animName != null) ? gameObject.animation[_animName].clip : gameObject.animation.clip;

        //CallBackセット
        var ev = new AnimationEvent();
        // The event is placed at the clip's full length and is added only once per clip, so
        // repeated plays of the same clip fire OnEndAnimation once per play.
        ev.time = clip.length;
        ev.intParameter = 0;
        ev.functionName = "OnEndAnimation";
        bool hasEndEvent = false;
        foreach (var existing in clip.events)
        {
            if (existing.functionName == "OnEndAnimation")
            {
                hasEndEvent = true;
                break;
            }
        }
        if (!hasEndEvent)
        {
            clip.AddEvent(ev);
        }
        // Play() with no name plays this default clip, which is how the chosen clip reaches
        // PlayAnim.
        animation.clip = clip;
    }

    public void OnEndAnimation(int intParam)
    {
        if (mInterface != null)
        {
            mInterface.OnAnimationClipFinish(AnimId);
        }
    }
}
