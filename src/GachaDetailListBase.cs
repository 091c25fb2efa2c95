/*
 * Builds a scrollable set of GachaDetailList panels, one per jewel gacha, and shows only the panel
 * for the selected gacha.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GachaDetailListBase : GachaBase
{
    private void Awake()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// The first call creates the panels. Later calls only switch visibility by gachaID and return
    /// without rebuilding, so _gachaDataList is read only on the first call.
    /// </summary>
    public void Init(List<GachaData> _gachaDataList, GachaData selectGachaData)
    {
        if (this.detailList != null)
        {
            using (List<GachaDetailList>.Enumerator enumerator = this.detailList.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    GachaDetailList detailData = enumerator.Current;
                    detailData.gameObject.SetActive(selectGachaData.gachaID == detailData.GachaId);
                }
                return;
            }
        }
        // Each panel is placed at y 295.
        float startY = 295f;
        this.detailList = new List<GachaDetailList>();
        using (List<GachaData>.Enumerator enumerator2 = _gachaDataList.GetEnumerator())
        {
            while (enumerator2.MoveNext())
            {
                GachaData gachaData = enumerator2.Current;
                // Non-jewel gachas get no panel.
                if (gachaData.IsJewelGacha())
                {
                    GameObject go = (GameObject)UnityEngine.Object.Instantiate(this.GachaDetailListPrefab);
                    GachaDetailList component = go.GetComponent<GachaDetailList>();
                    component.Init(gachaData, null);
                    component.SetDragScrollView(this.ScrollView);
                    go.transform.parent = this.TransPanelList;
                    go.transform.localScale = new Vector3(1f, 1f, 1f);
                    go.transform.localPosition = new Vector3(0f, startY);
                    // On the first build the visible panel is chosen by reference equality with
                    // selectGachaData, not by gachaID as on later calls.
                    component.gameObject.SetActive((object)selectGachaData == gachaData);
                    this.detailList.Add(component);
                }
            }
        }
    }

    /// <summary>
    /// The scroll position is reset every time the object is enabled.
    /// </summary>
    private void OnEnable()
    {
        this.ScrollView.ResetPosition();
    }

    private const float PANEL_START_X = 0f;

    private const float PANEL_START_Y = 295f;

    private const float PANEL_BETWEEN_X = 0f;

    private const float PANEL_BETWEEN_Y = 30f;

    public GachaMainController controller;

    public GameObject GachaDetailListPrefab;

    public UIScrollView ScrollView;

    public Transform TransPanelList;

    private List<GachaDetailList> detailList;

    public UILabel[] LabelList = new UILabel[0];

    private enum LABEL_LIST_ID
    {
        MAX
    }
}
