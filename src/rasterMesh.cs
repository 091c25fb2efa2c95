/*
 * Builds a vertical strip mesh of size stacked quads on this GameObject, one raster line per row,
 * and lets callers move, re-map or recolour single vertices afterwards. Init picks the row count
 * and creates the MeshFilter, MeshRenderer and the vertex, UV, colour and index arrays once.
 * Setters only edit vt and raise dirty flags, and Update copies just the flagged attributes into
 * the cached Mesh, so several edits in one frame cost one upload.
 */
using UnityEngine;

public class RasterMesh : MonoBehaviour{

    public enum SURF{
        XZ,			// XZ平面
        XY,
        YZ
    };

    public enum VT{
        UL = 0,		// (-0.5,0,0.5) UpperLeft(左上)
        UR,			// (0.5,0,0.5) UpperRight(右上)
        DR,			// (0.5,0,-0.5) DownRight(右下)
        DL,			// (-0.5,0,-0.5) DownLeft(左下)
        MAX
    };

	public const byte VT_UL = 0;
	public const byte VT_UR = 1;
	public const byte VT_DR = 2;
	public const byte VT_DL = 3;

	struct VT_DAT
	{
		public Vector3 pos;
		public Vector2 uv;
		public Color color;
	};

	/// <summary>
	/// Height of one row in local units and in V, equal to 1/size; size 64 gives 0.015625.
	/// </summary>
	public float ONE;
	public int VTX_NUM;							// 頂点の数
	public int TRI_NUM;							// 三角形の数
	public int size = 1;						// ラスター線の数
	
	public Vector2 defOfs = new Vector2(-0.5f,-0.5f);
	public Vector2 defSize = new Vector2(1,1);
	public Rect defSpr = new Rect(-0.5f,-0.5f,1,1);
	
	public Material matr;
	
	MeshFilter meshFilter;					// mesh
	MeshRenderer meshRender;
	Mesh mesh;								// mesh
	VT_DAT[] vt;
	VT_DAT[] orgVt;
	
	Vector3[] vtPosList;					// 頂点位置
	Vector2[] vtUvList;						// 頂点UV
	Color[] vtColorList;					// color の数
	int[] triIndicesList;					// align to each face of triangle
	
	bool isRenewPos;
	bool isRenewUv;
	bool isRenewColor;
	bool isBounds;
	

	Vector3[] ctVtx = {
		new Vector3(-0.5f,0,-0.5f),
		new Vector3(-0.5f,0,0.5f),
		new Vector3(0.5f,0,-0.5f),
		new Vector3(0.5f,0,0.5f),
	};

	Rect sprRect;							// pix unit, Use export tool
	Rect imgRect;

	public float GetONE(){return ONE;}
	public int GetSize(){return size;}
	public int GetVtxNum(){return VTX_NUM;}
	
	void InitCore(int size_, Material mtl_)
	{
		this.size = size_;
		// A size of zero or less returns before any component or array is created, leaving the
		// mesh unbuilt.
		if(size <= 0)return;
		
		// 頂点の数　－　四角用四つ ＋　追加ラインの数×２
		this.VTX_NUM = 4 + (size-1)*2;
		// Vertices come in left/right pairs, one pair per row edge, so size rows need size+1 pairs
		// and each quad adds two triangles; for size 2 this gives 6 vertices and 4 triangles.
		this.TRI_NUM = VTX_NUM - 2;
		
		ONE = 1.0f / size;
		
		gameObject.AddComponent("MeshFilter");
		gameObject.AddComponent("MeshRenderer");
		
		// コンポーネント置換え
		meshFilter = (MeshFilter)GetComponent(typeof(MeshFilter));
		meshRender = (MeshRenderer)GetComponent(typeof(MeshRenderer));
		
		// Material
		meshRender.renderer.material = matr;
		meshRender.castShadows    = false;
		meshRender.receiveShadows = false;
		
		// meshFilter.meshの参照を１度だけでなく、複数回参照すると
		// 自動的に複製ができてしまうので、mesh としてキャッシュ
		mesh = meshFilter.mesh;
		
		vtPosList     = new Vector3[VTX_NUM];
		vtUvList      = new Vector2[VTX_NUM];
		vtColorList   = new Color[VTX_NUM];
		triIndicesList= new int[TRI_NUM * 3];
		
		vt    = new VT_DAT[VTX_NUM];
		orgVt = new VT_DAT[VTX_NUM];

		// Row edge k sits at y = -k*ONE with V = k*ONE, its left vertex at index 2k and its right
		// at 2k+1, so the strip hangs down from y 0 to y -1.
		vt[0].pos = orgVt[0].pos = new Vector3(-0.5f, 0, 0);
		vt[1].pos = orgVt[1].pos = new Vector3( 0.5f, 0, 0);
		vt[2].pos = orgVt[2].pos = new Vector3(-0.5f,-ONE, 0);
		vt[3].pos = orgVt[3].pos = new Vector3( 0.5f,-ONE, 0);

		vt[0].uv = orgVt[0].uv = new Vector2(0,0);
		vt[1].uv = orgVt[1].uv = new Vector2(1,0);
		vt[2].uv = orgVt[2].uv = new Vector2(0,ONE);
		vt[3].uv = orgVt[3].uv = new Vector2(1,ONE);

		int i=4;
		for(int n=0; n<size-1; n++){
			// Each new pair copies the pair two slots back and steps one row down; for size 2,
			// indices 4 and 5 land at y -1 with V 1.
			vt[i  ].pos  = orgVt[i  ].pos    = vt[i-2].pos + new Vector3(0,-ONE,0);
			vt[i+1].pos  = orgVt[i+1].pos    = vt[i-1].pos + new Vector3(0,-ONE,0);
			vt[i  ].uv = orgVt[i  ].uv = vt[i-2].uv + new Vector2(0, ONE);
			vt[i+1].uv = orgVt[i+1].uv = vt[i-1].uv + new Vector2(0, ONE);
			i+=2;
		}

		// 頂点xyzベクトルコピー
		RenewVtPosList();
		RenewVtUvList();
		RenewVtColorList();
		
		mesh.vertices      = vtPosList;
		mesh.uv            = vtUvList;
		mesh.colors        = vtColorList;
		
		// 三角形の定義
		
		// 0  1  2  3    3  2  4  5
		// o---o---o---o-o---o---o
		// |  /|  /|  /| |  /|  /|
		// | / | / | / | | / | / |
		// |/  |/  |/  | |/  |/  |
		// o---o---o---o-o---o---o
		// 0  1  2  3    3  2  4  5
		//
		
		int c;
		// Each step of c covers one quad whose top pair starts at c; for c 2 it writes triangles
		// 2,3,4 and 4,3,5 into index slots 6 to 11.
		for(c=0;c<TRI_NUM;c+=2){
			triIndicesList[0+c*3] = 0+c;
			triIndicesList[1+c*3] = 1+c;
			triIndicesList[2+c*3] = 2+c;
			
			triIndicesList[3+c*3] = 2+c;
			triIndicesList[4+c*3] = 1+c;
			triIndicesList[5+c*3] = 3+c;
		}
		
		// indicate triangle vertex
		mesh.triangles  = triIndicesList;

		isRenewPos = false;
		isRenewUv  = false;
		isRenewColor = false;
		isBounds     = false;
		
		if(mtl_){
			SetMaterial(mtl_);
		}
	}

