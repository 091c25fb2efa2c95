/*
 * Wraps the menu dialog. Whenever this object is enabled, it turns on the child "MenuDialogBase".
 * When OnFinishedMenu finds that child scaled to zero, it runs the optional OnFinished delegate
 * and deactivates itself. DispBadge passes badge changes to the child and finds the child itself
 * if OnEnable has not run.
 */
using UnityEngine;

public class MenuDialogCtrl : MonoBehaviour {

	private MenuDialogBaseCtrl			 m_menuDialogBaseCtrl = null;

	/// <summary>
	/// Optional callback, run once each time the menu finishes closing.
	/// </summary>
	public EventDelegate OnFinished;

	//===========================================================
	//  初期化
	//===========================================================
	void OnEnable() {
		if( m_menuDialogBaseCtrl == null ) {
			m_menuDialogBaseCtrl = transform.SafeFind( "MenuDialogBase" ).GetSafeComponent<MenuDialogBaseCtrl>();
		}
		m_menuDialogBaseCtrl.gameObject.SetActive( true );
	}
	
	#region 処理
	//===========================================================
	//  作業終了
	//===========================================================
	private void WorkFinish() {
		// The callback runs before this object is deactivated.
		if( OnFinished != null ) {
			OnFinished.Execute();
		}
		gameObject.SetActive( false );
	}

	//===========================================================
	//  スケール系の処理終わった後
	//===========================================================
	public void OnFinishedMenu() {
		// Finishes only when the child's closing tween has reached zero scale.
		if( m_menuDialogBaseCtrl.transform.localScale == Vector3.zero ) {
			WorkFinish();
		}
	}

	public void DispBadge( MenuDialogBaseCtrl.MENU_ID id_, bool flag_ ) {

		// Lets badges be set before this object has ever been enabled.
		if( m_menuDialogBaseCtrl == null ) {
			m_menuDialogBaseCtrl = transform.SafeFind( "MenuDialogBase" ).GetSafeComponent<MenuDialogBaseCtrl>();
		}
		m_menuDialogBaseCtrl.DispBadge( id_, flag_ );
	}
	#endregion
}
