/*
 * Provides shared math helpers through a singleton. Math fills sine and cosine tables for whole
 * degrees 0–359. Bze samples a Bezier curve over all its control points, and Spline builds a cubic
 * spline through points on the XZ plane. IK turns a chain of joints toward a target in fixed angle
 * steps, using the singleton's Math tables, so all its angles are in degrees. Parabola steps a
 * point from a start to an end position under gravity, frame by frame or into a precomputed array.
 */
using UnityEngine;

/////////////////////////////////////////////////////////
//@brief  ゲーム共通ライブラリ
public class YmGameLib : Singleton<YmGameLib>{
	
	/////////////////////////////////////////////////////////
	//@brief  計算系
	public class Math{
		
		// 360度
		const int RAD_MAX = 360;
		
		// Sin Get
		private float[] SinTbl;
		
		// Cos Get
		private float[] CosTbl;
				
		// 初期化
		public Math(){
			Init();
		}
		public void Init(){
			// One entry per whole degree: index 30 holds sin of 30°.
			SinTbl = new float[RAD_MAX];
			CosTbl = new float[RAD_MAX];
			for( int i = 0; i < RAD_MAX; i++ ){
				SinTbl[i] = Mathf.Sin( Mathf.Deg2Rad * i );
				CosTbl[i] = Mathf.Cos( Mathf.Deg2Rad * i );
			}		
		}
		
		// サイン
		public float Sin( float angle_ ){
			// Folds negatives into 0..360: -30 gives 360 + (-30) = 330, and -720 gives 360, which
			// the modulo below turns into 0.
			if( angle_ < 0 ){
				angle_ = 360 + angle_ % 360;
			}
			// The cast drops the fraction, so 45.9 reads the 45° entry; the modulo folds 370 to
			// 10.
			uint a = (uint)( angle_ / 1 );
			a %= 360;
			return SinTbl[a];
		}	 

		// コサイン
		public float Cos( float angle_ ){
			if( angle_ < 0 ){
				angle_ = 360 + angle_ % 360;
			}
			uint a = (uint)( angle_ / 1 );
			a %= 360;
			return CosTbl[a];
		}	 
	}
	/// <summary>
	/// Created along with the singleton; IK reads its tables through GetInstance.
	/// </summary>
	public Math math = new Math();
	
	
	/////////////////////////////////////////////////////////
	//@brief  ベジェ曲線
	public class Bze{	
	
		//////////////////////////////////////////////////////////////////
		///		コントロールポイント群
		//////////////////////////////////////////////////////////////////	
		public Vector3[] cp;
		
		//===================================================
		//	コントロールポイント数
		//===================================================	
		public byte cpNum;
		
	

		
		
		//////////////////////////////////////////////////////////////////
		///		ベジェ曲線上の点群
		//////////////////////////////////////////////////////////////////
		
		//===================================================
		//	ベジェ曲線上の点群
		//===================================================	
		public Vector3[] BzePt;
		
		
		//===================================================
		//	初期化
		//===================================================	
		public Bze(){
		}
		/// <summary>
		/// Holds the start point, cpNum inner points and the end point, so cpNum 2 gives four
		/// entries.
		/// </summary>
		public void Init( byte cpNum_ ){
			cpNum = cpNum_;
			cp = new Vector3[cpNum + 2];
		}
		
		
		
		//===================================================
		//	Vector値からコントロールポイント設定
		//===================================================	
		public void SetVec( Vector3 st_, Vector3 dire_, float dist_ ){
			// Gives a straight line: the end is dist_ along dire_, and every inner point sits at
			// the midpoint. With start 0, dire (1,0,0) and dist 10, the end is (10,0,0) and the
			// inner points are (5,0,0).
			cp[0] = st_;
			cp[cp.Length-1] = st_ + dire_.normalized * dist_;
			for( int i = 1; i <= cp.Length - 2; ++i ){
				cp[i] = st_ + dire_.normalized * ( dist_ / 2 );
			}
		}
		//===================================================
		//	コントロールポイントの手動設定
		//===================================================	
		public void SetCp( int idx_, Vector3 vec_ ){
			// idx_ counts only inner points, so 0 writes cp[1]; values of cpNum or more are
			// ignored.
			if( idx_ >= cpNum ){
				return;
			}
			cp[1+idx_] = vec_;
		}
		
		
		
		

