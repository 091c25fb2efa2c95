/*
 * Runs a deck position exchange screen. Init binds a CardDeckFrame to the controller, the
 * controller's dialog and the chosen player deck, with this object as both of its thumbnail
 * callbacks, then shows the leader skill of the card in slot 0. Two slots are swapped either by
 * tapping one and then another, tracked by kMoveClickIndex and mMoveClickObj, or by dragging,
 * during which a translucent copy of the thumbnail follows the pointer. The leader skill display
 * is refreshed whenever onFinishCardThumnailMove gets index 1.
 */
using UnityEngine;

public class DeckExchangeBase : MonoBehaviour, CardThumbnailInterface ,CardThumbnailMoveInterface
{
	public CardMainController mController;

	public GameObject cardDeckFrame;

	public GameObject DeckFramePrefab;
	public GameObject[] CardThumbnailPrefab;

	public GameObject LabelTitle;             // 上部ラベル
	public GameObject CastFrame;              // ムーブカード枠


	public UISprite LeaderSkillSpr;
	public UILabel[] LeaderSkillLabel;		// リーダースキル

	private enum LABEL_LIST_ID
	{
		SKILL_NAME,
		SKILL_DETAIL
	};

	
	void Awake()
	{

	}
	
	// Use this for initialization
	void Start ()
	{

	}

	public void Init( int _idx )
	{
		// Resets the tap-swap state so that a first tap left over from an earlier session cannot
		// pair with a new tap.
		kMoveClickIndex = 0;
		CardDeckFrame cdf = cardDeckFrame.GetComponent<CardDeckFrame>();
		DeckData dd = Singleton<UserStatus>.GetInstance().playerDecks[_idx];

		cdf.SetCardMainController( mController );
		cdf.SetCardThumbnailInterface( this, this );
		cdf.SetDialogCtrl(mController.dialogCtrl);
		cdf.Init(dd, CardDeckFrame.TYPE.EXCHANGE);

		// リーダースキルはセンターを送る
		CardData centerCard = Singleton<UserStatus>.GetInstance().GetCardData( dd.cardList[0].cardDataId );
		// Index 1 is passed because onFinishCardThumnailMove acts only on index 1; cardList[0] is
		// treated as the center card.
		onFinishCardThumnailMove( 1, centerCard);
	}


	// Update is called once per frame
	void Update ()
	{
	

	}

	public void Reset()
	{
		CardDeckFrame cdf = cardDeckFrame.GetComponent<CardDeckFrame>();
		cdf.Reset();
	}

	public System.Collections.Generic.List<ulong>  GetCardDataIdList()
	{
		CardDeckFrame cdf = cardDeckFrame.GetComponent<CardDeckFrame>();
		return cdf.GetCardDataIdList();
	}

	// カード押下時.
	public bool onPressCardThumbnail( int _idx, CardData _data )
	{
		// Plain presses and holds do nothing on this screen; every swap goes through the move
		// callbacks.
		return false;
	}


	public bool onHoldCardThumbnail( int _idx, CardData _data)
	{
		return false;
	}


	// 交換モードクリック.
	private int kMoveClickIndex = 0;
	

	/// <summary>
	/// kMoveClickIndex 0 means no pending tap, so slot indices must be nonzero. For example:
	/// tapping slot 3 and then 3 again cancels; tapping slot 2 and then 5 calls Exchange on slot
	/// 5's object with slot 2's, then resets the index to 0.
	/// </summary>
	public void onPressCardThumbnailMove( int _idx, GameObject _obj )
	{
		if( kMoveClickIndex == _idx )
		{
			kMoveClickIndex = 0;
		}
		else if( kMoveClickIndex == 0 )
		{
			kMoveClickIndex = _idx;
			mMoveClickObj = _obj;
		}
		else
		{
			// 交換
			CardThumbnail cardThum = _obj.GetComponent<CardThumbnail>();
			cardThum.Exchange( _obj, mMoveClickObj );

			kMoveClickIndex = 0;

		}
	}




	//--------------------検証用-----------------

	private GameObject mMoveDragObj = null;

	private GameObject mMoveClickObj = null;

