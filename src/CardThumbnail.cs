/*
 * Shows one card as a UI thumbnail and handles taps, long presses and, for deck positions,
 * drag-and-swap. Init resets every overlay, then SettingIcon picks the number, level, lock and
 * skill overlays, and SettingCardTexture starts asynchronous texture loads whose layout depends on
 * the thumbnail type and on whether the slot is the main one. Input is split by kThumbnailType:
 * DECK_POSITION goes through OnPress, Update and OnDrop to the move interface, and the other types
 * go through PressSelectThumbnail and HoldSelectThumbnail to the default interface. Exchange swaps
 * the cards of two DECK_POSITION thumbnails behind a position tween and re-runs Init on each.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardThumbnail : MonoBehaviour {

	///変更しないこと
	private const int CARD_BASE_PTN_MAX = 2;			// カードセットの種類
	/// <summary>
	/// AssetNameCardBaseTexture holds four L entries followed by four M entries, so an attribute
	/// index is added to offset 0 for L or to offset 4 for M.
	/// </summary>
	private const int CARD_BASE_TYPE_MAX = 4;			// カードセットの属性
	private const int CARD_BASE_OW_L = 0;				// カードセットのLサイズインデックス
	private const int CARD_BASE_OW_M = 4;				// カードセットのMサイズインデックス

	private const int CARD_FRAME_PTN_MAX = 2;			// カードフレームの種類
	/// <summary>
	/// Each size has four rarities times CARD_FRAME_PTN_MAX (plain and awakened), which is why the
	/// M frames start at offset 8 in AssetNameCardFrameTexture.
	/// </summary>
	private const int CARD_FRAME_TYPE_MAX = 8;			// レアリティ(破れかけはレアリティ違いなので、６＋２)
	private const int CARD_FRAME_OW_L = 0;				// カードセットのLサイズインデックス
	private const int CARD_FRAME_OW_M = 8;				// カードセットのMサイズインデックス

	/// <summary>
	/// Selects both the texture layout in SettingCardTexture and the input path; only DECK_POSITION
	/// uses OnPress, OnDrop, Update and Exchange.
	/// </summary>
	public enum TYPE{
		NONE		=0,
		CARD_S,
		CARD_M,
		CARD_L,
		DECK_SELECT,
		DECK_POSITION,

		MAX
	};

	// 縦軸Ｙのみの属性
	private string[] SpriteNameMusicalAttribute = {	"musical_attribute_music_s", 
													"musical_attribute_dance_s", 
													"musical_attribute_story_s", 
													"musical_attribute_story_s"	// 15.06.08 mignon追加により、隙間を開けないために
	};

	// アニメでも一応保っておく
	private string[] AssetNameCardBaseTexture = {	 
													"musical_panel_l_base_music",
													"musical_panel_l_base_dance",
													"musical_panel_l_base_story",
													"musical_panel_l_base_story",

													"musical_panel_m_base_music",
													"musical_panel_m_base_dance",
													"musical_panel_m_base_story",
													"musical_panel_m_base_story"
	};

	// アニメでも一応保っておく
	private string[] AssetNameCardFrameTexture = {	
													"musical_panel_l_frame_normal",		// ぺらぺら
													"musical_panel_l_frame_normal2",	// L ぺらぺら覚醒
													"musical_panel_l_frame_rare",		// レア
													"musical_panel_l_frame_rare2",
													"musical_panel_l_frame_srare",
													"musical_panel_l_frame_srare2",
													"musical_panel_l_frame_urare",
													"musical_panel_l_frame_urare2",
													
													"musical_panel_m_frame_normal",		// ぺらぺら
													"musical_panel_m_frame_normal2",	// ぺらぺら覚醒
													"musical_panel_m_frame_rare",		// レア
													"musical_panel_m_frame_rare2",
													"musical_panel_m_frame_srare",
													"musical_panel_m_frame_srare2",
													"musical_panel_m_frame_urare",
													"musical_panel_m_frame_urare2"
	};
	
	/// このクラスで使用する変数
	private UISprite mSprite;					// （内部用）スプライト
	private CardListCtrl mCardTableBase;		// カード一覧クラス

	public UISprite		sprite { get { return mSprite; } set { mSprite = value; } }
	public UISprite AttributeFrame;						// 属性（赤黄青）
	public GameObject AttributeEffect;						// 属性スキルに依る発光
	public GameObject SeriesEffect;							// スト演出
	public UILabel SeriesEffectLabel;							// スト演出ラベル
	public GameObject NewIconFrame;						// Ｎｅｗをつける
	public GameObject SkillFrame;						// スキル効果あり
	public GameObject KizunaFrame;						// 見本所持条件
	public UISprite NumberFrame;						// デッキ取得順番を表示
	public GameObject ValueFrame;						// 任意の値表示用

	public UISprite ImgCursor;							// カーソル表示用スプライトオブジェクト
	public UISprite ImgBase;							// 下枠表示用スプライトオブジェクト
	public UISprite ImgJoin;							// ユニット参加用スプライトオブジェクト
	public TweenAlpha TweenJoin;						// ユニット参加用グレーアウトトゥイーン
	public UISprite ImgLock;							// ロック用スプライトオブジェクト
	public UISprite ImgTap;								// タップ促進(タップしてください)用スプライトオブジェクト

	/// このプレハブ下で参照するカードテクスチャ
	public UITexture texCardBg;
	public UITexture texCardImage;
	public UITexture texCardFrame;
	public UITexture texCardThumnail;
	public UILabel LevelNumLabel;
	public UILabel ValueFrameLabel;					// （外部用）任意の値表示用
	public GameObject LoadingIcon;						// （外部用）ロード中表示

	/// カードテクスチャの非同期処理コールバック用
	public TextureAssetCallBackCustom texCardBgTACBC = new TextureAssetCallBackCustom();
	/// <summary>
	/// Each texture slot keeps its own loader, because a loader drops a finished load whose name no
	/// longer matches the latest request made through it.
	/// </summary>
	public TextureAssetCallBackCustom texCardImageTACBC = new TextureAssetCallBackCustom();
	public TextureAssetCallBackCustom texCardFrameTACBC = new TextureAssetCallBackCustom();
	public TextureAssetCallBackCustom texCardThumnailTACBC = new TextureAssetCallBackCustom();
	/// <summary>
	/// Stays DECK_SELECT until SetThumbnailType changes it.
	/// </summary>
	public TYPE kThumbnailType = TYPE.DECK_SELECT;

	/// <summary>
	/// Written by SetDecideIndex on every SettingIcon call, so it is 0 after an Init without
	/// numbering.
	/// </summary>
	private int kIndex;										// 自分の配置番号
	private CardData mCardData;								// 自分が保有するカード情報
	private CardThumbnailInterface mDefaultInterface;
	private CardThumbnailMoveInterface mMoveInterface;
	/// <summary>
	/// Set by Update when it handles a press and read on the next Update, which turns it into
	/// bDrag.
	/// </summary>
	private bool bEdge;										// ぎりぎり
	private bool bDrag;										// ドラッグ中
	/// <summary>
	/// Cleared at the start of every Update, so it marks only the frame in which a release was
	/// handled.
	/// </summary>
	private bool bRelease;									// 開放直後
	private bool bUnSelected;								// 選択不能状態
	private Vector3 mHoldPos;								// 戻す座標

	/// <summary>
	/// Set and cleared by OnPress and consumed by the next Update, so the press and release
	/// callbacks run from the frame loop rather than from the input event.
	/// </summary>
	private bool PressFlag;
	private bool ReleaseFlag;
	/// <summary>
	/// Set on both sides by Exchange and cleared by Init when each swap tween finishes; while it is
	/// set, Exchange refuses to start another swap involving this thumbnail.
	/// </summary>
	private bool bMoving;									// 移動処理中

	// 外部から生成物からインスタンスを取得する
	public void SetCardTableBase(CardListCtrl _base)
	{
		mCardTableBase = _base;
	}

	// 番号を気軽に取得できる用
	public int ThumbnailIndex { get { return kIndex;} }
	// あるデータへの参照を気軽に取得できる
	public CardData ThumbnailCardData { get { return mCardData;} }

	/// <summary>
	/// _move is needed only for DECK_POSITION presses, drags and swaps; every call site checks it
	/// for null.
	/// </summary>
	public void SetInterface( CardThumbnailInterface _default, CardThumbnailMoveInterface _move = null )
	{
		mDefaultInterface = _default;
		mMoveInterface = _move;
	}

	/// <summary>
	/// Shallow copy: the clone shares the same CardData reference, which lets Exchange keep each
	/// card after Init replaces mCardData.
	/// </summary>
	public CardThumbnail Clone()
	{
		return (CardThumbnail)this.MemberwiseClone();
	}

	/// <summary>
	/// スプライト画像の変更
	/// </summary>
	/// <param name="tgt_"></param>
	/// <param name="spriteName_"></param>
	private void ChangeSprite( UISprite tgt_, string spriteName_ )
	{
		if( tgt_ == null )
			return;

		// The name is assigned first because GetAtlasSprite looks up the current spriteName. An
		// unknown name is reverted to the previous one and logged, and a known one resizes the
		// sprite to its atlas size.
		string currentname = tgt_.spriteName;

		tgt_.spriteName = spriteName_;
		UISpriteData data = tgt_.GetAtlasSprite();
		if( data == null )
		{
			tgt_.spriteName = currentname;
			Debug.LogWarning("unknown sprite name : " + spriteName_ );
			return;
		}
		
		tgt_.width = data.width;
		tgt_.height = data.height;
	}


	void Awake()
	{
	}

	// Use this for initialization
	void Start () {
	
	}

	public void OnPress( bool isDown )
	{
		// Only records the press state; Update acts on it on the next frame.
		if( kThumbnailType != TYPE.DECK_POSITION )
		    return;
		
		if( isDown )
		{
			PressFlag = true;
			ReleaseFlag = false;
		}
		else
		{
			PressFlag = false;
			ReleaseFlag = true;
		}
	}

	public void OnDrop( GameObject drag )
	{
		if( kThumbnailType != TYPE.DECK_POSITION )
		    return;
		
		// The thumbnail dropped onto is passed first and the dragged one second; Exchange checks
		// that both are DECK_POSITION.
		Exchange( this.gameObject, drag );
	}
	
	// Update is called once per frame
	void Update () {
		// DECK_POSITIONのみが使うDrag系の制御
		if( kThumbnailType != TYPE.DECK_POSITION )
		    return;
		
		// A press is handled over several frames: frame 1 sees PressFlag, fires onEdge and sets
		// bEdge; frame 2 turns bEdge into bDrag; from then on each frame sends onDrag until a
		// release clears bDrag and sends onRelease.
		if( bEdge )	// なぜか一度マウスを離さないとリリースが発生しないので・・・(^^;)
		{
			bDrag = true;	// つまりEdgeの次のフレームから動く
		}
		// bEdge is cleared here, before the press test below, so that test depends on PressFlag
		// alone.
		bEdge = false;
		bRelease = false;

		if (PressFlag && !bEdge)
		{
			bEdge = true;
			PressFlag = false;
			ReleaseFlag = false;
			
			if ( mMoveInterface != null )
			{
				AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE,"yt_01", false);
				mMoveInterface.onEdgeCardThumbnailMove( kIndex, mCardData, GetMousePosition() );
			}
		}
		// On the release frame bDrag is cleared before the drag test below, so no onDrag follows
		// onRelease.
		if (ReleaseFlag && !bRelease)
		{
			bRelease = true;
			if( bDrag )
			{
				bDrag = false;
			}
			PressFlag = false;
			ReleaseFlag = false;
			if (mMoveInterface != null)
			{
				mMoveInterface.onReleaseCardThumbnailMove(kIndex, mCardData, GetMousePosition());
			}
		}
		if (bDrag)
		{
			if (mMoveInterface != null)
				mMoveInterface.onDragCardThumbnailMove(kIndex, mCardData, GetMousePosition());
		}
	}


	/// <summary>
	/// おもちゃ箱とかね
	/// </summary>
	/// <param name="_before_obj"></param>
	/// <param name="_after_obj"></param>
	public void Exchange( GameObject _before_obj , GameObject _after_obj )
	{
		// Each check below logs and returns without changing anything: a null object, a missing
		// CardThumbnail, a side that is not DECK_POSITION, missing card data, the same card on
		// both sides, or a swap already running.
		if( _before_obj == null || _after_obj == null )
		{
			Dorbetor.Log.e( "CardThumbnail Moving Select Error!!" );
			return;
		}

		Vector3 hold_before_pos = new Vector3( _before_obj.transform.localPosition.x, _before_obj.transform.localPosition.y, _before_obj.transform.localPosition.z );
		Vector3 hold_after_pos = new Vector3( _after_obj.transform.localPosition.x , _after_obj.transform.localPosition.y , _after_obj.transform.localPosition.z );

		CardThumbnail before_org = _before_obj.GetComponent<CardThumbnail>();
		CardThumbnail after_org = _after_obj.GetComponent<CardThumbnail>();
		if( before_org == null || after_org == null )
		{
			Dorbetor.Log.w( "CardThumbnail Moving Select Error!!" );
			return;
		}

		if( before_org.kThumbnailType != TYPE.DECK_POSITION || after_org.kThumbnailType != TYPE.DECK_POSITION )
		{
			Dorbetor.Log.w( "CardThumbnail Moving Select Error!!" );
			return;
		}
		
		// 移動前に参照を確定しておく
		CardThumbnail hold_before_data = before_org.Clone();
		// The clones keep the card references from before the swap. Without them, the second
		// finish callback would read the card that the first callback's Init already wrote.
		CardThumbnail hold_after_data = after_org.Clone();

		CardThumbnail before_data = _before_obj.GetComponent<CardThumbnail>();
		CardThumbnail after_data = _after_obj.GetComponent<CardThumbnail>();
		
		if( ( before_data.mCardData == null ) || ( after_data.mCardData == null ) )
		{
			Dorbetor.Log.e( "CardThumbnail Moving Select Error!!" );
			return;
		}

		// Swapping a card with itself is refused by comparing dataId.
		if( before_data.mCardData.dataId == after_data.mCardData.dataId )
		{
			Dorbetor.Log.e( "CardThumbnail Moving Select Error!!" );
			return;
		}

		// 移動中の他の処理をブロックしておく
		if( before_data.bMoving || after_data.bMoving )
		{
			Dorbetor.Log.w( "CardThumbnail Moving Now!!" );
			return;
		}
		// Both flags are set before the tweens start and are cleared by the Init in each finish
		// callback.
		before_data.bMoving = true;
		after_data.bMoving = true;
		
		// ポジションでのカードの見た目を入れ替える
		PlayTweenPosition( _before_obj , _before_obj.transform.localPosition , _after_obj.transform.localPosition , 0.3f , UITweener.Method.EaseIn , new EventDelegate( ( ) =>
		{
			// 変数を書き換えてからのテクスチャ更新
			before_data.Init( before_data.ThumbnailIndex, hold_after_data.ThumbnailCardData, true, true );
			// Init has already replaced the card, so the object jumps back to its own slot and now
			// shows the other card; the slot positions themselves never change.
			_before_obj.transform.localPosition = hold_before_pos;

			// 実際にカードを変えた
			if ( mMoveInterface != null )
			{
				// Runs once per side on this thumbnail's move interface, so one swap produces two
				// onFinishCardThumnailMove calls, one for each index.
				mMoveInterface.onFinishCardThumnailMove(before_data.ThumbnailIndex, before_data.ThumbnailCardData);
			}
			return;
		} ) );
		PlayTweenPosition( _after_obj , _after_obj.transform.localPosition , _before_obj.transform.localPosition , 0.3f , UITweener.Method.EaseIn ,  new EventDelegate( ( ) =>
		{
			after_data.Init( after_data.ThumbnailIndex, hold_before_data.ThumbnailCardData, true, true );
			_after_obj.transform.localPosition = hold_after_pos;
			
			// 実際にカードを変えた
			if ( mMoveInterface != null )
			{				
				mMoveInterface.onFinishCardThumnailMove(after_data.ThumbnailIndex, after_data.ThumbnailCardData);
			}
			return;
		} ) );
		
		// The sound plays when the tweens start, not when they finish.
		AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE,"yt_08", false);
	}

	/// <summary>
	/// Any existing TweenPosition is destroyed and a fresh one is added, so finish delegates from
	/// an earlier tween are not carried into this one. The tween plays once from _from to _to.
	/// </summary>
	private void PlayTweenPosition( GameObject _go , Vector3 _from , Vector3 _to , float _time = 0.5f , UITweener.Method _method = UITweener.Method.EaseIn , EventDelegate _delegate = null )
	{
		TweenPosition tween = _go.GetComponent<TweenPosition>();
		if( tween != null )
		{
			GameObject.Destroy( tween );
		}
		
		tween = _go.AddComponent<TweenPosition>();
		tween.from = _from;
		tween.to = _to;
		tween.duration = _time;
		tween.style = UITweener.Style.Once;
		tween.steeperCurves = true;
		tween.method = _method;
		
		if( _delegate != null )
			tween.onFinished.Add( _delegate );

		// Resetting first makes Play always run from _from.
		tween.ResetToBeginning();
		tween.Play();
	}

	/// <summary>
	/// サムネイルの初期化
	/// 
	/// カードテクスチャはまだ読み込めてないかもしれないのでそこは時間差で
	/// </summary>
	/// <param name="_cardData"></param>
	/// <param name="is_active"></param>
	public void Init( int _index, CardData _cardData, bool _isUseNumber = false , bool _isDispLevel = true )
	{
		// Clears the swap lock first; Exchange's finish callbacks rely on this.
		bMoving = false;

		mCardData = _cardData;
		SetActiveObj( NewIconFrame , false );
		SetActiveObj( KizunaFrame , false );
		SetActiveObj( LevelNumLabel , false );
		SetActiveObj( AttributeFrame , false );
		SetActiveObj( NumberFrame , false );
		SetActiveObj( texCardBg , false );
		SetActiveObj( texCardImage , false );
		SetActiveObj( SkillFrame , false );
		SetActiveObj( texCardThumnail , false );
		// ImgTap stays visible only when there is no card, because SettingCardTexture hides it
		// whenever a card is set.
		SetActiveObj( ImgTap , true );
		SetActiveObj( AttributeEffect , false );
		SetActiveObj( SeriesEffect , false );
		SetActiveObj( ImgJoin , false );
		SetActiveObj( ValueFrame, false);
		
		// With numbering off, index 0 is passed, which hides NumberFrame, stores 0 as kIndex and
		// selects the M-size deck textures. For example, Init(1, card, true) shows the main slot
		// and Init(1, card) does not.
		SettingIcon( true, _isUseNumber == false ? 0 : _index );
		// Runs after SettingIcon so that it overrides any level label or KizunaFrame that
		// SettingIcon showed.
		if( _isDispLevel == false )
		{
			SetActiveObj( KizunaFrame , false );
			SetActiveObj( LevelNumLabel , false );
		}
	}

	// !!! ObjectNullを避けるための冗長なNullチェック関数

	private void SetActiveObj( UITexture _obj , bool is_active )
	{
		if( _obj != null )
			_obj.gameObject.SetActive( is_active );
	}

	private void SetActiveObj( UISprite _obj , bool is_active )
	{
		if( _obj != null )
			_obj.gameObject.SetActive( is_active );
	}

	private void SetActiveObj( GameObject _obj , bool is_active )
	{
		if( _obj != null )
			_obj.SetActive( is_active );
	}

	private void SetActiveObj( UILabel _obj, bool is_active )
	{
		if (_obj != null)
			_obj.gameObject.SetActive(is_active);
	}

	private void SetActiveObj(NguiPrefabWrapper _obj, bool is_active)
	{
		if (_obj != null)
			_obj.gameObject.SetActive(is_active);
	}


	/// <summary>
	/// 表示レベル情報の変更(サクセスリザルト)
	/// </summary>
	/// <param name="_cardData"></param>
	public void SetValueStatus( string _val, bool isActive = true )
	{
		// ValueFrame is toggled first, and the label text is written only when the frame is being
		// shown.
		SetActiveObj( ValueFrame , isActive );
		
		if( isActive == false || ValueFrame == null )
			return;
		
		if( ValueFrameLabel != null )
			ValueFrameLabel.text = _val;
	}

	/// <summary>
	/// カードの画像読み込みと、各パラメーターの決め打ち
	/// </summary>
	/// <param name="is_active"></param>
	/// <param name="_idx"></param>
	public void SettingIcon( bool is_active, int _idx, bool _isNew = false )
	{
		// Needs a UIButtonCustom on the same object. Its long-press list is cleared on every call
		// so that repeated Init calls do not stack HoldSelectThumbnail; the handler is re-added
		// only when a card is set.
		UIButtonCustom button = transform.GetComponent<UIButtonCustom>();
		button.onLongPress.Clear();

		if( mCardData != null )
		{
			// Index 1 is the main slot and gets the L-size deck textures; every other index gets M
			// size.
			SettingCardTexture( ( _idx == 1 ? true : false ) );
			SetActiveObj( NewIconFrame , _isNew );
			SetActiveObj( ImgLock , (( mCardData.isLock == (int)ITEM_LOCK_LIST.ITEM_LOCK_ON ) ? true : false ) );
			SetActiveObj( AttributeFrame , is_active );

			// 最初のスプライト設定
			int attribute = (int)mCardData.attribute - 1;	attribute = ( attribute>=0) ? attribute : 0;
			ChangeSprite( AttributeFrame , SpriteNameMusicalAttribute[ attribute ] );

			if( mCardData.cardType == CardData.CARD_TYPE.NORMAL )
			{
				// Only NORMAL cards show level information: at max level KizunaFrame is shown in
				// place of the level number.
				if ( mCardData.levelMax == mCardData.levelNum )
				{
					SetActiveObj( KizunaFrame , is_active );
				}
				else
				{
					SetActiveObj( LevelNumLabel , is_active );

					if ( LevelNumLabel != null  )
						LevelNumLabel.text = mCardData.levelNum.ToString();
					
				}
			}

			// The skill frame appears only when the skill list is non-null and non-empty.
			if( mCardData.skill != null )
			{
				if ( mCardData.skill.Count > 0 )
					SetActiveObj( SkillFrame , is_active );
			}

			SetDecideIndex( is_active, _idx );

			button.onLongPress.Add(new EventDelegate(HoldSelectThumbnail));
		}
		else
		{
			// Without a card the number is hidden, but kIndex still takes _idx.
			SetDecideIndex( false , _idx );
		}

	}

	/// <summary>
	/// Only the deck types use the base, image and frame textures. CARD_S, CARD_M and CARD_L load a
	/// single icon into texCardThumnail, and NONE loads nothing.
	/// </summary>
	private void SettingCardTexture( bool isMain_ )
	{
		SetActiveObj( ImgTap , false );
		int attribute;
		switch ( kThumbnailType )
		{
			case TYPE.DECK_SELECT:
			case TYPE.DECK_POSITION:
				// Clamped to 0 the same way as in SettingIcon, so the array index is never negative.
				attribute = (int)mCardData.attribute - 1;	attribute = ( attribute>=0) ? attribute : 0;
				// 最初に背景を表示しておく
				SetActiveObj( texCardBg , true );
				SetActiveObj( texCardImage , true );
				SetActiveObj( texCardFrame , true );
				
				// The main slot uses the L-size base and frame, which are resized to 225 wide once
				// loaded.
				if (isMain_ == true)
				{
					if (texCardBg != null)
					{
						texCardBgTACBC.RequestLoad(ref texCardBg, AssetNameCardBaseTexture[CARD_BASE_OW_L + attribute], delegate(UITexture _tex)
						{
							// デッキ部分の自分キャラサイズ
							_tex.width = 225;
							_tex.height = 246;
						});
					}

					if (texCardImage != null)
					{
						texCardImageTACBC.RequestLoad(ref texCardImage, mCardData.fileCutin);
					}

					if (texCardFrame != null)
					{
						// !!! 進化前後が基礎肌ならそっちのテクスチャを表示
						int evolutionWake = (mCardData.awake <= 0) ? 0 : 1;

						// Rarity starts at 1, and each rarity has a plain and an awakened frame.
						// For example, rarity 3 with awake 2 gives 0 + 2*2 + 1 = 5, which is
						// musical_panel_l_frame_srare2.
						int frame = CARD_FRAME_OW_L + ((int)mCardData.rarity - 1) * CARD_FRAME_PTN_MAX + evolutionWake;
						texCardFrameTACBC.RequestLoad(ref texCardFrame, AssetNameCardFrameTexture[frame], delegate(UITexture _tex)
						{
							// デッキ部分の自分キャラサイズ
							_tex.width = 225;
							_tex.height = 247;
						});
					}
				}
				else
				{
					// 自分キャラじゃない場合
					if (texCardBg != null)
					{
						// Supporting slots use the M-size base at offset 4; for example, attribute
						// value 2 gives index 5.
						texCardBgTACBC.RequestLoad(ref texCardBg, AssetNameCardBaseTexture[CARD_BASE_OW_M + attribute], delegate(UITexture _tex)
						{
							// デッキ部分のサポートキャラサイズ
							_tex.width = 225;
							_tex.height = 118;
						});
					}

					if (texCardImage != null)
					{
						texCardImageTACBC.RequestLoad(ref texCardImage, mCardData.fileCutin);
					}

					if (texCardFrame != null)
					{
						// !!! 進化前後が基礎肌ならそっちのテクスチャを表示
						int evolutionWake = (mCardData.awake <= 0) ? 0 : 1;

						// Uses the same formula offset by 8, so rarity 1 without awakening gives
						// 8, which is musical_panel_m_frame_normal.
						int frame = CARD_FRAME_OW_M + ((int)mCardData.rarity - 1) * CARD_FRAME_PTN_MAX + evolutionWake;
						texCardFrameTACBC.RequestLoad(ref texCardFrame, AssetNameCardFrameTexture[frame], delegate(UITexture _tex)
						{
							// デッキ部分のサポートキャラサイズ
							_tex.width = 225;
							_tex.height = 119;
						});
					}
				}
			break;

			case TYPE.CARD_S:
				SetActiveObj( texCardThumnail , true );
				if ( texCardThumnail != null )
				{
					SetVisibleLoadingIcon( true , texCardThumnail );
					// The texture stays disabled with the loading icon showing until
					// OnFinishedLoadTex runs from the loader callback.
					texCardThumnail.enabled = false;
					texCardThumnailTACBC.RequestLoad(ref texCardThumnail, mCardData.fileIconS, OnFinishedLoadTex );
				}

				break;

			case TYPE.CARD_M:
				SetActiveObj( texCardThumnail , true );
				if ( texCardThumnail != null )
				{
					SetVisibleLoadingIcon( true , texCardThumnail );
					texCardThumnail.enabled = false;
					texCardThumnailTACBC.RequestLoad(ref texCardThumnail, mCardData.fileIconM, OnFinishedLoadTex );
				}

				break;

				case TYPE.CARD_L:
				SetActiveObj( texCardThumnail , true );
				if ( texCardThumnail != null )
				{
					SetVisibleLoadingIcon( true , texCardThumnail );
					texCardThumnail.enabled = false;
					texCardThumnailTACBC.RequestLoad(ref texCardThumnail, mCardData.fileIconL, OnFinishedLoadTex );
				}

				break;
		}
	}

	
	/// <summary>
	/// The texture argument is not read; each thumbnail has a single LoadingIcon.
	/// </summary>
	private void SetVisibleLoadingIcon( bool v , UITexture baseTexture )
	{
		if ( LoadingIcon != null )
		{
			LoadingIcon.SetActive( v );
		}
	}

	/// <summary>
	/// Passed as the loader's completion callback. It re-enables the texture and hides the loading
	/// icon.
	/// </summary>
	public void OnFinishedLoadTex( UITexture tex_ )
	{
		if( tex_ != null )
			tex_.enabled = true;
		SetVisibleLoadingIcon( false , tex_ );
	}

	/// <summary>
	/// デッキ登録状況で表示することがある数値
	/// </summary>
	/// <param name="isActive"></param>
	/// <param name="_idx"></param>
	public void SetDecideIndex( bool _isActive , int _idx = 0 , bool _isDeckSet = false )
	{
		// _idx = -1 が設定される。その場合は非表示で
		kIndex = _idx;

		// Only positive indexes show a number; 0 and -1 hide it.
		if( _idx > 0 )
		{
			SetActiveObj( NumberFrame , _isActive );

			if( _isActive == true && NumberFrame != null )
			{
				// _1 ~ _9 は決め打ちで作る
				string num = "cast_number_" + _idx.ToString();
				// Index 1 is renamed to cast_number_mains when _isDeckSet is true and to
				// cast_number_main for the deck types; otherwise it stays cast_number_1. Index 4,
				// for example, uses cast_number_4.
				if( _idx == 1 )
				{
					if( _isDeckSet == true )
					{
						num = "cast_number_mains";
					}
					else
					{
						if( ( kThumbnailType == TYPE.DECK_SELECT ) ||
						   ( kThumbnailType == TYPE.DECK_POSITION ) )
						    num = "cast_number_main";
					}

				}

				// If the atlas has no such sprite, ChangeSprite keeps the old one.
				ChangeSprite( NumberFrame , num );
			}
		}
		else
		{
			SetActiveObj( NumberFrame , false );
		}
	}

	// サムネイルサイズの変更
	public void SetThumbnailType(TYPE _type)
	{
		// Changing the type does not reload textures; Init or SettingIcon has to run afterwards to
		// apply the new layout.
		kThumbnailType = _type;
		switch (kThumbnailType)
		{
			case TYPE.DECK_POSITION:
				// DECK_POSITION disables the UIButtonCustom, which must be present, and input is
				// then taken through OnPress, OnDrop and Update.
				UIButtonCustom mousebutton = (UIButtonCustom)this.gameObject.GetComponent<UIButtonCustom>();
				mousebutton.enabled = false;
				break;
			case TYPE.CARD_S:
			case TYPE.CARD_M:
			case TYPE.CARD_L:
			case TYPE.DECK_SELECT:
				break;
		}
	}

	bool GetMouseButtonDown()
	{
		return Input.GetMouseButtonDown( 0 );
	}

	bool GetMouseButtonUp()
	{
		return Input.GetMouseButtonUp( 0 );
	}

	/// <summary>
	/// Converts the mouse position into coordinates centred on the screen and scaled to a 1136x640
	/// reference, using the first camera's pixel size. On a 2272x1280 camera, for example, mouse
	/// (1336, 640) becomes (100, 0).
	/// </summary>
	Vector3 GetMousePosition()
	{
		float oldXMax = 1136;
		float oldYMax = 640;
		float displayWidth = ( Camera.allCameras !=null ? Camera.allCameras[0].pixelWidth : oldXMax );
		float displayHeight = ( Camera.allCameras !=null ? Camera.allCameras[0].pixelHeight : oldYMax );
		float xFactor = ( oldXMax / displayWidth );
		float yFactor = ( oldYMax / displayHeight );
		var Mouse = Input.mousePosition;

		return new Vector3( ( Mouse.x - ( displayWidth / 2 ) ) * xFactor , ( Input.mousePosition.y - ( displayHeight / 2 ) )* yFactor , 0 );
	}

	/// <summary>
	/// カードサムネイル(Base)が押された際の動作
	/// </summary>
	public void PressSelectThumbnail()
	{
		Debug.Log ("PressSelectThumbnail : idx = " + this.name );
		// Unselectable thumbnails ignore presses entirely.
		if( bUnSelected )
			return;

		switch( kThumbnailType )
		{
			case TYPE.CARD_S:
			case TYPE.CARD_M:
			case TYPE.CARD_L:
			case TYPE.DECK_SELECT:
				// 戻り値が true の場合は詳細画面での該当選択を実行。
				if( mDefaultInterface != null )
				{
					// The GameObject name must parse as an integer, because it is used as the
					// index here instead of kIndex.
					if( mDefaultInterface.onPressCardThumbnail( int.Parse( this.name ) , mCardData ) )
					{
						AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE,"yt_01", false);
					}

				}
				break;

			case TYPE.DECK_POSITION:
				if( mMoveInterface != null )
				{
					// The name is parsed the same way here and must also be an integer.
					mMoveInterface.onPressCardThumbnailMove( int.Parse( this.name ) , this.gameObject );
				}

				break;
		}

	}

	/// <summary>
	/// 詳細テーブル化した際の、長押しで任意の行への移行
	/// </summary>
	public void HoldSelectThumbnail()
	{
		// Registered as the long-press handler by SettingIcon only when a card is set. It also
		// parses the object name as the index.
		if( mDefaultInterface != null )
		{
			if( mDefaultInterface.onHoldCardThumbnail( int.Parse( this.name ) , mCardData ) )
			{
				AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE,"yt_01", false);
			}
		}
	}

	/// <summary>
	/// テーブルに入った際のの、処理内容
	/// </summary>
	public void onPressEnterThumbnail( CardListCtrl.MODE _mode , List<CardData> _list )
	{
		// Takes the mode and list but does nothing with them.
		return;
	}

	/// <summary>
	/// カーソル表示用
	/// </summary>
	/// <param name="flag_"></param>
	public void ShowCursor( bool flag_ )
	{
		if ( ImgCursor != null )
		{
			ImgCursor.gameObject.SetActive( flag_ );
		}
	}
	
	/// <summary>
	/// 属性スキル適用中の表示
	/// </summary>
	/// <param name="flag_"></param>
	public void ShowJoin( bool _flg )
	{
		if ( ImgJoin != null )
		{
			ImgJoin.gameObject.SetActive( _flg );
		}
	}

	/// <summary>
	/// ドラゴン表示中に別の場所から押されないためのロック
	/// </summary>
	/// <param name="_flg"></param>
	void ShowLock( bool _flg )
	{
		if ( ImgLock != null )
		{
			ImgLock.gameObject.SetActive( _flg );
		}
	}

	public void SetUnSelect( bool _flg )
	{
		bUnSelected = _flg;

		// Only texCardThumnail is dimmed, to half brightness; the deck textures keep their colour
		// while presses are still blocked.
		float col = 1.0f;
		if( _flg )
		{
			col = 0.5f;
		}

		if ( texCardThumnail != null )
		{
			texCardThumnail.color = new Color( col , col , col );
		}
	}

	public void ShowBaseFrame( bool _flg )
	{
		if ( ImgBase != null )
		{
			ImgBase.gameObject.SetActive( _flg );
		}
	}

	/// <summary>
	/// 属性スキルに依る発光
	/// </summary>
	public void ShowAttributeEffect( bool _flg )
	{
		if( AttributeEffect != null )
		{
			AttributeEffect.SetActive( _flg );
		}
	}
	
	/// <summary>
	/// スト演出
	/// </summary>
	public void ShowSeriesEffect( bool _flg , int addVal = 0 )
	{
		if( SeriesEffect != null )
		{
			SeriesEffect.SetActive( _flg );

			// SeriesEffectLabel is required when the effect is shown; addVal 3, for example, shows
			// +3. Hiding the effect leaves the label text unchanged.
			if( _flg )
				SeriesEffectLabel.text = "+" + addVal.ToString();

		}
	}

}
