/*
 * Lets an implementer be told when an animation clip, given by integer id, finishes.
 */
using UnityEngine;

public interface AnimationCallbackInterface
{
	void OnAnimationClipFinish( int _animId );
}