		//////////////////////////////////////////////////////////////////
		///		媒介変数から座標を取得
		//////////////////////////////////////////////////////////////////
		public Vector3 GetCubicBezPoint( float d_ ){
			
			Vector3 ret = Vector3.zero;
			// Values outside 0..1 are logged and give Vector3.zero.
			if( d_ < 0.0f || d_ > 1.0f ){
				Debug.LogError( "!! GetCubicBezPoint is need param : 0f ~ 1.0f" );
				return ret;
			}

			// Sums every control point weighted by the Bernstein term C(n,i)·d^i·(1-d)^(n-i),
			// where n = cp.Length-1.
			for( int i = 0; i < cp.Length; ++i ){
				Vector3 work = cp[i];
				float linear = 1.0f;
				
				var n = cp.Length-1;
				var k = i;
				var p = n - k;
	
				// Builds the binomial by multiplying n downward and dividing k and p down. For
				// n=3, i=1: ×3, ÷2, ×2, giving 3.
				while( true ){
					if( n > 1){ 
						linear*= n; 
						n--;
					}else{ 
						break;
					}
					if( k > 1){
						linear/= k; 
						k--;
					}
					if( p > 1){
						linear /= p;	
						p--;
					}
				}
				// With d=0.5, n=3 and i=1, the weight is 3 × 0.5 × 0.25 = 0.375.
				linear *= Mathf.Pow( d_, i ) * Mathf.Pow( ( 1.0f - d_ ), ( cp.Length - 1 - i ) );
				ret.x+= linear* work.x;
			    // The same weight is applied to y, so the height follows the curve.
			    ret.y+= linear* work.y;
				ret.z+= linear* work.z;
			}
			return ret;
		}
		
		
		

		//////////////////////////////////////////////////////////////////
		///		ベジェ曲線上の点を生成
		//////////////////////////////////////////////////////////////////
		public void MakeBzePoint( int num_){
			// num_ samples spread evenly from 0 to 1: with 5 samples the step is 0.25. The clamp
			// keeps float drift from passing 1, which GetCubicBezPoint would reject.
			float inc = 1.0f / ( num_-1);
			float d = 0.0f;

			BzePt = new Vector3[num_];
			for( int i = 0; i < num_; ++i ){
				BzePt[i] = GetCubicBezPoint( d );
				d += inc;
				if( d > 1.0f ){ d = 1.0f; }
			}
		}
		//////////////////////////////////////////////////////////////////
		///		ベジェ曲線上の点を再計算
		//////////////////////////////////////////////////////////////////
		public void RenewBzePoint(){
			// Reuses the existing sample count after control points change, so MakeBzePoint must
			// have run first.
			float inc = 1.0f / ( BzePt.Length-1);
			float d = 0.0f;

			for( int i = 0; i < BzePt.Length; ++i ){
				BzePt[i] = GetCubicBezPoint( d );
				d += inc;
				if( d > 1.0f ){ d = 1.0f; }
			}
		}
		
		
		//////////////////////////////////////////////////////////////////
		///		ベジェ曲線上の点群を取得
		//////////////////////////////////////////////////////////////////
		public Vector3 GetBzePoint( int idx_ ){
			
			if( idx_ >= BzePt.Length ){
				Debug.LogError( "!! GetBzePoint : Order Idx Array Overflow" );
				return Vector3.zero;
			}
			return BzePt[idx_];
		}
		





