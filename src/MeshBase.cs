/*
 * Builds and drives a single textured quad mesh on its own GameObject. Init adds the MeshFilter
 * and MeshRenderer and must run before any setter, because it allocates the vertex arrays: four
 * vertices when isBackCulling is true, or eight when it is false, with the extra four forming a
 * reversed back face. Setters only write the vt working array and raise dirty flags. Update then
 * copies the dirty position, UV and color data into the mesh once per frame and recalculates
 * bounds. An optional frame-counted UV animation, started by SetAnimInfo, runs from Update before
 * that copy, and UV rectangles are given in pixels and scaled by the static texel size ONE.
 */
using UnityEngine;

//! メッシュ表示　ベース
public class MeshBase : MonoBehaviour
{

	#region variable

	/// <summary>
	/// Indices into the vt layout: 0 to 3 are the front face, and 4 to 7 are the back-face copies
	/// that exist only after InitW. They match the VT enum values.
	/// </summary>
	public const byte VT_UL = 0;
	public const byte VT_UR = 1;
	public const byte VT_DR = 2;
	public const byte VT_DL = 3;

	public const byte VT_RUL = 4;
	public const byte VT_RUR = 5;
	public const byte VT_RDR = 6;
	public const byte VT_RDL = 7;
	/// <summary>
	/// Passing a negative count such as this to SetAnimInfo makes updateAnim restart at frame 0
	/// forever.
	/// </summary>
	public const int ANIM_LOOP = -1;
	//! 表示用マテリアル
	public Material matr;

	//! オブジェクトのメッシュ必要コンポーネント
	private MeshFilter meshFilter;
	private MeshRenderer meshRender;
	private Mesh mesh;

	//! バックカリング有効
	public bool isBackCulling = true;

	//! 分割座標配列
	public Vector2 defOfs = new Vector2(-0.5f, -0.5f);
	public Vector2 defSize = new Vector2(1f, 1f);
	public Rect defSpr = new Rect(-0.5f, -0.5f, 1f, 1f);

	//! テクスチャサイズ
	public static Vector2 ONE_DEF = new Vector2(1.0f / 1024, 1.0f / 1024);
	/// <summary>
	/// Size of one texel in UV units. Because it is static, every instance shares it, and
	/// SetMaterial overwrites it for all of them. The default assumes a 1024x1024 texture, so pixel
	/// x 512 maps to u 0.5.
	/// </summary>
	public static Vector2 ONE = ONE_DEF;

	//! 頂点座標リスト
	private Vector3[] vtPosList;
	//! UV座標リスト
	private Vector2[] vtUvList;
	//! カラー座標リスト
	private Color[] vtColorList;
	//! 頂点回転情報テーブル
	private int[] triIndicesList;

	//! 使用している頂点情報
	private VT_DAT[] vt;

	//! 表示座標リネール要求
	private bool isRenewPos;
	//! 表示UV座標リネール要求
	private bool isRenewUv;
	//! 表示UVカラーリネール要求
	private bool isRenewColor;
	//! 頂点出力処理リネール要求
	private bool isBounds;

	/// <summary>
	/// Working copy of one vertex; setters change these values and Update pushes them into the mesh
	/// arrays.
	/// </summary>
	struct VT_DAT
	{
		public Vector3 pos;
		public Vector2 uv;
		public Color color;
	}

	//! 頂点インデックス
	public enum VT
	{
		UL = 0,
		UR = 1,
		DR = 2,
		DL = 3,
		RUL = 4,
		RUR = 5,
		RDR = 6,
		RDL = 7,
		/// <summary>
		/// Count of vertices in the eight-vertex layout, not a vertex itself.
		/// </summary>
		MAX = 8,
	}


	//! 頂点
	private Vector3[] ctVtx = new Vector3[] {
		new Vector3(-0.5f, 0, -0.5f),
		new Vector3(-0.5f, 0, 0.5f),
		new Vector3(0.5f, 0, -0.5f),
		new Vector3(0.5f, 0, 0.5f),
	};

