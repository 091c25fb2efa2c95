/*
 * Runs the input panel of the friend search. It plays its tweeners when enabled and shows a
 * character icon once that icon's texture has loaded. It also reports which of three input fields
 * is visible, along with that field's text. Each OnEnable starts a new texture load through
 * InitCharaIcon, and Update polls CheckCharaIcon until the load is ready.
 */
using UnityEngine;

public class FriendSearchInput : MenuBase
{
	public UITweener[] ActiveTweeners;
  public GameObject m_CharaIcon;
  public UIInput m_InputName;
  public UIInput m_InputLevel;
  public UIInput m_InputID;

  private bool m_bInitCharaIcon = false;
  private TextureAssetCallBack m_CharaIconTexCb;
  private UITexture m_CharaIconTex;

  public	void	SetEnd()
  {
    this.SetEndAnim();
  }

  /// <summary>
  /// Plays each tweener forward; the reset between the two Play calls makes every run restart from
  /// the start position.
  /// </summary>
  private void  SetBeginAnim()
  {
    foreach(UITweener tw in ActiveTweeners)
    {
      tw.Play(true);
      tw.ResetToBeginning();
      tw.Play(true);
    }
  }
  /// <summary>
  /// The reverse pass is overridden right away by SetBeginAnim, and the object is then deactivated,
  /// so the panel disappears at once.
  /// </summary>
  private void    SetEndAnim()
  {
    foreach(UITweener tw in ActiveTweeners)
    {
      tw.Play(false);
      tw.ResetToBeginning();
      tw.Play(false);
    }
    m_isDecide = false;
    SetBeginAnim();
    m_CharaIcon.SetActive(false);
    base.gameObject.SetActive(false);
  }

  void OnEnable()
  {
    this.SetBeginAnim();
    this.InitCharaIcon();
  }

  void Awake()
  {
    m_CharaIconTex = m_CharaIcon.GetSafeComponent<UITexture>();
  }

	void Start ()
	{
		m_isDecide = false;
		this.SetBeginAnim();
	}

	// Update is called once per frame
	void Update ()
	{
    this.CheckCharaIcon();
	}

  private void InitCharaIcon()
  {
    m_CharaIcon.SetActive(false);
    m_CharaIconTexCb = new TextureAssetCallBack(ref m_CharaIconTex, "menu_chara_tama");
    m_bInitCharaIcon = true;
  }

  /// <summary>
  /// The flag is cleared after the first successful check, so the icon tween plays once per enable.
  /// </summary>
  private void CheckCharaIcon()
  {
    if(m_bInitCharaIcon && m_CharaIconTexCb.IsReady)
    {
      m_CharaIcon.SetActive(true);
      UITweener tw = m_CharaIcon.GetComponent<UITweener>();
      tw.ResetToBeginning();
      tw.Play(true);
      m_bInitCharaIcon = false;
    }
  }

  /// <summary>
  /// Returns 1, 2 or 3 for the name, level or ID field. The fields are checked in that order, so
  /// the first active one wins. With none active it returns 0 and an empty string.
  /// </summary>
  public	int	GetInputText(out string _str)
  {
    if(m_InputName.gameObject.activeSelf)
    {
      _str  = m_InputName.value;
      return  1;
    }
    if(m_InputLevel.gameObject.activeSelf)
    {
      _str  = m_InputLevel.value;
      return  2;
    }
    if(m_InputID.gameObject.activeSelf)
    {
      _str  = m_InputID.value;
      return  3;
    }
    _str  = string.Empty;
    return  0;
  }
}