		//////////////////////////////////////////////////////////////////
		///		配置点
		///		初期点
		//////////////////////////////////////////////////////////////////
		public Vector3 GetPointSt(){
			// Sample 0 is taken at d=0, so it equals cp[0].
			return BzePt[0];
		}
		///		制御点
		public Vector3 GetPointCp( int idx_ ){
			
			if( idx_ >= cpNum ){
				Debug.LogError( "!! GetCpPoint : Order Idx Array Overflow" );
				return Vector3.zero;
			}
			// The control point is returned at the start sample's height, not its own.
			Vector3 ret = cp[1+idx_];
			ret.y = BzePt[0].y;
			return ret;
		}
		///		終点
		public Vector3 GetPointEd(){
			// The last sample is taken at d=1, so it equals the end control point.
			return BzePt[BzePt.Length-1];
		}		
	}
	
	
	
	
	/////////////////////////////////////////////////////////
	//@brief  スプライン曲線
	public class Spline{
		
		//////////////////////////////////////////////////////////////////
		///		コントロールポイント群
		//////////////////////////////////////////////////////////////////
		private Vector3[] cp;
		
		//===================================================
		//	コントロールポイント数
		//===================================================
		private int cpNum;
		
		
		
		//////////////////////////////////////////////////////////////////
		///		スプライン曲線上の点群
		//////////////////////////////////////////////////////////////////
		
		//===================================================
		//	スプライン曲線上の点群
		//===================================================		
		private Vector3[] splBuff;
		
		//===================================================
		//	サンプリン数	
		//===================================================		
		private int interpolate;
		
		

		//////////////////////////////////////////////////////////////////
		///		初期化
		//////////////////////////////////////////////////////////////////
		public Spline(){
		}
		/// <summary>
		/// cp holds start, cpNum inner points and end; splBuff holds exactly interpolate samples.
		/// </summary>
		public void Init( int cpNum_, int interpolate_ ){
			cpNum = cpNum_;
			cp = new Vector3[cpNum + 2];
			
			interpolate = interpolate_;
			splBuff = new Vector3[interpolate];
		}




		//===================================================
		//	Vector値からコントロールポイント設定
		//===================================================	
		public void SetVec( Vector3 st_, Vector3 dire_, float dist_ ){
			// Spaces all points evenly on a line: with cpNum 2 and dist 9, the four points sit at
			// 0, 3, 6 and 9.
			cp[0] = st_;
			cp[cp.Length-1] = st_ + dire_.normalized * dist_;
			for( int i = 1; i <= cp.Length - 2; ++i ){
				cp[i] = cp[i-1] + dire_.normalized * ( dist_ / ( cp.Length - 1 ) );
			}
		}
		//===================================================
		//	コントロールポイントの手動設定
		//===================================================	
		public void SetCp( int idx_, Vector3 point_ ){
			if( idx_ >= cpNum ){
				return;
			}
			// idx_ counts only inner points; values of cpNum or more are ignored.
			cp[1+idx_] = point_;
		}		




		//////////////////////////////////////////////////////////////////
		///		サンプリン数取得
		//////////////////////////////////////////////////////////////////
		public int GetInterpolate(){
			// Reads the buffer length, which Init set to interpolate.
			return splBuff.Length;
		}

		
		
		
		