	//! 頂点
	private VT[] convReverseVt = new VT[] {
		VT.RUL,
		VT.RUR,
		VT.RDR,
		VT.RDL,
	};

	/// <summary>
	/// Coordinate on the axis left over by surf. SetSprite stores it so that SetSprPos(Rect) can
	/// reuse it.
	/// </summary>
	private float setZ;

	//! スプライト
	private Rect sprRect;
	//! 画像座標
	private Rect[] imgRect;

	//! メッシュの向き
	public enum SURF
	{
		/// <summary>
		/// Plane the quad lies in; SetSprPos shows how the rect x/y and the depth value map onto
		/// world axes.
		/// </summary>
		XZ,
		XY,
		YZ,
	};

	//! サーフェイス
	private SURF surf;

	//! アニメデータ
	public class AnimInfo
	{
		public Rect uvRect;
		/// <summary>
		/// Countdown in Update calls. A frame with time 2 is replaced on the third Update after it
		/// is shown.
		/// </summary>
		public int time;
		public AnimInfo(Rect uv_, int time_)
		{
			uvRect = uv_;
			time = time_;
		}
	}
	//! アニメーション
	private AnimInfo[] animInfoList;
	//! タイム格納
	private int animTime;
	//! 現在アニメ進行
	private int animIdx;

	//! アニメアクティブ
	private bool isAnim;
	//! アニメ可算
	private int animNum;
	//! アニメ終了
	private bool isAnimEnd;
	#endregion

	#region Public Function

	/// <summary>
	/// Sizes the quad to the aspect of wh_ and keeps the current surface and depth.
	/// </summary>
	public void SetSprPosAspect(Vector2 wh_)
	{
		Rect base_ = GetSprPosAspect(wh_);
		SetSprPos(base_);
	}

	/// <summary>
	/// Fits a rectangle of ratio wh_ into a unit square centred on the origin, with the longer side
	/// becoming 1. For wh_ (200, 100) this gives width 1, height 0.5, x -0.5, y -0.25. A square
	/// input takes the else branch and gives the full unit square.
	/// </summary>
	public static Rect GetSprPosAspect(Vector2 wh_)
	{
		Rect base_ = new Rect();
		if (wh_.x > wh_.y)
		{
			base_.width = 1;
			base_.height = wh_.y / wh_.x;
		}
		else
		{
			base_.width = wh_.x / wh_.y;
			base_.height = 1;
		}

		base_.x = -(base_.width / 2);
		base_.y = -(base_.height / 2);
		return base_;
	}

	//! アニメ情報設定
	public void SetAnimInfo(AnimInfo[] list_, int animNum_)
	{
		animInfoList = list_;
		animIdx = 0;
		// The quad's aspect and UVs follow the first frame's pixel rectangle, so list_ must hold
		// at least one entry.
		SetSprPosAspect(new Vector2(animInfoList[0].uvRect.width, animInfoList[0].uvRect.height));
		SetSprUV(animInfoList[animIdx].uvRect);
		animTime = animInfoList[animIdx].time;
		// animNum_ is the number of passes through the list, and a negative value loops. Zero is
		// decremented to -1 after the first pass, which then behaves as looping.
		animNum = animNum_;
		isAnim = true;
		isAnimEnd = false;
	}

	public bool IsAnimEnd() { return isAnimEnd; }

