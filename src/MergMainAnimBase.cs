/*
 * Plays the card merge animation and then hands control to the result screen. Setting must run
 * before the object is enabled: it resolves the base and material cards and stores the result and
 * the skill-up flag. OnEnable uses the result to pick the SUCCESS or AMAZING animation set and
 * works out whether the base card is at max level. TextureSetting then fills the material slots
 * and the target image. When the flush-target texture finishes loading the animation begins, its
 * end starts the white fade, and OnFinishedFadeToResult resets the slots, may play a voice and
 * sets the controller to MERG_RESULT.
 */
using System.Collections.Generic;
using UnityEngine;

public class MergMainAnimBase : MonoBehaviour {
    /// <summary>
    /// Used as the index into both particle and animateMngr: 0 is the success set and 1 is the
    /// amazing set.
    /// </summary>
    private enum MERG_RESULT_TYPE {
        SUCCESS, AMAZING
    }

    public CardMainController controller;
    public TweenAlpha whiteFillter;
    public GameObject[] particle;
    public AnimateMngr[] animateMngr;


    public int debugId;
    private AnimateMngr m_currentAnimateMngr;
    /// <summary>
    /// Maps material order to slot number: the first material goes to Line_4, the second to Line_5,
    /// the third to Line_3, and so on.
    /// </summary>
    private int[] SHOW_MATERIAL_PRIORITY = { 4, 5, 3, 6, 2, 7, 1, 8, 0, 9 };


    private UITexture[] m_mergMember;
    private UITexture m_mergTarget;

    private bool m_levelMax_flag;
    private bool m_skillUp_flag;
    private CardData m_BaseCardData;
    private List<CardData> m_MaterialCardData;
    private OrderData.TRAIN_RESULT k_MergResult;

    /// <summary>
    /// Unused assets are unloaded before the new card textures are requested.
    /// </summary>
    public void Setting(ulong _baseCardDataId, List<ulong> _materialCardDataId, OrderData.TRAIN_RESULT _result, bool _skillUp = false) {
		// ------------------
		// 再生前にテクスチャを解放する
		// ------------------
		AssetbundleLoader.UnloadUnusedAssets();
		
        m_BaseCardData = Singleton<UserStatus>.GetInstance().GetCardData(_baseCardDataId);
        m_MaterialCardData = new List<CardData>();
        foreach(ulong id in _materialCardDataId) {
            CardData card = Singleton<UserStatus>.GetInstance().GetCardData(id);
            m_MaterialCardData.Add(card);
        }

        k_MergResult = _result;
        m_skillUp_flag = _skillUp;
    }

    public void OnEnable() {
        UITexture card = null;
        this.whiteFillter.gameObject.SetActive(false);
        for (int i = 0; i < animateMngr.Length; i++) {
            animateMngr[i].Init();
        }
        // GREAT, NO and PERFECT all share the amazing set. Any other result leaves
        // m_currentAnimateMngr as it was from the previous play.
        switch (k_MergResult) {
            case OrderData.TRAIN_RESULT.SUCCESS:
             particle[(int)MERG_RESULT_TYPE.SUCCESS].transform.SafeFind("particle01/particles_03").gameObject.SetActive(true);
             m_currentAnimateMngr = animateMngr[(int)MERG_RESULT_TYPE.SUCCESS];
                break;
            case OrderData.TRAIN_RESULT.GREAT:
            case OrderData.TRAIN_RESULT.NO:
            case OrderData.TRAIN_RESULT.PERFECT:
                particle[(int)MERG_RESULT_TYPE.AMAZING].transform.SafeFind("particle01/particles_03").gameObject.SetActive(true);
                m_currentAnimateMngr = animateMngr[(int)MERG_RESULT_TYPE.AMAZING];
                break;
        }

        // A card counts as max level when levelNum has reached levelMax. With no base card the
        // flag is false.
        m_levelMax_flag = (m_BaseCardData != null && m_BaseCardData.levelNum >= m_BaseCardData.levelMax);

        TextureSetting();
    }