		//////////////////////////////////////////////////////////////////
		///		スプライン曲線上の点を生成
		//////////////////////////////////////////////////////////////////
		public void MakeSplineStream(){
			// Samples per segment by integer division: interpolate 10 over 4 points (3 segments)
			// gives 3.
			var j = interpolate / ( cp.Length - 1 );
			int length = cp.Length;
			float[] 	h 		= new float[length];
			float[,] 	u 		= new float[length,3];
			Vector3[] 	dline	= new Vector3[length];
			Vector3[] 	d		= new Vector3[length];
			
			for( var i = 0; i < length-1; ++i ){
				Vector3 a = cp[i];
				Vector3 b = cp[i+1];
				// Segment lengths measure only X and Z; y is ignored everywhere, and every output
				// y is 0.
				h[i] = Mathf.Sqrt( ( a.x - b.x ) * ( a.x - b.x ) + ( a.z - b.z ) * ( a.z - b.z ) );
			}
			
			// The first row, with diagonal 1, and the last row, set below, close the tridiagonal
			// system for the tangent d at each point.
			u[0,0] = 0f;
			u[0,1] = 1f;
			u[0,2] = 0.5f;
			dline[0] = new Vector3( 3f / ( 2 * h[0] ) * ( cp[1].x - cp[0].x ), 0.0f, 3f / ( 2 * h[0] ) * ( cp[1].z - cp[0].z ) );
			
			u[length-1,0] = 1;
			u[length-1,1] = 2;
			u[length-1,2] = 0.0f;
			dline[length-1] = new Vector3( 3 / h[length-2] * ( cp[length-1].x - cp[length-2].x ), 0.0f, 3 / h[length-2] * ( cp[length-1].z - cp[length-2].z )  );
		    
			// Interior rows weight each side's slope by the other segment's length.
			for( var i = 1; i < length-1; ++i ){
				var j1 = h[i-1];
				var j2 = h[i];
				u[i,0] = j2;
				u[i,1] = 2 * ( j2 + j1 );
				u[i,2] = j1;
				dline[i] = new Vector3( ( 3 * ( j1 * j1 * ( cp[i+1].x - cp[i].x ) ) + 3 * j2 * j2 * ( cp[i].x - cp[i-1].x )  ) / ( j2*j1 ), 0,
										( 3 * ( j1 * j1 * ( cp[i+1].z - cp[i].z ) ) + 3 * j2 * j2 * ( cp[i].z - cp[i-1].z )  ) / ( j2*j1 )  );
			}
			
			// Forward elimination: each row is scaled so its lower entry matches the row above's
			// diagonal of 1, the row above is subtracted, and the row is normalized to diagonal 1.
			for( var i = 1; i < length; ++i ){
				var t = u[i-1,1] / u[i,0];
				u[i,0] = 0;
				u[i,1] = u[i,1] * t - u[i-1,2];
				u[i,2] = u[i,2] * t;
				dline[i].x = dline[i].x * t - dline[i-1].x;
				dline[i].z = dline[i].z * t - dline[i-1].z;
				
				u[i,2] /= u[i,1];
				dline[i].x /= u[i,1];
				dline[i].z /= u[i,1];
				u[i,1] = 1;
			}
			
			d[length-1] = new Vector3( dline[length-1].x, 0, dline[length-1].z );
			
			// Back substitution from the last tangent gives every d[i].
			for( var i = length-1; i > 0; --i ){
				d[i-1] = new Vector3( dline[i-1].x - u[i-1,2] * d[i].x, 0, dline[i-1].z - u[i-1,2] * d[i].z );
			}
			
		    int[] P = new int[cp.Length-1];
		    float s = 0.0f;
		    int l = 0;
			// Splits interpolate across segments, and the last segment takes the remainder: 10
			// samples over 3 segments gives 3, 3 and 4.
			for( var i = 0; i < P.Length-1; ++i ){
				s += interpolate / ( cp.Length-1 );
				P[i] = (int)s - l;
				l += P[i];
			}
			P[P.Length-1] = interpolate - l;

		    int I = 0;
		    for( var i = 0; i < length-1; ++i ){
				
				// Per-segment cubic Hermite coefficients, evaluated in Horner form on c2 from 0 to
				// the chord length t.
				var t = h[i];
				var a = cp[i].x;
				var b = d[i].x;
				var c = ( cp[i+1].x - cp[i].x ) * 3 / ( t * t ) - ( d[i+1].x + 2 * d[i].x ) / t;
				var e = ( cp[i+1].x - cp[i].x ) * ( -2/( t * t * t ) ) + ( d[i+1].x + d[i].x ) * ( 1 / ( t*t ) );
				
				var s2 = cp[i].z;
				var h2 = d[i].z;
				var t2 = ( cp[i+1].z - cp[i].z ) * 3 / ( t * t ) - ( d[i+1].z + 2 * d[i].z ) / t;
				var e2 = ( cp[i+1].z - cp[i].z ) * ( -2/( t * t * t ) ) + ( d[i+1].z + d[i].z ) * ( 1 / ( t*t ) );
				var c2 = 0.0f;
				for( var k = 0; k < P[i]; ++k ){
					splBuff[I] = new Vector3( ( ( e * c2 + c ) * c2 + b ) * c2 + a,
					                          0,
					                          ( ( e2 * c2 + t2 ) * c2 + h2 ) * c2 + s2 );
					I++;
					// j steps of t/j cover one segment; a segment given j+1 samples reaches
					// exactly t.
					c2 += t / j;
					// Stops one short of the buffer end, since that slot is filled below; break
					// leaves only the inner loop.
					if( I >= splBuff.Length-1 ){
						break;
					}
				}
			}
			
			// Pins the last sample exactly to the last control point.
			splBuff[interpolate-1] = new Vector3( cp[cp.Length-1].x, 0, cp[cp.Length-1].z );
		}	