	//! 初期化
	private void InitF()
	{
		// Four-vertex layout for a single-sided quad. The array sizes set here fix which VT
		// indices are valid.
		vtPosList = new Vector3[4]; //!< 頂点数
		vtUvList = new Vector2[4]; //!< UV数
		vtColorList = new Color[4]; //!< カラー数
		triIndicesList = new int[6]; //!< ポリゴン数
		imgRect = new Rect[1];
		vt = new VT_DAT[4];

		// Placeholder positions and zero UVs, white with alpha 0 until a color setter runs.
		vt[0].pos = new Vector3(0, 0, 0); //!< 頂点数
		vt[0].uv = new Vector2(0, 0); //!< UV数
		vt[0].color = new Color(1.0f, 1.0f, 1.0f, 0.0f); //!< カラー数

		vt[1].pos = new Vector3(1, 0, 0); //!< 頂点数
		vt[1].uv = new Vector2(0, 0); //!< UV数
		vt[1].color = new Color(1.0f, 1.0f, 1.0f, 0.0f); //!< カラー数
		vt[2].pos = new Vector3(1, -1, 0); //!< 頂点数
		vt[2].uv = new Vector2(0, 0); //!< UV数
		vt[2].color = new Color(1.0f, 1.0f, 1.0f, 0.0f); //!< カラー数
		vt[3].pos = new Vector3(0, -1, 0); //!< 頂点数
		vt[3].uv = new Vector2(0, 0); //!< UV数
		vt[3].color = new Color(1.0f, 1.0f, 1.0f, 0.0f); //!< カラー数

		// Vertices must be on the mesh before the triangles are assigned, because Unity rejects
		// triangle indices beyond the current vertex count.
		RenewVtPosList();
		RenewVtUvList();
		RenewVtColorList();
		mesh.vertices = vtPosList;
		mesh.uv = vtUvList;
		mesh.colors = vtColorList;

		// Two triangles, UL-UR-DL and UR-DR-DL, share the UR-DL diagonal. Their winding decides
		// which side is drawn under back-face culling.
		triIndicesList[0] = 0;
		triIndicesList[1] = 1;
		triIndicesList[2] = 3;

		triIndicesList[3] = 1;
		triIndicesList[4] = 2;
		triIndicesList[5] = 3;

		mesh.triangles = triIndicesList;

		// Clearing the flags here means nothing is copied to the mesh until a setter runs.
		isRenewPos = false;
		isRenewUv = false;
		isRenewColor = false;

		isBounds = false;
	}

	//! 初期化
	private void InitW()
	{
		// Eight-vertex layout: indices 4 to 7 duplicate 0 to 3 so the back of the quad can carry
		// its own UVs and colors.
		vtPosList = new Vector3[8]; //!< 頂点数
		vtUvList = new Vector2[8]; //!< UV数
		vtColorList = new Color[8]; //!< カラー数
		triIndicesList = new int[12]; //!< ポリゴン数
		imgRect = new Rect[2];
		vt = new VT_DAT[8];


		vt[0].pos = vt[4].pos = new Vector3(0, 0, 0); //!< 頂点数
		vt[0].uv = vt[4].uv = new Vector2(0, 0); //!< UV数
		vt[0].color = vt[4].color = new Color(1.0f, 1.0f, 1.0f, 0.0f); //!< カラー数

		vt[1].pos = vt[5].pos = new Vector3(1, 0, 0); //!< 頂点数
		vt[1].uv = vt[5].uv = new Vector2(0, 0); //!< UV数
		vt[1].color = vt[5].color = new Color(1.0f, 1.0f, 1.0f, 0.0f); //!< カラー数
		vt[2].pos = vt[6].pos = new Vector3(1, -1, 0); //!< 頂点数
		vt[2].uv = vt[6].uv = new Vector2(0, 0); //!< UV数
		vt[2].color = vt[6].color = new Color(1.0f, 1.0f, 1.0f, 0.0f); //!< カラー数
		vt[3].pos = vt[7].pos = new Vector3(0, -1, 0); //!< 頂点数
		vt[3].uv = vt[7].uv = new Vector2(0, 0); //!< UV数
		vt[3].color = vt[7].color = new Color(1.0f, 1.0f, 1.0f, 0.0f); //!< カラー数
		imgRect = new Rect[2];

		RenewVtPosList();
		RenewVtUvList();
		RenewVtColorList();
		mesh.vertices = vtPosList;
		mesh.uv = vtUvList;
		mesh.colors = vtColorList;

		int wk = 0;
		triIndicesList[wk] = 0;
		wk++;
		triIndicesList[wk] = 1;
		wk++;
		triIndicesList[wk] = 3;
		wk++;

		triIndicesList[wk] = 1;
		wk++;
		triIndicesList[wk] = 2;
		wk++;
		triIndicesList[wk] = 3;
		wk++;

		// The back triangles list the same corners in reverse order, 4-7-6 and 6-5-4, so they face
		// the opposite way.
		triIndicesList[wk] = 4;
		wk++;
		triIndicesList[wk] = 7;
		wk++;
		triIndicesList[wk] = 6;
		wk++;

		triIndicesList[wk] = 6;
		wk++;
		triIndicesList[wk] = 5;
		wk++;
		triIndicesList[wk] = 4;
		wk++;

		mesh.triangles = triIndicesList;

		isRenewPos = false;
		isRenewUv = false;
		isRenewColor = false;

		isBounds = false;
	}

