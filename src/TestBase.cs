/*
 * Splits a textured plane into a cutNumW by cutNumH grid of MeshBase quads and lets the grid bend
 * toward a marker object. Awake creates the quads, sets each one's place and image region, and
 * records the grid's corner points twice: once in horizontal chains of IK nodes and once in
 * vertical chains. Each Update moves every chain toward the marker's local position with the
 * YmGameLib.IK solver. It then calls RenewMapMesh, which averages the two chains at each grid
 * point and writes the results back into the quad corners, so neighbouring quads stay joined.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class TestBase : MonoBehaviour
{
 
    public GameObject meshBase;
    public GameObject pointWBase;
    public GameObject pointHBase;

    /// <summary>
    /// Grid size in tiles. Both must be at least 1, since Awake reads m_mapMesh[m_objNum - 1] and
    /// divides by both values.
    /// </summary>
    public int cutNumW;
    public int cutNumH;

    public Material mapMtl;

    public GameObject marker;

    /// <summary>
    /// The IMG constants size the source image region that is cut up; the SPR constants size the
    /// plane, which is centred on the origin.
    /// </summary>
    const float IMG_W = 1024.0f;
    const float IMG_H =  585.0f;
    const float SPR_W =   10.24f;
    const float SPR_H =   5.85f;

    int m_objNum;
    GameObject[] m_mapObj;
    MeshBase[] m_mapMesh;

    YmGameLib.IK.Node[] m_nodesList;
    /// <summary>
    /// Horizontal chains: cutNumH + 1 rows, each holding cutNumW + 1 grid points from left to
    /// right.
    /// </summary>
    List<YmGameLib.IK.Node[]> m_nodesWList;
    /// <summary>
    /// Vertical chains: cutNumW + 1 columns, each holding cutNumH + 1 grid points from the first
    /// row to the last.
    /// </summary>
    List<YmGameLib.IK.Node[]> m_nodesHList;
    
    Dictionary<string, GameObject> m_pointDic;

    Vector3 markerCt;

    float m_rad = 0.0f;

    void Awake()
    {
        m_objNum = cutNumW * cutNumH;
        m_mapObj = new GameObject[m_objNum];
        m_mapMesh = new MeshBase[m_objNum];

        Rect sprRect = new Rect(-SPR_W * 0.5f, -SPR_H * 0.5f, SPR_W, SPR_H);
        Rect basRect = new Rect(0.0f, 0.0f, IMG_W, IMG_H);

        int i;
        for (i = 0; i < m_mapObj.Length; ++i)
        {
            m_mapObj[i] = (GameObject)Instantiate(meshBase);
            m_mapObj[i].gameObject.SetActive(true);
            DorviTra.GetInstance().AttachObj(gameObject, m_mapObj[i]);

            m_mapMesh[i] = m_mapObj[i].GetComponent<MeshBase>();
            m_mapMesh[i].Init();

            m_mapMesh[i].SetMaterial(mapMtl);

            
            // Tile i sits at column i % cutNumW and row i / cutNumW. For example, with cutNumW 4
            // and cutNumH 2, tile 5 is at column 1, row 1, so its plane rect starts at (-5.12 +
            // 2.56, -2.925 + 2.925) = (-2.56, 0) and is 2.56 by 2.925.
            Rect cutSprRect = new Rect(-SPR_W * 0.5f, -SPR_H * 0.5f, SPR_W / cutNumW, SPR_H / cutNumH);
            cutSprRect.x += (i % cutNumW) * cutSprRect.width;
            cutSprRect.y += (i / cutNumW) * cutSprRect.height;
            // The image region is cut the same way, so in that example tile 5 reads the 256 by
            // 292.5 region that starts at (256, 292.5).
            Rect cutBasRect = new Rect(0.0f, 0.0f, IMG_W / cutNumW, IMG_H / cutNumH);
            cutBasRect.x += (i % cutNumW) * cutBasRect.width;
            cutBasRect.y += (i / cutNumW) * cutBasRect.height;
            m_mapMesh[i].SetSprite(cutSprRect, cutBasRect, cutBasRect, MeshBase.SURF.XZ, 0.0f, Color.grey);
            m_mapMesh[i].SetVtxColorR(new Color(0.8f, 0.8f, 0.8f, 1.0f));
        }

        m_nodesWList = new List<YmGameLib.IK.Node[]>();
        m_nodesHList = new List<YmGameLib.IK.Node[]>();
        // Only the arrays are made here; the loops below fill one node per grid point.
        for (i = 0; i < cutNumH+1; ++i)
        {
            m_nodesWList.Add(new YmGameLib.IK.Node[cutNumW+1]);
        }
        for (i = 0; i < cutNumW+1; ++i)
        {
            m_nodesHList.Add(new YmGameLib.IK.Node[cutNumH+1]);
        }


        Vector3 vPos = Vector3.zero;
        for (i = 0; i < cutNumH+1; ++i)
        {
            YmGameLib.IK.Node[] nodes = m_nodesWList[i];
            for (int j = 0; j < cutNumW+1; ++j)
            {
                // Grid point (row i, column j) is the DL corner of the tile at that row and
                // column. The last column has no such tile, so it takes DR from the tile to its
                // left. The last row takes UL or UR from the last row of tiles.
                if (i < cutNumH)
                {
                    if (j < cutNumW)
                    {
                        vPos = m_mapMesh[(i + 0) * cutNumW + (j + 0)].GetVtxPos(MeshBase.VT.DL);
                    }
                    else
                    {
                        vPos = m_mapMesh[(i + 0) * cutNumW + (j - 1)].GetVtxPos(MeshBase.VT.DR);
                    }
                }
                else
                {
                    if (j < cutNumW)
                    {
                        vPos = m_mapMesh[(cutNumH - 1) * cutNumW + (j + 0)].GetVtxPos(MeshBase.VT.UL);
                    }
                    else
                    {
                        vPos = m_mapMesh[(cutNumH - 1) * cutNumW + (j - 1)].GetVtxPos(MeshBase.VT.UR);
                    }
                }

                nodes[j] = new YmGameLib.IK.Node(vPos, 0);
            }
            m_nodesWList[i] = nodes;
        }
        // Vertical chains use the same corners with row and column swapped, so vertical chain i
        // node j starts at the same point as horizontal chain j node i.
        for (i = 0; i < cutNumW + 1; ++i)
        {
            YmGameLib.IK.Node[] nodes = m_nodesHList[i];
            for (int j = 0; j < cutNumH+1; ++j)
            {
                if (i < cutNumW)
                {
                    if (j < cutNumH)
                    {
                        vPos = m_mapMesh[(j + 0) * cutNumW + (i + 0)].GetVtxPos(MeshBase.VT.DL);
                    }
                    else
                    {
                        vPos = m_mapMesh[(j - 1) * cutNumW + (i + 0)].GetVtxPos(MeshBase.VT.UL);
                    }
                }
                else
                {
                    if (j < cutNumH)
                    {
                        vPos = m_mapMesh[(j + 0) * cutNumW + (cutNumW - 1)].GetVtxPos(MeshBase.VT.DR);
                    }
                    else
                    {
                        vPos = m_mapMesh[(j - 1) * cutNumW + (cutNumW - 1)].GetVtxPos(MeshBase.VT.UR);
                    }
                }

                nodes[j] = new YmGameLib.IK.Node(vPos, 0);
            }
            m_nodesHList[i] = nodes;
        }

        RenewMapMesh();

        // The marker starts at the UR corner of the last tile, the far corner of the grid.
        marker.transform.localPosition = m_mapMesh[m_objNum - 1].GetVtxPos(MeshBase.VT.UR);

        markerCt = marker.transform.localPosition;
        markerCt.x += 2.0f;
    }


    void RenewMapMesh()
    {
        // vList[row, column] holds one merged position per grid point.
        Vector3[,] vList = new Vector3[cutNumH + 1, cutNumW + 1];

        for (int j = 0; j < cutNumH + 1; ++j)
        {
            for (int i = 0; i < cutNumW + 1; ++i)
            {
                YmGameLib.IK.Node[] nodeW = m_nodesWList[j];
                YmGameLib.IK.Node[] nodeH = m_nodesHList[i];
                Vector3 vPosW = nodeW[i].pos;
                Vector3 vPosH = nodeH[j].pos;
                // Both chains hold this grid point, and averaging merges their two IK results; for
                // example, (1,0,0) and (1,0,2) give (1,0,1).
                vList[j, i] = (vPosW + vPosH) * 0.5f;
            }
        }

        Vector3 vPos;
        for (int j = 0; j < cutNumH; ++j)
        {
            for (int i = 0; i < cutNumW; ++i)
            {
                // Each tile's four corners come from neighbouring vList entries, so tiles that
                // share an edge get the same vertex positions.
                int index = j * cutNumW + i;

                vPos = vList[j + 0, i + 0];
                m_mapMesh[index].SetVtxPos(MeshBase.VT.DL, vPos);

                vPos = vList[j + 0, i + 1];
                m_mapMesh[index].SetVtxPos(MeshBase.VT.DR, vPos);

                vPos = vList[j + 1, i + 0];
                m_mapMesh[index].SetVtxPos(MeshBase.VT.UL, vPos);

                vPos = vList[j + 1, i + 1];
                m_mapMesh[index].SetVtxPos(MeshBase.VT.UR, vPos);
            }
        }


    }

    void Update()
    {
        Rect sprRect = new Rect(-SPR_W * 0.5f, -SPR_H * 0.5f, SPR_W, SPR_H);

        Vector3 tgtPos = marker.transform.localPosition;

        for (int i = 0; i < m_nodesWList.Count; ++i)
        {
            // Each horizontal chain is solved toward the marker with the cell width as its spacing
            // argument; for example, 10.24 / 4 = 2.56 when cutNumW is 4.
            YmGameLib.IK.MoveJointsXY(m_nodesWList[i], 1.0f, 30.0f, sprRect.width / cutNumW, tgtPos);
        }

        tgtPos = marker.transform.localPosition;

        for (int i = 0; i < m_nodesHList.Count; ++i)
        {
            // Vertical chains use the cell height instead; for example, 5.85 / 2 = 2.925 when
            // cutNumH is 2.
            YmGameLib.IK.MoveJointsYZ(m_nodesHList[i], 1.0f, 30.0f, sprRect.height / cutNumH, tgtPos);
        }

        // The mesh is rebuilt after both passes so every averaged point reflects this frame's
        // solve of both chain sets.
        RenewMapMesh();
    }


}