		//////////////////////////////////////////////////////////////////
		///		スプライン曲線上の点群を取得
		//////////////////////////////////////////////////////////////////
		public Vector3 GetSplinePoint( int idx_ ){
			
			if( splBuff == null ){
				Debug.LogError( " !! GetSplinePoint : buffer no initiallize " );
				return Vector3.zero;
			}
			if( idx_ >= splBuff.Length ){
				Debug.LogError( " !! GetSplinePoint : Order Idx Array Overflow " );
				return Vector3.zero;
			}
			return splBuff[idx_];
		}	




		//////////////////////////////////////////////////////////////////
		///		配置点
		///		初期点
		//////////////////////////////////////////////////////////////////
		public Vector3 GetPointSt(){
			return splBuff[0];
		}
		///		制御点
		public Vector3 GetPointCp( int idx_ ){
			
			if( idx_ >= cpNum ){
				Debug.LogError( "!! GetCpPoint : Order Idx Array Overflow" );
				return Vector3.zero;
			}
			Vector3 ret = cp[1+idx_];
			// splBuff[0].y is always 0, so the control point comes back flattened to y 0.
			ret.y = splBuff[0].y;
			return ret;
		}
		///		終点
		public Vector3 GetPointEd(){
			return splBuff[splBuff.Length-1];
		}			
	}
	
		
	
	
	

	/////////////////////////////////////////////////////////
	//@brief  IK
	public class IK{
		
		//////////////////////////////////////////////////////////////////
		///		ノード
		//////////////////////////////////////////////////////////////////
		public class Node{
			/// <summary>
			/// Joint position; rad is the joint's angle in degrees relative to the previous
			/// segment, and the root's is relative to the +X axis.
			/// </summary>
			public Vector3  pos;
			public float    rad;
			public Node( Vector3 pos_, int rad_ ){
				pos = pos_;
				rad = rad_;
			}
		}
		
		
		//////////////////////////////////////////////////////////////////
		///		ジョイントベクトル
		//////////////////////////////////////////////////////////////////
		public class JointVector{
			public Vector3  pos;
			/// <summary>
			/// Holds the last dot product computed by dotXY or dotYZ.
			/// </summary>
			public float	n;
			public JointVector(){

			}
			public void dotXY( float dx_, float dy_ ){
				n = pos.x * dx_ + pos.y * dy_;
			}
			public void dotYZ( float dz_, float dy_ ){
				// Treats z as the horizontal axis, matching MoveJointsYZ.
				n = pos.z * dz_ + pos.y * dy_;
			}
		}
		
		
		