	//! 初期化
	public void Init(bool isBackCulling_ = true)
	{
		isBackCulling = isBackCulling_;
		gameObject.AddComponent("MeshFilter");
		gameObject.AddComponent("MeshRenderer");

		// The components are added by type name, then fetched back to keep typed references.
		meshFilter = (MeshFilter)GetComponent(typeof(MeshFilter));
		meshRender = (MeshRenderer)GetComponent(typeof(MeshRenderer));

		meshRender.material = matr;

		meshRender.castShadows = false;
		meshRender.receiveShadows = false;

		// meshFilter.mesh gives this renderer its own mesh instance, which all later vertex writes
		// target.
		mesh = meshFilter.mesh;

		// The flag picks the array layout once. Setters read the flag again later, but the array
		// sizes stay as chosen here.
		if (isBackCulling)
		{
			InitF();
		}
		else
		{
			InitW();
		}
	}

	//! 頂点座標リネール
	private void RenewVtPosList()
	{
		//!< リネール現行頂点座標のみ
		for (int num = 0; num < vt.Length; num++)
		{
			// Copies every vt entry, then assigns the whole array, since Unity meshes take vertex
			// data as full arrays.
			vtPosList[num] = vt[num].pos;
		}

		mesh.vertices = vtPosList;
	}

	//! UV座標リネール
	private void RenewVtUvList()
	{
		//!< リネール現行UV座標のみ
		for (int num = 0; num < vt.Length; num++)
		{
			vtUvList[num] = vt[num].uv;
		}

		mesh.uv = vtUvList;
	}

	//! カラー座標リネール
	private void RenewVtColorList()
	{
		//!< リネール現行カラー座標のみ
		for (int num = 0; num < vt.Length; num++)
		{
			vtColorList[num] = vt[num].color;
		}

		mesh.colors = vtColorList;
	}

	//! マテリアルセット
	public void SetMaterial(Material mtrl_)
	{
		matr = mtrl_;
		meshRender.material = matr;

		// Recomputes the static texel size from the new texture, e.g. a 512x256 texture gives
		// (1/512, 1/256). This affects UV conversion in every instance.
		Texture texture = matr.mainTexture;
		ONE = new Vector2(1.0f / texture.width, 1.0f / texture.height);
	}

	//! スプライト指定
	public void SetSprite(Rect spr_, Rect img_, SURF surf_, float z_, Color color_)
	{
		sprRect = spr_;
		// imgRect[0] is the only slot in the four-vertex layout.
		imgRect[0] = img_;
		surf = surf_;
		setZ = z_;
		SetSprPos(spr_, surf, setZ);
		SetSprUV(img_);
		SetVtxColor(color_);
	}
	//! スプライト指定
	public void SetSprite(Rect spr_, Rect imgA_, Rect imgB_, SURF surf_, float z_, Color color_)
	{
		sprRect = spr_;
		imgRect[0] = imgA_;
		// imgRect[1] exists only after InitW, so this overload needs isBackCulling to be false.
		imgRect[1] = imgB_;
		surf = surf_;
		setZ = z_;
		SetSprPos(spr_, surf, setZ);
		SetSprUV(imgA_, imgB_);
		SetVtxColor(color_);
	}


