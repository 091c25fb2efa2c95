/*
 * Plays the reveal of up to 10 gacha results, one card per frame slot. Each used slot gets an
 * animation chosen by rarity, a rare badge, a NEW marker and a card image loaded asynchronously;
 * unused slots are hidden and their animations stopped. Init finds each slot's parts by name under
 * CardFrameN/CardN, so the scene hierarchy must match those paths. While this object is enabled,
 * the sound manager's concurrent-play limit is forced on, and the previous setting is put back on
 * disable. Update keeps each slot's animation object active only when Init marked that slot as
 * shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GachaShowResultAll : MonoBehaviour {
	/// <summary>
	/// The sound manager's setting saved by OnEnable and written back by OnDisable.
	/// </summary>
	private bool oldLimitConcurrentEnable;
	private enum ANIME {
		MAX = 10,
	}

	/// <summary>
	/// Names the column order of the second index of mCardResultList.
	/// </summary>
	private enum CARD_ASSEMBLE {
		CARD = 0,
		GET,
		NEW_ICON,
		NEW_LIGHT,
		GLARE,
		RARE,
		MAX,
	}
	
	public GameObject[] animateFrame= new GameObject[10];
	public AnimationCallback[] animateMngr = new AnimationCallback[10];
		
	private bool[] mShowCoercionList = new bool[10];
	
	// レア表示用テクスチャ
	public Texture[] RareTexture = new Texture[3];
	/// <summary>
	/// 10 slots by 6 parts, with the columns in CARD_ASSEMBLE order.
	/// </summary>
	private Transform[,] mCardResultList = new Transform[10,6];
	void OnEnable(){
		// 既存値を取っておく
		oldLimitConcurrentEnable = AdxSoundManager.GetInstance(true).limitConcurrentEnable;
		AdxSoundManager.GetInstance(true).limitConcurrentEnable = true;
	}

	void OnDisable(){
		// When GetInstance(false) returns null the saved value is not written back.
		if(AdxSoundManager.GetInstance(false) != null){
			AdxSoundManager.GetInstance(true).limitConcurrentEnable = oldLimitConcurrentEnable;
	}
	}
	// Use this for initialization
	void Awake () {
	
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// This runs every frame, so a slot's animation object cannot stay active while Init has
		// marked the slot unused.
		for(int cnt = 0; cnt < mShowCoercionList.Length; cnt++){
			animateMngr[cnt].gameObject.SetActive(mShowCoercionList[cnt]);
		}
	}

	// それぞれのガチャ結果に対する情報初期化処理
	public void Init(List<OrderData.GachaResultData.GetBox> _cardDataList, List<OrderData.GachaResultData.GetBox> _newCardDataList){
		var _effectDataList = new List<GachaCardEffectData>();
		for(var i = 0; i < _cardDataList.Count; ++i){
			var data = new GachaCardEffectData();
			data.card = _cardDataList[i].card;
			// A card counts as new when the new-card list holds an entry with the same index.
			data.isNew = _newCardDataList.Find(item => item.index == _cardDataList[i].index) != null;
			_effectDataList.Add(data);
		}
		this.Init(_effectDataList);
	}

	// それぞれのガチャ結果に対する情報初期化処理
	public void Init(List<GachaCardEffectData> cardEffectData){
		
		// デフォルトはすべて非表示
		mShowCoercionList = new bool[(int)ANIME.MAX];
		// Only the first 10 cards get a slot; any further cards are not shown.
		for(int cnt = 0; cnt < (int)ANIME.MAX; cnt++){
			int num = cnt + 1;
			animateFrame[cnt].SetActive(true);
			Transform frameUI = transform.Find("CardFrame" + num );
			Transform cardUI  = frameUI.Find("Card"+ num);
			
			mCardResultList[cnt, 0] = cardUI.Find("CardNormal");
			mCardResultList[cnt, 1] = cardUI.Find("Get");
			mCardResultList[cnt, 2] = cardUI.Find("NewCard/New");
			mCardResultList[cnt, 3] = cardUI.Find("NewCard/NewLight");
			mCardResultList[cnt, 4] = cardUI.Find("NewCard/Glare");
			mCardResultList[cnt, 5] = cardUI.Find("Rare/Rare");
			
			var cardResultRare = mCardResultList[cnt, 5].GetComponent<UITexture>();
			var cardResultLight = mCardResultList[cnt, 5].FindChild("RareLight").GetComponent<UITexture>();

			//SE 再生
			if( cnt+1 == cardEffectData.Count ) {
				var SE_Card_Go = frameUI.transform.Find("SE_CardOn" + (cnt + 1) ).gameObject;
				var soundPlay_Card = SE_Card_Go.GetComponent<AdxSoundPlay> ();
				soundPlay_Card.playOnEnable = false;

				SE_Card_Go.SetActive(true);
			} else {
				frameUI.transform.Find("SE_CardOn" + (cnt+1)).gameObject.SetActive(false);
			}
			
			string nextAnime = "GachaAnime";

			// フィルター機能を考慮したカード枚数に対して表示する
			bool isShourtShowTime = (cardEffectData.Count > cnt) ? true : false;
			mShowCoercionList[cnt] = isShourtShowTime;
			if(isShourtShowTime){
				
				var cardEffectElement = cardEffectData[cnt];
				CardData cardData = cardEffectElement.card;
				//アニメ & 表示判定
				switch(cardData.rarity){
				case CardData.RARITY.N:
					nextAnime = "GachaAnimeNormal";
					break;
				case CardData.RARITY.R:
				case CardData.RARITY.SR:
				case CardData.RARITY.UR:
					nextAnime = "GachaAnimeRare";
					break;
				}
				
				// レア表示の変更処理
				switch(cardData.rarity){
				case CardData.RARITY.N:
					mCardResultList[cnt, 5].gameObject.SetActive(false);
					break;
				case CardData.RARITY.R:
				case CardData.RARITY.SR:
				case CardData.RARITY.UR:
					// The texture is picked by the rarity's numeric value minus 2, so R, SR and UR
					// must be 2 to 4 to stay inside the 3-entry array. R is shown at native size
					// and SR or UR at 1.8 times: a 100×50 texture becomes 180×90.
					var tex = RareTexture[((int)cardData.rarity)-2];
					cardResultRare.mainTexture = cardResultLight.mainTexture = tex;
					float NewScale = (cardData.rarity == CardData.RARITY.R ) ? 1f : 1.8f;
					cardResultRare.width = (int)(tex.width * NewScale);
					cardResultRare.height = (int)(tex.height * NewScale);
					mCardResultList[cnt, 5].gameObject.SetActive(true);
					break;
				}
				
				//NEW 表示の変更
				if(cardEffectElement.isNew){
					mCardResultList[cnt, 2].gameObject.SetActive(true);
					mCardResultList[cnt, 3].gameObject.SetActive(true);
				}else{
					mCardResultList[cnt, 2].gameObject.SetActive(false);
					mCardResultList[cnt, 3].gameObject.SetActive(false);
				}
				
				// N表示の時には光線アニメ表示OFFにする
				if(cardData.rarity == CardData.RARITY.N){
					animateFrame[cnt].transform.SafeFind("Flash").gameObject.SetActive(false);
				}else{
					animateFrame[cnt].transform.SafeFind("Flash").gameObject.SetActive(true);
				}
				
				// カードの表示情報を変更する
				SetCardShowStatus(cardUI.gameObject, cardData, cardEffectElement.isNew);
				animateMngr[cnt].PlayAnim(nextAnime, false);
			
			}else{
				// アニメーション & レイヤーの削除処理
				animateFrame[cnt].SetActive(false);
				// An unused slot has its frame, its animation and all six parts switched off.
				animateMngr[cnt].animation.Stop();
				animateMngr[cnt].gameObject.SetActive(false);
				mCardResultList[cnt, 0].gameObject.SetActive(false);
				mCardResultList[cnt, 1].gameObject.SetActive(false);
				mCardResultList[cnt, 2].gameObject.SetActive(false);
				mCardResultList[cnt, 3].gameObject.SetActive(false);
				mCardResultList[cnt, 4].gameObject.SetActive(false);
				mCardResultList[cnt, 5].gameObject.SetActive(false);
			}
		}
	}

	// カードの表示状態を設定する
	private void SetCardShowStatus(GameObject _obj, CardData _cardData, bool _isNew){
		var rare = _obj.transform.SafeFind("Rare").gameObject;
		var newCard = _obj.transform.SafeFind("NewCard").gameObject;
		
		rare.SetActive(false);
		newCard.SetActive(_isNew);
		
		switch(_cardData.rarity){
		case CardData.RARITY.N:
			break;
		case CardData.RARITY.R:
		case CardData.RARITY.SR:
		case CardData.RARITY.UR:
			rare.SetActive(true);
			break;
		}
		
		GameObject normalObj = _obj.transform.SafeFind("CardNormal").gameObject;
		
		UITexture texture = normalObj.GetSafeComponent<UITexture>();
		
		// The card image loads asynchronously, and OnFinishedLoadTex then hides the LoadingIcon
		// under the texture.
		new TextureAssetCallBack(ref texture, _cardData.fileIconL, OnFinishedLoadTex);
	}

	/// <summary>
	/// Does nothing if the texture has no LoadingIcon child.
	/// </summary>
	public void OnFinishedLoadTex(UITexture tex_){
		Transform loadIconTr = tex_.transform.FindChild("LoadingIcon");
		if(loadIconTr != null){
			loadIconTr.gameObject.SetActive(false);
		}
	}
}
