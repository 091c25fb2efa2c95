/*
 * Base for scene controllers. On Awake it wires the shared update and request systems, guard mask
 * and dialog builder, then queues a scene task whose init step sends the scene request. With
 * isTestLogin set, a boot task runs first: it logs in, waits for login and OnUpdateBoot, and sends
 * the boot request. Only that request's callback queues the scene task. Subclasses hook in through
 * the protected virtual On methods.
 */
using UnityEngine;

public class SceneCtrlBase : SystemCtrlBase {

	public Transform connectingLayer;
	public Transform guardMaskLayer;
	public DialogBuilder dialogBuilder;
	public Transform sceneMain;

	public enum SERVER_IP { 
		LOCAL,
		INTRA_1
	}
	public SERVER_IP LoginServer	= SERVER_IP.INTRA_1;
	private	const string	DEFAULT_IP		= "10.25.144.31";

	public	bool	isTestLogin   = false;


	//IPをリセットするとき以外はnullを入力してください。
	//指定したIPに対してログインします。
	protected void Login( string ip_ = null ) {

		string _ip_ = ip_;
		// When ip_ is null, the address comes from the preset chosen by LoginServer.
		if (_ip_ == null)
		{
			switch (LoginServer)
			{
				case SERVER_IP.LOCAL:
					_ip_ = "127.0.0.1";
					break;
				case SERVER_IP.INTRA_1:
					_ip_ = DEFAULT_IP;
					break;
			}
		}
		
		Boot.enableHost( true );
		Boot.InitByIP( _ip_ );
	}



	protected void SceneSetting( Transform sceneMain_, Transform connectingLayer_ = null, Transform guardMaskLayer_ = null, DialogBuilder dialogBuilder_ = null ) {

		this.SetSceneMain( sceneMain_ );

		this.SettingUpdateSystem();
		this.SettingRequestSystem( connectingLayer_ );

		UITexture _uiTex = null;
		if (guardMaskLayer_ != null)
		{
			// Only direct children are checked, and the first one holding a UITexture is used.
			// SetGuardMaskLayer reads that texture's alpha and color, so a guard mask layer needs
			// such a child.
			foreach( Transform _child in guardMaskLayer_ ) {
				
				_uiTex = _child.GetComponent<UITexture>();
				if ( _uiTex != null ) {
					
					break;
				}
			}
		}

		this.SetGuardMaskLayer( guardMaskLayer_, _uiTex );

		this.SetDialogBuilder( dialogBuilder_ );
	}



	private void SettingUpdateSystem() {

		UpdateSystemCtrl _update = this.transform.gameObject.GetComponent<UpdateSystemCtrl>();

		// Reuses an existing component on this object, so running setup again does not stack a
		// second one.
		if ( _update == null ) {

			_update = this.transform.gameObject.AddComponent<UpdateSystemCtrl>();
		}

		this.SetUpdateSystemCtrl( _update );
	}



	private void SettingRequestSystem( Transform connectingLayer_ ) {

		RequestSystemCtrl _request = this.transform.gameObject.GetComponent<RequestSystemCtrl>();

		if ( _request == null ) {

			_request = this.transform.gameObject.AddComponent<RequestSystemCtrl>();
		}

		this.SetRequestSystemCtrl( _request, connectingLayer_ );
	}



	protected void StartSceneMain() {

		// ルートを先に入れちまって構わんキャラ。
		if ( sceneMain != null ) {

			sceneMain.gameObject.SetActive( true );
		}
	}



	protected virtual void OnAwake() { }



	private void Awake() {

		// Setup runs before OnAwake, so overrides can already use AddTask, Request and the shared
		// layers.
		this.SceneSetting( this.sceneMain, this.connectingLayer, this.guardMaskLayer, this.dialogBuilder );

		this.OnAwake();


		if ( !isTestLogin) {
			AddTask( UpdateScene, InitScene, TermScene );
		} else {
			AddTask( UpdateBoot, InitBoot, TermBoot );
		}
	}



	protected virtual void OnInitBoot() { }



	private bool InitBoot( object value_ ) {

		OnInitBoot();

		this.Login();

		return true;
	}



	private bool UpdateBoot( object value_ ) {

		bool _isLogined = Boot.isDoneLogin();
		// && short-circuits, so OnUpdateBoot is not called until login is done.
		return ( _isLogined && this.OnUpdateBoot() );
	}



	protected virtual bool OnUpdateBoot() { return true; }



	private bool TermBoot( object value_ ) {

		this.Request( OnRequestBoot, RequestBootCallback );

		return true;
	}



	protected virtual void OnRequestBoot() { }
	protected virtual void OnFinishedRequestBoot() { }



	private void RequestBootCallback() {

		OnFinishedRequestBoot();
		
		// The scene task is queued only after the boot request's callback, so scene init follows
		// the boot response.
		this.AddTask( UpdateScene, InitScene, TermScene );
	}



	protected virtual void OnInitScene() { }



	private bool InitScene( object value_ ) {

		this.OnInitScene();

		this.Request( OnRequestScene, RequestSceneCallback );

		return true;
	}



	protected virtual void OnRequestScene() { }
	protected virtual void OnFinishedRequestScene() { }



	private void RequestSceneCallback() {

		this.OnFinishedRequestScene();
	}



	protected virtual bool OnUpdateScene() { return true; }



	private bool UpdateScene( object value_ ) {

		return this.OnUpdateScene();
	}



	protected virtual void OnTermScene() { }



	private bool TermScene( object value_ ) {

		this.OnTermScene();

		return true;
	}



	private void OnDestroy() {

		// Clears the shared static state when this controller is destroyed.
		this.TermUnionValue();
	}
}
