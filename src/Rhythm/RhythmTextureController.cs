/*
 * Places the Chara sprite relative to the corners of this object's quad mesh and scales its Spr
 * child by type. Start sorts the mesh vertices into named corners with Vertices2Square, then sets
 * the sprite's position and scale once; nothing changes afterwards.
 */
using UnityEngine;
using System.Collections.Generic;



namespace Rhythm {
	public class RhythmTextureController : MonoBehaviour {
		public const int SP_TOP_LEFT = 0;
		public const int SP_TOP_RIGHT = 1;
		public const int SP_BOTTOM_LEFT = 2;
		public const int SP_BOTTOM_RIGHT = 3;

		public struct VerticesInfo {
			public Vector3 vert; public int baseIndex;
		}
		/// <summary>
		/// Chooses the placement in Start (1 differs from all others) and the Spr scale (0 uses
		/// 1.3, any other value 1.5).
		/// </summary>
		public int type;
		
		public GameObject charaSpr;
		MeshFilter meshFilter;
		int cnt;
		
		void Awake(){
			meshFilter = GetComponent<MeshFilter>();
			charaSpr = transform.FindChild("BackLayer").FindChild("Chara").gameObject;
		}

		void Start() {
			VerticesInfo[] v = Vertices2Square(meshFilter.mesh.vertices);
	        // Offset of half the quad width to the left and half its height upward. For a quad
	        // spanning -1 to 1 on both axes it is (-1, 1), so type 1 moves from (1, 1) to (0, 2),
	        // centred above the top edge.
	        Vector2 hosei = new Vector2((v[SP_BOTTOM_LEFT].vert.x - v[SP_BOTTOM_RIGHT].vert.x ) / 2f, (v[SP_TOP_RIGHT].vert.y - v[SP_BOTTOM_RIGHT].vert.y) /2f);
			Vector2 orig = new Vector2( -0.27f, -2.50f );
			if( type == SP_TOP_RIGHT )
			{
				charaSpr.transform.localPosition = new Vector3( v[SP_BOTTOM_RIGHT].vert.x, v[SP_TOP_RIGHT].vert.y, 1.0f );
			}
			else
			{
				charaSpr.transform.localPosition = RhythmController.SetVectorZ( v[SP_BOTTOM_RIGHT].vert, 1f );
			}
			charaSpr.transform.localPosition += new Vector3( hosei.x, hosei.y, 0f );
			switch( type )
			{
				case 0:	charaSpr.transform.FindChild( "Spr" ).localScale = new Vector3( 1.3f, 1.3f, 1.0f );
				break;
				default: charaSpr.transform.FindChild( "Spr" ).localScale = new Vector3( 1.5f, 1.5f, 1.0f );
				break;
			}
		}

		/// <summary>
		/// 降順 上 右
		/// </summary>
		/// <param name="a">The alpha component.</param>
		/// <param name="b">The blue component.</param>
		static int CompareVec(VerticesInfo a , VerticesInfo b )
		{
			// Orders by y descending so the two highest vertices come first; equal y compares as
			// equal, and List.Sort does not keep their original order.
			if( a.vert.y == b.vert.y ){
				return 0;
			} else {
				return (a.vert.y < b.vert.y ) ? 1 : -1;
			}
		}

		/// <summary>
		/// 4頂点の矩形から、4頂点の並び変えます
		/// 左左右右に並び変える
		/// remake.上下は左右に
		/// </summary>
		/// <returns>The to square.</returns>
		/// <param name="Vertices">Vertices.</param>
		public VerticesInfo[] Vertices2Square(Vector3[] vert)
		{
			// Uses the first four vertices after sorting, so the mesh must have at least four;
			// baseIndex keeps each vertex's position in the original array.
			List<VerticesInfo> verticesInfo = new List<VerticesInfo>();
			for( int i = 0; i < vert.Length; i++ )
			{
				VerticesInfo info = new VerticesInfo();
				info.vert = vert[i];
				info.baseIndex = i;
				verticesInfo.Add( info );
			}

			// y値が大きい順に降順する→[0][1]、[2][3]がy値の大きくなる。
			verticesInfo.Sort(CompareVec);
			VerticesInfo[] basis = verticesInfo.ToArray();
			VerticesInfo[] targetV = new VerticesInfo[ 4 ];

			// 上の2頂点を左右で並び変える
			if( basis[ SP_TOP_LEFT ].vert.x < basis[ SP_TOP_RIGHT ].vert.x ){
				targetV[ SP_TOP_LEFT ] = basis[ SP_TOP_LEFT ];
				targetV[ SP_TOP_RIGHT ] = basis[ SP_TOP_RIGHT ];
			}else{
				targetV[ SP_TOP_LEFT ] = basis[ SP_TOP_RIGHT ];
				targetV[ SP_TOP_RIGHT ] = basis[ SP_TOP_LEFT ];
			}

			// 下の2頂点を左右で並び変える
			if( basis[ SP_BOTTOM_LEFT ].vert.x < basis[ SP_BOTTOM_RIGHT ].vert.x ){
				targetV[ SP_BOTTOM_LEFT ] = basis[ SP_BOTTOM_LEFT ];
				targetV[ SP_BOTTOM_RIGHT ] = basis[ SP_BOTTOM_RIGHT ];
			}else{
				targetV[ SP_BOTTOM_LEFT ] = basis[ SP_BOTTOM_RIGHT ];
				targetV[ SP_BOTTOM_RIGHT ] = basis[ SP_BOTTOM_LEFT ];
			}
			cnt = (int)(Random.value * 10000);
			if( type != 0 )
			{
				cnt = 200;
			}
			return targetV;
		}
	
		void Update () {
			
		}
	}
}
