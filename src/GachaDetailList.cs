/*
 * Builds the lineup panel for one gacha. It picks frame and title sprites by gacha type, creates
 * one card thumbnail per distinct card master ID in a 7-column grid, and stretches the background
 * to fit the rows. Thumbnails report presses back through CardThumbnailInterface, and both press
 * and hold open a card detail view for that card. SetDragScrollView has to run after Init, because
 * it attaches scroll-drag forwarding to the thumbnails Init created and to the margin object
 * placed below the grid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaDetailList : MonoBehaviour, CardThumbnailInterface {
	private const float PANEL_DEFAULT_SIZE_W = 1000f;
	private const float PANEL_DEFAULT_SIZE_H = 100f;
	
	private const float THUMBNAIL_START_X = 60f;
	private const float THUMBNAIL_START_Y = -60f;
	private const float THUMBNAIL_BETWEEN_X = 140f;
	private const float THUMBNAIL_BETWEEN_Y = -140f;
	
	/// <summary>
	/// Number of thumbnails per grid row.
	/// </summary>
	private const int THUMBNAIL_LINE_LENGTH = 7;
	
	public CardThumbnail CardThumbnailPrefab;
	public CardDetailDisp CardDetailDispPrefab;
	
	public UISprite SprBackground;
	public UISprite SprTitle;
	public Transform TransList;
	public GameObject marginObject;
	
	List<GameObject> mThumbnailList = new List<GameObject>();
	List<UISprite> mSpriteList;

	int kIndex = 0;
	public int mGachaId = 0;
		
	public int Index		{ get{ return kIndex; } }
	public int GachaId		{ get{ return mGachaId; } }
	
	// Use this for initialization
	void Awake () {
	
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// mThumbnailList is not cleared here, so a second call adds thumbnails after the existing
	/// ones. Gacha types other than FREE, JEWEL and TOLL_JEWEL keep the prefab's sprites.
	/// </summary>
	public void Init(GachaData _gachaData, List<MasterData.GachaCommercial> _gachaCMList = null){
		mGachaId = _gachaData.gachaID;
		
		switch(_gachaData.type){
		case GachaData.TYPE.FREE:
			ChangeSprite(SprBackground, "gacha_top_frame_blue1");
			ChangeSprite(SprTitle, "gacha_top_txt_friend");
		break;
		
		case GachaData.TYPE.JEWEL:
		case GachaData.TYPE.TOLL_JEWEL:
			ChangeSprite(SprBackground, "gacha_lineup_frame_pink");
			ChangeSprite(SprTitle, "gacha_top_txt_rare");
		break;
		}
		
		var userStatus = Singleton<UserStatus>.GetInstance();
		List<CardData> cardDataList = new List<CardData>();
		
		//ガチャキャスト追加
		foreach(int pictorialID in _gachaData.cardList) {
			// Each ID in the gacha's card list is looked up in the user's pictorial table and cast
			// to CardData.
			var cardData = (CardData)userStatus.cardPictorialTable[pictorialID];
			cardDataList.Add(cardData);
		}
		
		
		System.Collections.Hashtable otherWithCM = new System.Collections.Hashtable();
		//ガチャ販促追加
		if (null != _gachaCMList) {
			//キャストマスターデータに置き変えた要素からキャストIDだけを抜き出す
			foreach (MasterData.GachaCommercial cm in _gachaCMList) {
				int cardMstId = cm.card_mst_id;
				if (otherWithCM.ContainsKey(cardMstId)) {
					continue;
				}else {
					otherWithCM.Add(cardMstId, true);
				}
			}
		}
		
		List<GameObject> trashObjList = new List<GameObject>();
		
		Hashtable cardMap = new Hashtable();
		for (int i = 0; i < cardDataList.Count; i++) {
			var cardData = cardDataList[i];
			
			CardThumbnail thumbnail = null;
			
			// A repeated master ID reuses the thumbnail made for its first occurrence and turns
			// that thumbnail's cursor off, so a card listed twice shows once, without a cursor.
			if (cardMap.ContainsKey(cardData.mstId)) {
				thumbnail = (CardThumbnail)cardMap[cardData.mstId];
				thumbnail.ShowCursor(false);
			}else{
				// The grid slot is the number of thumbnails created so far, so duplicates leave no
				// gaps.
				int prefabIdx = this.mThumbnailList.Count;

				var TransCard = (GameObject)GameObject.Instantiate(this.CardThumbnailPrefab.gameObject);
				thumbnail = TransCard.GetComponent<CardThumbnail>();
				
				thumbnail.Init( prefabIdx, cardData, true);
				thumbnail.SetInterface( this, null );
				thumbnail.ShowCursor(true);
			
				TransCard.name = i.ToString();
				TransCard.transform.parent = this.TransList;
				TransCard.transform.localScale = new Vector3(1,1,1);
				// Example: slot 9 gives column 2 and row 1, placed at local (60 + 280, -60 - 140)
				// = (340, -200).
				int horizon = prefabIdx % THUMBNAIL_LINE_LENGTH;
				int vertical = prefabIdx / THUMBNAIL_LINE_LENGTH;
				float pos_x = THUMBNAIL_START_X + (horizon * THUMBNAIL_BETWEEN_X) ;
				float pos_y = THUMBNAIL_START_Y + (vertical * THUMBNAIL_BETWEEN_Y);
				TransCard.transform.localPosition = new Vector3(pos_x, pos_y);
				
				this.mThumbnailList.Add(TransCard);
				cardMap.Add(cardData.mstId, thumbnail);
			}
		}

		if( this.mThumbnailList.Count > 0 ) {
			// Rows are rounded up: 8 thumbnails give 2 rows and a height of 100 + 2 × 140 = 380.
			var row = ((this.mThumbnailList.Count -1)/ THUMBNAIL_LINE_LENGTH) +1;
			float backGround_hight = PANEL_DEFAULT_SIZE_H + (row * Mathf.Abs(THUMBNAIL_BETWEEN_Y));
			this.SprBackground.SetDimensions((int)PANEL_DEFAULT_SIZE_W, (int)backGround_hight);
			// Uses local position, so the margin object is moved to y = -height relative to its
			// parent.
			this.marginObject.transform.localPosition = new Vector3(this.marginObject.transform.localPosition.x, -backGround_hight, this.marginObject.transform.localPosition.z);
		}
	}
	
	public void SetDragScrollView( UIScrollView _scrollView ) {
		// This object must already carry a UIDragScrollView. Adding one to each thumbnail and to
		// the margin lets drags that start on them scroll the same view.
		UIDragScrollView script = base.gameObject.GetComponent<UIDragScrollView>();
		script.scrollView = _scrollView;
		
		foreach( var go in this.mThumbnailList ) {
			     script = go.AddComponent<UIDragScrollView>();
			     script.scrollView = _scrollView;
			
		}
		script = this.marginObject.AddComponent<UIDragScrollView>();
		script.scrollView = _scrollView;
	}
	
	/// <summary>
	/// Resizes the widget to the atlas entry's native size, so the sprite name must exist in the
	/// widget's atlas.
	/// </summary>
	void ChangeSprite(UISprite _spr, string _name){
		_spr.spriteName = _name;
		
		UISpriteData sprData = _spr.GetAtlasSprite();
		
		_spr.width = sprData.width;
		_spr.height = sprData.height;
	}
	
	#region CardThumbnailInterface
	public bool onPressCardThumbnail( int _idx, CardData _data ) {
		// A short press behaves exactly like a hold.
		onHoldCardThumbnail(_idx, _data);
		return true;
	}
	
	public bool onHoldCardThumbnail( int _idx, CardData _data ) {
		var obj = (GameObject)GameObject.Instantiate(this.CardDetailDispPrefab.gameObject);
		var cardDetailDisp = obj.GetComponent<CardDetailDisp>();
		cardDetailDisp.Init( CardDetailDisp.DetailType.DEFAULT );
		cardDetailDisp.Setting( _data );
		// Clearing the click and long-press handlers on the detail's card frame makes the frame do
		// nothing when tapped in this view.
		cardDetailDisp.GetCardFrameButton().onClick.Clear();
		cardDetailDisp.GetCardFrameButton().onLongPress.Clear();
		return true;
	}
	#endregion
}
