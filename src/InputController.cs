/*
 * Each frame, checks UITweener.IsStartTween. On a change to true, shows a guard mask child and
 * runs the execute callback. On a change back to false, hides the mask and runs the restore
 * callback. The execute flag makes each callback fire once per change, not once per frame.
 */
using UnityEngine;

public class InputController : MonoBehaviour {
	//************************************************
	//外部公開メンバ
	//************************************************
	public EventDelegate	onExecuteCallback;
	public EventDelegate	onRestoreCallback;

	Transform				m_guardMask;
	bool					m_isExecute;

	//************************************************
	//パブリックメソッド定義
	//************************************************
	void Awake () {
		if( m_guardMask == null ){
			// The mask is found by child name, so a child called GuardMaskPanel must exist under
			// this object.
			m_guardMask = transform.SafeFind("GuardMaskPanel");
		}
		// This is paired with TermStartTween in OnDestroy, so both calls follow this component's
		// lifetime.
		UITweener.InitStartTween();
		m_isExecute = false;
	}

	//------------------------------------------------
	void OnDestroy(){
		UITweener.TermStartTween();
	}


	//------------------------------------------------
	void ExecuteWork(){
		// The call is skipped while already executing, so the mask and callback are not repeated
		// every frame.
		if( m_isExecute == true ){
			return;
		}
		
		//イベント発動
		m_guardMask.gameObject.SetActive(true);

		if( onExecuteCallback != null ){
			onExecuteCallback.Execute();
		}

		m_isExecute = true;
	}
	//------------------------------------------------
	void RestoreWork(){
		// The call is skipped unless execute ran, so restore never fires without a matching
		// execute.
		if (m_isExecute == false) {
			return;
		}

		//イベント復元
		m_guardMask.gameObject.SetActive(false);
		if( onRestoreCallback != null ){
			onRestoreCallback.Execute();
		}
		m_isExecute = false;
	}


	//------------------------------------------------
	//コントローラ呼び出し
	void Update(){
		if( UITweener.IsStartTween() ){
			ExecuteWork();
		}else{
			RestoreWork();
		}
	}

}
