/*
 * Runs the gacha draw presentation for one draw result. Init must run before the object is
 * enabled: it queues background and profile textures plus three asset bundles per card, rolls a
 * board effect from the highest rarity, and gives each card a sheet grade. Enabling starts
 * StartAnimation, which waits for loading and then hands the effect data to the animation
 * controller. When the animation ends, each newly obtained card is shown in its own
 * CardNewbieScene, one per call of OnStorySceneFinish. After that, the controller is switched to
 * RESULT and the stored finish callback runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GachaAnimeBase : GachaBase, CardNewbieSceneInterface {

	public GachaMainController controller;
	public GachaAnimeController m_animeCtrl;
	public TweenAlpha whiteFillter;

	public GameObject CardNewbieScenePrefab;

	public GameObject TweenWatchGuardMask;
	public TweenAlpha mFadeTweenAlpha;
	
	public GameObject m_whiteOut;

	public GameObject m_snsButton;


	/// <summary>
	/// Init sets this to true for FIRSTSET results and nothing here clears it; while true,
	/// OnStorySceneFinish skips the new-card scenes.
	/// </summary>
	private bool m_isFirstSet = false;

	/// <summary>
	/// Stays null until SetFinishedCallback is called, and then both finishing methods only change
	/// the mode.
	/// </summary>
	private EventDelegate m_finishCallback;
	
	private BoxCollider mMainCollider;
	
	private CardNewbieScene m_CardNewbieScene;
	/// <summary>
	/// New cards still waiting for their own scene: Init fills it and OnStorySceneFinish takes
	/// cards from the front.
	/// </summary>
	private List<OrderData.GachaResultData.GetBox> mNewCardList;
	private Hashtable mNewCardTable;

	private TextureLoderWrapper m_textureLoderWrapper = new TextureLoderWrapper();


	private GachaEffectData m_gachaEffectData;

	void Awake()
	{
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Picks an index from percentage weights: it rolls 1 to 100 inclusive and returns the first
	/// index whose running total reaches the roll. For {60, 30, 0, 10}, a roll of 95 passes 60 and
	/// 90 and reaches 100 at index 3. Zero weights are never picked, and index 0 is returned if the
	/// weights sum below the roll.
	/// </summary>
	private int GetRandIndex(int[] tbl) 
	{
		var rand = UnityEngine.Random.Range(1, 100 + 1);

		var prev = 0;
		for (var i = 0; i < tbl.Length; i++)
		{
			prev += tbl[i];
			if (rand <= prev)
			{
				return i;
			}
		}

		return 0;
	}
	
	/// <summary>
	/// めくりえっち抽選
	///
	/// <returns>CardData.RARITY → sheetGradeの抽選配列</returns>
	/// </summary>
	private int[] JudgeMekuriEffect(GachaData.TYPE type, CardData.RARITY _maxRarity, bool isMulti, ref GachaEffectData gachaEffectData) {
		var del = 0;
		
		// Fallback when no branch below matches, for example a type other than the jewel, FREE or
		// FIRSTSET types; gachaEffectData is then left untouched. Each rate array is indexed by
		// sheet grade, and every table here sums to 100, so the roll in Init always lands on a
		// grade.
		var rate = new int[]{ 100,     0,   0,   0 };
		// Unity's integer Range excludes its maximum, so this roll is 1 to 99; UR uses rolls up to
		// 60 and SR uses rolls up to 30 to set isBoardHighColor.
		var rand = UnityEngine.Random.Range(1, 100);

		var isJewelType =
			type == GachaData.TYPE.JEWEL ||
			type == GachaData.TYPE.TOLL_JEWEL;
		
		if(isJewelType) {

			if (_maxRarity == CardData.RARITY.UR) {
				if (rand <= 60) {
					gachaEffectData.isBoardHighColor = true;
					// The third weight is 0, so case 2 is never reached and only effect types 3
					// and 2 come out here.
					del = GetRandIndex(new int[]{ 55, 45, 0 });
					switch (del) {
					case 0: 
						gachaEffectData.mekuriEffectType =3;
						rate = new int[] {0,    0,       0,      100};
						break; // UR SSRIP
					case 1: 
						gachaEffectData.mekuriEffectType =2;
						rate = new int[] {0,    0,      40,    60}; 
						break; // UR SSR
					case 2: 
						gachaEffectData.mekuriEffectType =1;
						rate = new int[] {0,    0,      20,    80}; 
						break; // SSUR
					}
					
				} else {
					gachaEffectData.isBoardHighColor = false;
					// Example: a roll of 95 passes 60 and 90 and reaches 100 at index 3, giving
					// effect type 0 with grade weights 60/30/10 over indexes 1 to 3.
					del = GetRandIndex(new int[]{ 60, 30, 0, 10 });
					switch (del) 
					{
					// -------------------------------------------------
					case 0: 
						gachaEffectData.mekuriEffectType =3;
						rate = new int[] { 0,    0,       0,      100 };
						break; /* UR SSRIP */
					case 1: 
						gachaEffectData.mekuriEffectType =2;
						rate = new int[] { 0,    0,       50,     50}; 
						break; /* UR SSR */
					case 2: 
						gachaEffectData.mekuriEffectType =1;
						rate = new int[] { 0,    0,      70,    30};
						break; // SSUR
					case 3: 
						gachaEffectData.mekuriEffectType =0;
						rate = new int[] {0,    60,      30,    10}; 
						break; // REG
					}
				}
				
			} else if (_maxRarity == CardData.RARITY.SR) {
				if (rand <= 30) {

					gachaEffectData.isBoardHighColor = true;
						del = GetRandIndex(new int[]{ 100, 0, 0 });
						switch (del) 
						{
						case 0: 
							gachaEffectData.mekuriEffectType =2;
							rate = new int[] {0,    0,      100,     0 };
							break; 
						case 1: 
							gachaEffectData.mekuriEffectType =1;
							rate = new int[] {0,    0,     100,    0}; 
							break; 
						case 2: 
							gachaEffectData.mekuriEffectType =0;
							rate = new int[] {0,     0,    100,     0}; 
							break;
						}

				} else {

					gachaEffectData.isBoardHighColor = false;
					if (isMulti) {
						// Multi-card draws can reach case 2, and single draws always take case 0.
						del = GetRandIndex(new int[]{ 60, 0, 40 });
                    } else {
                        del = GetRandIndex(new int[]{ 100, 0, 0 });
					}
					
					switch (del) 
					{
					case 0: 
						gachaEffectData.mekuriEffectType =2;
						rate = new int[] {0,     0,   100,     0 };
						break; /* SSR */
					case 1: 
						gachaEffectData.mekuriEffectType =1;
						rate = new int[] {0,     0,   100,     0};
						break; /* SSR */
					case 2: 
						gachaEffectData.mekuriEffectType =0;
						rate = new int[] {0,     80,   20,     0}; 
						break; /* SR */
					}
				}
			} else if (_maxRarity == CardData.RARITY.R) {

				gachaEffectData.isBoardHighColor = false;
				
				gachaEffectData.mekuriEffectType =0;
				rate = new int[] {0,    100,    0,    0}; 
				
			} else if (_maxRarity == CardData.RARITY.N) {
				gachaEffectData.isBoardHighColor = false;
				gachaEffectData.mekuriEffectType =0;
				
				rate = new int[] {100,    0,    0,    0}; 
			}
			
		} else if (type == GachaData.TYPE.FREE) {
			// FREE draws keep effect type 0 and put all weight on the grade index matching the max
			// rarity.
			if (_maxRarity != CardData.RARITY.N) {

				gachaEffectData.isBoardHighColor = false;
				gachaEffectData.mekuriEffectType =0;
				
				switch (_maxRarity) {
				case CardData.RARITY.UR: 
					rate = new int[] { 0,    0,     0,      100 };
					break; 
				case CardData.RARITY.SR: 
					rate = new int[] { 0,    0,      100,   0 };
					break; 
				case CardData.RARITY.R: 
					rate = new int[] { 0,    100,      0,   0 };
					break; 
				}
			} else {
				gachaEffectData.isBoardHighColor = false;
				gachaEffectData.mekuriEffectType =0;
				rate = new int[] { 100,    0,    0,    0 };
			}
        } else if (type == GachaData.TYPE.FIRSTSET) {
            // FIRSTSET always puts all weight on grade index 1.
            gachaEffectData.isBoardHighColor = false;
            gachaEffectData.mekuriEffectType =0;
            rate = new int[] { 0,    100,    0,    0 };
		}

		return rate;
	}

	/// <summary>
	/// Each request raises assetCount and the load callback lowers it, so StartAnimation can wait
	/// for the count to return to zero.
	/// </summary>
	public void LoadAssetBundle(string _string) {
		assetCount += 1;
		AssetbundleLoader.getInstance().Load(_string, FinishLoadAssetBundleCallBack);
	}

	public void FinishLoadAssetBundleCallBack(UnityEngine.Object _object) {
		assetCount -= 1;
	}
	private uint assetCount;

	public void Init(OrderData.GachaResultData _resultData)
	{
		// Resets the loading state so StartAnimation waits only for this draw's assets.
		this.assetCount = 0;
		m_textureLoderWrapper.Clear();
		m_textureLoderWrapper.RequestLoad("gacha_bg_blue");
		m_textureLoderWrapper.RequestLoad("gacha_bg_gray");
		m_textureLoderWrapper.RequestLoad("gacha_bg_red");
		m_textureLoderWrapper.RequestLoad("gacha_bg_yellow");

		foreach(GachaCardEffectData.ProfileOpt opt in GachaCardEffectData.PROFILE_SETTING_LIST) {
			for (int index = 1; index <= 6; index++) //展開画像
			{
				// Requests six images per profile entry, named img_1 through img_6.
				m_textureLoderWrapper.RequestLoad(opt.img + "_" + index);
			}
		}

		m_gachaEffectData = new GachaEffectData();

		mNewCardList = new List<OrderData.GachaResultData.GetBox>();

		m_gachaEffectData.gachaType = _resultData.type;

		{
			CardData.RARITY maxRarity = CardData.RARITY.N;
			foreach(var _cardBox in _resultData.getBox) {

				CardData _cardData = _cardBox.card;
        
				this.LoadAssetBundle(_cardData.fileIconM);
				this.LoadAssetBundle(_cardData.fileIconL);
				this.LoadAssetBundle(_cardData.fileCutin);

				// A card counts as new only at its first occurrence by mstId, so a new card drawn
				// twice gets one newbie scene.
				var isNewCard = _cardBox.isNew
						&& mNewCardList.Find(item => item.card.mstId == _cardBox.card.mstId) == null;
				if (isNewCard) { // 下部でやってる処理をやって良いカードか判定するのに使う
					mNewCardList.Add(_cardBox);
				}

				if (_cardData.rarity > maxRarity) {
					maxRarity = _cardData.rarity;
				}

				// Grade D is a placeholder; the loop after the effect roll overwrites every card's
				// sheetGrade.
				var data = new GachaCardEffectData(_cardBox.index, 
				                                   _cardData, 
				                                   GachaCardEffectData.SheetGrade.D, 
				                                   false, 
				                                   isNewCard);

				m_gachaEffectData.cardEffectData.Add(data);
			}

			Debug.Log("MaxRare:" + maxRarity);

			// More than one card in getBox counts as a multi draw, which changes the SR weights.
			int[] rate = this.JudgeMekuriEffect(_resultData.type, maxRarity, _resultData.getBox.Count > 1 ,ref m_gachaEffectData);

			{
				foreach(var data in m_gachaEffectData.cardEffectData) {
					if (data.card.rarity == maxRarity) {
						// Only max-rarity cards roll a grade: the roll (1 to 99) is reduced by
						// each rate until it fits. With {0, 0, 40, 60} and a roll of 50, indexes 0
						// and 1 take nothing, 50 exceeds 40 and leaves 10, and index 3 is chosen.
						// isSpot marks a grade that differs from the card's own rarity grade.
						var rand = UnityEngine.Random.Range (1, 100);
						for (int index = 0; index < rate.Length; index++) {
							if (rand <= rate[index]) {
								data.sheetGrade = (GachaCardEffectData.SheetGrade)index;
								data.isSpot = !(GachaCardEffectData.Rare2Grade(data.card.rarity) == data.sheetGrade);
								break;

							} else {
								rand -= rate[index];
							}
						}
					} else {
						// Lower-rarity cards get the grade matching their rarity and are never
						// spot cards.
						data.isSpot = false;
						data.sheetGrade = GachaCardEffectData.Rare2Grade(data.card.rarity);
					}				
				}
			}
		}
		// A newbie scene left over from an earlier run is destroyed before the new draw is shown.
		if (m_CardNewbieScene != null)
		{
			Destroy(m_CardNewbieScene.gameObject);
		}
		mMainCollider = this.gameObject.GetComponent<BoxCollider>();

        if (_resultData.type == GachaData.TYPE.FIRSTSET) {
            m_isFirstSet = true;
        }
	}

	/// <summary>
	/// Rebuilds the callback from its target and method name, so the target is expected to be a
	/// MonoBehaviour.
	/// </summary>
	public void SetFinishedCallback(EventDelegate.Callback cb_) {
		m_finishCallback = new EventDelegate();
		m_finishCallback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
	}

	/// <summary>
	/// Each enable starts a fresh presentation, so Init must already have run for this draw.
	/// </summary>
	public void OnEnable()
	{
		StartCoroutine(StartAnimation());
	}

	/// <summary>
	/// アニメーション開始
	/// </summary>
	/// <returns>The animation.</returns>
	IEnumerator StartAnimation()
	{
		if (m_whiteOut) {
			m_whiteOut.SetActive(true);
		}

		// Waits at most 100 frames for textures and asset bundles, then starts anyway even if
		// loading is unfinished.
		var _timeoutCount = 100;
		while ((m_textureLoderWrapper.IsLoading || this.assetCount != 0) && _timeoutCount > 0) {
			_timeoutCount -= 1;
			yield return 0;
		}

		if (m_whiteOut) {
			m_whiteOut.SetActive(false);
		}
		
		// Hides the white filter and the menu's Bg child while the animation plays;
		// OnGachaAnimeFinish and OnFinishedAnimate bring them back.
		whiteFillter.gameObject.SetActive(false);
		if (controller != null && controller.GetMenuCommonDisp() != null) {
			controller.GetMenuCommonDisp().transform.FindChild("Bg").gameObject.SetActive(false);
		}
		// ガチャ演出部へ移行
		StartCoroutine(m_animeCtrl.PlayGacha(m_gachaEffectData, OnGachaAnimeFinish, m_textureLoderWrapper));
	}
	
	/// <summary>
	/// ガチャ演出が終了したらストーリー表示に戻る
	/// </summary>
	public void OnGachaAnimeFinish()
	{
		if (controller != null && controller.GetMenuCommonDisp() != null) {
			controller.GetMenuCommonDisp().transform.FindChild("Bg").gameObject.SetActive(true);
		}

		// This first call starts the new-card sequence.
		OnStorySceneFinish();
	}

	public void OnStorySceneStart()
	{
		//リザルト画面でSNSボタン消す
		if (m_snsButton != null) {
			m_snsButton.SetActive(false);
		}
	}

	/// <summary>
	/// リザルト画面のストーリー表示が終了したらカード画像表示に移行
	/// </summary>
	public void OnStorySceneFinish()
	{
		//リザルト画面でSNSボタンだす
		if (m_snsButton != null) {
			m_snsButton.SetActive(true);
		}

		// Each call destroys the scene shown by the previous call. It then shows the next new card
		// from the front of mNewCardList, or finishes when none remain or the draw is FIRSTSET.
		mMainCollider.enabled = false;
		
		if (m_CardNewbieScene != null)
		{
			Destroy(m_CardNewbieScene.gameObject);
		}
		
		if (m_isFirstSet) {
			this.OnFinishedAnimate();
		} else if (mNewCardList.Count > 0) {
			
			var cardData = mNewCardList[0].card;
			mNewCardList.RemoveAt(0);
			// The newbie scene is parented under this object at unit scale and receives this
			// object as its interface.
			var cardDisp = (GameObject)Instantiate(CardNewbieScenePrefab);
			
			cardDisp.transform.parent = this.transform;
			cardDisp.transform.localScale = new Vector3(1,1,1);
			
			m_CardNewbieScene = cardDisp.GetComponent<CardNewbieScene>();
			
			m_CardNewbieScene.IsBadgeUpdate = false;		// リザルト画面から来た場合は、通常のシーンの場合のみのビジュアルを操作したいので
			m_CardNewbieScene.SetCardNewbieSceneInterface(this);	// index warning回避
			m_CardNewbieScene.Init(cardData);
			m_CardNewbieScene.CallStartScene();
			cardDisp.SetActive(true);
		} else {
			this.OnFinishedAnimate();
		}
	}

	public void OnFinishedAnimate()
	{
		// Restores the white filter that StartAnimation hid.
		whiteFillter.gameObject.SetActive(true);

		// モードをリザルトモードへ移行
		if (controller != null) {
			// Mode writes the controller's requested mode, which its Update then turns into a
			// RESULT request.
			controller.Mode = GachaMainController.MODE.RESULT;
		}

		if (m_finishCallback != null) {
			m_finishCallback.Execute();
		}
	}

	/// <summary>
	/// Same as OnFinishedAnimate, but leaves the white filter as it is.
	/// </summary>
	public void OnFinishedFadeToResult()
	{
		// モードをリザルトモードへ移行
		if (controller != null) {
			controller.Mode = GachaMainController.MODE.RESULT;
		}

		if (m_finishCallback != null) {
			m_finishCallback.Execute();
		}
	}

	/// <summary>
	/// Fades from transparent to opaque and ignores a null tween; the values are set before
	/// ResetToBeginning so the restart uses the new start value.
	/// </summary>
	public static void SetTweenAlphaFadeStart(TweenAlpha ta, float duration = 0.3f) {
		if (ta == null) {
			return;
		}
		ta.from = 0f;
		ta.to = 1f;
		ta.duration = duration;
		ta.ResetToBeginning();
		ta.gameObject.SetActive(true);
		ta.PlayForward();
	}
	
	/// <summary>
	/// Mirror of SetTweenAlphaFadeStart, fading from opaque to transparent.
	/// </summary>
	public static void SetTweenAlphaFadeEnd(TweenAlpha ta, float duration = 0.3f) {
		if (ta == null) {
			return;
		}
		ta.from = 1f;
		ta.to = 0f;
		ta.duration = duration;
		ta.ResetToBeginning();
		ta.gameObject.SetActive(true);
		ta.PlayForward();
	}
}
