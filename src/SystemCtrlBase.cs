/*
 * Shared base for scene controllers. The scene root, update and request systems, connecting layer,
 * guard mask and dialog builder live in static fields, so every instance sees the same ones. The
 * connecting layer and guard mask are reference-counted by holder lists: the first show activates
 * a layer and the last hide deactivates it. Guard mask fades add a TweenBase, and an update task
 * copies its tweenFactor into the mask alpha, then cleans up in the task's term step. It also
 * wraps StartCoroutine so that a callback runs after a coroutine ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SystemCtrlBase : ComponentCtrl {

	//staticのため一つのScene用。（GUI）
	//static修飾のため二重起動をしないこと
	private static object m_controller;
	private static Transform m_sceneMain;
	private static UpdateSystemCtrl m_updateCtrl;
	private static RequestSystemCtrl m_requestCtrl;
	private static Transform m_connectingLayer;
	/// <summary>
	/// One entry per show call, so the same Transform can appear several times.
	/// </summary>
	private static List<Transform> m_connectingDispList;
	private static Transform m_guardMaskLayer;
	private static DialogBuilder m_dialogBuilder;
	private static UITexture m_guardMaskTex;
	/// <summary>
	/// Holder names for the guard mask. Each show adds one occurrence and each hide removes one, so
	/// the same name counts once per show call.
	/// </summary>
	private static List<string> m_guardMaskDispList;

	/// <summary>
	/// Saved from the mask texture at setup and restored when a fade in ends.
	/// </summary>
	private static float m_guardMaskAlpha;
	private static Color m_guardMaskColor;

	private const string SYSTEM_KEY_FADE = "[System]Fade";
	private EventDelegate m_fadeCallback;
	private TweenBase m_fadeTween;

	private enum FADE {

		OUT,
		IN,
	}

	private List<CoroutineMngr> m_coroutineMngrList;



	public SystemCtrlBase() {
	}



	/* ----- Accessor ----- */
	protected Transform SceneMain {
		
		get { return m_sceneMain; }
	}
	/* ----- Accessor ----- */



	public void TermUnionValue() {

		// Only these fields are cleared; the dialog builder, mask texture and the saved alpha and
		// color keep their values.
		m_controller = null;
		m_sceneMain = null;
		m_updateCtrl = null;
		m_requestCtrl = null;
		m_connectingLayer = null;
		m_connectingDispList = null;
		m_guardMaskLayer = null;
		m_guardMaskDispList = null;
	}



	protected void Log( object log_ ) {

		AppLog.GetInstance().Log( log_, AppLog.TYPE.INFO );
	}
	protected void LogWarning( object log_ ) {
		
		AppLog.GetInstance().Log( log_, AppLog.TYPE.WARNING );
	}
	protected void LogError( object log_ ) {
		
		AppLog.GetInstance().Log( log_, AppLog.TYPE.ERROR );
	}



	/// <summary>
	/// 全体に反映されます。
	/// </summary>
	/// <param name="controller_">Controller_.</param>
	protected void SetController( object controller_ ) {

		m_controller = controller_;
	}



	/// <summary>
	/// UnionValueから取り出す
	/// </summary>
	/// <returns>The controller.</returns>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	protected T Controller<T>() where T : MonoBehaviour {

		if ( m_controller == null ) {

			return ( T )( object )null;
		}

		// The cast throws InvalidCastException if the stored controller is not a T.
		return ( T )m_controller;
	}



	protected T SceneMainComponent<T>() where T : MonoBehaviour {

		if ( m_sceneMain == null ) {

			return ( T )( object )null;
		}

		return m_sceneMain.GetComponent<T>();
	}



	/// <summary>
	/// Sets the scene main.
	/// ベースコントローラで参照しておくやつ
	/// 基本DontDestroyOnLoadはしない方向で
	/// </summary>
	/// <param name="main_">Main_.</param>
	protected void SetSceneMain( Transform main_ ) {

		// A null argument is ignored, so an earlier scene root stays set.
		if ( main_ == null ) {

			return;
		}

		m_sceneMain = main_;
	}



	// コントローラのAwakeで呼び出す
	protected void SetUpdateSystemCtrl( UpdateSystemCtrl ctrl_ ) {

		m_updateCtrl = ctrl_;
	}



	// コントローラのStartかCallbackで呼んでいるのだ
	protected void AddTask( UpdateSystemCtrl.TaskDelegate main_, object value_, UpdateSystemCtrl.TaskDelegate init_ = null, UpdateSystemCtrl.TaskDelegate term_ = null ) {

		if ( m_updateCtrl == null ) {

			Debug.LogError( "update system controller is null." );

			return;
		}

		m_updateCtrl.CreateTask( main_, value_, init_, term_ );
	}
	protected void AddTask( UpdateSystemCtrl.TaskDelegate main_, UpdateSystemCtrl.TaskDelegate init_ = null, UpdateSystemCtrl.TaskDelegate term_ = null ) {

		if ( m_updateCtrl == null ) {

			Debug.LogError( "update system controller is null." );

			return;
		}

		m_updateCtrl.CreateTask( main_, null, init_, term_ );
	}
	


	protected void SetRequestSystemCtrl( RequestSystemCtrl ctrl_, Transform connectingLayer_ = null ) {

		m_requestCtrl = ctrl_;

		if ( connectingLayer_ != null ) {

			m_connectingLayer = connectingLayer_;
			// The layer starts hidden, and DispConnectingLayer shows it again.
			m_connectingLayer.gameObject.SetActive( false );
		}
	}



	protected bool Request( EventDelegate.Callback request_, EventDelegate.Callback callback_ ) {

		if ( m_requestCtrl == null ) {

			return false;
		}

		// Returns false when no request system is set or when that method name already has a
		// pending order.
		return m_requestCtrl.Request( request_, callback_ );
	}



	protected void DispConnectingLayer( bool isDisp_ ) {

		if ( m_connectingLayer == null ) {

			return;
		}

		if ( m_connectingDispList == null ) {

			m_connectingDispList = new List<Transform>();
		}

		if ( isDisp_ ) {

			// Example: two controllers show the layer and it activates on the first. One hides and
			// the count drops to 1, so it stays active. The second hides and the count is 0, so it
			// is deactivated.
			if ( m_connectingDispList.Count == 0 ) {

				m_connectingLayer.gameObject.SetActive( true );
			}

			m_connectingDispList.Add( this.transform );

		} else {

			// Removing a Transform that is not in the list changes nothing, so an extra hide
			// cannot push the count below zero.
			m_connectingDispList.Remove( this.transform );

			if ( m_connectingDispList.Count == 0 ) {

				m_connectingLayer.gameObject.SetActive( false );
			}
		}
	}



	protected void SetGuardMaskLayer( Transform guardMaskLayer_, UITexture guardMaskTex_ ) {

		if ( guardMaskLayer_ != null ) {

			m_guardMaskLayer = guardMaskLayer_;
			m_guardMaskLayer.gameObject.SetActive( false );

			m_guardMaskTex = guardMaskTex_;

			// guardMaskTex_ must not be null whenever a layer is given.
			m_guardMaskAlpha = m_guardMaskTex.alpha;
			m_guardMaskColor = m_guardMaskTex.color;
		}
	}



	protected void DispGuardMaskLayer( bool isDisp_, float alpha_ = 0.5f, string name_ = null ) {

		if ( m_guardMaskLayer == null ) {

			return;
		}

		if ( m_guardMaskDispList == null ) {

			m_guardMaskDispList = new List<string>();
		}

		if ( isDisp_ ) {

			if ( m_guardMaskDispList.Count == 0 ) {

				m_guardMaskLayer.gameObject.SetActive( true );
				// Alpha is applied only on the first show; alpha_ from later holders is ignored
				// while the mask is already up.
				m_guardMaskTex.alpha = alpha_;
			}

			if ( name_ == null ) {

				m_guardMaskDispList.Add( this.transform.name );

			} else {

				m_guardMaskDispList.Add( name_ );
			}

			foreach ( string _str in m_guardMaskDispList ) {

				Debug.Log( "List Disp GuardMask : " + _str );
			}

		} else {

			foreach ( string _str in m_guardMaskDispList ) {

				Debug.Log( "List Hide GuardMask : " + _str );
			}

			if ( name_ == null ) {

				m_guardMaskDispList.Remove( this.transform.name );

			}  else {

				m_guardMaskDispList.Remove( name_ );
			}

			if ( m_guardMaskDispList.Count == 0 ) {

				m_guardMaskLayer.gameObject.SetActive( false );
				// Alpha is set only when the last holder leaves; with holders remaining, the
				// current alpha is kept.
				m_guardMaskTex.alpha = alpha_;

				Debug.Log( "List GuardMask Clear. " );
			}
		}
	}



	protected void BeginGuardFadeOut( float duration_, Color color_, EventDelegate.Callback callback_ = null ) {

		if ( m_guardMaskLayer == null ) {

			return;
		}

		// Each fade adds a new TweenBase. m_fadeTween tracks only the latest, and the task carries
		// its own tween so TermGuardFade destroys the right one.
		m_fadeTween = this.transform.gameObject.AddComponent<TweenBase>();

		if ( callback_ != null ) {

			m_fadeCallback = new EventDelegate();
			m_fadeCallback.Set( ( MonoBehaviour )callback_.Target, callback_.Method.Name );
		}

		m_guardMaskTex.color = color_;

		// Registered under the fixed fade key so a later fade in removes the same entry. The
		// starting alpha of 1/255 applies only if no other holder is already showing the mask.
		this.DispGuardMaskLayer( true, 1.0f / 255, SYSTEM_KEY_FADE );

		m_fadeTween.duration = duration_;
		m_fadeTween.PlayForward();

		// The mask stays shown after a fade out ends, because only a fade in removes the fade key.
		this.AddTask( UpdateGuardFade, new object[] { FADE.OUT, m_fadeTween }, null, TermGuardFade );

		Debug.Log( "Begin Fade Out. Order By " + this.transform.name );
	}



	protected void SetGuardFadeOut( Color color_ ) {

		m_guardMaskTex.color = color_;
		// Covers at full alpha at once, under the same fade key that a fade in removes.
		this.DispGuardMaskLayer( true, 1, SYSTEM_KEY_FADE );
	}



	protected void BeginGuardFadeIn( float duration_, Color color_ = default, EventDelegate.Callback callback_ = null ) {

		if ( m_guardMaskLayer == null ) {

			return;
		}

		// A fade in neither shows the mask nor sets its color. It needs an earlier fade out or
		// SetGuardFadeOut to have registered the fade key.
		m_fadeTween = this.transform.gameObject.AddComponent<TweenBase>();

		if ( callback_ != null ) {
			
			m_fadeCallback = new EventDelegate();
			m_fadeCallback.Set( ( MonoBehaviour )callback_.Target, callback_.Method.Name );
		}

		m_fadeTween.duration = duration_;
		m_fadeTween.PlayForward();

		this.AddTask( UpdateGuardFade, new object[] { FADE.IN, m_fadeTween }, null, TermGuardFade );

		Debug.Log( "Begin Fade In. Order By " + this.transform.name );
	}



	private bool UpdateGuardFade( object value_ ) {

		object[] _values = ( object[] )value_;
		FADE _mode = ( FADE )_values[0];
		TweenBase _tween = ( TweenBase )_values[1];

		if ( _mode == FADE.OUT ) {

			// Example: tweenFactor 0.25 gives alpha 0.25 when fading out and 0.75 when fading in.
			m_guardMaskTex.alpha = _tween.tweenFactor;

			if ( _tween.tweenFactor >= 1.0f ) {

				return true;
			}

		} else {

			m_guardMaskTex.alpha = 1.0f - _tween.tweenFactor;

			if ( _tween.tweenFactor >= 1.0f ) {

				return true;
			}
		}

		return false;
	}



	private bool TermGuardFade( object value_ ) {

		object[] _values = ( object[] )value_;
		FADE _mode = ( FADE )_values[0];
		TweenBase _tween = ( TweenBase )_values[1];

		// Destroys the TweenBase added for this fade.
		Destroy( _tween );
		// Cleared only if no newer fade has replaced the tracked tween.
		if ( m_fadeTween == _tween ) {

			m_fadeTween = null;
		}

		if ( _mode == FADE.IN ) {

			// Restores the alpha and color saved at setup. The alpha applies only if no other
			// holder keeps the mask up, but the color is restored in either case.
			this.DispGuardMaskLayer( false, m_guardMaskAlpha, SYSTEM_KEY_FADE );
			m_guardMaskTex.color = m_guardMaskColor;
		}

		if ( m_fadeCallback != null ) {
			
			// m_fadeCallback is a single field, so it holds the callback of the most recently
			// started fade and is cleared after it runs once.
			m_fadeCallback.Execute();
			m_fadeCallback = null;
		}

		return true;
	}



	/// <param name="dialogBuilder_">Dialog builder_.</param>
	protected void SetDialogBuilder( DialogBuilder dialogBuilder_ ) {

		m_dialogBuilder = dialogBuilder_;

		if ( m_dialogBuilder == null ) {
			
			return;
		}

		// Setting runs every time a builder is assigned.
		m_dialogBuilder.Setting();
	}



	/// <returns>The builder.</returns>
	protected DialogBuilder DialogBuilder() {

		return m_dialogBuilder;
	}



	/// <summary>
	/// システム生成オブジェクトを生成
	/// </summary>
	/// <returns>The system ctrl object.</returns>
	/// <param name="obj_">Object_.</param>
	/// <param name="parent_">Parent_.</param>
	protected SystemCtrlObject InstantiateSystemCtrlObject( GameObject obj_, Transform parent_, bool isSetActive_ = true, string name_ = null, int idx_ = 0 ) {

		GameObject _go = ( GameObject )Instantiate( obj_ );

		_go.transform.parent = parent_;
		_go.transform.localPosition = Vector3.zero;
		_go.transform.localScale = Vector3.one;

		if ( name_ == null ) {

			// Example: source "Item" with idx_ 3 gets the name "Item_3".
			_go.name = obj_.transform.name + "_" + idx_;

		} else {

			_go.name = name_;
		}

		_go.SetActive( isSetActive_ );

		// Init runs SearchBasicComponent without inactive objects, so when isSetActive_ is false
		// the scan finds nothing on this inactive object.
		SystemCtrlObject _sysObj = _go.AddComponent<SystemCtrlObject>();
		_sysObj.Init();

		return _sysObj;
	}



	protected void Coroutine( CoroutineMngr.CoroutineMngrWork tgt_, EventDelegate.Callback cb_ = null, object value_ = null ) {

		if ( m_coroutineMngrList == null ) {

			m_coroutineMngrList = new List<CoroutineMngr>();
		}

		// The delegate's Target must be a SystemCtrlBase. Its GameObject is recorded, but the
		// coroutine runs on this instance.
		CoroutineMngr _mngr = new CoroutineMngr( ( ( SystemCtrlBase )tgt_.Target ).gameObject, tgt_, value_, cb_ );

		m_coroutineMngrList.Add( _mngr );

		// Started by method name, so BaseCoroutine must keep the name in this string.
		this.StartCoroutine( "BaseCoroutine", _mngr );
	}



	private IEnumerator BaseCoroutine( object value_ ) {

		CoroutineMngr _mngr = ( CoroutineMngr )value_;

		if ( _mngr.m_value != null ) {

			// The inner coroutine is also started by name on this instance, so tgt_ must name a
			// method this object's class can find. When there is no value, 0f is passed.
			yield return StartCoroutine( _mngr.m_method.Method.Name, _mngr.m_value );

		} else {

			yield return StartCoroutine( _mngr.m_method.Method.Name, 0f );
		}

		if ( _mngr.m_callback != null ) {
			
			// Runs only after the inner coroutine has finished.
			_mngr.m_callback();
		}

		m_coroutineMngrList.Remove( _mngr );

		if ( m_coroutineMngrList.Count <= 0 ) {

			// Reset to null when the list is empty; the next Coroutine call creates it again.
			m_coroutineMngrList = null;
		}
	}
}
