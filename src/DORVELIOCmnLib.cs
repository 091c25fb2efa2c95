/*
 * Shared helpers read the player's main deck from the UserStatus singleton, map asset types and
 * master ids to display names or icon asset names through the MasterStatus singleton, wrap sound
 * playback through AdxSoundManager, and split second counts into days, hours, minutes and seconds.
 * The deck lookups go through playerDecks to the deck flagged MAIN, then its cardList, then
 * cardStock, where each card entry is resolved by dataId. The two BGM helpers share the playNow
 * field, so a repeated request for the current track can be skipped. The reader character id is
 * static and keeps its value until SetRandomReaderCharacterId replaces it.
 */
using UnityEngine;

public class DORVELIOCmnLib : Singleton<DORVELIOCmnLib>
{
	/// <summary>
	/// Static, so every instance shares it; it starts at 1 and changes only when
	/// SetRandomReaderCharacterId runs.
	/// </summary>
	private static int		m_randomReaderCharacterId = 1;
	public void TestLogin()
	{
		// Host mode is enabled before InitByIP in both test logins.
		Boot.enableHost(true);
		Boot.InitByIP("10.25.144.31");
	}
	public void TestLoginLocal()
	{
		Boot.enableHost(true);
		Boot.InitByIP("127.0.0.1");
	}

	public void SetRandomReaderCharacterId()
	{
		// Unity's integer Random.Range excludes its upper bound, so the id is 1 through 7.
		m_randomReaderCharacterId = Random.Range( 1, 8 );
	}

	public int GetRandomReaderCharacterId()
	{
		return m_randomReaderCharacterId;
	}

    // メイン読み手取得.
	public int GetLeaderCharacterId( ref string ext_ )
	{
        // Looks for a MAIN deck whose slot index 1 resolves to a card in cardStock by dataId, and
        // returns that card's characterId. ext_ is overwritten only when the card is UR and has a
        // non-empty sdCharaAssetName, so otherwise the caller's value survives. Returns 1 when
        // decks are null, when there is no MAIN deck, or when slot 1 does not resolve.
        if (Singleton<UserStatus>.GetInstance().playerDecks != null)
        {
			foreach( DeckData deckData_ in Singleton<UserStatus>.GetInstance().playerDecks )
			{
				if( deckData_.mainFlg == DeckData.TYPE.MAIN )
				{
					foreach( DeckData.DeckDetail deck_ in deckData_.cardList )
					{
						if( deck_.index == 1 )
						{
							foreach( CardData cardData_ in Singleton<UserStatus>.GetInstance().cardStock )
							{
								if( cardData_.dataId == deck_.cardDataId )
								{
									//SDキャラのアセット名が取得できた場合はセット
									if( ( cardData_.rarity == CardData.RARITY.UR ) && ( cardData_.sdCharaAssetName != null ) && (cardData_.sdCharaAssetName != string.Empty )) {
										ext_ = cardData_.sdCharaAssetName;
									}
									return cardData_.characterId;
								}
							}
						}
					}
				}
			}
		}

		// メインデッキなし.
		return 1;
	}

	public int GetReaderMasterId()
	{
        // Takes the same path as GetLeaderCharacterId but returns the master id mstId, and falls
        // back to -1 instead of 1.
        if (Singleton<UserStatus>.GetInstance().playerDecks != null)
        {
			foreach( DeckData deckData_ in Singleton<UserStatus>.GetInstance().playerDecks )
			{
				if( deckData_.mainFlg == DeckData.TYPE.MAIN )
				{
					foreach( DeckData.DeckDetail deck_ in deckData_.cardList )
					{
						if( deck_.index == 1 )
						{
							foreach( CardData cardData_ in Singleton<UserStatus>.GetInstance().cardStock )
							{
								if( cardData_.dataId == deck_.cardDataId )
								{
									return cardData_.mstId;
								}
							}
						}
					}
				}
			}
		}

		// メインデッキなし.
		return -1;
	}

	public int[] GetMainDeckMasterId()
	{
		// One entry per deck slot, seven in all, each preset to -1, so a slot whose card does not
		// resolve stays -1.
		int[] masterIds = new int[ 7 ];
		for( int i = 0; i < 7; i++ )
		{
			masterIds[ i ] = -1;
		}

		if( Singleton<UserStatus>.GetInstance().playerDecks != null )
		{
			foreach( DeckData deckData in Singleton<UserStatus>.GetInstance().playerDecks )
			{
				if( deckData.mainFlg == DeckData.TYPE.MAIN )
				{
					foreach( DeckData.DeckDetail deck in deckData.cardList )
					{
						foreach( CardData cardData in Singleton<UserStatus>.GetInstance().cardStock )
						{
							if( cardData.dataId == deck.cardDataId )
							{
								// deck.index is 1-based, so slot 1 lands in masterIds[0], and the
								// index must be 1 to 7 to stay in range. If more than one deck is
								// MAIN, later decks overwrite the slots of earlier ones.
								masterIds[ deck.index-1 ] = cardData.mstId;
								break;
							}
						}
					}
				}
			}
		}
		return masterIds;
	}

