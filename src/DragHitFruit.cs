/*
 * Turns taps on a visitor's fruit into the theater's fruit-collecting sequence, and shows a
 * present dialog when rare visitors were hit. Update reads the mode from whichever controller
 * Awake found and drives MAIN to GET_FRUIT to GET_EFFECT and back to MAIN. A fruit hit from
 * CheckHitFruitCollider queues that visitor's VisitorAction and reloads a touch timer. When the
 * timer expires with no touch held, the mode moves to GET_EFFECT, which starts queued actions one
 * per frame and waits for all of them to end. Rare hits collect asset ids that PresentGet turns
 * into a dialog, and a dialog callback re-enables this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DragHitFruit : MonoBehaviourCtrl
{
	/// <summary>
	/// Set in Awake; when null, the tutorial controller is used instead, and every mode read or
	/// write below branches on this.
	/// </summary>
	private MenuController m_menuController;
	private TutorialMenuController m_tutorialMenuController;

	private TheaterMain m_theaterMain;

	/// <summary>
	/// Found three parents up; converts the screen tap point to world coordinates for the 2D
	/// physics queries.
	/// </summary>
	private Camera m_uiCam;
	private bool m_isDrag;
	private bool m_prevDrag;
	/// <summary>
	/// Set by SetEnable(true); while set, Update returns early until a frame with no touch clears
	/// it.
	/// </summary>
	private bool m_startReserve;

	/// <summary>
	/// Set when a rare visitor's fruit is hit; makes GET_EFFECT show the present dialog before
	/// returning to MAIN, and is cleared by the dialog callbacks.
	/// </summary>
	private bool m_isPresentGet = false;
	/// <summary>
	/// VisitorAction components of the visitors hit this round, in hit order. There is no duplicate
	/// check, so a visitor hit on several frames is added each time.
	/// </summary>
	private ArrayList m_visitorActionList;
	private List<int> m_getItemList;

	/// <summary>
	/// Remaining touch window, reloaded from touchTime on each fruit hit and counted down only in
	/// GET_FRUIT.
	/// </summary>
	private float m_touchTime;
	/// <summary>
	/// Length of the touch window, in the units GetCountValue returns.
	/// </summary>
	public int touchTime;

	private int m_visitorId;

	void Awake () 
	{
		m_menuController = Singleton<TheaterComponent>.GetInstance().menuCtrl;
		if( m_menuController == null )
		{
			m_tutorialMenuController = Singleton<TheaterComponent>.GetInstance().tutorialMenuCtrl;
		}

		m_theaterMain = transform.GetSafeComponent<TheaterMain>();

		// スクリーンをタップした際の、ワールド座標に変換用
		m_uiCam = transform.parent.parent.parent.GetComponent<Camera>();
		m_visitorActionList = new ArrayList();
		m_getItemList = new List<int>();
	}

	// Use this for initialization
	void Start ()
	{
		m_isDrag = false;
		m_prevDrag = false;
	 	m_isPresentGet = false;
	}

	/// <summary>
	/// Enabling sets m_startReserve, so Update does nothing until no touch is seen after the switch.
	/// This keeps a touch that is still held from the previous screen from being read as a fruit
	/// tap.
	/// </summary>
	public void SetEnable( bool flag_ )
	{
		enabled = flag_;
		m_isDrag = false;
		m_prevDrag = false;
		m_isPresentGet = false;
		if( flag_ )
		{
			m_startReserve = true;
		}
	}

	public void OnPresentClose()
	{
		m_isPresentGet = false;
		enabled = true;
	}

	public bool UpdateTouchTime()
	{
		// Counts down by the per-frame count; e.g. touchTime 30 with a count of 1 per frame
		// returns true on the 30th GET_FRUIT frame, and the clamp at 0 keeps it expired.
		m_touchTime -= DorviTra.GetInstance().GetCountValue();
		if( m_touchTime <= 0.0f )
		{
			m_touchTime = 0.0f;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Builds parallel name and file arrays, one entry per collected rare visitor. An asset id of 0
	/// clears the list and reopens input without showing any dialog. An id with no master
	/// entry clears the list and reopens input without showing any dialog.
	/// </summary>
	void PresentGet()
	{
		// 取得プレゼント情報の取得
		string[] itemName;
		string[] fileName;
		int itemCount = m_getItemList.Count;
		itemName = new string[itemCount];
		fileName = new string[itemCount];

		for( int i=0; i<itemCount; i++ )
		{
			// A zero id aborts the whole batch, not just this entry.
			if( m_getItemList[i] == 0 )
			{
				AppLog.GetInstance().Log( "Error : unknown present. asset id = 0", AppLog.TYPE.INFO );
				m_getItemList.Clear();
				OnPresentClose();
				return;
			}
			else
			{
				Debug.Log( "mst id = " + m_getItemList[i].ToString() );

				MasterData.BackstagePresentMst masterData = Singleton<MasterStatus>.GetInstance().GetBackstagePresentMst( m_getItemList[i] );
				if( masterData != null )
				{
					itemName[i] = masterData.name;
					// File name built from the id, e.g. id 12 gives "p_12".
					fileName[i] = "p_" + m_getItemList[i].ToString();
				}

				if( itemName[i] == null )
				{
					LogCatcher.GetInstance().LogError( "present item not found : " + m_getItemList[i].ToString() );
					m_getItemList.Clear();
					OnPresentClose();
					return;
				}
			}

		}

		// プレゼント表示
		if( m_menuController == null )
		{
			// Without a MenuController there is no dialog, so the collected ids are discarded and
			// input resumes at once.
			m_getItemList.Clear();
			OnPresentClose();
			return;
		}
		PresentDialogCtrl dialog = m_menuController.GetPresentDialogCtrl();
		dialog.OpenPresentDrop("プレゼントを獲得！","フィーバー観客からプレゼントを入手しました！", itemName, fileName);
		// Each dialog button re-enables this component; the arrays have already been handed to the
		// dialog, so the list can be cleared right after opening it.
		dialog.SetPositiveCallback( OnPresentClose );
		dialog.SetNegativeCallback( OnPresentClose );
		dialog.SetGoBackstageCallback( OnGoBackstageCallback );

		m_getItemList.Clear();
	}

	void OnGoBackstageCallback()
	{
		// Reserves the backstage switch on the controller, then re-enables input as OnPresentClose
		// does.
		m_menuController.SetReserveNextTheaterMode( MenuController.THEATER_MODE.TO_BACKSTAGE );
		m_isPresentGet = false;
		enabled = true;
	}

	/// <summary>
	/// Carries the world tap point and the chosen ray hit out of CheckHitFruitCollider, where null
	/// means no fruit was hit.
	/// </summary>
	class CHECK_HIT_RESULT
	{
		public Vector2 tap;
		public RaycastHit2D hit;
	}

	/// <summary>
	/// Returns a result only when the tap lies on a collider named "Fruit" that sits over the
	/// object named TheaterMain. An open system dialog, no tap, or nothing under the point gives
	/// null.
	/// </summary>
	CHECK_HIT_RESULT CheckHitFruitCollider(MenuController.THEATER_MODE nowMode_)
	{
		if( SystemDialogController.GetInstance() != null && SystemDialogController.GetInstance().IsActiveDialog() ) {
			return null;
		}

		if ( !DorviTra.GetInstance().IsTap() ) {
			return null;
		}

		// タップ位置をワールド座標に
		Vector2 tap = m_uiCam.ScreenToWorldPoint(DorviTra.GetInstance().GetTapPoint());

		Collider2D collider = Physics2D.OverlapPoint(tap);

		if (! (bool) collider) {
			return null;
		}

		RaycastHit2D[] hits;
		// The short downward ray from the tap point collects every collider at that point, not
		// just one.
		hits = Physics2D.RaycastAll( tap, -Vector2.up, 0.05f);
		if (hits == null) {
			return null;
		}

		bool hitThearterMain = false;
		RaycastHit2D hitResult = new RaycastHit2D();
        	// Records whether TheaterMain was hit and keeps the first other hit in array order;
        	// later non-TheaterMain hits are ignored.
        	foreach (RaycastHit2D hit in hits)
        	{
			if ( hit.transform.name == "TheaterMain" ) {
				hitThearterMain = true;
			} else if ( hitResult.transform == null ) {
				hitResult = hit;
			}
		}

		if ( ! hitThearterMain || hitResult.transform == null ) {
			return null;
		}

		// In MAIN a visitor body takes the tap before any fruit. From a name like "Visitor_3",
		// index 3 selects the activeVisitorList entry, the touch reaction starts, and a tap
		// trigger also calls OnClickName; null is returned so no fruit is collected.
		if ( nowMode_ == MenuController.THEATER_MODE.MAIN ) {
			string[] splitName = hitResult.transform.name.Split('_');
			if ( splitName[0] == "Visitor" ) {
				int visitorIndex = int.Parse(splitName[1]);
				var visitorMain = (VisitorMain)Singleton<TheaterComponent>.GetInstance().activeVisitorList[visitorIndex];
				visitorMain.TouchActionBegin();
				if ( DorviTra.GetInstance().IsTapTrigger() ) {
					visitorMain.OnClickName();
				}
				return null;
			}
		}

		if ( hitResult.transform.name != "Fruit") {
			return null;
		}

		return new CHECK_HIT_RESULT() {
			hit = hitResult,
			tap = tap
		};
	}


	// Update is called once per frame
	void Update () 
	{
		if( IsPause() == true ){ return; }

		MenuController.THEATER_MODE nowMode;
		if( m_menuController != null )
		{
			nowMode = m_menuController.TheaterMode;
		}
		else
		{
			nowMode = m_tutorialMenuController.GetTheaterMode();
		}
		
		// A touch held across SetEnable is ignored until it is released.
		if( m_startReserve == true )
		{
			if( DorviTra.GetInstance().IsTap() == false )
			{
				// 切り替え後のタップは終了を待つ
				m_startReserve = false;
			}
			else
			{
				return;
			}
		}

		// メニュー表示中はスルー
		if( m_menuController != null )
		{
			// Overlay menus of the main controller block fruit input; the tutorial path has no
			// such check.
			if( Singleton<TheaterComponent>.GetInstance().menuCtrl.IsEtcMenuDisp == true ||
				Singleton<TheaterComponent>.GetInstance().menuCtrl.IsJewelShopDisp == true )
			{
				return;
			}
		}

		if( nowMode == MenuController.THEATER_MODE.CHECK_USER )
		{
			return;
		}
		// エフェクト再生モードへ
		else if ( nowMode == MenuController.THEATER_MODE.GET_EFFECT )
		{
			// アクションが終わったかチェック
			foreach(VisitorAction visitorAction in m_visitorActionList)
			{
				// Starts at most one pending action per frame: the first enabled action not yet
				// executed is started and Update returns, so three hits start on three successive
				// frames.
				if( !visitorAction.enabled ){ continue; }

				if( !visitorAction.IsExec() )
				{
					visitorAction.GetVisitorMain().ExecVisitorAction();
					return;
				}
			}

			// Actions stay enabled while running, so any enabled one keeps GET_EFFECT waiting.
			bool isExec = false;
			foreach(VisitorAction visitorAction in m_visitorActionList)
			{
				if( visitorAction.enabled )
				{ 
					isExec = true;
					break;
				}
			}
			// アクションを実行中なら抜ける
			if( isExec )
			{
				return;
			}

			// プレゼントゲット
			if( m_isPresentGet )
			{
				// 一時しのぎ 自身(DragHitFruit)のみ次フレームアップデートを止める
				enabled = false;

				// 全てのエフェクトが終わったらポップアップを表示する
				PresentGet();
			}
			else
			{
				// The round ends here. When a present is pending, the branch above disables this
				// component and opens the dialog, leaving m_visitorActionList intact; after a
				// callback re-enables it, the next frame lands here to finish the actions.
				m_theaterMain.ResetSpeechDepth();

				foreach(VisitorAction visitorAction in m_visitorActionList)
				{
					visitorAction.FinishAction();
				}
				m_visitorActionList.Clear();

				m_theaterMain.SetDispVisitarFruit( true );
				if( m_menuController != null )
				{
					// MAIN is set only when IsOrderTheaterMode (or IsOrderSceneMode in the
					// tutorial) returns false; otherwise the mode is left unchanged.
					if( !m_menuController.IsOrderTheaterMode() )
					{	
						m_menuController.TheaterMode = MenuController.THEATER_MODE.MAIN;
					}
				}
				else
				{
					if( !m_tutorialMenuController.IsOrderSceneMode() )
					{
						m_tutorialMenuController.SetTheaterMode( MenuController.THEATER_MODE.MAIN );
					}
				}
			}
			return;
		}
		// エフェクト再生モードへ
		else if ( nowMode == MenuController.THEATER_MODE.GET_FRUIT )
		{
			// GET_FRUIT ends only once the window expires with no touch held. The code falls
			// through, so further fruit hits inside the window add visitors and reload the timer.
			if( UpdateTouchTime() )
			{
				if( DorviTra.GetInstance().IsTap() == false )
				{
					if( m_menuController != null )
					{
						m_menuController.TheaterMode = MenuController.THEATER_MODE.GET_EFFECT;
					}
					else
					{
						m_tutorialMenuController.SetTheaterMode( MenuController.THEATER_MODE.GET_EFFECT );
					}
	
					m_theaterMain.SetDispVisitarFruit( false );
				}
			}
		}

		// mobile対応
		if ( DorviTra.GetInstance().IsTapRelease() ) {
			// 強制的に実行させる
			foreach(VisitorAction visitorAction in m_visitorActionList)
			{
				// On a tap release, every queued action not yet executed starts at once rather
				// than one per frame, and no hit test runs on that frame.
				if( visitorAction.IsExec() )
				{
					continue;
				}

				visitorAction.GetVisitorMain().ExecVisitorAction();
			}
			return;
		}

		// フルーツ取得処理
		var checkHitResult = CheckHitFruitCollider(nowMode);
		if ( checkHitResult == null ) {
			return;
		}

		// The first hit moves MAIN to GET_FRUIT; later hits arrive already in GET_FRUIT and only
		// reload the timer.
		if( nowMode == MenuController.THEATER_MODE.MAIN )
		{
			if( m_menuController != null )
			{
				m_menuController.TheaterMode = MenuController.THEATER_MODE.GET_FRUIT;
			}
			else
			{
				m_tutorialMenuController.SetTheaterMode( MenuController.THEATER_MODE.GET_FRUIT );
			}
		}
		m_touchTime = touchTime;
	
		GameObject hitObj = checkHitResult.hit.collider.gameObject;

		// フルーツを押したら各キャラ毎にフルーツ取得
		string[] splitName = hitObj.transform.parent.name.Split('_');
		// The visitor index is the second '_'-separated part of the fruit's parent name, e.g. 5
		// from "Visitor_5".
		int visitorIndex = int.Parse(splitName[1]);
		var visitorMain = (VisitorMain)Singleton<TheaterComponent>.GetInstance().activeVisitorList[visitorIndex];
		// レア判定
		if( visitorMain.IsRare() )
		{
			m_isPresentGet = true;
			// Each rare hit appends the asset id again, even for a visitor that has already been
			// hit.
			m_getItemList.Add( visitorMain.GetVisitorData().assetId );
		}
		visitorMain.CallHit( checkHitResult.tap );


		m_visitorActionList.Add( visitorMain.GetComponentVisitorAction() );
		if( m_menuController != null )
		{
			// Only the main controller is told the visitor's index; the tutorial path skips this.
			m_menuController.OrderFruitGetIndexList( visitorMain.GetVisitorData().index );
		}
	}
}