	public void Init(){					// 非推奨
		InitCore(64,null);
	}

	public void Init(int size_){		// 推奨
		InitCore(size_,null);
	}

	public void Init(Material mtl_){	// 非推奨
		InitCore(64,mtl_);
	}

	public void Init(int size_, Material mtl_)
	{
		InitCore(size_,mtl_);
	}

	void RenewVtPosList()
	{
		for(int i=0; i<vt.Length; i++){
			vtPosList[i] = vt[i].pos;
		}

		mesh.vertices = vtPosList;
	}

	void RenewVtUvList()
	{
		for(int i=0; i<vt.Length; i++){
			vtUvList[i] = vt[i].uv;
		}
		
		mesh.uv = vtUvList;
	}

	void RenewVtColorList()
	{
		for(int i=0; i<vt.Length; i++){
			vtColorList[i] = vt[i].color;
		}

		mesh.colors = vtColorList;
	}
	
	public void SetMaterial(Material mtrl_){
		matr = mtrl_;
		meshRender.renderer.material = matr;
	}

    // (0,0,0) is center
    public void SetVtxPos(int idx_,Vector3 pos_){
		vt[idx_].pos = pos_;
		isRenewPos = true;
		isBounds = true;
    }

    public void SetLinePos(int line_,Vector3 pos_, float width_){
		// Row line_ owns vertices 2*line_ and 2*line_+1, so line_ runs 0 to size; the right vertex
		// sits width_ to the right of pos_ in x.
		SetVtxPos(0+line_*2,pos_);
		SetVtxPos(1+line_*2,pos_ + new Vector3(width_,0,0));
    }

    public Vector3 GetVtxPos(int idx_){
		return vt[idx_].pos;
	}

    public Vector3 GetOrgVtxPos(int idx_){
		return orgVt[idx_].pos;
	}
	
    public void SetVtxUv(int idx_,Vector2 uv_){
		vt[idx_].uv = uv_;
		isRenewUv = true;
		isBounds = true;
    }
	
	public void SetVtxColor(int idx_, Color color_){
		vt[idx_].color = color_;
		isRenewColor = true;
		isBounds = true;
    }
	
	public void SetVtxColor(Color color_){
		for(int i=0; i<VTX_NUM; i++){
			vt[i].color = color_;
		}
		isRenewColor = true;
		isBounds = true;
    }

	public void SetLineColor(int line_, Color color_){
		SetVtxColor(0+line_*2,color_);
		SetVtxColor(1+line_*2,color_);
	}
	
	public Color GetOrgVtxColor(int idx_){
		return orgVt[idx_].color;
	}
	
	public void OrderAllUpdate(){
		isRenewPos = true;
		isRenewUv = true;
		isRenewColor = true;
		isBounds = true;
	}
	
	public void term(){
		Destroy(this);
	}

	void Update(){
		// Uploads happen at most once per frame; the flags are cleared only after the upload, so
		// edits made later in the frame wait for the next Update.
		if(isBounds){
			if(isRenewPos){
				RenewVtPosList();
			}
			if(isRenewUv){
				RenewVtUvList();
			}
			if(isRenewColor){
				RenewVtColorList();
			}
			mesh.RecalculateBounds();
			isRenewPos = false;
			isRenewUv = false;
			isRenewColor = false;
			isBounds = false;
		}
	}
}