	/// <summary>
	/// Types backed by a master table look up mstId_ and fall through to "unknown type" when the
	/// record is missing. The other types return a fixed label and ignore mstId_. isAbstraction
	/// matters only for CARD.
	/// </summary>
	public string GetNameFromLocalMaster( AssetData.TYPE type_, int mstId_, bool isAbstraction = false )
	{
		switch( type_ )
		{
		case AssetData.TYPE.ITEM:
			// アイテム.
			MasterData.AssetMst asset = Singleton<MasterStatus>.GetInstance().GetAssetMst( mstId_ );
			if( asset != null )
			{
            		return asset.name;
			}
			break;

		case AssetData.TYPE.CARD:
			// カード.
			MasterData.CardMst card = Singleton<MasterStatus>.GetInstance().GetCardMst( mstId_ );
			if( card != null )
			{
				if( isAbstraction )
				{
					// card.rarity indexes rarity_name, so rarity 3 puts "SR" inside the fixed
					// wrapper text.
					return "キャスト（" + rarity_name[ card.rarity ] + "）";
				}
				else
				{
					return card.name;
				}
			}
			break;

		case AssetData.TYPE.GACHA:
			// ガチャPT.
			return "ガチャpt";

		case AssetData.TYPE.EXP:
			// 経験値.
			return "経験値";

		case AssetData.TYPE.MONEY:
			// 夢石.
			return "夢石";

		case AssetData.TYPE.EMOTIONAL:
			// ☆.
			return "☆";

		case AssetData.TYPE.FRIENDLY:
			// 親密度.
			return "親密度";

		case AssetData.TYPE.LOVELY:
			// ラブｐｔ.
			return "ラブpｔ";

		case AssetData.TYPE.BACKSTAGE:
			// 差し入れ.
			MasterData.BackstagePresentMst backstage = Singleton<MasterStatus>.GetInstance().GetBackstagePresentMst( mstId_ );
			if( backstage != null )
			{
				return backstage.name;
			}
			break;

		case AssetData.TYPE.EVENT:
			// イベントポイント.
			return "イベントポイント";

		case AssetData.TYPE.STAMINA:
			// ＡＰ.
			return "ＡＰ";

		case AssetData.TYPE.TICKET:
			// 引換券.
			return "引換券";

		case AssetData.TYPE.AVATAR:
			// アバター.
			MasterData.TheatreAvatarMst theatreAvatar = Singleton<MasterStatus>.GetInstance().GetTheatreAvatarMst( mstId_ );
			if( theatreAvatar != null )
			{
				return theatreAvatar.name;
			}
			break;

		case AssetData.TYPE.AGREE:
			// 称号.
			MasterData.UserAgree agree = Singleton<MasterStatus>.GetInstance().GetUserAgree( mstId_ );
			if( agree != null )
			{
				return agree.name;
			}
			break;
		case AssetData.TYPE.EVENT_TICKET:
			// イベントチケット.
			return "イベントチケット";
		}

		return "unknown type";
	}
	
	/// <summary>
	/// Indexed directly by rarity value, with slot 0 empty, so 1 to 4 give N, R, SR and UR.
	/// </summary>
	private string[] rarity_name = { string.Empty, "N", "R", "SR", "UR" };

	/// <summary>
	/// Name of the BGM most recently started through PlayBGM or PlayBGMStrong; it is null until the
	/// first call.
	/// </summary>
	private string playNow;

	/// <summary>
	/// Holds a duration both as total seconds and split into days, hours, minutes and seconds.
	/// </summary>
	public class GameTime
	{
		public int day;
		public int hours;
		public int minute;
		public int second;
		public int fullSecond;

		public const int SEC_DAY = 60 * 60 * 24;
		public const int SEC_HOURS = 60 * 60;
		public const int SEC_MINUTE = 60;

		public GameTime()
		{
		}

		public GameTime( int day_, int hours_, int minute_, int second_, int fullSecond_ )
		{
			day = day_;
			hours = hours_;
			minute = minute_;
			second = second_;
			fullSecond = fullSecond_;
		}

		public GameTime( int second_ )
		{
			fullSecond = second_;
			// Each unit takes the quotient and passes the remainder down. For example, 90061
			// seconds gives 1 day, 1 hour, 1 minute and 1 second, and fullSecond keeps 90061.
			day = second_ / SEC_DAY;
			second_ = second_ % SEC_DAY;
			hours = second_ / SEC_HOURS;
			second_ = second_ % SEC_HOURS;
			minute = second_ / SEC_MINUTE;
			second_ = second_ % SEC_MINUTE;
			second = second_;
		}
	}

	/// <summary>
	/// Looks up the card master by assetId and returns its rarity letter; any non-CARD asset gets a
	/// fixed message instead.
	/// </summary>
	public string GetCardRarityString( AssetData.Asset asset_ )
	{
		if( asset_.AssetType != AssetData.TYPE.CARD )
		{
			return "カード以外のアセット";
		}

		MasterData.CardMst card = Singleton<MasterStatus>.GetInstance().GetCardMst( asset_.assetId );
		return rarity_name[ card.rarity ];
	}

