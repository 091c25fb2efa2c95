/*
 * Drives one panel of a rhythm game: it shows the notes placed on it, judges touches or auto-play
 * against their timing, and plays the panel's fade effects. Awake gathers scene references and
 * mesh corners, and Setup then builds three reusable chip controllers, the camera culling, the hit
 * box and the character card, so Setup must come after Awake. PutBar adds a note to
 * rhythmBarObsList and may start or end a connecting line between notes. Each frame
 * UpdatePanelBefore advances the notes, draws the connecting lines, writes this panel's touches
 * into the shared panelHitInfo grid and fades the overlays. UpdatePanelAfter then applies the
 * combined hit result, and AlphaAction supplies the timed fades.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



namespace Rhythm {
	public class RhythmPanelController : MonoBehaviour
	{
		/// <summary>
		/// Upper alpha for the active-panel filter. Awake uses it as the fade maximum, and
		/// UpdatePanelBefore passes it again every frame so a new value takes effect.
		/// </summary>
		public static float ActivePanelAlpha = 0.5f ;

		private RhythmReferenceData mr_reference ;
		private ConfigData mr_config ;

		private BoxCollider AllCollisionMesh ;

		/// <summary>
		/// The first index is one of four corner lines, matching GetStartCornerPos(loop). The
		/// second is 0 for the start marker, 1 for the end marker and 2 for the stretched middle
		/// segment.
		/// </summary>
		private GameObjectAccessor<SpriteRenderer>[, ] m_connectLine = new GameObjectAccessor<SpriteRenderer>[4, 3] ;
		/// <summary>
		/// True while a connecting line is on screen. PutBar sets it, and it is cleared when the
		/// end chip stops acting, by ResetEffect, or when PutBar restarts a line.
		/// </summary>
		private bool m_isLineStart = false ;
		const int CHIP_MAX = 3 ;
		/// <summary>
		/// Slot 0 is the chip that opened the connection and slot 1 the chip that closes it. Slot 1
		/// stays null until a non-connecting note arrives.
		/// </summary>
		private RhythmChipControllerEx[] m_connectChip = new RhythmChipControllerEx[2] ;

		private GameObject[] gageIns = new GameObject[3] ;
		/// <summary>
		/// Three chip controllers reused in turn by PutBar through flipIndex, rather than creating
		/// one per note.
		/// </summary>
		public RhythmChipControllerEx[] chipCtrl = new RhythmChipControllerEx[CHIP_MAX] ;
		private RhythmTextureController m_rhythmTextureController ;
		public RhythmTextureController.VerticesInfo[] verticesInfo ;

		private RhythmSoundController m_soundCtrl ;
		private RhythmController m_rhythmCtrl ;
		
		public int PanelIndex ;
		
		Vector3 startPos ;
		Vector3 corePos ;
		Vector3 direction ;
		/// <summary>
		/// Slot in chipCtrl for the next PutBar; it cycles 0, 1, 2, 0.
		/// </summary>
		int flipIndex = 0 ;

		/// <summary>
		/// Timing window used in calibration mode, in place of the config border in HitAfter and
		/// the 300 in HitAction.
		/// </summary>
		private static readonly long CalibCheckBorder = 500 ;

		private AlphaAction m_panelSpot ;
		private AlphaAction m_panelFilter ;
		public SpriteRenderer activePanel{
			get{ return m_activePanel ;}
		}
		private SpriteRenderer m_activePanel ;
		private GameObject m_charaSprite ;
		public bool m_pauseFlag = false ;
		public bool m_autoFlag = false ;
		public bool m_calibrationFlag = false ;
		private BoxCollider m_panelCollider ;

		public Texture m_testTex ;

		/// <summary>
		/// Index 0 is played for BOO or BAD, 1 for other results, and 2 when an item is taken (see
		/// ResultState2SeName).
		/// </summary>
		public static readonly string[] TapSeName = { "yt_40","yt_38","yt_93" } ;
		
		private bool isShutterDisp = false ;
		/// <summary>
		/// The spot fades in only once the sound play time reaches this value.
		/// </summary>
		private long isShutterDispTime = 0 ;
		private RaycastHit m_raycastHit ;
		/// <summary>
		/// Notes still being judged. PutBar inserts at index 0, so the last element is the oldest
		/// note, and the loops below walk from the end so they reach older notes first and can
		/// remove entries safely.
		/// </summary>
		private List<RhythmBarObs> rhythmBarObsList = new List<RhythmBarObs>() ;
		// Awake Component
		protected void Awake() {

			// Needs a scene object named RhythmController. GameObject.Find returns null when it is
			// missing, and the GetComponent call then throws.
			mr_reference = GameObject.Find("RhythmController").transform.GetComponent<RhythmReferenceData>() ;
			Transform lineObjs ;
			// line取得
			for( int loop = 0 ; loop < m_connectLine.GetLength(0) ; loop++ ){
				// For each of the four line groups this takes the three marker sprites, then hides
				// the whole group (the parent of marker 0) until PutBar starts a connection.
				lineObjs = this.transform.FindChild( "BackLayer/ConnectLines/ConnectLine" + loop.ToString() ) ;
				for( int l = 0 ; l < CHIP_MAX ; l ++ ){
					m_connectLine[ loop, l ] = new GameObjectAccessor<SpriteRenderer>( lineObjs.FindChild( "connectLineTest_" + l.ToString() ).GetComponent<SpriteRenderer>() ) ;
				}
				m_connectLine[ loop, 0 ].transform.parent.gameObject.SetActive( false ) ;
			}
			// RhythmController の 取得.
			m_soundCtrl = GameObject.Find("SoundCtrl").GetComponent<RhythmSoundController>() ;
			m_rhythmCtrl = GameObject.Find("RhythmController").GetComponent<RhythmController>() ;

			// パネル のゲームオブジェクト作成
			GameObject panelMask = GameObject.Find( "PanelMasks" ) ;
			// PanelIndex must already be set, from the inspector, before Awake runs, because it
			// picks which panel mask mesh this panel shares.
			Mesh mask = panelMask.transform.FindChild("panel" + PanelIndex ).GetComponent<MeshFilter>().mesh ;
			this.transform.GetComponentInChildren<MeshFilter>().sharedMesh = mask ;

			// 当たり判定 取得
			m_panelCollider = this.transform.FindChild( "Collision").GetComponent<BoxCollider>() ;
			AllCollisionMesh = this.transform.parent.FindChild( "AllCollision").GetComponent<BoxCollider>() ;
			// テクスチャコントローラ 設定
			MeshFilter MF = this.GetComponent<MeshFilter>();
			Mesh MSH = MF.mesh;
			m_rhythmTextureController = this.GetComponent<RhythmTextureController>() ;

			// Turns the mesh vertices into the four corners used by Setup. There, 0 and 1 act as
			// the top pair, 2 and 3 as the lower pair, and 0 and 2 as the min-x side.
			verticesInfo = GetComponent<RhythmTextureController>().Vertices2Square(MSH.vertices);

			// 演出用
			m_activePanel	= this.transform.FindChild("BackLayer/YOKOKU/ActivePanel").GetComponent<SpriteRenderer>() ;
			// The filter starts invisible and fades to ActivePanelAlpha over 200 time units. The
			// spot starts invisible and fades to fully opaque over 220.
			m_panelFilter 	= new AlphaAction( m_activePanel, 200, ActivePanelAlpha, 0.0F ) ;
			m_panelSpot 	= new AlphaAction( this.transform.FindChild("BackLayer/YOKOKU/spot").GetComponent<SpriteRenderer>(), 220, 1.0F, 0.0F ) ;
		}

		/// <summary>
		/// Sets the layer on the object and, depth first, on every descendant.
		/// </summary>
		public static void SetLayerByRecursive( GameObject go, int layer ){
			go.layer = layer ;
			for( int l = 0 ; l < go.transform.childCount ; l ++ ){
				SetLayerByRecursive( go.transform.GetChild(l).gameObject, layer ) ;
			}
		}
		/// <summary>
		/// Relies on the per-panel effect layers being consecutive. For example, PanelIndex 3 maps
		/// to the RhythmEffect00 layer number plus 3.
		/// </summary>
		public int GetLayer(){
			return PanelIndex + LayerMask.NameToLayer( "RhythmEffect00" ) ;
		}

		// セットアップ
		public void Setup( ConfigData config, Texture texture, int loveLevel, OptionMenuData.RhythmQuality rq ) {
			mr_config = config ;
			string[] name = { "BackLayer/Gage0","BackLayer/Gage1","FrontLayer/Gage2" } ;

			for( int loop = 0 ; loop < gageIns.Length ; loop++ ){
				gageIns[ loop ] = this.gameObject.transform.FindChild( name[ loop ] ).gameObject ;

				// GPC2 Slot3 レンジ表示 初期化.
				if( loop != 2 ){ continue ; }
				for( int lc = 0 ; lc < 3 ; lc++ ){
					for( int rl = 0 ; rl < 4 ; rl++ ){
						// GPC2 slot3 レンジ表示 取得
						Transform gp3Range = gageIns[ loop ].transform.FindChild( "GPC"+lc.ToString() ).FindChild( "GP3_"+rl.ToString() ) ;
						gp3Range.gameObject.SetActive( false ) ;

						// GPC2 slot3 パーティクル off
						if( rq == OptionMenuData.RhythmQuality.LOW ){
							gp3Range.FindChild( "TAIL/eff_basic(Clone)/Particle System/Particle System 1").gameObject.SetActive( false ) ;
							gp3Range.FindChild( "MainEff/eff_basic(Clone)/Particle System/Particle System 1").gameObject.SetActive( false ) ;
						}
					}
				}
			}

			for( int loop = 0 ; loop < chipCtrl.Length ; loop++ ){
				chipCtrl[ loop ] = new RhythmChipControllerEx( mr_reference, PanelIndex, this.gameObject, loop, verticesInfo ) ;
			}

			// Links the three chips in a ring, 0→1→2→0, matching the order in which PutBar hands
			// them out.
			chipCtrl[2].SetNextChipObserver( chipCtrl[0] ) ;
			chipCtrl[1].SetNextChipObserver( chipCtrl[2] ) ;
			chipCtrl[0].SetNextChipObserver( chipCtrl[1] ) ;
			// 14.07.16 layer

			int layer = GetLayer() ;
			SetLayerByRecursive( this.gameObject.transform.FindChild( "BackLayer" ).gameObject, layer ) ;
			SetLayerByRecursive( this.gameObject.transform.FindChild( "FrontLayer" ).gameObject, LayerMask.NameToLayer( "Stage" ) ) ;

			int[] panelIndeces = { 0,1,2,3 } ;
			// Pairs each camera panel with a wall panel: 0 with 6, 1 with 7, 2 with 4, 3 with 5.
			int[] wallPanelIndeces = { 6,7,4,5 } ;
			
			Transform camTra = this.gameObject.transform.FindChild( "Camera" ) ;
			int indexOf = Array.IndexOf( panelIndeces, PanelIndex ) ;
			// Only panels 0–3 get their own camera; the camera on any other panel is disabled.
			if( indexOf != -1 ){
				// カメラ設定
				for( int pi = 0 ; pi < RhythmGameData.PanelNum ; pi++ ){
					// The camera sees the effect layer of its own panel and its paired wall panel,
					// and the plain panel layer of all others. For PanelIndex 1 (wall 7), panels 1
					// and 7 use RhythmEffect00+pi and the rest use RhythmPanel00+pi. The & 31
					// keeps the shift inside the 32-bit mask.
					if( pi != PanelIndex && pi != wallPanelIndeces[ indexOf ] ) {
						int mask = pi + LayerMask.NameToLayer( "RhythmPanel00" ) ;
						camTra.camera.cullingMask |= 1 << ( mask & 31 ) ;
					}else{
						int mask = pi + LayerMask.NameToLayer( "RhythmEffect00" ) ;
						camTra.camera.cullingMask |= 1 << ( mask & 31 ) ;
					}
				}
				camTra.camera.cullingMask |= 1 << ( LayerMask.NameToLayer( "RhythmPanel99" ) & 31 ) ;
				camTra.camera.cullingMask |= 1 << ( LayerMask.NameToLayer( "RhythmEffectSkill" ) & 31 ) ;

				// カメラ Root位置設定
				camTra.localPosition = Camera.main.transform.position ;
				camTra.localRotation = Camera.main.transform.localRotation;
				camTra.camera.orthographicSize = Camera.main.orthographicSize ;
				camTra.camera.rect = Camera.main.rect ;

				// A zero event mask stops this camera from sending mouse events.
				camTra.camera.eventMask = 0 ;
			}else{
				camTra.camera.enabled = false ;
			}


			//===============================//
			//
			// パネル 中心座標算出処理
			//
			//==============================//

			// 対角 断片化
			Vector2 new_core = LineIntersect( verticesInfo[0].vert,verticesInfo[3].vert,verticesInfo[2].vert,verticesInfo[1].vert ) ;
			// The center is the x midpoint of corners 0 and 1 and the y midpoint of corners 0 and
			// 2. For example, v0=(-1,1), v1=(1,1) and v2=(-1,-1) give (0,0).
			Vector2 new_core_fix = new Vector2( verticesInfo[0].vert.x-(verticesInfo[0].vert.x - verticesInfo[1].vert.x)/2, verticesInfo[0].vert.y-(verticesInfo[0].vert.y - verticesInfo[2].vert.y)/2 ) ;

			
			startPos = new Vector3( new_core_fix.x, verticesInfo[0].vert.y, -1 ) ;
			corePos = new Vector3( new_core_fix.x, new_core_fix.y, -1 ) ;
			direction = (corePos - startPos).normalized ;
			startPos += direction*0.2F ;

			gageIns[2].transform.FindChild("press").localPosition = new Vector3( new_core_fix.x, new_core_fix.y, -2 ) ;
			this.transform.FindChild("BackLayer/YOKOKU").localPosition = new Vector3( new_core_fix.x, new_core_fix.y, 0.7F ) ;


			// アニメーションの再生タイミングをずらす
			float[] charaAnimeTime = { 0.0F, 0.4F, 0.1F, 0.5F, 0.2F, 0.6F, 0.1F, 0.3F } ;
			AnimationState anim = this.transform.FindChild("BackLayer").animation["charaAnime99"] ;
			anim.time = charaAnimeTime[ PanelIndex ] * anim.length ;

			
			//===================================== //
			//
			// パーティクル関連座標計算
			//
			//===================================== //
			for( int loop = 0 ; loop < m_connectLine.GetLength( 0 ) ; loop ++ ){
				Vector2 vecZ = new Vector2( -1, 0 ) ;
				// 回転の数値を算出
				Vector2 v = corePos - chipCtrl[ 0 ].GetStartCornerPos( loop ) ;
				// Vector2.Angle is unsigned (0–180), so the sign is flipped for corners 2 and 3 to
				// turn the lines the other way. All three markers of a corner get the same
				// rotation.
				int sign = ( loop >= 2 ) ? -1 : 1 ;
				m_connectLine[ loop, 0 ].transform.localRotation = Quaternion.Euler( new Vector3( 0.0F, 0.0F, sign * Vector2.Angle( vecZ,v ) ) ) ;
				m_connectLine[ loop, 1 ].transform.localRotation = Quaternion.Euler( new Vector3( 0.0F, 0.0F, sign * Vector2.Angle( vecZ,v ) ) ) ;
				m_connectLine[ loop, 2 ].transform.localRotation = Quaternion.Euler( new Vector3( 0.0F, 0.0F, sign * Vector2.Angle( vecZ,v ) ) ) ;
			}

			//================================//
			//
			// 判定矩形の算出
			//
			//================================//
			// ライトノベルズ14巻対応
			float minPosX = Mathf.Min( verticesInfo[2].vert.x, verticesInfo[0].vert.x ) ;
			float maxPosX = Mathf.Max( verticesInfo[3].vert.x, verticesInfo[1].vert.x ) ;

			Vector3 pCenterPos = new Vector3( minPosX - ( minPosX - maxPosX ) / 2, verticesInfo[0].vert.y - (verticesInfo[0].vert.y - verticesInfo[2].vert.y)/2, -5.0F ) ;
			m_panelCollider.transform.localPosition = pCenterPos ;
			m_panelCollider.size = new Vector3( ( maxPosX - minPosX ), verticesInfo[0].vert.y - verticesInfo[3].vert.y, 1.0f ) ;

			// 立ち絵
			SetCardTexture( texture, loveLevel ) ;
		}

		private void SetCardTexture( Texture texture, int loveLevel ) {
			// When set, m_testTex replaces the given texture. The cast requires a Texture2D, and
			// the fixed 566×800 rect assumes the texture is at least that large.
			Texture2D tex2d = m_testTex != null ? (Texture2D)m_testTex : (Texture2D)texture ;

			Transform chara = this.transform.FindChild( "BackLayer" ).FindChild( "Chara" ) ;
			// The pivot y depends on the texture controller type: type 0 gives (800-170)/800 =
			// 0.7875, and any other type gives 0.8125.
			chara.FindChild("Spr").GetComponent<SpriteRenderer>().sprite = Sprite.Create( tex2d, new Rect( 0,0,566,800), new Vector2( 0.5477032F,( 800 - ( m_rhythmTextureController.type == 0 ? 170 : 150 ))/ 800.0F ), 100.0F, 1, SpriteMeshType.FullRect ) ;

			// For 10 or more, two digits are shown, so 23 shows 2 and 3, and 123 shows only 2 and
			// 3. For 2–9 a single digit is shown and the second is hidden. Below 2 the whole
			// love-level badge is hidden.
			if( loveLevel >= 10 )
			{
				chara.FindChild("LoveLv/Base/Option/Num0").GetComponent<SpriteRenderer>().sprite = mr_reference.m_spriteLoveNum[ loveLevel / 10 % 10 ] ;
				chara.FindChild("LoveLv/Base/Option/Num1").GetComponent<SpriteRenderer>().sprite = mr_reference.m_spriteLoveNum[ loveLevel % 10 ] ;
			}else if( loveLevel >=2 ){
				chara.FindChild("LoveLv/Base/Option/Num0").GetComponent<SpriteRenderer>().sprite = mr_reference.m_spriteLoveNum[ loveLevel % 10 ] ;
				chara.FindChild("LoveLv/Base/Option/Num1").gameObject.SetActive(false);
			}else{
				chara.FindChild("LoveLv").gameObject.SetActive( false ) ;
			}
			m_charaSprite = chara.gameObject ;

		}

		// 対角の突きした出す処理( あんま使われていない ) 線の矩形を出すのに使われている
		private Vector2 LineIntersect(Vector2 origin1, Vector2 direction1, Vector2 origin2, Vector2 direction2) {
			Vector2 answer = Vector2.zero;
			
			Vector2 tmpAnswer = origin1 - direction1;
			var slope1 = tmpAnswer.y / tmpAnswer.x;
			
			tmpAnswer = origin2 - direction2;
			var slope2 = tmpAnswer.y / tmpAnswer.x;
			
			answer.x = ( slope1 * origin1.x - slope2 * origin2.x + origin2.y - origin1.y ) / ( slope1 - slope2 );
			answer.y = slope1 * ( answer.x - origin1.x ) + origin1.y;
			
			return (answer);
		}

		// 毎フレーム実行( てきとー )
		public void UpdatePanelBefore( long nowTime, ref RhythmController.HitInfo[,] panelHitInfo ) {

			// Timing comes from the sound controller's play time, not the nowTime argument.
			long now = m_soundCtrl.getPlayTime() ;
			
			for( int loop = rhythmBarObsList.Count-1 ; loop >= 0 ; loop-- ){
				rhythmBarObsList[ loop ].chipCtrl.UpdateAction( now ) ;
			}
			
			if( m_isLineStart )
			{
				
				Color col = Color.white ;

				// The start markers take the start chip's effect alpha. Once that chip stops
				// acting, the slot is cleared, and from then on the start markers sit on corePos.
				if( m_connectChip[0] != null ){
					col = new Color( 1.0F,1.0F,1.0F,m_connectChip[0].GetStartEffectAlpha() ) ;
					if( !m_connectChip[0].IsAction() ){ m_connectChip[0] = null ; }
				}
				
				for( int loop = 0 ; loop < m_connectLine.GetLength( 0 ) ; loop ++ )
				{
					
					//印の座標計算
					if( m_connectChip[ 0 ] != null && m_connectChip[ 0 ].IsAction()  ){
						m_connectLine[loop,0].transform.localPosition = m_connectChip[0].GetCornerPos( loop ) ;
						m_connectLine[loop,0].baseObj.color = col ;
					}else{
						m_connectLine[loop,0].transform.localPosition = corePos ;
					}


					//StickActionが実行中は先端位置を求め始点同様に毎フレーム更新する
					if( m_connectChip[ 1 ] != null && m_connectChip[ 1 ].IsMoveAction()
					)
					{
						m_connectLine[ loop,1 ].transform.localPosition = m_connectChip[1].GetCornerPos( loop ) ;

					}else if( m_connectChip[ 1 ] == null ){
						// Until an end chip exists, the end marker mirrors the start corner away
						// from the core, at 2·start − core. For example, start (1,1) and core
						// (0,0) give (2,2).
						m_connectLine[ loop,1 ].transform.localPosition = chipCtrl[ 0 ].GetStartCornerPos( loop ) - ( corePos - chipCtrl[ 0 ].GetStartCornerPos( loop ) ) ;

					} else if( !m_connectChip[ 1 ].IsAction() ) {
						// 終了時にはStartと重ねてフェードアウト
						m_connectLine[ loop,0 ].transform.parent.gameObject.SetActive( false ) ;
						m_isLineStart = false ;
					}
					
					Vector2 worldStartPos = m_connectLine[loop,0].transform.localPosition ;
					Vector2 worldEndPos = m_connectLine[loop,1].transform.localPosition ;

					float scl = ( worldStartPos - worldEndPos ).magnitude ;
					
					// The middle segment appears only when the markers are more than 0.6 apart. It
					// sits at their midpoint with an x scale of (scl-0.6)*100, so a gap of 1.0
					// gives 40.
					if( scl > 0.6F ){
						m_connectLine[loop,2].gameObject.SetActive( true ) ;
						m_connectLine[loop,2].transform.localPosition = RhythmController.SetVectorZ(  worldStartPos + (worldEndPos-worldStartPos)/2, -1 ) ;
						m_connectLine[loop,2].transform.localScale = new Vector3( (scl-0.6F)*100, 0.5F, 1 ) ;
					}else{
						m_connectLine[loop,2].gameObject.SetActive( false ) ;
					} 
				}
			}


			// ポーズ中はタッチ判定無効 AUTOの時は無効
			if( !m_pauseFlag ) {
				// Writes this frame's touches for the panel into panelHitInfo and judges missed
				// notes; auto mode judges here too.
				HitCheck( ref panelHitInfo ) ;
			}

			
			if( !m_soundCtrl.isFinish() ) {
				// The spot is enabled while the shutter flag is on and the play time has reached
				// its display time. The filter is enabled only while no notes are pending, and a
				// max alpha of 0 leaves the spot's maximum unchanged.
				m_panelSpot.UpdateAction(   isShutterDisp && !( isShutterDispTime > now ),  now, 0.0F ) ;
				m_panelFilter.UpdateAction( rhythmBarObsList.Count == 0, now , ActivePanelAlpha ) ;
			}
		}

		public void UpdatePanelAfter( RhythmController.HitInfo hitInfo, bool isTouchAction ) {
			// When there is no hit, no touch is held and auto is off, the call is treated as a
			// release, which ends any held note. HitAfter always runs afterwards.
			if ( hitInfo != RhythmController.HitInfo.NONE ) {
				HitAction( hitInfo ) ;
			} else if(  !isTouchAction && !m_autoFlag ) {
				HitAction( RhythmController.HitInfo.HIT_DETACH ) ;
			}

			HitAfter(  isTouchAction ) ;
		}

		public void SetHoldAction( bool enable ) {
			RhythmBarObs obs = null ;
			// Walking from the end picks the oldest note that is in the hold state.
			for( int l = rhythmBarObsList.Count-1 ; l >= 0 ; l-- ) {
				if(
					rhythmBarObsList[ l ].result.state == ChipResultState.CRS_HOLD
				) {
					obs = rhythmBarObsList[ l ] ;
					break ;
				}
			}

			if( obs != null ) {
				if( enable ) {
					obs.chipCtrl.HoldAction() ;
				}else{
					// Ending a hold keeps its earlier time lag and judgement and only marks it
					// finished.
					obs.result = new ChipResultData( ChipResultState.CRS_FINISH, obs.result.timeLag, obs.result.noteResult ) ;
					obs.chipCtrl.FinishAction() ;
					this.rhythmBarObsList.Remove( obs ) ;
				}
			}
		}

		public int GetCurrentNoteIndex(){
			if( rhythmBarObsList.Count > 0 ){
				// The last element is the oldest pending note, so this returns that note's index.
				// With no notes it returns INVALID_PRIORITY.
				return rhythmBarObsList[ rhythmBarObsList.Count-1 ].chipCtrl.putMusicData.m_index ;
			}
			return RhythmController.INVALID_PRIORITY ;
		}
		
		/// <summary>
		/// Finishes and drops every pending note, hides all connecting lines and shows the filter
		/// again at full strength.
		/// </summary>
		public void ResetEffect(){
			for( int l = rhythmBarObsList.Count-1 ; l >= 0 ; l-- ) {
				RhythmBarObs obs = rhythmBarObsList[ l ] ;
				obs.chipCtrl.FinishAction() ;
				this.rhythmBarObsList.Remove( obs ) ;
			}
			
			for( int l = 0 ; l < m_connectLine.GetLength(0) ; l++ ){
				m_connectLine[l,0].transform.parent.gameObject.SetActive( false ) ;
			}
			this.m_isLineStart = false ;

			m_panelFilter.Reset() ;
		}

		public void SetDispShutter( bool d, long dispTime = 0 ){
			isShutterDisp = d ;
			isShutterDispTime = dispTime ;
		}

		/// <summary>
		/// Hides or shows the character card and the active-panel sprite together.
		/// </summary>
		public void SetDispBySkillObstacle( bool d ){
			this.m_charaSprite.gameObject.SetActive(d) ;
			this.activePanel.gameObject.SetActive(d) ;
		}
		
		// ばーおいた時
		class RhythmBarObs : RhythmChipData.ResultIF {
			public RhythmChipControllerEx chipCtrl ;
			private ChipResultData crData = new ChipResultData() ;
			
			public ChipResultData result {
				get{ return crData ; }
				set{ crData = value ; }
			}
		}

		public RhythmChipData.ResultIF PutBar( PutChipData pmData ){

			RhythmBarObs obs = new RhythmBarObs() ;
			obs.chipCtrl = chipCtrl[ flipIndex ] ;
			// The chip starts animating from the current sound play time.
			obs.chipCtrl.StartAction( pmData, m_soundCtrl.getPlayTime() ) ;


			// 2001PANEL連結アイコン・線をつくるー。
			
			if( pmData.m_isNextConnect && m_isLineStart && m_connectChip[ 1 ] != null ) {
				m_isLineStart = false ;
			}
			if( pmData.m_isNextConnect && !m_isLineStart ){
				m_isLineStart = true ;
				m_connectChip[ 0 ] = chipCtrl[ flipIndex ] ;
				m_connectChip[ 1 ] = null ;
				for( int l = 0 ; l < m_connectLine.GetLength( 0 ) ; l ++ ){
					m_connectLine[ l, 0].transform.parent.gameObject.SetActive( true ) ;
					for( int l2 = 0 ; l2 < m_connectLine.GetLength( 1 ) ; l2 ++ ){
						// Parks every marker at z 10 until UpdatePanelBefore places them in the
						// same frame.
						m_connectLine[ l, l2].transform.localPosition = new Vector3( 0, 0, 10 ) ;
					}
				}
			}else if( m_connectChip[1] == null && !pmData.m_isNextConnect && m_isLineStart ){
				m_connectChip[ 1 ] = chipCtrl[ flipIndex ] ;
			}

			flipIndex ++ ;
			if( flipIndex >= CHIP_MAX )
				flipIndex = 0 ;
			
			// Inserts at the front, so the list runs from newest to oldest.
			rhythmBarObsList.Insert(0, obs );

			return obs ;
		}
		
		
		public Vector3 getCorePos() {
			return corePos ;
		}

		public Sprite GetCardTexture(){
			return this.transform.FindChild( "BackLayer" ).FindChild( "Chara" ).FindChild("Spr").GetComponent<SpriteRenderer>().sprite;
		}

		private void HitAfter( bool isTouchAction ){
			// A note still waiting for input becomes BOO once its lag passes the border: 500 in
			// calibration mode, otherwise the config's fourth rank border. A held note becomes
			// BRAVO once its lag reaches 0 while the touch is still down.
			long badcheckBorder = m_calibrationFlag ? CalibCheckBorder : mr_config.m_rankBorder[ 3 ] ;
			for( int l = rhythmBarObsList.Count-1 ; l >= 0 ; l-- ) {
				bool isBOO = false ;
				bool isBRAVO = false ;
				RhythmBarObs obs = rhythmBarObsList[ l ] ;
				if( obs.result.state == ChipResultState.CRS_POLLING ) {
					// 見逃し判定
					if( obs.chipCtrl.GetHitLag() > badcheckBorder ) {
						isBOO = true ;
					}
				}else if( obs.result.state == ChipResultState.CRS_HOLD ) {
					// 長押し判定成功
					if( isTouchAction ){
						if( obs.chipCtrl.GetHitLag() >= 0 ){
							isBRAVO = true ;
						}
					}
				}

				if( isBOO ) {
					obs.result = new ChipResultData( ChipResultState.CRS_FINISH, obs.chipCtrl.GetHitLag(), MusicalData.NoteResult.BOO ) ;
					obs.chipCtrl.FinishAction() ;
					this.rhythmBarObsList.Remove( obs ) ;
				}else if( isBRAVO ) {
					obs.result = new ChipResultData( ChipResultState.CRS_FINISH, obs.chipCtrl.GetHitLag(), MusicalData.NoteResult.BRAVO ) ;
					obs.chipCtrl.FinishAction() ;
					this.rhythmBarObsList.Remove( obs ) ;
				}
			}
		}

		/// <summary>
		/// An item take always uses TapSeName[2]. Otherwise BOO and BAD use index 0, and every
		/// other result uses index 1.
		/// </summary>
		public static string ResultState2SeName( MusicalData.NoteResult r, bool isItemGet ) {
			if( isItemGet ){
				// アイテム読み
				return RhythmPanelController.TapSeName[ 2 ] ;
			}
			
			string se_name = RhythmPanelController.TapSeName[ 1 ] ;
			switch( r ) {
			case MusicalData.NoteResult.BOO:
			case MusicalData.NoteResult.BAD:
				se_name = RhythmPanelController.TapSeName[ 0 ] ;
				break ;
			}
			return se_name ;
		}

		// ライトノベルズ1.3 タッチ処理追加に伴い...
		private void HitAction( RhythmController.HitInfo hitInfo ) {
			// The tap window is ±300, or ±500 in calibration mode. Each call handles at most one
			// note, because every branch that acts ends with break.
			long badcheckBorder = m_calibrationFlag ? CalibCheckBorder : 300 ;
			
			for( int l = rhythmBarObsList.Count-1 ; l >= 0 ; l-- ) {
				RhythmBarObs obs = rhythmBarObsList[ l ] ;
				if( 
					(obs.result.state == ChipResultState.CRS_POLLING) && hitInfo == RhythmController.HitInfo.HIT_TOUCH
				) {
					long timeLag = obs.chipCtrl.GetHitLag() ;
					// タップ
					if( Math.Abs( timeLag ) <= badcheckBorder ) {
						//判定結果
						if( obs.chipCtrl.putMusicData.m_detachInterval > 0 ) {
							obs.result = new ChipResultData( ChipResultState.CRS_HOLD, timeLag, mr_config.lag2result( timeLag ) ) ;
							this.rhythmBarObsList[ l ].chipCtrl.holdFlag = true ;
						}else{
							obs.result = new ChipResultData( ChipResultState.CRS_FINISH, timeLag, mr_config.lag2result( timeLag ) ) ;
							this.rhythmBarObsList[ l ].chipCtrl.FinishAction() ;
							this.rhythmBarObsList.Remove( obs ) ;
						}
						
						break ;
					}
				} else if( 
				          	obs.result.state == ChipResultState.CRS_HOLD && hitInfo == RhythmController.HitInfo.HIT_DETACH
				){
					long timeLag = obs.chipCtrl.GetHitLag() ;
					obs.result = new ChipResultData( ChipResultState.CRS_FINISH, timeLag, mr_config.lag2result( timeLag ) ) ;
					this.rhythmBarObsList[ l ].chipCtrl.FinishAction() ;
					this.rhythmBarObsList.Remove( obs ) ;
					break ;
				}
			}
		}

		/// <summary>
		/// Auto play judges the oldest pending note as soon as its lag reaches 0, so the grade
		/// comes from lag2result at or just after the exact time.
		/// </summary>
		private void HitActionAuto() {
			for( int l = rhythmBarObsList.Count-1 ; l >= 0 ; l-- ) {
				RhythmBarObs obs = rhythmBarObsList[ l ] ;
				if( obs.result.state == ChipResultState.CRS_POLLING ) {
					long timeLag = obs.chipCtrl.GetHitLag() ;
					// タップ
					if( timeLag >= 0 ) {
						//判定結果
						obs.result = new ChipResultData( ChipResultState.CRS_FINISH, timeLag, mr_config.lag2result( timeLag ) ) ;
						if( obs.chipCtrl.putMusicData.m_detachInterval > 0
						   && !(obs.result.noteResult == MusicalData.NoteResult.BOO)
						){
							obs.result = new ChipResultData( ChipResultState.CRS_HOLD, timeLag, mr_config.lag2result( timeLag ) ) ;
							this.rhythmBarObsList[ l ].chipCtrl.HoldAction() ;
						}else{
							// ホールドがない物
							this.rhythmBarObsList[ l ].chipCtrl.FinishAction() ;
							this.rhythmBarObsList.Remove( obs ) ;
						}
						
						break ;
					}
				} else if( obs.result.state == ChipResultState.CRS_HOLD ) {
					long timeLag = obs.chipCtrl.GetHitLag() ;
					// タップ
					if( timeLag >= 0 ) {
						//判定結果
						obs.result = new ChipResultData( ChipResultState.CRS_FINISH, timeLag, mr_config.lag2result( timeLag ) ) ;
						if( obs.chipCtrl.putMusicData.m_detachInterval > 0
						   && !(obs.result.noteResult == MusicalData.NoteResult.BOO)
						){
							// 指定離し時間あり かつ BOO以外
							this.rhythmBarObsList[ l ].chipCtrl.FinishAction() ;
							this.rhythmBarObsList.Remove( obs ) ;
						}
						
						break ;
					}
				}
			}
		}

		private void HitCheck( ref RhythmController.HitInfo[,] panelHitInfo ) {
			bool isTouchAction = false ;
			if( m_autoFlag ) {
				// AUTO判定
				HitActionAuto() ;
			}else{
				// タップ
				Collider col = m_calibrationFlag ? AllCollisionMesh : m_panelCollider ;
				if( Input.touchCount > 0 ) {
					// Only touches that begin or end count, up to PANEL_HIT_INFO_NUM of them. Each
					// touch writes its own row, and panels share the grid column by column.
					for( int i = 0; i < Input.touchCount && i < RhythmController.PANEL_HIT_INFO_NUM; i++ ) {
						Touch t = Input.GetTouch( i ) ;
						// タッチが始まった時と離された時の判定を行う
						if( t.phase == TouchPhase.Began || t.phase == TouchPhase.Ended ) {
							Ray tap = Camera.main.ScreenPointToRay( t.position ) ;
							if( col.Raycast( tap, out m_raycastHit, 100.0f ) ) {
								panelHitInfo[ i, PanelIndex ] = t.phase == TouchPhase.Began ? RhythmController.HitInfo.HIT_TOUCH : RhythmController.HitInfo.HIT_DETACH ;
							}
						}
					}
				}else{
					if( Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0) ) {
						Ray mouse = Camera.main.ScreenPointToRay( Input.mousePosition ) ;
						if ( col.Raycast( mouse, out m_raycastHit, 100.0f ) ) {
							// The mouse has no touch index, so row 0 is used.
							panelHitInfo[ 0, PanelIndex ] = Input.GetMouseButtonDown( 0 ) ? RhythmController.HitInfo.HIT_TOUCH : RhythmController.HitInfo.HIT_DETACH ;
						}
					}
				}
			}

			// isTouchAction stays false here, so this pass judges only missed notes and never hold
			// completion.
			HitAfter( isTouchAction ) ;
		}
	}

	/// <summary>
	/// Fades a sprite's alpha over time. Its state carries over between calls, so it must be
	/// updated every frame with the same clock.
	/// </summary>
	internal class AlphaAction{
		private SpriteRenderer sprite ;
		private float currentAlpha = 1.0F ;
		private float actionTime = 200 ;
		private float maxAlpha = 0.5F ;

		private bool isEnable = false ;
		private long switchTime = 0 ;

		public AlphaAction( SpriteRenderer sr, float at, float ma, float initAlpah ){
			this.sprite = sr ;
			this.actionTime = at ;
			this.maxAlpha = ma ;
			currentAlpha = initAlpah ;
			this.sprite.color = new Color( 1,1,1,currentAlpha ) ;
		}
		
		// タッチのたびに、初期にリセット。つまり少しフェード.
		public void Reset(){
			isEnable = true ;
			currentAlpha = maxAlpha ;
			sprite.color = new Color( 1,1,1,currentAlpha ) ;
		}

		/// <summary>
		/// When filterEnable changes, the fade restarts from crtTime. With actionTime 200 and
		/// maxAlpha 0.5, the alpha reaches 0.25 100 units after enabling. When disabled, 1 −
		/// diff/200·0.5 only drops below the current 0.5 after 200 units and hits 0 at 400. Alpha
		/// only rises while enabled and only falls while disabled, and it is clamped to 0–maxAlpha.
		/// At 0 the sprite is disabled.
		/// </summary>
		public void UpdateAction( bool filterEnable, long crtTime, float ma = 0 ){
			// 最大化され ma !=0 の時は 透明度の override
			if( ma > 0 ) {
				maxAlpha = ma ;
			}
			
			// タッチさせたら透明に戻す
			if( isEnable != filterEnable ){
				// 外部からアクションコール
				isEnable = filterEnable ;
				switchTime = crtTime ;
			}

			float diffTime = crtTime - switchTime ;
			
			if( isEnable ){
				float alpha = ( diffTime / actionTime ) * maxAlpha ;
				currentAlpha = Mathf.Max( alpha, currentAlpha ) ;
			}else{
				float alpha = 1.0f - ( ( diffTime / actionTime ) * maxAlpha ) ;
				currentAlpha = Mathf.Min( alpha, currentAlpha ) ;
			}

			currentAlpha = Mathf.Clamp( currentAlpha, 0, maxAlpha ) ;
			sprite.color = new Color( 1,1,1,currentAlpha ) ;
			sprite.enabled = (currentAlpha != 0) ;
		}
	
	}
}
