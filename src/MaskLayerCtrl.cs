/*
 * Lays out five child textures as a frame around a rectangle: the first sits at maskRect, and the
 * next four fill the space above, below, left and right of it out to ±320 vertically and ±568
 * horizontally. Children are indexed in OW order, so their hierarchy order must be centre, up,
 * down, left, right. Setting activates the object and lays out once, and Update repeats the layout
 * each frame while isUpdateRenew is set.
 */
using UnityEngine;

public class MaskLayerCtrl : MonoBehaviour {

  enum OW {
    M = 0,
    U,
    D,
    L,
    R,
  }

  public Rect maskRect = new Rect(0,0,256,256);
  public bool isUpdateRenew;

  UITexture[] m_maskTexList;

  public void Setting(Rect maskRect_)
  {
    transform.gameObject.SetActive(true);

    if(m_maskTexList==null)
    {
      m_maskTexList = transform.GetComponentsInChildren<UITexture>();
    }
    maskRect = maskRect_;

    UpdateRect();
  }

  /// <summary>
  /// Needs m_maskTexList, which only Setting or UpdateRect fills, so calling this before Setting
  /// throws.
  /// </summary>
  public void SetMaskTexture(UITexture tex_)
  {
    m_maskTexList[(int)OW.M].mainTexture = tex_.mainTexture;
  }

  void UpdateRect()
  {
    if(m_maskTexList==null)
    {
      m_maskTexList = transform.GetComponentsInChildren<UITexture>();
    }

    // マスクテクスチャ
    m_maskTexList[(int)OW.M].transform.localPosition = new Vector3(maskRect.x, maskRect.y, 0f);
    m_maskTexList[(int)OW.M].width = (int)maskRect.width;
    m_maskTexList[(int)OW.M].height = (int)maskRect.height;

    // 上
    m_maskTexList[(int)OW.U].height = (int)(320f - ( m_maskTexList[(int)OW.M].transform.localPosition.y + maskRect.height/2f));
    // Example: maskRect y 0 and height 100 give the top band a height of 320 − 50 = 270 and a
    // position of y 50.
    m_maskTexList[(int)OW.U].transform.localPosition = new Vector3(0 , m_maskTexList[(int)OW.M].transform.localPosition.y + maskRect.height/2f);

    // 下
    m_maskTexList[(int)OW.D].height = (int)Mathf.Abs( -320f - (m_maskTexList[(int)OW.M].transform.localPosition.y - maskRect.height/2f) );
    m_maskTexList[(int)OW.D].transform.localPosition = new Vector3(0 , m_maskTexList[(int)OW.M].transform.localPosition.y - maskRect.height/2f);

    // 左
    m_maskTexList[(int)OW.L].width = (int)Mathf.Abs( -568f - (m_maskTexList[(int)OW.M].transform.localPosition.x - maskRect.width/2f) );
    m_maskTexList[(int)OW.L].height = (int)maskRect.height;
    m_maskTexList[(int)OW.L].transform.localPosition = new Vector3(m_maskTexList[(int)OW.M].transform.localPosition.x - maskRect.width/2f, maskRect.y, 0);

    // 右
    m_maskTexList[(int)OW.R].width = (int)(568f - (m_maskTexList[(int)OW.M].transform.localPosition.x + maskRect.width/2f));
    m_maskTexList[(int)OW.R].height = (int)maskRect.height;
    m_maskTexList[(int)OW.R].transform.localPosition = new Vector3(m_maskTexList[(int)OW.M].transform.localPosition.x + maskRect.width/2f, maskRect.y, 0);
  }


  void Update () {
    if( isUpdateRenew)
    {
      UpdateRect();
    }
  }
}
