/*
 * Shows a long list through a fixed pool of at most cellMax cell objects, made from baseFrame.
 * Scrolling shifts the cells by the remainder of the scroll position within one cell and tracks
 * which list index is at the top. When that index changes, the renew callback runs so the caller
 * can refill the cells, using GetTopIdx and GetCellList. Setting must follow SetInitCallback and
 * SetRenewCallback. Dragging inside the panel's clip area moves the list directly, or moves the
 * scroll bar when one is set, whose onChange then drives OnScroll. Once the finger is released,
 * the last drag continues as decaying inertia.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class LoadScrollView : MonoBehaviour {

	//===========================================================================
	public enum SCROLL_TYPE {
		HORIZONTAL = 0,
		VERTICAL = 1
	}

	// グリッドの各情報
	public class CellInfo {
		public GameObject obj;              // 表示オブジェクト
		public Vector3 orgPos;              // 初期化時の座標
		public UILabel[] label;
	}

	/// <summary>
	/// This is how many recent tap points are kept for smoothing. Movement starts only once that
	/// many are stored.
	/// </summary>
	public int checkTpNum = 3;
	public Camera camera;			//タップ判定用カメラ
	public GameObject baseFrame;	//表示するベースフレーム
	public SCROLL_TYPE scrollType;	//スクロールタイプ
	public Vector3 topPosition;		//表示の先頭位置
	public float cellWidth;			//表示スペース
	public float cellHeight;		//表示スペース
	public int cellMax;				//最大表示数
	public UIScrollBar scrollBar;

	UIPanel m_panel;
	/// <summary>
	/// Zero before Setting or after ClearList, and Update does nothing while it is zero.
	/// </summary>
	int m_listNum;					//リストに登録された数
	Vector3 m_prevTapPoint;			//前回記録したポイント
	Vector3 m_offsetPos;			//オフセット位置
	/// <summary>
	/// The distance scrolled, from 0 to m_maxSize, on the scroll axis.
	/// </summary>
	Vector3 m_scrollPos;			//スクロール位置
	int m_topIdx;					//表示の先頭位置
	/// <summary>
	/// Inertia added each frame while not tapping, in the same units as a drag move.
	/// </summary>
	Vector3 m_force;
	EventDelegate m_initCallback;
	EventDelegate m_renewCallback;

	/// <summary>
	/// The clip region in screen pixels, stored as left, top, right and bottom.
	/// </summary>
	Vector4 m_clip;
	float m_maxSize;

	//スワイプ操作時のローパス用
	List<Vector3> m_tpList;

	/// <summary>
	/// Entries are of type CellInfo.
	/// </summary>
	ArrayList m_cellList;			//表示情報リスト

	//===========================================================================
	public void Setting( int listNum_ ){
		if( m_initCallback == null ){
			Singleton<LogCatcher>.GetInstance().LogError( "please .SetInitCallback before Setting" );
			Destroy( this );
			return;
		}
		if( m_renewCallback == null ){
			Singleton<LogCatcher>.GetInstance().LogError( "please .SetRenewCallback before Setting" );
			Destroy( this );
			return;
		}

		// One is added to the count given, so listNum_ 10 is handled as 11 entries.
		m_listNum = listNum_ + 1;


		if( baseFrame == null ){
			Singleton<LogCatcher>.GetInstance().LogError( "LoadScrollView : baseFrame not found" );
			Destroy(this);
			return;
		}

		if( m_panel == null ){
			m_panel = transform.GetSafeComponent<UIPanel>();
			//初期設定
			if( m_panel == null ){
				Singleton<LogCatcher>.GetInstance().LogError( "LoadScrollView : UIPanel not found" );
				Destroy(this);
				return;
			}
		}
		Vector4 a = m_panel.baseClipRegion;
		// For example, a 1136x640 screen with no local offset and a clip region of (0,0,400,300)
		// gives left 368, top 470, right 768 and bottom 170.
		m_clip = new Vector4( ( ( Screen.width / 2 ) + transform.localPosition.x ) + a.x - ( a.z / 2.0F ), ( ( Screen.height / 2 ) + transform.localPosition.y ) + a.y + ( a.w / 2.0F ), ( ( Screen.width / 2 ) + transform.localPosition.x ) + a.x + ( a.z / 2.0F ), ( ( Screen.height / 2 ) + transform.localPosition.y ) + a.y - ( a.w / 2.0F ) );

		if( scrollType == SCROLL_TYPE.HORIZONTAL ){
			// With 11 entries, cellMax 5 and cellWidth 100, the horizontal limit is 600. A
			// vertical list allows one more cell: with cellHeight 80, (11-4)*80 gives 560.
			m_maxSize = ( m_listNum - cellMax ) * cellWidth;
		}else if( scrollType == SCROLL_TYPE.VERTICAL ){
			m_maxSize = ( m_listNum - ( cellMax - 1 ) ) * cellHeight;
		}

		m_offsetPos = Vector3.zero;
		m_topIdx = 0;
		m_force = Vector3.zero;

		//表示情報を作成
		InitCellInfo();

		if( m_initCallback != null ){
			m_initCallback.Execute();
		}


		//スクロールバーが指定されていたらドラッグ用のイベントをクリア
		if( scrollBar != null ){
			EventDelegate.Set( scrollBar.onChange, new EventDelegate.Callback(this.OnScroll) );
			scrollBar.value = 0;
			if( scrollType == SCROLL_TYPE.HORIZONTAL ){
				// The bar size is the visible share of the full list: 400 / (11*100) is about
				// 0.36.
				scrollBar.barSize = m_panel.baseClipRegion.z / ( m_listNum * cellWidth );
			}else if( scrollType == SCROLL_TYPE.VERTICAL ){
				scrollBar.barSize = m_panel.baseClipRegion.w / ( m_listNum * cellHeight );
			}

			if( scrollBar.value != 0 ){
				MoveScrollBar( Vector3.zero - m_scrollPos );
			}
		}

		m_scrollPos = Vector3.zero;

		//初期化
		m_tpList = new List<Vector3>();

		//表示数が足りている時だけスクロールバーを表示
		if( scrollBar != null ){
			// The bar is shown only when the entries at least fill the visible cells.
			scrollBar.gameObject.SetActive( m_listNum >= cellMax );
		}
	}

	//---------------------------------------------------------------------------
	//リストのクリア用
	public void ClearList(){
		// The cell objects are destroyed, and the zero count then stops Update.
		foreach( CellInfo cell in m_cellList ){
			//オブジェクトの破棄
			Destroy( cell.obj );
		}
		m_listNum = 0;
		m_offsetPos = Vector3.zero;
		m_topIdx = 0;
		m_force = Vector3.zero;
		m_scrollPos = Vector3.zero;

		//スクロールバーが指定されていたらドラッグ用のイベントをクリア
		if( scrollBar != null ){
			EventDelegate.Set( scrollBar.onChange, new EventDelegate.Callback(this.OnScroll) );
			if( scrollType == SCROLL_TYPE.HORIZONTAL ){
				scrollBar.barSize = m_panel.baseClipRegion.z / ( m_listNum * cellWidth );
			}else if( scrollType == SCROLL_TYPE.VERTICAL ){
				scrollBar.barSize = m_panel.baseClipRegion.w / ( m_listNum * cellHeight );
			}

			if( scrollBar.value != 0 ){
				MoveScrollBar( Vector3.zero - m_scrollPos );
			}
		}
	}

	//---------------------------------------------------------------------------
	//スクロールバーの情報を取得
	public UIScrollBar GetScrollBar(){
		return scrollBar;
	}

	//---------------------------------------------------------------------------
	public ArrayList GetCellList(){
		return m_cellList;
	}

	//---------------------------------------------------------------------------
	public Rect GetInfoRect(){
		return new Rect(){ x = topPosition.x, y = topPosition.y, width = cellWidth, height = cellHeight };
	}
	//---------------------------------------------------------------------------
	public int GetTopIdx(){
		return m_topIdx;
	}

	//---------------------------------------------------------------------------
	//リスト初期化用のコールバック設定
	public void SetInitCallback( EventDelegate.Callback cb_ ){
		if( cb_ != null ){
			m_initCallback = new EventDelegate();
			// The callback is stored as a target and method name, so it must be a method on a
			// MonoBehaviour.
			m_initCallback.Set( cb_.Target as MonoBehaviour, cb_.Method.Name );
		}else{
			m_initCallback = null;
		}
	}

	//---------------------------------------------------------------------------
	//リスト更新処理のコールバック設定
	public void SetRenewCallback( EventDelegate.Callback cb_ ){
		if( cb_ != null ){
			m_renewCallback = new EventDelegate();
			m_renewCallback.Set( cb_.Target as MonoBehaviour, cb_.Method.Name );
		}else{
			m_renewCallback = null;
		}
	}

	//---------------------------------------------------------------------------
	//スクロールバーを動かしたイベント
	public void OnScroll(){
		Vector3 movePos = Vector3.zero;

		if( scrollType == SCROLL_TYPE.HORIZONTAL ){
			movePos.x = m_maxSize * scrollBar.value;
		}else if( scrollType == SCROLL_TYPE.VERTICAL ){
			movePos.y = m_maxSize * scrollBar.value;
		}
		// The bar value is turned into an absolute scroll position, and only the difference from
		// the current one is passed on.
		MoveList( movePos - m_scrollPos );
	}

	//===========================================================================
	//リストの初期化
	void InitCellInfo(){
		if( m_cellList != null ){
			for( int i = 0; i < m_cellList.Count; i++ ){
				Destroy( ( m_cellList[i] as CellInfo ).obj );
			}
			m_cellList.Clear();
		}

		m_cellList = new ArrayList();

		for( int i=0; i < cellMax; i++ ){
			// With fewer entries than cellMax, only as many cells as entries are made.
			if( i >= m_listNum ){
				break;
			}
			CellInfo info = new CellInfo();
			//オブジェクト生成
			info.obj = Instantiate( baseFrame ) as GameObject;

			//オブジェクトの組み込み
			info.obj.transform.parent = this.transform;
			info.obj.transform.localScale = Vector3.one;
			// Each index steps right by cellWidth and down by cellHeight from topPosition.
			info.orgPos = m_offsetPos + topPosition + new Vector3( i * cellWidth, i * cellHeight * -1.0F, 0f );
			info.obj.transform.localPosition = info.orgPos;
			// Each cell is named after its slot index in the pool, not its list index.
			info.obj.name = i.ToString();
			info.obj.SetActive(true);
			info.label = info.obj.GetComponentsInChildren<UILabel>();
			m_cellList.Add( info );
		}
	}

	//---------------------------------------------------------------------------
	//リストを動かす
	void MoveList( Vector3 movePos_ ){
		if( scrollType == SCROLL_TYPE.HORIZONTAL ){
			m_scrollPos.x = Mathf.Clamp( m_scrollPos.x + movePos_.x, 0F, m_maxSize );
			// The scroll position is split into whole cells and a remainder: with cellWidth 100, a
			// scroll of 250 gives an offset of 50 and a top index of 2.
			m_offsetPos.x = m_scrollPos.x % cellWidth;
		}else if( scrollType == SCROLL_TYPE.VERTICAL ){
			m_scrollPos.y = Mathf.Clamp( m_scrollPos.y + movePos_.y, 0F, m_maxSize );
			m_offsetPos.y = m_scrollPos.y % cellHeight;
		}

		int idx = 0;
		//先頭位置チェック
		if( scrollType == SCROLL_TYPE.HORIZONTAL ){
			idx = (int)( m_scrollPos.x / cellWidth );
		}else if( scrollType == SCROLL_TYPE.VERTICAL ){
			idx = (int)( m_scrollPos.y / cellHeight );
		}
		// The renew callback runs only when the scroll crosses a cell boundary, not on every move.
		if( idx != m_topIdx ){
			m_topIdx = idx;
			if( m_topIdx < 0 ){
				m_topIdx = 0;
			}
			
			//2014/09/22 リストが切り替わったら実行
			if( m_renewCallback != null ){
				m_renewCallback.Execute();
			}
		}
		
		//移動先に合わせて各項目の座標を変更
		foreach( CellInfo cell in m_cellList ){
			// Horizontal cells move left as the scroll grows, and vertical cells move up.
			if( scrollType == SCROLL_TYPE.HORIZONTAL ){
				cell.obj.transform.localPosition = cell.orgPos - m_offsetPos;
			}else if( scrollType == SCROLL_TYPE.VERTICAL ){
				cell.obj.transform.localPosition = cell.orgPos + m_offsetPos;
			}
		}

	}

	//---------------------------------------------------------------------------
	//リストを動かす
	void MoveScrollBar( Vector3 movePos_ ){
		//2014/09/26 スクロールバー利用のために修正
		if( scrollType == SCROLL_TYPE.HORIZONTAL ){
			// The movement becomes a fraction of the full range: a move of 60 with m_maxSize 600
			// adds 0.1.
			scrollBar.value = Mathf.Clamp( scrollBar.value + ( movePos_.x / m_maxSize ), 0F, 1F );
		}else if( scrollType == SCROLL_TYPE.VERTICAL ){
			scrollBar.value = Mathf.Clamp( scrollBar.value + ( movePos_.y / m_maxSize ), 0F, 1F );
		}
	}
	
	//-------------------------------------------------------------------------------
	void Update(){
		if( m_listNum == 0 ){
			return;
		}

		//タッチでなければ慣性移動
		if( Singleton<DorviTra>.GetInstance().IsTap() == false ){
			// Releasing the finger empties the smoothing window, so the next drag starts fresh.
			m_tpList.Clear();

			//慣性移動
			if( m_force != Vector3.zero ){
				//動かすのは新規追加と同じ処理
				if( scrollBar == null ){
					MoveList( m_force );
				}else{
					MoveScrollBar( m_force );
				}

				//2014/10/01 慣性移動の減衰率変更
				m_force *= 0.96F;
				// Inertia falls by 4% each frame and stops once it is under 0.01 on the scroll
				// axis: a force of 10 takes about 170 frames.
				if( scrollType == SCROLL_TYPE.HORIZONTAL ){
					if( Mathf.Abs( m_force.x ) < 0.01F ){
						m_force = Vector3.zero;
					}
				}else if( scrollType == SCROLL_TYPE.VERTICAL ){
					if( Mathf.Abs( m_force.y ) < 0.01F ){
						m_force = Vector3.zero;
					}
				}
			}
			return;
		}

		//操作に対してはそのままの座標を渡してやらないといけない
		Vector3 tp = Singleton<DorviTra>.GetInstance().GetTapPoint();
		//スクロール可能な領域かどうか先にチェック(座標は画面内の論理サイズ)
		if( ( tp.x < m_clip.x ) || ( tp.x >= m_clip.z ) || ( tp.y > m_clip.y ) || ( tp.y <= m_clip.w ) ){
			// A tap counts only inside the clip region: x from left up to but not including right,
			// and y above bottom up to top.
			return;
		}

		//動かし始めは慣性移動を消しておく
		if( Singleton<DorviTra>.GetInstance().IsTapTrigger() == true ){
			// A new touch cancels any inertia left from the last drag.
			m_force = Vector3.zero;
		}

		//2014/10/01 スワイプ操作のローパス
		Ray ray = camera.ScreenPointToRay( tp );
		RaycastHit hit;
		// The drag counts only when the camera ray hits a collider within 100 units.
		if( Physics.Raycast( ray, out hit, 100 ) ) {
			// The window is a sliding one: past checkTpNum points, the oldest is dropped as each
			// new one arrives.
			if( m_tpList.Count < checkTpNum ){
				m_tpList.Add( tp );
			}else{
				m_tpList.RemoveAt(0);
				m_tpList.Add( tp );
			}


			// The move is the newest point minus the oldest, so with checkTpNum 3 it spans two
			// frames.
			if( m_tpList.Count >= checkTpNum ){

				//2014/09/29 画面の論理サイズを変更
				Vector3 diffVec = m_tpList[checkTpNum - 1] - m_tpList[0];

				//横スクロールの場合のみX座標を反転させる必要がある
				if( scrollType == SCROLL_TYPE.HORIZONTAL ){
					// Flipping x makes a leftward drag increase the scroll position.
					diffVec.x = diffVec.x * -1;
				}

				// The pixels are scaled to a 1136x640 logical screen: on a 2272-wide screen, a
				// 100-pixel drag counts as 50.
				diffVec.x = diffVec.x * 1.0f * ( 1136.0f  / Screen.width );
				diffVec.y = diffVec.y * 1.0f * ( 640.0f / Screen.height );

				//タップしていた座標情報は保存
				m_prevTapPoint = tp;

				//2014/10/01 スワイプ操作のローパス後の添削
				if( scrollType == SCROLL_TYPE.HORIZONTAL ){
					diffVec.y = 0;
				}else if( scrollType == SCROLL_TYPE.VERTICAL ){
					diffVec.x = 0;
				}
				
				//2014/10/01 慣性移動の強さ調節
				m_force = diffVec * 0.8f;

				//動かす
				if( scrollBar == null ){
					// The same move is also kept as inertia at 80% strength, for when the finger
					// lifts.
					MoveList( diffVec );
				}else{
					MoveScrollBar( diffVec );
				}
			}
		}
	}

}