	//! スプライト位置設定
	public void SetSprPos(Rect spr_, SURF surf_, float z_)
	{
		// XZ lays the quad flat with z_ as height. XY keeps the rect x/y and uses z_ as depth. YZ
		// maps rect x to world y and rect y to world z, with z_ as world x. DL/DR take rect.y, and
		// UL/UR take rect.y plus height.
		switch (surf_)
		{
			case SURF.XZ:
				SetVtxPos(VT.DL, new Vector3(spr_.x, z_, spr_.y));
				SetVtxPos(VT.UL, new Vector3(spr_.x, z_, spr_.y + spr_.height));
				SetVtxPos(VT.DR, new Vector3(spr_.x + spr_.width, z_, spr_.y));
				SetVtxPos(VT.UR, new Vector3(spr_.x + spr_.width, z_, spr_.y + spr_.height));
				break;
			case SURF.XY:
				SetVtxPos(VT.DL, new Vector3(spr_.x, spr_.y, z_));
				SetVtxPos(VT.UL, new Vector3(spr_.x, spr_.y + spr_.height, z_));
				SetVtxPos(VT.DR, new Vector3(spr_.x + spr_.width, spr_.y, z_));
				SetVtxPos(VT.UR, new Vector3(spr_.x + spr_.width, spr_.y + spr_.height, z_));
				break;
			case SURF.YZ:
				SetVtxPos(VT.DL, new Vector3(z_, spr_.x, spr_.y));
				SetVtxPos(VT.UL, new Vector3(z_, spr_.x, spr_.y + spr_.height));
				SetVtxPos(VT.DR, new Vector3(z_, spr_.x + spr_.width, spr_.y));
				SetVtxPos(VT.UR, new Vector3(z_, spr_.x + spr_.width, spr_.y + spr_.height));
				break;
			default:
				break;
		}
	}
	//! スプライト位置設定
	public void SetSprPos(Rect spr_)
	{
		SetSprPos(spr_, surf, setZ);
	}

	//! 頂点座標設定
	public void SetVtxPos(VT vtx_, Vector3 pos_)
	{
		// In the eight-vertex layout the matching back vertex gets the same position, so both
		// faces stay aligned. The mapping covers only the four front corners.
		vt[(int)vtx_].pos = pos_;

		if (!isBackCulling)
		{
			vt[(int)convReverseVt[(int)vtx_]].pos = pos_;
		}

		isRenewPos = true;
		isBounds = true;
	}

	//! 頂点のローカル座標の取得
	public Vector3 GetVtxPos(VT vtx_) { return vt[(int)vtx_].pos; }


	//! UV座標設定
	public void SetSprUV(Rect img_)
	{
		// Converts pixels to UV by multiplying each component by ONE. With ONE at 1/1024, a rect
		// (256, 0, 128, 64) spans u 0.25 to 0.375 and v 0 to 0.0625.
		Rect wk = img_;

		wk.x *= ONE.x;
		wk.y *= ONE.y;
		wk.width *= ONE.x;
		wk.height *= ONE.y;

		SetVtxUv(VT.DL, new Vector2(wk.x, wk.y));
		SetVtxUv(VT.UL, new Vector2(wk.x, wk.y + wk.height));
		SetVtxUv(VT.DR, new Vector2(wk.x + wk.width, wk.y));
		SetVtxUv(VT.UR, new Vector2(wk.x + wk.width, wk.y + wk.height));
	}

