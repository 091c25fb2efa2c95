/*
 * Builds a gacha effect description from six popup lists and plays it, or shows a new-cast
 * animation, as a test screen. StartGacha reads the popups into a GachaEffectData, starts the
 * animation coroutine and hides the popups' parent panel; FinishAnime is passed as the callback
 * and shows that panel again. StartNewCast spawns the cast animation under this object in the same
 * way. Update destroys it on a click once its animation has stopped, then restores the panel.
 */
using UnityEngine;

public class GachaTestController : MonoBehaviour
{
	public Texture dispTexture;
    public GachaAnimeController m_animeCtrl;
    public GameObject m_newCastAnimePrefab;
    public UIPopupList[] m_popupList;
    GameObject m_newCastAnime;

    public void StartGacha()
    {
        GachaEffectData gachaEffectData = new GachaEffectData();

        // Slot 0 is the rarity for target panels and slot 1 for the others; a popup value that
        // matches no case leaves both at the enum's default value.
        CardData.RARITY[] forceRarity = new CardData.RARITY[2];
        bool isRandomRarity = false;
        switch (m_popupList[0].value)
        {
	        case "UR":
		        forceRarity[0] = CardData.RARITY.UR;
		        forceRarity[1] = CardData.RARITY.R;
		        break;
	        case "SR":
		        forceRarity[0] = CardData.RARITY.SR;
		        forceRarity[1] = CardData.RARITY.R;
		        break;
	        case "R":
		        forceRarity[0] = CardData.RARITY.R;
		        forceRarity[1] = CardData.RARITY.R;
		        break;
	        case "N&R":
		        forceRarity[0] = CardData.RARITY.R;
		        forceRarity[1] = CardData.RARITY.N;
		        break;
	        case "N":
		        forceRarity[0] = CardData.RARITY.N;
		        forceRarity[1] = CardData.RARITY.N;
		        break;
	        case "Random":
		        isRandomRarity = true;
		        break;
        }

        // ガチャタイプ
        switch (m_popupList[5].value)
        {
	        case "Free":
		        gachaEffectData.gachaType = GachaData.TYPE.FREE;
		        break;
	        case "Jewel":
		        gachaEffectData.gachaType = GachaData.TYPE.JEWEL;
		        break;
        }

        // ボード演出
        gachaEffectData.isBoardHighColor = (m_popupList[1].value == "Board-ON");
        // めくり演出
        gachaEffectData.mekuriEffectType = int.Parse(m_popupList[2].value);
        // パネルの枚数
        int effectNum = int.Parse(m_popupList[4].value);
        // Panels get a countdown index, so for five panels the values passed are 5, 4, 3, 2, 1.
        // The int.Parse calls above throw if the popup text is not a number.
        for (int i = 0; i < effectNum; ++i)
        {
            bool isTarget = (i == (effectNum / 2));
            isTarget = true;// 当分ユニーク演出固定
            CardData.RARITY rarity = CardData.RARITY.N;
            if (isRandomRarity)
            {
                // Random.Range with integer bounds excludes the upper bound, so the cast value is
                // 1 to 4.
                rarity = (CardData.RARITY)Random.Range(1, 5);
            }
            else
            {
                // The target panel takes slot 0 and every other panel takes slot 1.
                rarity = (isTarget) ? forceRarity[0] : forceRarity[1];
            }
            // The last argument is true only for a non-random rarity on a target panel of the
            // jewel type with "Spot-ON" chosen.
            gachaEffectData.cardEffectData.Add(
                 GachaCardEffectData.GetDummy(effectNum - i, rarity,
                (!isRandomRarity && isTarget && gachaEffectData.gachaType == GachaData.TYPE.JEWEL && (m_popupList[3].value == "Spot-ON"))
                ));
        }
        StartCoroutine(m_animeCtrl.PlayGacha(gachaEffectData, FinishAnime));

        // The popup panel stays hidden until the animation calls FinishAnime.
        m_popupList[0].transform.parent.gameObject.SetActive(false);
    }
    void FinishAnime()
    {
        m_popupList[0].transform.parent.gameObject.SetActive(true); ;
    }

    public void StartNewCast()
    {
        m_newCastAnime = (GameObject)GameObject.Instantiate(m_newCastAnimePrefab);
        m_newCastAnime.transform.parent = this.transform;
        m_newCastAnime.transform.localPosition = Vector3.zero;
        m_newCastAnime.transform.localScale = Vector3.one;
        m_newCastAnime.transform.Find("CharaN").GetComponent<UITexture>().mainTexture = this.dispTexture;
        m_newCastAnime.transform.Find("CharaB").GetComponent<UITexture>().mainTexture = this.dispTexture;
        m_newCastAnime.gameObject.SetActive(true);
        m_popupList[0].transform.parent.gameObject.SetActive(false);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (m_newCastAnime != null)
            {
                // Clicks during playback are ignored; the instance is destroyed only after its
                // animation has stopped.
                if (!m_newCastAnime.animation.isPlaying)
                {
                    Destroy(m_newCastAnime);
                    m_popupList[0].transform.parent.gameObject.SetActive(true); ;
                }
            }
        }
    }
}
