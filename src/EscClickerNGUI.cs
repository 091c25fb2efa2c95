/*
 * Lets the Escape key act as a click on a target object. A static check also opens a quit
 * confirmation dialog on Escape.
 */
using UnityEngine;
using Dorbetor;


public class EscClickerNGUI : MonoBehaviour
{
	[SerializeField]
	GameObject	_tgtObject;

	public GameObject	tgtObject
	{
		set{
			_tgtObject	=	value;
			// Only the camera is refreshed here; tgtTransform and tgtCollider keep their earlier
			// values.
			if( _tgtObject!=null ){	m_guiCamera	=	NGUITools.FindCameraForLayer( _tgtObject.layer );	}
		}
	}
	public Transform	tgtTransform;
	public Collider		tgtCollider;

	Camera	m_guiCamera;

	void Awake()
	{
		if( _tgtObject==null )	{ _tgtObject	=	gameObject; }
		if( tgtTransform==null )	{ tgtTransform	=	_tgtObject.transform; }
		if( tgtCollider==null )	{ tgtCollider	=	_tgtObject.collider; }
		m_guiCamera	=	NGUITools.FindCameraForLayer( _tgtObject.layer );
	}

	void Update()
	{
		if( Input.GetKeyDown( KeyCode.Escape ) ){
			if( m_guiCamera != null && _tgtObject!=null && _tgtObject.activeInHierarchy && MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()==false )
			{
				Vector3	p	=	m_guiCamera.WorldToScreenPoint( tgtTransform.position );
				// The click is sent only when the NGUI raycast at the target's screen point hits
				// the target's own collider, so a button covered by another collider is not
				// pressed. SendMessage reaches every component on the target that has OnClick.
				if( UICamera.Raycast( p ) && UICamera.lastHit.collider==tgtCollider )
				{
					_tgtObject.SendMessage("OnClick");
				}
			}
		}
	}
	
	// 戻るキーをクリックしたかどうか
	static SystemDialogController.CallBack abb;
	public static bool CheckAbort()
	{
		// Returns true only on the frame it opens the dialog. OK quits the application, and the
		// cancel button has no callback.
		if( Input.GetKeyDown( KeyCode.Escape ) && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() && SystemDialogController.GetInstance().IsActiveDialog() == false &&  !UITweener.IsStartTween()){
			SystemDialogController.GetInstance().Open("確認", "アプリケーションを終了します。");
			SystemDialogController.GetInstance().SetBtn( "キャンセル", null, "OK", () => {
				Application.Quit();
			});
			return true;
		}
		return false;
	}
}