	public void SetSprUV(Rect imgA_, Rect imgB_)
	{
		Rect wk = imgA_;

		wk.x *= ONE.x;
		wk.y *= ONE.y;
		wk.width *= ONE.x;
		wk.height *= ONE.y;

		SetVtxUv(VT.DL, new Vector2(wk.x, wk.y));
		SetVtxUv(VT.UL, new Vector2(wk.x, wk.y + wk.height));
		SetVtxUv(VT.DR, new Vector2(wk.x + wk.width, wk.y));
		SetVtxUv(VT.UR, new Vector2(wk.x + wk.width, wk.y + wk.height));

		// This runs after the front corners, which have already mirrored imgA_ onto the back
		// vertices. These writes then replace the back UVs with imgB_, whereas the reverse order
		// would leave imgA_ on both faces.
		wk = imgB_;

		wk.x *= ONE.x;
		wk.y *= ONE.y;
		wk.width *= ONE.x;
		wk.height *= ONE.y;

		SetVtxUv(VT.RDL, new Vector2(wk.x, wk.y));
		SetVtxUv(VT.RUL, new Vector2(wk.x, wk.y + wk.height));
		SetVtxUv(VT.RDR, new Vector2(wk.x + wk.width, wk.y));
		SetVtxUv(VT.RUR, new Vector2(wk.x + wk.width, wk.y + wk.height));
	}

	/// <summary>
	/// Static scratch rectangle reused by ConvUVListF and ConvUVListW.
	/// </summary>
	public static Rect wkRect;
	/// <summary>
	/// Writes the converted UVs of img_ into a caller's array in the four-vertex order without
	/// touching any mesh. list_ needs at least four entries.
	/// </summary>
	public static void ConvUVListF(Vector2[] list_, Rect img_)
	{
		wkRect = img_;
		wkRect.x *= ONE.x;
		wkRect.y *= ONE.y;
		wkRect.width *= ONE.x;
		wkRect.height *= ONE.y;

		list_[VT_DL] = new Vector2(wkRect.x, wkRect.y);
		list_[VT_UL] = new Vector2(wkRect.x, wkRect.y + wkRect.height);
		list_[VT_DR] = new Vector2(wkRect.x + wkRect.width, wkRect.y);
		list_[VT_UR] = new Vector2(wkRect.x + wkRect.width, wkRect.y + wkRect.height);
	}

	/// <summary>
	/// Same conversion for the eight-vertex order, writing one rectangle to both faces. list_ needs
	/// at least eight entries.
	/// </summary>
	public static void ConvUVListW(Vector2[] list_, Rect img_)
	{
		wkRect = img_;

		wkRect.x *= ONE.x;
		wkRect.y *= ONE.y;
		wkRect.width *= ONE.x;
		wkRect.height *= ONE.y;

		list_[VT_DL] = new Vector2(wkRect.x, wkRect.y);
		list_[VT_UL] = new Vector2(wkRect.x, wkRect.y + wkRect.height);
		list_[VT_DR] = new Vector2(wkRect.x + wkRect.width, wkRect.y);
		list_[VT_UR] = new Vector2(wkRect.x + wkRect.width, wkRect.y + wkRect.height);

		list_[VT_RDL] = new Vector2(wkRect.x, wkRect.y);
		list_[VT_RUL] = new Vector2(wkRect.x, wkRect.y + wkRect.height);
		list_[VT_RDR] = new Vector2(wkRect.x + wkRect.width, wkRect.y);
		list_[VT_RUR] = new Vector2(wkRect.x + wkRect.width, wkRect.y + wkRect.height);
	}

	//! 頂点UV座標設定
	public void SetVtxUv(VT vtx_, Vector2 uv_)
	{
		vt[(int)vtx_].uv = uv_;

		// The length check limits mirroring to the front corners, so writing a back corner (4 to
		// 7) changes only that vertex.
		if (!isBackCulling && (int)vtx_ < convReverseVt.Length)
		{
			vt[(int)convReverseVt[(int)vtx_]].uv = uv_;
		}

		isRenewUv = true;
		isBounds = true;
	}

