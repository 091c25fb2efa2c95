/*
 * Plays a card awakening sequence for three cards: a base card, a material card and the result
 * card. Card data must be set through Setting or SettingLocal before the object is enabled.
 * OnEnable reads that data at once: it hides the white fill, initialises every animator, selects
 * the first one and requests all textures. The last texture request carries a callback that starts
 * the selected animator, and when the animation ends the white fill fades in.
 * OnFinishedFadeToResult then clears the animator, hands over to the controller's result mode or
 * deactivates the object, and may play a character voice.
 */
using System;
using UnityEngine;

public class AwakeMainAnimBase : MonoBehaviour
{

    /// <summary>
    /// 変更する画像群
    /// </summary>
    [Serializable]
    public class AWAKE_TEX
    {
        /// <summary>
        /// Each card's Bg, Chara and Frame slots are filled with that card's fileIconL, and its
        /// standalone chara slot with fileCutin (see TextureSetting).
        /// </summary>
        public UITexture baseCardBg = null;
        public UITexture baseCardChara = null;
        public UITexture baseCardFrame = null;
        public UITexture baseChara = null;

        public UITexture tgtCardBg = null;
        public UITexture tgtCardChara = null;
        public UITexture tgtCardFrame = null;
        public UITexture tgtChara = null;

        public UITexture resultCardBg = null;
        public UITexture resultCardChara = null;
        public UITexture resultCardFrame = null;
        public UITexture resultChara = null;
        public UITexture resultShadow = null;
    }

    public AWAKE_TEX awakeTex;


    // 管理する上位クラス
    public CardMainController controller;
    // アニメーター
    public AnimateMngr[] animateMngr;
    // 真っ白フィルを
    public TweenAlpha whiteFillter;

    // 開発用ブレイク用ID
    public int debugId;

    // 現在のアニメーターの選択
    private AnimateMngr m_currentAnimateMngr;

    private UITexture m_mergMember;
    private UITexture m_mergTarget;

    // 基本取得セット
    private CardData m_BaseCardData, m_MaterialCardData, m_ResultCardData;

    /// <summary>
    /// Base and material cards are looked up by id in the user's card data, while the result card
    /// is used exactly as passed in.
    /// </summary>
    public void Setting(ulong _baseCardDataId, ulong _materialCardDataId, CardData _resultCardData)
    {
        m_BaseCardData = Singleton<UserStatus>.GetInstance().GetCardData(_baseCardDataId);
        m_MaterialCardData = Singleton<UserStatus>.GetInstance().GetCardData(_materialCardDataId);
        m_ResultCardData = _resultCardData;
    }

    /// <summary>
    /// ローカルのテスト用設定
    /// </summary>
    public void SettingLocal()
    {
        m_BaseCardData = CardData.getTestData();
        m_MaterialCardData = CardData.getTestData();
        m_ResultCardData = CardData.getTestData();
    }
    
    public void OnEnable()
    {
        // 白塗りつぶしを一度消す
        whiteFillter.gameObject.SetActive(false);

        // アニメートリストをそれぞれ初期化
        for (int i = 0; i < animateMngr.Length; ++i)
        {
            animateMngr[i].Init();
        }

        // 現在のアニメータを決定
        m_currentAnimateMngr = animateMngr[0];

        // テクスチャ設定
        TextureSetting();
    }

    /// <summary>
    /// テクスチャ設定
    /// </summary>
    void TextureSetting()
    {
        // All three card-face slots of a card get the same large icon file; only the standalone
        // chara slots use the cut-in image.
        new TextureAssetCallBack(ref awakeTex.baseCardBg, m_BaseCardData.fileIconL);
        new TextureAssetCallBack(ref awakeTex.baseCardChara, m_BaseCardData.fileIconL);
        new TextureAssetCallBack(ref awakeTex.baseCardFrame, m_BaseCardData.fileIconL);
        new TextureAssetCallBack(ref awakeTex.baseChara, m_BaseCardData.fileCutin);

        new TextureAssetCallBack(ref awakeTex.tgtCardBg, m_MaterialCardData.fileIconL);
        new TextureAssetCallBack(ref awakeTex.tgtCardChara, m_MaterialCardData.fileIconL);
        new TextureAssetCallBack(ref awakeTex.tgtCardFrame, m_MaterialCardData.fileIconL);
        new TextureAssetCallBack(ref awakeTex.tgtChara, m_MaterialCardData.fileCutin);

        new TextureAssetCallBack(ref awakeTex.resultCardBg, m_ResultCardData.fileIconL);
        new TextureAssetCallBack(ref awakeTex.resultCardChara, m_ResultCardData.fileIconL);
        new TextureAssetCallBack(ref awakeTex.resultCardFrame, m_ResultCardData.fileIconL);
        new TextureAssetCallBack(ref awakeTex.resultChara, m_ResultCardData.fileCutin);

        // 作成後にアニメーションをするために最後の画像を指定して、ロードが終わったらアニメーションさせる
        new TextureAssetCallBack(ref awakeTex.resultShadow, m_ResultCardData.fileCutin, OnFinishedTextureLoad);
    }

    /// <summary>
    /// 画像ローのが終わったら呼ばれる
    /// </summary>
    void OnFinishedTextureLoad(UITexture _tex)
    {
        // Starts the current animator from the texture callback and passes OnFinishedAnimate, so
        // the white fill follows the animation; the texture argument is ignored.
        m_currentAnimateMngr.Begin(OnFinishedAnimate);
    }

    /// <summary>
    /// リザルトに経っていく
    /// </summary>
    public void OnFinishedFadeToResult()
    {
        // 現在のアニメーターをクリア
        m_currentAnimateMngr.Clear();

        // Without a controller to take over, the object deactivates itself so the sequence does
        // not play again.
        if (this.controller != null)
        {
            //  コントローラーがあれば、モードを変更(止められるならこちらに)
            this.controller.Mode = CardMainController.MODE.AWAKE_RESULT;
        }
        else
        {
            // 無限に再生されたらうざいので切る
            this.gameObject.SetActive(false);
        }

        // メインキャラの場合、ボイスを鳴らす
        bool isVoiceMainChara = this.m_ResultCardData.isMainCharacter || this.m_ResultCardData.isCollaboCharacter;
        // The voice plays only for main or collaboration characters, after the mode change or
        // deactivation above.
        if (isVoiceMainChara) 
		{
			AdxSoundManager.GetInstance().PlayVoice(this.m_ResultCardData.characterId, 503, "sv_");
		}
    }

    public void OnFinishedAnimate()
    {
        // 真っ白の画面を描画
        whiteFillter.ResetToBeginning();
        // Rewinding first makes the fade start from its beginning on each run; OnEnable hid the
        // fill and it is shown again only here.
        whiteFillter.gameObject.SetActive(true);
        whiteFillter.PlayForward();
    }
}