	/// <summary>
	/// スワイプ開始時
	/// </summary>
	public void onEdgeCardThumbnailMove(int _idx, CardData _data, Vector3 _pos)
	{

		// Any copy left from an earlier drag is destroyed first, so only one exists at a time.
		if (mMoveDragObj != null)
		{
			Destroy(mMoveDragObj);
			mMoveDragObj = null;
		}

		int prefabNum = 0;
		// Index 1 uses the second prefab, and every other index uses the first.
		if (_idx == 1)
		{
			prefabNum = 1;
		}

		mMoveDragObj = (GameObject)Instantiate(CardThumbnailPrefab[prefabNum]);
		UIButtonCustom button = mMoveDragObj.GetComponent<UIButtonCustom>();
		// The button and collider are turned off so the dragged copy cannot take input meant for
		// the slots under it.
		button.enabled = false;
		CardThumbnail cardThume = mMoveDragObj.GetComponent<CardThumbnail>();
		cardThume.Init(_idx, _data, true, true);
		UISprite sprite = mMoveDragObj.GetComponent<UISprite>( );
		sprite.alpha = 0.4f;
		BoxCollider collder = mMoveDragObj.GetComponent<BoxCollider>( );
		collder.enabled = false;
		mMoveDragObj.transform.parent = CastFrame.transform;
		mMoveDragObj.transform.localPosition = new Vector3(_pos.x, _pos.y, 0);
		mMoveDragObj.transform.localScale = new Vector3(1,1,1);


		// 全部Depthを上げる。
		UIWidget[] widgets = mMoveDragObj.GetComponentsInChildren<UIWidget>();
		foreach( UIWidget widget in widgets ) {
			// Raising every child widget's depth by 1000 draws the copy above the frame's own
			// widgets.
			widget.depth = widget.depth + 1000;
		}

	}
	
	
	/// <summary>
	/// ドラッグ時
	/// </summary>
	public void onDragCardThumbnailMove(int _idx, CardData _data, Vector3 _pos)
	{
		if (mMoveDragObj != null)
		{
			mMoveDragObj.transform.localPosition = new Vector3(_pos.x, _pos.y, 0);
		}
	}


	public void onReleaseCardThumbnailMove(int _idx, CardData _data, Vector3 _pos)
	{
		// Release only removes the copy; the completed swap is reported through
		// onFinishCardThumnailMove.
		if (mMoveDragObj != null)
		{
			Destroy(mMoveDragObj);
			mMoveDragObj = null;
		}
	}



	//入れ替えが終わった

	public void onFinishCardThumnailMove(int _idx , CardData _data)
	{
		// リーダーカードのみ通過してくるので不用
		if (_idx != 1)
		{
			return;
		}



		// とりあえずリーダーのスキルを更新
		string skillName = string.Empty;
		// Defaults used when the data is null: an empty name, "---" as the text and a hidden icon.
		string skillDisc = "---";

		LeaderSkillSpr.gameObject.SetActive( false );					// デフォルトは消す

		if (_data != null) {

			if (_data.leaderSkill != null && _data.leaderSkill.Count > 0) {
				skillName = _data.leaderSkill [0].name;
				skillDisc = _data.leaderSkill [0].text;

				LeaderSkillSpr.gameObject.SetActive( true );

				LeaderSkillSpr.spriteName = MusicalGameUtill.LeaderSkillType2SprName (_data.leaderSkill [0].type);
			}
			else
			{ // スキル無し
				// A card with no leader skill still shows the icon, using the empty skill sprite.
				LeaderSkillSpr.gameObject.SetActive( true );
				LeaderSkillSpr.spriteName = "musical_icon_skill_empty";		// スキル無し用画像
			}



		}
		LeaderSkillLabel [0].text = skillName;
		LeaderSkillLabel [1].text = skillDisc;


		CardDeckFrame cdf = cardDeckFrame.GetComponent<CardDeckFrame>();
		// The frame is updated even when the data is null.
		cdf.UpdateDeckLeaderSkill(_data);

	}

	// 決定
	public void OnPressDecide()
	{
		mController.Mode = CardMainController.MODE.DECK_POSITION_DECIDE;
	}
	
	
	// キャンセル
	public void OnPressCancel()
	{
		mController.Mode = CardMainController.MODE.DECK_MAIN;
	}


	void OnDisable()
	{
		// Destroys the dragged copy if the screen is disabled mid-drag, so it does not stay
		// behind.
		if (mMoveDragObj != null)
		{
			Destroy(mMoveDragObj);
			mMoveDragObj = null;
		}
	}
}
