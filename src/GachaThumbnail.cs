/*
 * Shows one gacha card thumbnail. Init loads the texture through a callback and fills the
 * performance, toughness and first-skill labels from CardData. Setting stores the interface and
 * index that PressLinenap and PressDetail pass back, so presses do nothing until Setting has run.
 */
using UnityEngine;

public class GachaThumbnail : MonoBehaviour
{
    /// <summary>
    /// Indexed by LABEL_LIST_ID. The serialized array can be shorter than MAX, which the SKILL_TEXT
    /// checks allow for.
    /// </summary>
    public UILabel[] LabelList = new UILabel[(int)LABEL_LIST_ID.MAX];
    public UITexture TexThumbnail;
    public GameObject detailButtonRoot;

    GachaData mGachaData;
    GachaThumbnailInterface mInterface;
    int kIndex;

    enum LABEL_LIST_ID
    {
        PERFORM_NUM = 0,
        PERFORM_MAX,
        TOUGHNESS_NUM,
        TOUGHNESS_MAX,
        SKILL_NAME,
        SKILL_TEXT,
        MAX
    };

    void Awake() { }
    void Start() { }
    void Update() { }

    /// <summary>
    /// Either argument may be null to skip that part. With no card data, the labels keep their old
    /// text.
    /// </summary>
    public void Init(string _imgName = null, CardData _cardData = null)
    {
        if (_imgName != null)
        {
            new TextureAssetCallBack(ref TexThumbnail, _imgName, OnFinishedLoadTex);
        }

        if (_cardData != null)
        {
            LabelList[(int)LABEL_LIST_ID.PERFORM_NUM].text = _cardData.performance.ToString();
            LabelList[(int)LABEL_LIST_ID.PERFORM_MAX].text = _cardData.performanceMax.ToString();
            LabelList[(int)LABEL_LIST_ID.TOUGHNESS_NUM].text = _cardData.toughness.ToString();
            LabelList[(int)LABEL_LIST_ID.TOUGHNESS_MAX].text = _cardData.toughnessMax.ToString();

            // Only the first skill is shown. With no skills, both skill labels are cleared.
            if (_cardData.skill != null && _cardData.skill.Count > 0)
            {
                LabelList[(int)LABEL_LIST_ID.SKILL_NAME].text = _cardData.skill[0].name.ToString();

                // SKILL_TEXT is slot 5, so the array needs at least six entries.
                if (LabelList.Length > (int)LABEL_LIST_ID.SKILL_TEXT)
                    LabelList[(int)LABEL_LIST_ID.SKILL_TEXT].text = _cardData.skill[0].effectText.ToString();
            }
            else
            {
                LabelList[(int)LABEL_LIST_ID.SKILL_NAME].text = string.Empty;

                if (LabelList.Length > (int)LABEL_LIST_ID.SKILL_TEXT)
                    LabelList[(int)LABEL_LIST_ID.SKILL_TEXT].text = string.Empty;
            }
        }
    }

    public void Setting(GachaThumbnailInterface _interface, int _index)
    {
        mInterface = _interface;
        kIndex = _index;
    }

    public void PressLinenap()
    {
        if (mInterface != null)
        {
            mInterface.OnPressGachaThumbnailLinenap(kIndex);
        }
    }

    public void PressDetail()
    {
        if (mInterface != null)
        {
            mInterface.OnPressGachaThumbnailDetail(kIndex);
        }
    }

    /// <summary>
    /// Sets the loaded texture's width to 520 and skips a null result.
    /// </summary>
    public void OnFinishedLoadTex(UITexture tex)
    {
        if (tex != null)
        {
            tex.width = 520;
        }
    }
}