		//////////////////////////////////////////////////////////////////
		///		XY平面での移動
		//////////////////////////////////////////////////////////////////	
		public static void MoveJointsXY( Node[] nodes_, float vRad_, float lRad_, float dist_, Vector3 pos_ ){
			
			// Cos,Sinの計算
			float cos = YmGameLib.GetInstance().math.Cos( vRad_ );
			// vRad_ is the angle step in degrees and is truncated to a whole degree by the table
			// lookup.
			float sin = YmGameLib.GetInstance().math.Sin( vRad_ ); 
			
			// 移動したい位置を基準に逆順でノードをループ
			Node endNode = nodes_[nodes_.Length-1];
			// From the tip back to the root, each joint tries rotating the tip vector by +vRad_
			// and -vRad_. It keeps whichever gives the largest dot product with the
			// joint-to-target vector. Rotation keeps the length, so a larger dot means a closer
			// direction.
			for( int i = nodes_.Length-1; i >= 0; i-- ){
				Node node = nodes_[i];

				// 指定位置とルートノードの距離
				float px = pos_.x - node.pos.x;
				float py = pos_.y - node.pos.y;
				JointVector tVec = new JointVector();
				tVec.pos.x = endNode.pos.x - node.pos.x;
				tVec.pos.y = endNode.pos.y - node.pos.y;
				tVec.dotXY( px, py );
				
				// ノードからエンドポイントへのベクトルを回転する＋
				JointVector vOpenVec = new JointVector();
				// A rotation is tried only if the joint angle stays within ±lRad_; otherwise the
				// current score stands in, so that side cannot win.
				if( node.rad + vRad_ <= lRad_ ){
					vOpenVec.pos.x = cos * tVec.pos.x - sin * tVec.pos.y;
					vOpenVec.pos.y = sin * tVec.pos.x + cos * tVec.pos.y;
					vOpenVec.dotXY( px, py );
				}else{
					vOpenVec.n = tVec.n;
				}
				
				// ノードからエンドポイントへのベクトルを回転する－
				JointVector vCloseVec = new JointVector();
				if( node.rad - vRad_ >= -lRad_ ){
					vCloseVec.pos.x = cos * tVec.pos.x + sin * tVec.pos.y;
					vCloseVec.pos.y = -sin * tVec.pos.x + cos * tVec.pos.y;
					vCloseVec.dotXY( px, py );
				}else{
					vCloseVec.n = tVec.n;
				}
				
				// Strict comparisons mean ties keep the joint unchanged. For the tip node itself,
				// tVec is zero, so nothing moves.
				if( vOpenVec.n > tVec.n && vOpenVec.n > vCloseVec.n ){
					node.rad += vRad_;
					endNode.pos.x = node.pos.x + vOpenVec.pos.x;
					endNode.pos.y = node.pos.y + vOpenVec.pos.y;
				}
				if( vCloseVec.n > tVec.n && vCloseVec.n > vOpenVec.n ){
					node.rad -= vRad_;
					endNode.pos.x = node.pos.x + vCloseVec.pos.x;
					endNode.pos.y = node.pos.y + vCloseVec.pos.y;
				}
			}	


			// Rebuilds the chain forward from nodes_[0]: each segment of length dist_ is the
			// previous one rotated by the previous joint's rad. This overwrites the tip moved
			// above.
			float dx = dist_;
			float dy = 0;
			for( int i = 1; i < nodes_.Length; ++i ){
				Node pre  = nodes_[i-1];
				Node node = nodes_[i];
				
				float preCos = YmGameLib.GetInstance().math.Cos( pre.rad );
				float preSin = YmGameLib.GetInstance().math.Sin( pre.rad );            				
				float rx = preCos * dx - preSin * dy;
				float ry = preSin * dx + preCos * dy;
				node.pos.x = pre.pos.x + rx;
				node.pos.y = pre.pos.y + ry;
				dx = rx;
				dy = ry;
			}
		}	
	
	
		//////////////////////////////////////////////////////////////////
		///		YZ平面での移動
		//////////////////////////////////////////////////////////////////	
		public static void MoveJointsYZ( Node[] nodes_, float vRad_, float lRad_, float dist_, Vector3 pos_ ){
			
			// Cos,Sinの計算
			float cos = YmGameLib.GetInstance().math.Cos( vRad_ );
			float sin = YmGameLib.GetInstance().math.Sin( vRad_ ); 
			
			// 移動したい位置を基準に逆順でノードをループ
			Node endNode = nodes_[nodes_.Length-1];
			// Same search as MoveJointsXY, using z as the horizontal axis and y as the vertical
			// one.
			for( int i = nodes_.Length-1; i >= 0; i-- ){
				Node node = nodes_[i];

				// 指定位置とルートノードの距離
				float px = pos_.z - node.pos.z;
				float py = pos_.y - node.pos.y;
				JointVector tVec = new JointVector();
				tVec.pos.z = endNode.pos.z - node.pos.z;
				tVec.pos.y = endNode.pos.y - node.pos.y;
				tVec.dotYZ( px, py );
				
				// ノードからエンドポイントへのベクトルを回転する＋
				JointVector vOpenVec = new JointVector();
				if( node.rad + vRad_ <= lRad_ ){
					vOpenVec.pos.z = cos * tVec.pos.z - sin * tVec.pos.y;
					vOpenVec.pos.y = sin * tVec.pos.z + cos * tVec.pos.y;
					vOpenVec.dotYZ( px, py );
				}else{
					vOpenVec.n = tVec.n;
				}
				
				// ノードからエンドポイントへのベクトルを回転する－
				JointVector vCloseVec = new JointVector();
				if( node.rad - vRad_ >= -lRad_ ){
					vCloseVec.pos.z = cos * tVec.pos.z + sin * tVec.pos.y;
					vCloseVec.pos.y = -sin * tVec.pos.z + cos * tVec.pos.y;
					vCloseVec.dotYZ( px, py );
				}else{
					vCloseVec.n = tVec.n;
				}
				
				if( vOpenVec.n > tVec.n && vOpenVec.n > vCloseVec.n ){
					node.rad += vRad_;
					endNode.pos.z = node.pos.z + vOpenVec.pos.z;
					endNode.pos.y = node.pos.y + vOpenVec.pos.y;
				}
				if( vCloseVec.n > tVec.n && vCloseVec.n > vOpenVec.n ){
					node.rad -= vRad_;
					endNode.pos.z = node.pos.z + vCloseVec.pos.z;
					endNode.pos.y = node.pos.y + vCloseVec.pos.y;
				}
			}	


			// Forward rebuild in the Z–Y plane; dx and dy here stand for the z and y offsets.
			float dx = dist_;
			float dy = 0;
			for( int i = 1; i < nodes_.Length; ++i ){
				Node pre  = nodes_[i-1];
				Node node = nodes_[i];
				
				float preCos = YmGameLib.GetInstance().math.Cos( pre.rad );
				float preSin = YmGameLib.GetInstance().math.Sin( pre.rad );            				
				float rx = preCos * dx - preSin * dy;
				float ry = preSin * dx + preCos * dy;
				node.pos.z = pre.pos.z + rx;
				node.pos.y = pre.pos.y + ry;
				dx = rx;
				dy = ry;
			}
		}	
		
		
		
	}




