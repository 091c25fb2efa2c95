/*
 * Drives a ScrollListBuilder with listNum cells. On enable it builds the list and registers init
 * and update callbacks. The init callback labels each cell, loads the same test icon into every
 * cell and wires a button that logs the cell number. The update callback returns false until the
 * texture load on the cell whose ContentsNo equals the list count minus one reports completion.
 * Ticking reBuild rebuilds the list on the next frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrollListBuilderMain : MonoBehaviour
{
    public ScrollListBuilder builder;
    public int listNum;

    public bool reBuild;

    bool m_isLoadTex = false;

    void OnEnable()
    {
        builder.Build(listNum)
            .SetCellSettingInitDelegate(OnInitListCell)
            .SetCellSettingUpdateDelegate(OnUpdateListCell)
            ;
    }

    bool OnInitListCell(List<ScrollListBuilderObject> cellList_)
    {
        foreach (var cell in cellList_)
        {
            // PadLeft gives three digits, so ContentsNo 7 is shown as "007".
            cell.Contents.ChangeLabel("Label", cell.ContentsNo.ToString().PadLeft(3, '0'));
            if (cell.ContentsNo == cellList_.Count - 1)
            {
                cell.Contents.ChangeTexture("Tex", CardData.getTestData(0).fileIconS, OnFinishedLoadTex);
            }
            else
            {
                cell.Contents.ChangeTexture("Tex", CardData.getTestData(0).fileIconS);
            }
            cell.Contents.AppendComponent<UIButtonCustom>();
            // The CmnBtn2 button's onClick is bound so OnClickButton receives this cell.
            cell.AttachOnClickDelegate(cell.Contents.AccessComponent<UIButtonCustom>("CmnBtn2").onClick, OnClickButton);
        }
        
        return true;
    }

    bool OnUpdateListCell(List<ScrollListBuilderObject> cellList_)
    {
        return m_isLoadTex;
    }

    void OnFinishedLoadTex(UITexture tex_)
    {
        m_isLoadTex = true;
    }

    void OnClickButton(ScrollListBuilderObject obj_)
    {
        Debug.Log("OnClick : " + obj_.ContentsNo.ToString());
    }

    void Update()
    {
        if (reBuild)
        {
            builder.Build(listNum);
            // Cleared right away so each tick of the flag triggers exactly one rebuild.
            reBuild = false;
        }
    }
}