    private void TextureSetting() {
        UITexture card = null;
        string baseCardFileName = null;
        string[] materialCardFileName = new string[10];

        if(m_BaseCardData != null) {
            baseCardFileName = m_BaseCardData.fileCutin;
            for(int i = 0; i < materialCardFileName.Length; i++) {
                // Slots beyond the number of materials get null and are shown with the transparent
                // blank texture.
                materialCardFileName[i] = (m_MaterialCardData.Count > i) ? m_MaterialCardData[i].fileCutin : null;
            }
        }
        else {
            baseCardFileName = "card_c_10001";
            for(int i = 0; i < materialCardFileName.Length; i++) {
                materialCardFileName[i] = "card_c_10001";

            }
        }
        for(int i = 0; i < 10; i++) {
            int idx = SHOW_MATERIAL_PRIORITY[i];
            card = m_currentAnimateMngr.transform.SafeFind("Group_0/BgBase/Line_" + idx.ToString() + "/TexChara_" + idx.ToString()).GetSafeComponent<UITexture>();
            if(materialCardFileName[i] != null) {
            
                new TextureAssetCallBack(ref card, materialCardFileName[i]);
            }
            else {
                card.mainTexture = (Texture)Resources.Load("ARPG/Menu/card_blank_transparency");
            }
        }

        // At max level every order in a group above 0 is marked isThrough. OnFinishedFadeToResult
        // clears the mark again.
        if(m_levelMax_flag) {
            for(int i = 0; i < m_currentAnimateMngr.orderList.Length; i++) {
                if(m_currentAnimateMngr.orderList[i].groupId > 0) {
                    m_currentAnimateMngr.orderList[i].isThrough = true;
                }
            }
        }

        card = m_currentAnimateMngr.transform.SafeFind("Group_1/Target").GetSafeComponent<UITexture>();
        new TextureAssetCallBack(ref card, baseCardFileName);
        card = m_currentAnimateMngr.transform.SafeFind("Group_1/Target/FlushTarget").GetSafeComponent<UITexture>();
        // Only this load has a callback, so the animation starts once the flush-target texture has
        // loaded.
        new TextureAssetCallBack(ref card, baseCardFileName, OnFinishedTextureLoad);
        Transform trans = m_currentAnimateMngr.transform.FindChild("Group_1/Amazing");
        if(trans != null) {
            trans.GetSafeComponent<NguiPrefabWrapper>().Create();
        }

    }

    private void OnFinishedTextureLoad(UITexture _tex) {
        m_currentAnimateMngr.Begin(new EventDelegate.Callback(OnFinishedAnimate));
    }

    /// <summary>
    /// The fade is rewound before each play so it always starts from the beginning.
    /// </summary>
    public void OnFinishedAnimate() {
        whiteFillter.ResetToBeginning();
        whiteFillter.gameObject.SetActive(true);
        whiteFillter.PlayForward();

    }

    public void OnFinishedFadeToResult() {

        if (m_levelMax_flag) {
            for (int i = 0; i < m_currentAnimateMngr.orderList.Length; i++) {
                if (m_currentAnimateMngr.orderList[i].groupId > 0) {
                    m_currentAnimateMngr.orderList[i].isThrough = false;
                }
            }
        }

        // Every slot is blanked, its tweeners disabled and moved to x = -1280, so the next play
        // starts from a clean state.
        for(int i = 0; i < 10; i++) {
            int idx = SHOW_MATERIAL_PRIORITY[i];
			UITexture uiTexture = m_currentAnimateMngr.transform.SafeFind("Group_0/BgBase/Line_" + idx.ToString() + "/TexChara_" + idx.ToString()).GetSafeComponent<UITexture>();
			uiTexture.mainTexture = (Texture)Resources.Load("ARPG/Menu/card_blank_transparency");
			// TweenPositionアニメを殺して、座標を-1280にしておく
			UITweener[] uiTweeners = uiTexture.transform.GetComponents<UITweener>();
			foreach (var item in uiTweeners) {
				item.enabled = false;
			}
			uiTexture.gameObject.transform.localPosition = new Vector3(-1280f, 0, 0);
		}

        m_currentAnimateMngr.Clear();


        // A voice plays unless the card is at max level without a skill-up, and only for main or
        // collaboration characters. Any result other than SUCCESS uses the SKILL_UP voice, and
        // SUCCESS uses SKILL_KEEP.
        if (m_levelMax_flag == false || m_skillUp_flag == true) { // 覚醒演出ではボイスを当てない
            if (m_BaseCardData != null) {
                if (m_BaseCardData.isMainCharacter == true || m_BaseCardData.isCollaboCharacter == true) {
					AdxSoundManager.GetInstance(true).PlayVoice(
						m_BaseCardData.characterId
						, k_MergResult != OrderData.TRAIN_RESULT.SUCCESS ? (int)MasterDataTable.VOICE_TYPE.SKILL_UP : (int)MasterDataTable.VOICE_TYPE.SKILL_KEEP
						, "sv_");
				}
			}
		}

        if (controller != null) {
            controller.Mode = CardMainController.MODE.MERG_RESULT;
        }
    }
}