	/////////////////////////////////////////////////////////
	//@brief  放物線
	public class Parabola{
		
		////////////////////////////////
		//	パラメータ
		
		// 全体にかかる時間(秒)
		private float time      = 1.0f;

		// Game Frame  (FPS)
		private float fps       = 60.0f;
		
		// 重力
		private float gravity   = -9.8f;

		// 移動
		private float dt        = 0.05f;

		// 全体フレーム数
		private float frame;

		// 移動開始位置と移動終了位置
		private Vector3 stPos; 
		private Vector3 edPos;
		
		// 現在の移動フレーム
		private float workFrame = -1;
		
		// 距離差分
		private float dx;
		/// <summary>
		/// dx and dz stay fixed per frame; dy changes by gravity·dt every step.
		/// </summary>
		private float dy;
		private float dz;
		
		// フレーム座標記憶バッファ
		private Vector3[] arrayPos;

		
		public Parabola(){
		}
		
		//===================================================
		//	パラメータ設定
		//	time_	:	移動時間
		//  fps_	:	１時間フレーム数
		//  gravity	:	重力
		//  dt_		:	１フレーム当たり移動量
		//===================================================			
		public void Set( float time_, float fps_, float gravity_, float dt_ ){
			
			// 移動時間
			if( time_ > 0f ){ time = time_; }else{ time = 1.0f; }
			// １秒辺りのフレーム数
			if( fps_ > 0.0f ){ fps = fps_; }else{ fps = 60.0f; }
			// 重力
			if( gravity_ < 0.0f ){ gravity = gravity_; }else{ gravity = -9.8f; }
			// １フレーム当たりの移動量
			if( dt_ > 0.0f ){ dt = dt_; }else{ dt = 0.05f; }
			
			// 全体フレーム数
			frame = time * fps;
		}
		
