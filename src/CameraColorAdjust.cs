/*
 * Builds two pop-up panels under the scene's Camera/SystemPanel and the entry points that drive
 * them. One panel shows card details, with a card image that can zoom into a large overlay and an
 * info section that fades in. The other panel shows a player profile. Each panel looks up its
 * widgets by hierarchy path once, ends Awake hidden, and is filled and opened by SetData. With
 * animation on, Update runs a scale ease from 0.01 to 1 that also fades the dimmer and wrapper;
 * reaching 1 starts the card section's fade-in, and reaching 0.01 deactivates the panel.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class MenuCommonMiscStatus : MonoBehaviour
{
    /// <summary>
    /// Shared logic for one category section of the card panel. It binds the section root,
    /// description and scroll view, fades the section in and out with an alpha ease, and resizes
    /// the description box after the text changes.
    /// </summary>
    private class CategoryCardBase
    {
        protected GameObject mCatRoot;

        protected UIScrollView mScrollView;

        protected UILabel mDescriptionText;

        protected UIWidget mDescriptionWidget;

        private UILabel mEqCostText;

        protected UIWidget mCategoryUiPanel;

        /// <summary>
        /// Fade-in duration stored by SetData and used later by StartAnim, so showing and fading
        /// can happen at different times.
        /// </summary>
        protected float mAlphaEaseLen;

        /// <summary>
        /// Set whenever the description text changes; Step clears it after resizing the box.
        /// </summary>
        protected bool mDescriptionResized;

        private UILabel[] mBuffText;

        private GameObject[] mBuffSlot;

        /// <summary>
        /// Vertical padding between the description label and its box. The constructor default of
        /// 24 is replaced in Init by the difference measured in the layout.
        /// </summary>
        protected int mDescriptionPadV;

        /// <summary>
        /// Minimum description box height. The default of 111 is replaced in Init by the box's
        /// height as laid out.
        /// </summary>
        protected int mDescriptionMinH;

        protected CustomEase.EaseVal mCategoryAlphaEase;

        /// <summary>
        /// Finds the section at Category/&lt;type&gt; under root, and finds the shared scroll view
        /// only if none is set yet. Padding and minimum height are measured from the layout: a box
        /// of 111 and a label of 87 give padding 24. Sections other than "Item" also bind the cost
        /// label and the buff label/slot pairs Addon/Buff1 to Buff4, which fill the arrays the
        /// constructor allocated. Item sections leave these null.
        /// </summary>
        protected void Init(Transform root, string type)
        {
            GameObject catRoot = root.SafeFind("Category/" + type).gameObject;
            mCatRoot = catRoot;
            Transform transform = catRoot.transform;
            mCategoryUiPanel = transform.GetSafeComponent<UIWidget>();
            if (mScrollView == null)
            {
                mScrollView = root.SafeFind("Category").GetSafeComponent<UIScrollView>();
            }
            mDescriptionText = transform.SafeFind("Description/Text").GetSafeComponent<UILabel>();
            mDescriptionWidget = transform.SafeFind("Description").GetSafeComponent<UIWidget>();
            mDescriptionPadV = mDescriptionWidget.height - mDescriptionText.height;
            mDescriptionMinH = mDescriptionWidget.height;
            if (type != "Item")
            {
                mEqCostText = transform.SafeFind("Status/EqCostField/Text").GetSafeComponent<UILabel>();
                // The array length of 4 from the constructor sets how many Buff children must
                // exist.
                for (int i = 0; i < mBuffText.Length; i++)
                {
                    mBuffText[i] = transform.SafeFind("Addon/Buff" + (i + 1) + "/Text").GetSafeComponent<UILabel>();
                    mBuffSlot[i] = transform.SafeFind("Addon/Buff" + (i + 1)).gameObject;
                }
            }
        }

        protected void SetDescription(string text)
        {
            // "[br]" markers become line breaks, and null text stays null through ?. rather than
            // throwing. The box resize is deferred to Step through the flag.
            mDescriptionText.text = text?.Replace("[br]", "\n");
            mDescriptionResized = true;
        }

        /// <summary>
        /// Called each frame by the owning panel. While the alpha ease is moving, Step only pushes
        /// the alpha and deactivates the section once alpha is exactly 0. The description resize
        /// waits until the ease is idle. The box height is the label height plus padding, floored
        /// at the minimum: with padding 24 and minimum 111, a 150-high label gives 174 and a
        /// 60-high label gives 111.
        /// </summary>
        public virtual void Step()
        {
            if (mCategoryAlphaEase.Step())
            {
                float alpha = mCategoryAlphaEase.Get();
                mCategoryUiPanel.alpha = alpha;
                if (alpha == 0f)
                {
                    mCatRoot.SetActive(false);
                }
            }
            else if (mDescriptionResized)
            {
                int height = mDescriptionText.height + mDescriptionPadV;
                if (mDescriptionMinH < height)
                {
                    mDescriptionWidget.height = height;
                }
                else
                {
                    mDescriptionWidget.height = mDescriptionMinH;
                }
                mDescriptionResized = false;
            }
        }

        /// <summary>
        /// With a positive animLen, the section is activated at the ease's current alpha, which is
        /// 0 after an instant dismiss. The length is stored so the fade waits for StartAnim. With
        /// zero or negative animLen, the section appears at full alpha at once and the scroll view
        /// is reset to drag position 0,0, first without and then with a scrollbar update. This
        /// method needs mEqCostText, which only non-Item sections bind.
        /// </summary>
        public void SetData(CardData cardData, float animLen)
        {
            mEqCostText.text = cardData.cost.ToString();
            SetDescription(cardData.flavorText);
            if (0f < animLen)
            {
                mCatRoot.SetActive(true);
                mCategoryUiPanel.alpha = mCategoryAlphaEase.Get();
                mAlphaEaseLen = animLen;
            }
            else
            {
                mCategoryAlphaEase.Init(1f);
                mCategoryUiPanel.alpha = mCategoryAlphaEase.Get();
                mCatRoot.SetActive(true);
                mScrollView.SetDragAmount(0f, 0f, updateScrollbars: false);
                mScrollView.SetDragAmount(0f, 0f, updateScrollbars: true);
            }
        }

        /// <summary>
        /// Fades alpha to 1 with ExpoOut over the length that SetData stored.
        /// </summary>
        public void StartAnim()
        {
            mCategoryAlphaEase.To(1f, mAlphaEaseLen, new CustomEase.EaseVal.EaseEq(CustomEase.EaseFunc.ExpoOut));
        }

        /// <summary>
        /// A positive animLen fades out with ExpoIn, and Step deactivates the section when alpha
        /// reaches 0. Zero snaps alpha to 0, resets the scroll view and deactivates the section,
        /// but only if it is active, so repeated instant dismisses do nothing.
        /// </summary>
        public void Dismiss(float animLen)
        {
            if (0f < animLen)
            {
                mCategoryAlphaEase.To(0f, animLen, new CustomEase.EaseVal.EaseEq(CustomEase.EaseFunc.ExpoIn));
            }
            else if (mCatRoot.activeSelf)
            {
                mCategoryAlphaEase.Init(0f);
                mCategoryUiPanel.alpha = mCategoryAlphaEase.Get();
                mScrollView.SetDragAmount(0f, 0f, updateScrollbars: false);
                mScrollView.SetDragAmount(0f, 0f, updateScrollbars: true);
                mCatRoot.SetActive(false);
            }
        }

        /// <summary>
        /// Allocates the four buff slots and starts the alpha ease at 0, so each section begins
        /// invisible.
        /// </summary>
        public CategoryCardBase()
            : base()
        {
            mBuffText = new UILabel[4];
            mBuffSlot = new GameObject[4];
            mDescriptionPadV = 24;
            mDescriptionMinH = 111;
            mCategoryAlphaEase = new CustomEase.EaseVal(0f, null);
        }
    }

    /// <summary>
    /// Accessory section. The constructor binds Category/Accessory and hides it at once. SetData
    /// and Dismiss pass straight through to the base versions.
    /// </summary>
    private class CategoryAccessory : CategoryCardBase
    {
        public CategoryAccessory(Transform root)
            : base()
        {
            Init(root, "Accessory");
            Dismiss(0f);
        }

        public void SetData(CardData cardData, float animLen)
        {
            base.SetData(cardData, animLen);
        }

        public void Dismiss(float animLen)
        {
            base.Dismiss(animLen);
        }
    }

    /// <summary>
    /// Item section bound to Category/Item, which has no cost or buff fields.
    /// </summary>
    private class CategoryItem : CategoryCardBase
    {
        public CategoryItem(Transform root)
            : base()
        {
            Init(root, "Item");
            Dismiss(0f);
        }

        /// <summary>
        /// Same show path as the base SetData, but without the cost label that Item sections never
        /// bind.
        /// </summary>
        public void SetData(ItemData itemData, float animLen)
        {
            SetDescription(itemData.flavorText);
            if (0f < animLen)
            {
                mCatRoot.SetActive(true);
                mCategoryUiPanel.alpha = mCategoryAlphaEase.Get();
                mAlphaEaseLen = animLen;
            }
            else
            {
                mCategoryAlphaEase.Init(1f);
                mCategoryUiPanel.alpha = mCategoryAlphaEase.Get();
                mCatRoot.SetActive(true);
                mScrollView.SetDragAmount(0f, 0f, updateScrollbars: false);
                mScrollView.SetDragAmount(0f, 0f, updateScrollbars: true);
            }
        }

        public void Dismiss(float animLen)
        {
            base.Dismiss(animLen);
        }
    }

    /// <summary>
    /// Card section bound to Category/Card. It holds level and stat labels, two skill rows, a
    /// final-blow block and illustrator and Cv credits that move with the description height.
    /// </summary>
    private class CategoryWeapon : CategoryCardBase
    {
        private UILabel mLvText;

        private UILabel mDefText;

        private UILabel mMdefText;

        private UILabel mFinalBlowTitleText;

        private UILabel mFinalBlowText;

        private Transform mIllustratorNameTran;

        /// <summary>
        /// Illustrator credit's laid-out Y. Step offsets from this value each time rather than
        /// adding to the current position.
        /// </summary>
        private float mIllustratorNameTranY;

        private UILabel mIllustratorNameText;

        private Transform mCvTran;

        /// <summary>
        /// The Cv block's laid-out Y, used the same way.
        /// </summary>
        private float mCvTranY;

        private UILabel mCvText;

        private UILabel[] mSkillTitleText;

        private UILabel[] mSkillText;

        public CategoryWeapon(Transform root)
            : base()
        {
            // Two skill rows, matching the children Skill1 and Skill2.
            mSkillTitleText = new UILabel[2];
            mSkillText = new UILabel[2];
            Init(root, "Card");
            Transform transform = mCatRoot.transform;
            mLvText = transform.SafeFind("Status/LvField/Text").GetComponent<UILabel>();
            mDefText = transform.SafeFind("Status/DefField/Text").GetComponent<UILabel>();
            mMdefText = transform.SafeFind("Status/MdefField/Text").GetComponent<UILabel>();
            for (int i = 0; i < mSkillTitleText.Length; i++)
            {
                mSkillTitleText[i] = transform.SafeFind("Skill" + (i + 1) + "/Heading/Text").GetComponent<UILabel>();
                mSkillText[i] = transform.SafeFind("Skill" + (i + 1) + "/Text").GetComponent<UILabel>();
            }
            mFinalBlowTitleText = transform.SafeFind("FinalBlow/Heading/Text").GetComponent<UILabel>();
            mFinalBlowText = transform.SafeFind("FinalBlow/Text").GetComponent<UILabel>();
            mIllustratorNameTran = transform.SafeFind("IllustratorName");
            mIllustratorNameTranY = mIllustratorNameTran.localPosition.y;
            mIllustratorNameText = mIllustratorNameTran.SafeFind("Text").GetComponent<UILabel>();
            mCvTran = transform.SafeFind("Cv");
            mCvTranY = mCvTran.localPosition.y;
            mCvText = mCvTran.SafeFind("Text").GetComponent<UILabel>();
            // Starts hidden, so the first SetData always fades in from alpha 0.
            Dismiss(0f);
        }

        /// <summary>
        /// Fills the stat labels, then the skill rows. Row i shows the i-th skill if there is one;
        /// otherwise it shows only its numbered heading. Example: with one skill, row 1 reads
        /// "スキル1：name" with its effect text, and row 2 becomes "スキル2：" with empty text. Skills
        /// beyond the second are not shown. base.SetData then writes the cost and description and
        /// starts the show.
        /// </summary>
        public void SetData(CardData cardData, float animLen)
        {
            mLvText.text = cardData.levelNum.ToString();
            mDefText.text = cardData.toughness.ToString();
            mMdefText.text = cardData.performance.ToString();
            int i = 0;
            int slotCount = mSkillTitleText.Length;
            int count = cardData.skill.Count;
            for (; i < slotCount; i++)
            {
                if (i < count)
                {
                    mSkillTitleText[i].text = "スキル" + (i + 1) + "：" + cardData.skill[i].name;
                    mSkillText[i].text = cardData.skill[i].effectText;
                }
                else
                {
                    mSkillTitleText[i].text = "スキル" + (i + 1) + "：";
                    mSkillText[i].text = string.Empty;
                }
            }
            mIllustratorNameText.text = cardData.illustratorName;
            mCvText.text = cardData.cvName;
            base.SetData(cardData, animLen);
        }

        /// <summary>
        /// Same as the base Step, plus moving the credits when the box grows. The offset is the
        /// minimum minus the actual height, so it is zero or negative. With minimum 111 and a
        /// 174-high box, the offset is -63 and both credits move 63 units below their laid-out Y.
        /// </summary>
        public override void Step()
        {
            if (mCategoryAlphaEase.Step())
            {
                float alpha = mCategoryAlphaEase.Get();
                mCategoryUiPanel.alpha = alpha;
                if (alpha == 0f)
                {
                    mCatRoot.SetActive(false);
                }
            }
            else if (mDescriptionResized)
            {
                int height = mDescriptionText.height + mDescriptionPadV;
                if (mDescriptionMinH < height)
                {
                    mDescriptionWidget.height = height;
                }
                else
                {
                    mDescriptionWidget.height = mDescriptionMinH;
                }
                int offset = mDescriptionMinH - mDescriptionWidget.height;
                Vector3 localPosition = mIllustratorNameTran.localPosition;
                localPosition.y = mIllustratorNameTranY + (float)offset;
                mIllustratorNameTran.localPosition = localPosition;
                localPosition = mCvTran.localPosition;
                localPosition.y = mCvTranY + (float)offset;
                mCvTran.localPosition = localPosition;
                mDescriptionResized = false;
            }
        }

        public void Dismiss(float animLen)
        {
            base.Dismiss(animLen);
        }
    }

    private bool mIsInitialised;

    private GameObject mCloseBtn;

    private UITexture mCardIconL;

    private UITexture mCardIconLL;

    /// <summary>
    /// Zoom ease for the small card image: 0.01 at rest, 1 when zoomed. CardLClicked only starts a
    /// zoom from exactly 0.01.
    /// </summary>
    private CustomEase.EaseVal mCardIconLEase;

    private Transform mCardIconLTran;

    /// <summary>
    /// The card image's laid-out position and scale, used as the starting point for the zoom.
    /// </summary>
    private Vector3 mCardIconLOrgPos;

    private Vector3 mCardIconLOrgScale;

    /// <summary>
    /// Overlay tint whose alpha follows mCardIconLLEase. It starts at alpha 0.
    /// </summary>
    private Color mCardIconLLColor;

    /// <summary>
    /// Overlay fade ease, from 0.01 (hidden) to 1 (shown). Reaching 0.01 hides the overlay and
    /// shrinks the card back.
    /// </summary>
    private CustomEase.EaseVal mCardIconLLEase;

    private CategoryWeapon mCategoryWeapon;

    private GameObject mRootGo;

    private Transform mWrapperTran;

    private UIWidget mWrapperWidget;

    private Transform mRootTran;

    private UIWidget mDimmerWidget;

    private Vector3 mRootScale;

    /// <summary>
    /// Panel open ease: 0.01 when closed, 1 when open. Exact end values trigger deactivation or the
    /// section fade-in in Update.
    /// </summary>
    private CustomEase.EaseVal mRootScaleYEase;

    private Color mDimmerColor;

    /// <summary>
    /// Blank card texture, loaded once from Resources and shared by every instance.
    /// </summary>
    public static Texture mBlankCardTex;

    private bool mUseAnim;

    /// <summary>
    /// Section acted on by Dismiss and by the end of the open animation; set in SetData.
    /// </summary>
    private CategoryCardBase mLastCat;

    /// <summary>
    /// Name of the large image. When it is null or empty, CardLClicked starts no zoom.
    /// </summary>
    private string mIconLLImg;

    /// <summary>
    /// May run more than once: SetData calls it when the root has not been found yet. Later calls
    /// skip setup but still hide the panel. The root is switched on during the lookup and off at
    /// the end. With animation on, the wrapper starts at 0.01 scale and the dimmer starts
    /// transparent, so Show grows the panel from nothing.
    /// </summary>
    private void Awake()
    {
        if (mRootGo == null)
        {
            if (mBlankCardTex == null)
            {
                mBlankCardTex = Resources.Load("Menu/card_blank_l", typeof(Texture)) as Texture;
            }
            GameObject systemPanel = GameObject.Find("Camera/SystemPanel");
            mRootTran = systemPanel.transform.Find("MenuCommonMiscStatus");
            mRootGo = mRootTran.gameObject;
            mRootGo.SetActive(true);
            mWrapperTran = mRootTran.SafeFind("Wrapper");
            mWrapperWidget = mWrapperTran.GetComponent<UIWidget>();
            mDimmerWidget = mRootTran.SafeFind("Dimmer").GetComponent<UIWidget>();
            mCloseBtn = mWrapperTran.SafeFind("CloseBtn").gameObject;
            EventListener.Get(mCloseBtn).mOnClick = CloseBtnClicked;
            Transform cardWrapper = mWrapperTran.SafeFind("CardWrapper");
            mCardIconL = cardWrapper.SafeFind("CardIconL").GetComponent<UITexture>();
            EventListener.Get(mCardIconL.gameObject).mOnClick = CardLClicked;
            mCardIconLTran = mCardIconL.transform;
            mCardIconLOrgPos = mCardIconLTran.localPosition;
            mCardIconLOrgScale = mCardIconLTran.localScale;
            mCardIconLL = cardWrapper.SafeFind("CardIconLL").GetComponent<UITexture>();
            mCardIconLLColor = mCardIconLL.color;
            mCardIconLLColor.a = 0f;
            mCardIconLL.color = mCardIconLLColor;
            EventListener.Get(mCardIconLL.gameObject).mOnClick = CardLLClicked;
            // Only the card section is created here, and it is the only section Update steps.
            mCategoryWeapon = new CategoryWeapon(mWrapperTran);
            if (mUseAnim)
            {
                mWrapperTran.localScale = mRootScale;
                mDimmerWidget.color = mDimmerColor;
            }
        }
        mRootGo.SetActive(false);
    }

    /// <summary>
    /// Starts a zoom only when a large image name is set and the card is fully at rest, so clicks
    /// during an animation are ignored. The zoom runs to 1 over 0.2 with ExpoIn.
    /// </summary>
    private void CardLClicked(GameObject go)
    {
        if (!string.IsNullOrEmpty(mIconLLImg) && mCardIconLEase.Get() == 0.01f)
        {
            mCardIconLEase.To(1f, 0.2f, new CustomEase.EaseVal.EaseEq(CustomEase.EaseFunc.ExpoIn));
        }
    }

    /// <summary>
    /// Fades the overlay back toward 0.01 over 0.1. Update then hides it and shrinks the card.
    /// </summary>
    private void CardLLClicked(GameObject go)
    {
        if (mCardIconLL.gameObject.activeSelf)
        {
            mCardIconLLEase.To(0.01f, 0.1f, new CustomEase.EaseVal.EaseEq(CustomEase.EaseFunc.ExpoIn));
        }
    }

    private void CloseBtnClicked(GameObject go)
    {
        Dismiss();
    }

    /// <summary>
    /// mIconLLImg is cleared before the section and icon are set, and assigned afterwards. Passing
    /// 1.3 means the section is shown at its current alpha and fades in only once the open ease
    /// reaches 1. Both the card image and the overlay take cardData.fileIconL.
    /// </summary>
    public void SetData(CardData cardData)
    {
        if (mRootGo == null)
        {
            Awake();
        }
        mIconLLImg = null;
        mCategoryWeapon.SetData(cardData, 1.3f);
        SetCardIcon(cardData.fileIconL);
        mLastCat = mCategoryWeapon;
        mIconLLImg = cardData.fileIconL;
        TextureAssetCallBack textureAssetCallBack = new TextureAssetCallBack(ref mCardIconLL, mIconLLImg, null);
        Show();
    }

    /// <summary>
    /// Assigns the blank texture first, then creates the asset callback for cardId with a ref to
    /// the texture field. The callback object itself is not kept.
    /// </summary>
    private void SetCardIcon(string cardId)
    {
        mCardIconL.mainTexture = mBlankCardTex;
        TextureAssetCallBack textureAssetCallBack = new TextureAssetCallBack(ref mCardIconL, cardId, null);
    }

    /// <summary>
    /// Activates the root and, with animation on, grows the wrapper to 1 over 0.3 with BackOut.
    /// Update drives the rest.
    /// </summary>
    private void Show()
    {
        mRootGo.SetActive(true);
        if (mUseAnim)
        {
            mRootScaleYEase.To(1f, 0.3f, new CustomEase.EaseVal.EaseEq(CustomEase.EaseFunc.BackOut));
        }
    }

    /// <summary>
    /// With animation on, closing only starts once the open ease is at exactly 1, so a close during
    /// opening or during a close is ignored. The section is hidden instantly, then the wrapper
    /// shrinks to 0.01 and Update deactivates the root. Without animation, the section and root are
    /// hidden only if the root is active.
    /// </summary>
    public void Dismiss()
    {
        if (mUseAnim)
        {
            if (mRootScaleYEase.Get() == 1f)
            {
                mLastCat.Dismiss(0f);
                mRootScaleYEase.To(0.01f, 0.3f, new CustomEase.EaseVal.EaseEq(CustomEase.EaseFunc.ExpoIn));
            }
        }
        else if (mRootGo.activeSelf)
        {
            mLastCat.Dismiss(0f);
            mRootGo.SetActive(false);
        }
    }

    /// <summary>
    /// The open ease sets a uniform x/y scale, and dimmer alpha (up to about 0.5) and wrapper alpha
    /// follow its directional progress. The overlay ease is stepped only on frames when the zoom
    /// ease's Step returns false. The card section steps every frame, whatever mUseAnim is.
    /// </summary>
    private void Update()
    {
        if (mUseAnim)
        {
            float progress;
            if (mRootScaleYEase.Step())
            {
                progress = mRootScaleYEase.GetDirectionalProgress();
                mRootScale.y = (mRootScale.x = mRootScaleYEase.Get());
                mWrapperTran.localScale = mRootScale;
                mDimmerColor.a = 0.5019608f * progress;
                mDimmerWidget.color = mDimmerColor;
                mWrapperWidget.alpha = progress;
                // Fully closed: deactivate, so the next Show starts again from 0.01.
                if (mRootScale.y == 0.01f)
                {
                    mRootGo.SetActive(false);
                }
                else if (mRootScale.y == 1f)
                {
                    // Fully open: begin the section fade with the length SetData stored.
                    mLastCat.StartAnim();
                }
            }
            float iconScale;
            if (mCardIconLEase.Step())
            {
                iconScale = mCardIconLEase.Get();
                float iconProgress = mCardIconLEase.GetDirectionalProgress();
                // Scale follows the eased value: a laid-out scale of 1 gives 1.0075 at 0.01 and
                // 1.75 at 1.
                Vector3 localScale = mCardIconLOrgScale + (Vector3.one * 1.75f - mCardIconLOrgScale) * iconScale;
                mCardIconLTran.localScale = localScale;
                // Position and rotation follow progress instead, moving the card to the local
                // origin and turning it up to -90 degrees about z.
                Vector3 localPosition = mCardIconLOrgPos + (Vector3.zero - mCardIconLOrgPos) * iconProgress;
                mCardIconLTran.localPosition = localPosition;
                Quaternion localRotation = Quaternion.AngleAxis(-90f * iconProgress, Vector3.forward);
                mCardIconLTran.localRotation = localRotation;
                // Zoom finished: hand over to the overlay fade-in.
                if (iconScale == 1f)
                {
                    mCardIconLL.gameObject.SetActive(true);
                    mCardIconLLEase.To(1f, 0.3f, new CustomEase.EaseVal.EaseEq(CustomEase.EaseFunc.ExpoOut));
                }
            }
            else if (mCardIconLLEase.Step())
            {
                float iconLLValue = mCardIconLLEase.Get();
                float iconLLProgress = mCardIconLLEase.GetDirectionalProgress();
                mCardIconLLColor.a = iconLLProgress;
                mCardIconLL.color = mCardIconLLColor;
                // Overlay fully faded: hide it and shrink the card back to rest over 0.2.
                if (iconLLValue == 0.01f)
                {
                    mCardIconLL.gameObject.SetActive(false);
                    mCardIconLEase.To(0.01f, 0.2f, new CustomEase.EaseVal.EaseEq(CustomEase.EaseFunc.ExpoOut));
                }
            }
        }
        mCategoryWeapon.Step();
    }

    /// <summary>
    /// Every ease rests at 0.01, the wrapper scale is 0.01 with z kept at 1, the dimmer is fully
    /// transparent and animation is on.
    /// </summary>
    public MenuCommonMiscStatus()
        : base()
    {
        mCardIconLEase = new CustomEase.EaseVal(0.01f, null);
        mCardIconLOrgPos = Vector3.zero;
        mCardIconLOrgScale = Vector3.zero;
        mCardIconLLColor = Color.white;
        mCardIconLLEase = new CustomEase.EaseVal(0.01f, null);
        mRootScale = new Vector3(0.01f, 0.01f, 1f);
        mRootScaleYEase = new CustomEase.EaseVal(0.01f, null);
        mDimmerColor = new Color(0f, 0f, 0f, 0f);
        mUseAnim = true;
    }
}
/// <summary>
/// Singleton that persists across scene loads. It finds the card panel component on
/// Camera/SystemPanel and forwards SetData to it.
/// </summary>
public class CommonMiscStatus : MonoSingleton<CommonMiscStatus>
{
    /// <summary>
    /// Static, so one lookup serves every instance.
    /// </summary>
    private static MenuCommonMiscStatus mMenuCommonMiscStatus;

    private void Awake()
    {
        Dorbetor.Scene.DontDestroyOnLoad(base.transform.gameObject);
        // Unity's overloaded comparison treats a destroyed component as null, so the lookup runs
        // again if the panel was destroyed.
        if (!(mMenuCommonMiscStatus != null))
        {
            GameObject systemPanel = GameObject.Find("Camera/SystemPanel");
            mMenuCommonMiscStatus = systemPanel.transform.Find("MenuCommonMiscStatus").GetComponent<MenuCommonMiscStatus>();
        }
    }

    public void SetData(CardData cardData)
    {
        mMenuCommonMiscStatus.SetData(cardData);
    }
}
/// <summary>
/// Player profile panel. It binds the friend-action buttons and status blocks under the wrapper,
/// then opens and closes with the same scale, dimmer and wrapper-alpha animation as the card panel.
/// </summary>
public class MenuCommonUserStatus : MonoBehaviour
{
    /// <summary>
    /// Shows one of three mutually exclusive friend buttons. The chat button is bound here but
    /// never toggled.
    /// </summary>
    private class FriendAction
    {
        public enum Act
        {
            None,
            LimitReached,
            FriendRequesting,
            Unfriend
        }

        private GameObject mLimitReachedBtn;

        private GameObject mFriendRequestingBtn;

        private GameObject mUnfriendBtn;

        private GameObject mChatBtn;

        /// <summary>
        /// Current mode, None by default, which matches the construction state with all three
        /// buttons hidden.
        /// </summary>
        private Act mAct;

        public FriendAction(Transform root)
        {
            mLimitReachedBtn = root.SafeFind("FriendActions/LimitReachedBtn").gameObject;
            EventListener.Get(mLimitReachedBtn).mOnClick = LimitReachedBtnClicked;
            mLimitReachedBtn.SetActive(false);
            mFriendRequestingBtn = root.SafeFind("FriendActions/FriendRequestingBtn").gameObject;
            EventListener.Get(mFriendRequestingBtn).mOnClick = FriendRequestingBtnClicked;
            mFriendRequestingBtn.SetActive(false);
            mUnfriendBtn = root.SafeFind("FriendActions/UnfriendBtn").gameObject;
            EventListener.Get(mUnfriendBtn).mOnClick = UnfriendBtnClicked;
            mUnfriendBtn.SetActive(false);
            mChatBtn = root.SafeFind("FriendActions/ChatBtn").gameObject;
            EventListener.Get(mChatBtn).mOnClick = ChatBtnClicked;
        }

        /// <summary>
        /// Setting the same mode again does nothing. None records the mode but leaves the buttons
        /// as they were, so going from Unfriend to None keeps Unfriend visible.
        /// </summary>
        public void SetAct(Act act)
        {
            if (mAct != act)
            {
                mAct = act;
                switch (mAct)
                {
                    case Act.None:
                        break;
                    case Act.LimitReached:
                        mLimitReachedBtn.SetActive(true);
                        mFriendRequestingBtn.SetActive(false);
                        mUnfriendBtn.SetActive(false);
                        break;
                    case Act.FriendRequesting:
                        mLimitReachedBtn.SetActive(false);
                        mFriendRequestingBtn.SetActive(true);
                        mUnfriendBtn.SetActive(false);
                        break;
                    case Act.Unfriend:
                        mLimitReachedBtn.SetActive(false);
                        mFriendRequestingBtn.SetActive(false);
                        mUnfriendBtn.SetActive(true);
                        break;
                }
            }
        }

        /// <summary>
        /// Each click handler here only logs its own name.
        /// </summary>
        private void LimitReachedBtnClicked(GameObject go)
        {
            Debug.Log("LimitReachedBtnClicked");
        }

        private void FriendRequestingBtnClicked(GameObject go)
        {
            Debug.Log("FriendRequestingBtnClicked");
        }

        private void UnfriendBtnClicked(GameObject go)
        {
            Debug.Log("UnfriendBtnClicked");
        }

        private void ChatBtnClicked(GameObject go)
        {
            Debug.Log("ChatBtnClicked");
        }
    }

    /// <summary>
    /// Binds the name, id, level and last-seen labels. SetData writes them, using ToString on the
    /// id, level and login time.
    /// </summary>
    private class PlayerStatus
    {
        private UILabel mNameText;

        private UILabel mIdText;

        private UILabel mLvText;

        private UILabel mLastSeenText;

        public PlayerStatus(Transform root)
        {
            mNameText = root.SafeFind("PlayerStatus/PlayerNameField/Text").GetComponent<UILabel>();
            mIdText = root.SafeFind("PlayerStatus/IdField/Text").GetComponent<UILabel>();
            mLvText = root.SafeFind("PlayerStatus/PlayerLvField/Text").GetComponent<UILabel>();
            mLastSeenText = root.SafeFind("PlayerStatus/LastSeenField/Text").GetComponent<UILabel>();
        }

        public void SetData(PlayerData.Detail detail)
        {
            mNameText.text = detail.name;
            mIdText.text = detail.id.ToString();
            mLvText.text = detail.level.ToString();
            mLastSeenText.text = detail.lastLoginTime.ToString();
        }
    }

    private class CharacterStatus
    {
        private UILabel mTopText;

        private UILabel mAText;

        private UILabel mBText;

        private UILabel mCText;

        private UILabel mDText;

        private UILabel mEText;

        private UILabel mFText;

        private UILabel mGText;

        private UILabel mHText;

        public CharacterStatus(Transform root)
        {
            mTopText = root.SafeFind("CharacterStatus/TopField/Text").GetComponent<UILabel>();
            mAText = root.SafeFind("CharacterStatus/AField/Text").GetComponent<UILabel>();
            mBText = root.SafeFind("CharacterStatus/BField/Text").GetComponent<UILabel>();
            mCText = root.SafeFind("CharacterStatus/CField/Text").GetComponent<UILabel>();
            mDText = root.SafeFind("CharacterStatus/DField/Text").GetComponent<UILabel>();
            mEText = root.SafeFind("CharacterStatus/EField/Text").GetComponent<UILabel>();
            mFText = root.SafeFind("CharacterStatus/FField/Text").GetComponent<UILabel>();
            mGText = root.SafeFind("CharacterStatus/GField/Text").GetComponent<UILabel>();
            mHText = root.SafeFind("CharacterStatus/HField/Text").GetComponent<UILabel>();
        }

        public void SetData(PlayerData.Detail detail)
        {
        }
    }

    /// <summary>
    /// Shows the player's message and requests the large actor image into mCardIconL through
    /// TextureAssetCallBack.
    /// </summary>
    private class CardStatus
    {
        private UILabel mDialogBubbleText;

        private UITexture mCardIconL;

        public CardStatus(Transform root)
        {
            mDialogBubbleText = root.SafeFind("DialogBubble/Text").GetComponent<UILabel>();
            mCardIconL = root.SafeFind("CardIconL").GetComponent<UITexture>();
        }

        public void SetData(PlayerData.Detail detail)
        {
            mDialogBubbleText.text = detail.message;
            TextureAssetCallBack textureAssetCallBack = new TextureAssetCallBack(ref mCardIconL, detail.actorIconL, null);
        }
    }

    private bool mIsInitialised;

    private GameObject mRootGo;

    private Transform mWrapperTran;

    private UIWidget mWrapperWidget;

    private Transform mRootTran;

    private GameObject mCloseBtn;

    private FriendAction mFriendAction;

    private PlayerStatus mPlayerStatus;

    private CharacterStatus mCharacterStatus;

    private CardStatus mCardStatus;

    private UIWidget mDimmerWidget;

    /// <summary>
    /// Animation switch; when it is off, the panel shows and hides instantly.
    /// </summary>
    private bool mUseAnim = true;

    private Color mDimmerColor = new Color(0f, 0f, 0f, 0f);

    private Vector3 mRootScale = new Vector3(0.01f, 0.01f, 1f);

    /// <summary>
    /// Open ease shared by SetData and Dismiss, resting at 0.01.
    /// </summary>
    private CustomEase.EaseVal mRootScaleYEase = new CustomEase.EaseVal(0.01f, null);

    /// <summary>
    /// Same pattern as the card panel's Awake: setup happens once, SetData calls Awake when needed,
    /// and every call ends with the root hidden.
    /// </summary>
    private void Awake()
    {
        if (mRootGo == null)
        {
            GameObject systemPanel = GameObject.Find("Camera/SystemPanel");
            mRootTran = systemPanel.transform.Find("MenuCommonUserStatus");
            mRootGo = mRootTran.gameObject;
            mRootGo.SetActive(true);
            mWrapperTran = mRootTran.SafeFind("Wrapper");
            mWrapperWidget = mWrapperTran.GetComponent<UIWidget>();
            mDimmerWidget = mRootTran.SafeFind("Dimmer").GetComponent<UIWidget>();
            mCloseBtn = mWrapperTran.SafeFind("CloseBtn").gameObject;
            EventListener.Get(mCloseBtn).mOnClick = CloseBtnClicked;
            mFriendAction = new FriendAction(mWrapperTran);
            mPlayerStatus = new PlayerStatus(mWrapperTran);
            mCharacterStatus = new CharacterStatus(mWrapperTran);
            mCardStatus = new CardStatus(mWrapperTran);
            if (mUseAnim)
            {
                mWrapperTran.localScale = mRootScale;
                mDimmerWidget.color = mDimmerColor;
            }
        }
        mRootGo.SetActive(false);
    }

    private void CloseBtnClicked(GameObject go)
    {
        Dismiss();
    }

    /// <summary>
    /// Fills each block from status.playerDetail, always sets the friend mode to FriendRequesting,
    /// shows the root and starts growing the wrapper. Unlike the card panel, no end-value check
    /// comes before the ease starts.
    /// </summary>
    public void SetData(UserStatus status)
    {
        if (mRootGo == null)
        {
            Awake();
        }
        mPlayerStatus.SetData(status.playerDetail);
        mCharacterStatus.SetData(status.playerDetail);
        mCardStatus.SetData(status.playerDetail);
        mFriendAction.SetAct(FriendAction.Act.FriendRequesting);
        mRootGo.SetActive(true);
        if (mUseAnim)
        {
            mRootScaleYEase.To(1f, 0.3f, new CustomEase.EaseVal.EaseEq(CustomEase.EaseFunc.BackOut));
        }
    }

    /// <summary>
    /// Starts the shrink from whatever value the ease has. Update deactivates the root once the
    /// scale is exactly 0.01.
    /// </summary>
    public void Dismiss()
    {
        if (mUseAnim)
        {
            mRootScaleYEase.To(0.01f, 0.3f, new CustomEase.EaseVal.EaseEq(CustomEase.EaseFunc.ExpoIn));
        }
        else
        {
            mRootGo.SetActive(false);
        }
    }

    /// <summary>
    /// Steps the open ease only with animation on. Dimmer alpha (up to about 0.5) and wrapper alpha
    /// follow directional progress, while x and y scale follow the eased value.
    /// </summary>
    private void Update()
    {
        if (mUseAnim && mRootScaleYEase.Step())
        {
            float directionalProgress = mRootScaleYEase.GetDirectionalProgress();
            mRootScale.y = mRootScaleYEase.Get();
            mRootScale.x = mRootScale.y;
            mWrapperTran.localScale = mRootScale;
            mDimmerColor.a = 0.5019608f * directionalProgress;
            mDimmerWidget.color = mDimmerColor;
            mWrapperWidget.alpha = directionalProgress;
            if (mRootScale.y == 0.01f)
            {
                mRootGo.SetActive(false);
            }
        }
    }
}
/// <summary>
/// Singleton that persists across scene loads and forwards SetData to the profile panel, using the
/// same lookup as CommonMiscStatus.
/// </summary>
public class CommonUserStatus : MonoSingleton<CommonUserStatus>
{
    private static MenuCommonUserStatus mMenuCommonUserStatus;

    private void Awake()
    {
        Dorbetor.Scene.DontDestroyOnLoad(base.transform.gameObject);
        if (!(mMenuCommonUserStatus != null))
        {
            GameObject systemPanel = GameObject.Find("Camera/SystemPanel");
            mMenuCommonUserStatus = systemPanel.transform.Find("MenuCommonUserStatus").GetComponent<MenuCommonUserStatus>();
        }
    }

    public void SetData(UserStatus status)
    {
        mMenuCommonUserStatus.SetData(status);
    }
}
/// <summary>
/// Menu screen whose two button callbacks go straight to the CommonWindow singleton.
/// </summary>
public class MenuCommonWindow : MenuBase
{
    public void OnClickBtn1()
    {
        MonoSingleton<CommonWindow>.GetInstance().OnClickBtn1();
    }

    public void OnClickBtn2()
    {
        MonoSingleton<CommonWindow>.GetInstance().OnClickBtn2();
    }
}
