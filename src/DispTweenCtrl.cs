/*
 * Plays one of this object's TweenPosition components from its beginning: the one in tween group 0
 * on Show and the one in group 1 on Hide. Awake files them into an array indexed by group. If none
 * are found, it logs an error and removes itself.
 */
using UnityEngine;

public class DispTweenCtrl : MonoBehaviour {
	TweenPosition[]	twList;

	//-------------------------------------------------------------------------------
	void Awake(){

		TweenPosition[] tmp = this.GetComponents<TweenPosition>();
		if( tmp == null || tmp.Length == 0 ){
			Singleton<LogCatcher>.GetInstance().LogError( "DispTweenCtrl : TweenPosition not found" );
			Destroy(this);
			return;
		}

		twList = new TweenPosition[tmp.Length];

		foreach( TweenPosition t in tmp ){
			// The slot comes from each component's tweenGroup, so the group numbers must run from
			// 0 to the component count minus one.
			twList[t.tweenGroup] = t;
		}
	}
	//-------------------------------------------------------------------------------
	public void Show() {
		// An inactive object plays nothing, so Show is ignored until the object is active again.
		if( gameObject.activeSelf == false ){
			return;
		}
		twList[0].ResetToBeginning();
		twList[0].PlayForward();
	}

	public void Hide () {
		if( gameObject.activeSelf == false ){
			return;
		}
		twList[1].ResetToBeginning();
		twList[1].PlayForward();
	}
}