		//===================================================
		//	パラメータ設定
		//	メンバ	:	値設定
		//	st_		:	移動開始位置
		//  ed_		:	移動終了位置
		//===================================================			
		public void Init( Vector3 st_, Vector3 ed_ ){
			
			// 現在Frame
			workFrame = 0;
			
			// 全体Frame数
			frame = time * fps;
			
			// StPosとEdPosを取得（保持）
			stPos = st_;
			// Height is scaled by 100 inside; GetPos and MakeArray divide it back.
			stPos.y *= 100f;
			edPos = ed_;
			edPos.y *= 100f;
			
			// 距離差分 ÷　パラメータ
			// Deltaは一定
			dx = (edPos.x - stPos.x) / frame;
			
			float disty = edPos.y - stPos.y;
			// The first vertical step is the average needed minus half the total gravity drop.
			// With frame 60, gravity -9.8, dt 0.05 and a rise of 1 (100 scaled): dy = (100 + 882)
			// / 60 ≈ 16.37.
			dy = ( disty - 0.5f * frame * frame * gravity * dt ) / frame;
			
			// dzは一定
			dz = (edPos.z - stPos.z) / frame;
		}

		//===================================================
		//	更新
		//	メンバ	:	値をStPosに反映
		//	戻り値	:	frame終了判定
		//===================================================			
		public bool Update(){
			// Advances while workFrame ≤ frame, frame+1 steps after Init, then returns true to
			// mark the end.
			if( workFrame <= frame ){
				dy += gravity * dt;
				stPos.x += dx;
				stPos.y += dy;
				stPos.z += dz;
				workFrame++;
				return false;
			}
			return true;
		}
		
		//===================================================
		//	現在位置取得
		//	メンバ	:	値をStPosから取得
		//	戻り値	:	座標
		//===================================================
		public Vector3 GetPos(){
			// A copy with the height scaled back; stPos itself stays scaled.
			Vector3 ret = stPos;
			ret.y /= 100f;
			return ret;
		}
		
		//===================================================
		//	作業用配列作成
		//	メンバ	:	配列座標を作成
		//	戻り値	:	なし
		//===================================================		
		public void MakeArray(){
			
			// 設定されている値から移動場所をシュミレートして配列に座標を保存しておく
			float workDy	= dy;
			// Simulates from the current stPos and dy without changing them, so calling it
			// straight after Init records the whole flight.
			Vector3 workPos = stPos;
			// One slot per step, matching the frame+1 updates that Update performs.
			arrayPos = new Vector3[(int)frame+1];
			
			for( int i = 0; i <= frame; ++i ){
				workDy += gravity * dt;
				workPos.x += dx;
				workPos.y += workDy;
				workPos.z += dz;
				
				Vector3 workAdd = workPos;
				workAdd.y /= 100f;
				arrayPos[i] = workAdd;
			}
		}
		
		//===================================================
		//	座標配列取得
		//	メンバ	:	配列座標を取得
		//	戻り値	:	座標配列
		//===================================================	
		public Vector3[] GetArray(){
			// Returns the stored array itself, which is null until MakeArray has run.
			return arrayPos;
		}
		//===================================================
		//	座標Idx取得
		//	idx_		:	FrameIdx
		//	メンバ	:	配列座標を取得
		//	戻り値	:	座標
		//===================================================			
		public Vector3 GetArrayPos( int idx_ ){
			
			// 配列オーバーしてないかチェック
			if( idx_ >= arrayPos.Length ){
				// An index past the end is logged and gives Vector3.zero.
				Debug.LogError( "GetArrayPos : index over" );
				return Vector3.zero;
			}
			return arrayPos[idx_];
		}		
	}
}