	// 他シーンデータを参照している問題を回避するため.
	public string GetAssetNameFromLocalMaster( AssetData.TYPE type_, int mstId_ )
	{
		// Mirrors GetNameFromLocalMaster but returns image or asset names. Master-backed types
		// read image, unityasset or character_mst_id, CARD returns an empty string, and the rest
		// return fixed names.
		switch( type_ )
		{
		case AssetData.TYPE.ITEM:
			// アイテム.
			MasterData.AssetMst asset = Singleton<MasterStatus>.GetInstance().GetAssetMst( mstId_ );
			if( asset != null )
			{
				return asset.image;
			}
			break;

		case AssetData.TYPE.CARD:
			// カード.
			return string.Empty;

		case AssetData.TYPE.GACHA:
			// ガチャPT.
			return "item_gachapt";

		case AssetData.TYPE.EXP:
			// 経験値.
			return "item_exp";

		case AssetData.TYPE.MONEY:
			// 夢石.
			return "item_s_1001";

		case AssetData.TYPE.EMOTIONAL:
			// ☆.
			return "item_ep";

		case AssetData.TYPE.FRIENDLY:
			// 親密度.
			return "item_partner";

		case AssetData.TYPE.LOVELY:
			// ラブｐｔ.
			return "item_love";

		case AssetData.TYPE.BACKSTAGE:
			// 差し入れ.
			MasterData.BackstagePresentMst backstage = Singleton<MasterStatus>.GetInstance().GetBackstagePresentMst( mstId_ );
			if( backstage != null )
			{
				return backstage.image;
			}
			break;

		case AssetData.TYPE.EVENT:
			// イベントポイント.
			return "item_eventpt";

		case AssetData.TYPE.STAMINA:
			// ＡＰ.
			return "item_dummy";

		case AssetData.TYPE.TICKET:
			// 引換券.
			return "item_coupon";

		case AssetData.TYPE.AVATAR:
			// アバター.
			MasterData.TheatreAvatarMst theatreAvatar = Singleton<MasterStatus>.GetInstance().GetTheatreAvatarMst( mstId_ );
			if( theatreAvatar != null )
			{
				return theatreAvatar.unityasset;
			}
			break;

		case AssetData.TYPE.AGREE:
			// 称号.
			MasterData.UserAgree agree = Singleton<MasterStatus>.GetInstance().GetUserAgree( mstId_ );
			if( agree != null )
			{
				// The character master id is appended to a prefix that already ends in 0, so id 5
				// gives pchara_s_05 and id 12 gives pchara_s_012.
				return "pchara_s_0" + agree.character_mst_id.ToString();
			}
			break;
		case AssetData.TYPE.EVENT_TICKET:
			// イベントチケット.
			return "item_event_" + EventDataAccessor.Utill.ManagerMstID2TicketIconNamePrefix(mstId_);
		}

		return "unknown type";
	}

	public void PlayBGM( string name_ )
	{
		// Comparing with playNow means that asking for the track already playing does not restart
		// it.
		if( playNow == name_ )
		{
			// 同じBGMだったら再生しない.
			return;
		}

		AdxSoundManager.GetInstance( true ).PlayBgm( name_, true );
		playNow = name_;
	}

	public void PlayBGMStrong( string name_ )
	{
		// Skips the playNow check, so the same track restarts; playNow is still updated, so a
		// later PlayBGM with this name is skipped.
		AdxSoundManager.GetInstance( true ).PlayBgm( name_, true );
		playNow = name_;
	}

	public CriAtomExPlayback? PlaySE( string name_, AdxSoundManager.CueSheetType cueSheet_ = AdxSoundManager.CueSheetType.COMMON_SE, bool isLoop_ = false )
	{
		// Returns null instead of playing while the sound manager is not ready, so callers must
		// handle a null playback.
		if( AdxSoundManager.GetInstance( true ).IsReady == false )
		{
			return null;
		}
		return AdxSoundManager.GetInstance( true ).PlayAdx( cueSheet_, name_, isLoop_ );
	}
	
	public CriAtomExPlayback? PlayVoice( int charaId_, int voiceId_ )
	{
		if( AdxSoundManager.GetInstance( true ).IsReady == false )
		{
			return null;
		}

		// The voice is played with a fixed name prefix passed along with the character and voice
		// ids.
		return AdxSoundManager.GetInstance( true ).PlayVoice( charaId_, voiceId_, "sv_" );
	}

	public class EVENT_TITLE_INFO
	{
		public string name;
		public int rarity;
	}
	
	public EVENT_TITLE_INFO GetEventTitleInfo( int agreeId_ )
	{
		// The title record is used without a null check, so agreeId_ must exist in the master;
		// only name and rarity are copied out.
		MasterData.UserAgree userAgree = Singleton<MasterStatus>.GetInstance().GetUserAgree( agreeId_ );

		EVENT_TITLE_INFO info = new EVENT_TITLE_INFO();
		info.name = userAgree.name;
		info.rarity = userAgree.rarity;

		return info;
	}
}