	//! 頂点カラー設定
	public void SetVtxColor(VT vtx_, Color color_)
	{
		// Unlike position and UV, a single vertex color is not mirrored to the back face.
		vt[(int)vtx_].color = color_;

		isRenewColor = true;
		isBounds = true;
	}

	public void SetVtxColor(Color color_)
	{
		// Picks the color writer that matches the layout chosen at Init.
		if (isBackCulling)
		{
			SetVtxColorF(color_);
		}
		else
		{
			SetVtxColorW(color_);
		}
	}

	//! カラー設定
	public void SetVtxColorF(Color color_)
	{
		vt[0].color = color_;
		vt[1].color = color_;
		vt[3].color = color_;
		vt[2].color = color_;

		isRenewColor = true;
		isBounds = true;

	}

	//! カラー設定
	public void SetVtxColorR(Color color_)
	{
		// Writes the back face only, so it fits the eight-vertex layout alone.
		vt[4].color = color_;
		vt[5].color = color_;
		vt[7].color = color_;
		vt[6].color = color_;

		isRenewColor = true;
		isBounds = true;
	}

	//! カラー設定
	public void SetVtxColorW(Color color_)
	{
		vt[0].color = color_;
		vt[1].color = color_;
		vt[3].color = color_;
		vt[2].color = color_;
		vt[4].color = color_;
		vt[5].color = color_;
		vt[7].color = color_;
		vt[6].color = color_;

		isRenewColor = true;
		isBounds = true;
	}

	/// <summary>
	/// Marks every array dirty so the next Update sends all vertex data to the mesh again.
	/// </summary>
	public void OrderAllUpdate()
	{
		isRenewPos = true;
		isRenewUv = true;
		isRenewColor = true;
		isBounds = true;
	}

	//! 汎用終了
	public void term() { Destroy(this); }

	//! アニメアップデート
	private void updateAnim()
	{
		// For a frame with time 2, successive calls leave 1, 0 and -1, and only the step to -1
		// advances the frame.
		animTime--;
		if (animTime >= 0)
		{
			return;
		}
		animIdx++;
		// At the end of the list, a negative animNum restarts at frame 0. Otherwise one pass is
		// used up, and reaching 0 stops the animation on the last frame and sets isAnimEnd.
		if (animIdx >= animInfoList.Length)
		{
			if (animNum < 0)
			{
				animIdx = 0;
				SetSprPosAspect(new Vector2(animInfoList[animIdx].uvRect.width, animInfoList[animIdx].uvRect.height));
				SetSprUV(animInfoList[animIdx].uvRect);
				animTime = animInfoList[animIdx].time;
				return;
			}
			animNum--;
			if (animNum == 0)
			{
				isAnimEnd = true;
				isAnim = false;
				return;
			}
			else
			{
				animIdx = 0;
			}
		}
		// Each new frame resizes the quad to its own aspect and resets its countdown.
		SetSprPosAspect(new Vector2(animInfoList[animIdx].uvRect.width, animInfoList[animIdx].uvRect.height));
		SetSprUV(animInfoList[animIdx].uvRect);
		animTime = animInfoList[animIdx].time;
	}
	#endregion

	#region EngineFunction

	//! 更新処理
	void Update()
	{
		// The animation runs before the copy so its UV and position changes reach the mesh in the
		// same frame.
		if (isAnim)
		{
			updateAnim();
		}

		// Every setter raises isBounds, so this block runs only after a change. Bounds are
		// recomputed once, however many setters ran.
		if (isBounds)
		{
			if (isRenewPos)
			{
				RenewVtPosList();
			}
			if (isRenewUv)
			{
				RenewVtUvList();
			}
			if (isRenewColor)
			{
				RenewVtColorList();
			}

			mesh.RecalculateBounds();

			// The flags are cleared only after the copy, so changes made later queue for the next
			// flush.
			isRenewPos = false;
			isRenewUv = false;
			isRenewColor = false;
			isBounds = false;
		}
	}
	#endregion
}
