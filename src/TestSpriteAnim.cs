/*
 * Counts Update frames and plays the turn animation on the 180th, then disables itself so it fires
 * once; when turn finishes, it switches to idle.
 */
using UnityEngine;

public class TestSpriteAnim : MonoBehaviour
{
	int cnt = 0;
	
	void Update()
	{
		
		cnt++;

		// 180フレーム経過でターンアニメーションを再生
		if( cnt % 180 == 0 )
		{
			NGUISpriteAnimation anim = transform.GetComponent<NGUISpriteAnimation>();

			anim.PlayAnimation( "turn", OnFinishedAnimation ,false);
			enabled = false;
		}
	}

	public void OnFinishedAnimation()
	{
		NGUISpriteAnimation anim = transform.GetComponent<NGUISpriteAnimation>();

		anim.PlayAnimation( "idle", null, false);
		enabled = false;
	}
}
