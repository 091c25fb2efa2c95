/*
 * Fetches friend, theatre visitor, card, card pictorial, musical, battle matching, event
 * character, item and backstage gift data from the server and stores each result on the UserStatus
 * singleton. Every request follows one pattern: setRequest marks a named key busy, the target
 * field is usually cleared, a Hashtable body is built, and connectStd is called with an endpoint
 * path and a typed callback. The callback stores the data and clears the key only when
 * GetErrorResponce reports no error, so callers can poll the key and then read the field. When
 * isNoHost is set, no connection is made and the same field is filled synchronously with dummy
 * data before the key is cleared. Card lists are fetched page by page through a self-calling
 * method, and the pictorial view merges server entries with the full card master table.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Collections.Generic;
using UnityEngine;
using Ionic.Zlib;
using Dorbetor;

/// <summary>
/// リクエスト管理.
/// </summary>
public partial class RequestManager : MonoSingleton<RequestManager>
{
	/// <summary>
	/// リクエストプレイヤーフレンド
	/// </summary>
	/// <param name="_isForce">是非.</param>
	public void RequestPlayerRequestFriends(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// The request is skipped when a list is already cached and _isForce is false. A null field
		// is what marks the data as not loaded, so the clear below makes a later call request
		// again if this one does not complete.
		if ( !_isForce && Singleton<UserStatus>.GetInstance().playerRequestFriends != null ){
			return ;
		}
		setRequest("PlayerRequestFriends", true);
		// Cleared before sending so that readers cannot mistake the old list for the new one while
		// the request is in flight.
		Singleton<UserStatus>.GetInstance().playerRequestFriends = null;

		Log.i(name + ": Request PlayerRequestFriends");

		Hashtable reqBody = new Hashtable ();

		string strMethod = "friend_data/get_friend_request_list";

		if( !isNoHost)
		{
			this.connectStd<List<PlayerData.Friend>>(strMethod, reqBody, _isLogin, delegate(List<PlayerData.Friend> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon)
				{
					// GetErrorResponce returns true on failure. In that case this callback touches
					// neither the field nor the busy key, so the field keeps the null set above.
					if ( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						Singleton<UserStatus>.GetInstance().playerRequestFriends = _datas;
						setRequest("PlayerRequestFriends", false );
					}
				}, 15);
		}
		else
		{
			// Offline mode builds 20 dummy friends from GetDummyFriend(1) through
			// GetDummyFriend(20) and completes at once, with no callback involved.
			List<PlayerData.Friend> friendList = new List<PlayerData.Friend>();
			for( int i=1; i<=20; i++)
			{	
				PlayerData.Friend frd = GetDummyFriend(i);
				friendList.Add(frd);
			}
			Singleton<UserStatus>.GetInstance().playerRequestFriends = friendList;
			setRequest("PlayerRequestFriends", false );
		}
	}

	/// <summary>
	/// 自動取得フレンド
	/// </summary>
	/// <param name="_isForce">是非.</param>
	public void RequestFindAutoFriends(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// There is no cached-list check here, so every call sends a new request. findFriends is
		// shared with the name and public ID searches, so whichever of them answers last decides
		// its contents.
		setRequest("FindAutoFriends", true);
		Singleton<UserStatus>.GetInstance().findFriends = null;

		Log.i(name + ": Request FindAutoFriends");

		Hashtable reqBody = new Hashtable ();

		string strMethod = "friend_data/find_auto_friend_list";

		if( !isNoHost)
		{
			this.connectStd<List<PlayerData.Friend>>(strMethod, reqBody, _isLogin, delegate(List<PlayerData.Friend> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon)
				{
					if ( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						Singleton<UserStatus>.GetInstance().findFriends = _datas;
						setRequest("FindAutoFriends", false );
					}
				}, 15);
		}
		else
		{
			List<PlayerData.Friend> friendList = new List<PlayerData.Friend>();
			for( int i=1; i<=20; i++)
			{	
				PlayerData.Friend frd = GetDummyFriend(i);
				friendList.Add(frd);
			}
			Singleton<UserStatus>.GetInstance().findFriends = friendList;
			setRequest("FindAutoFriends", false );
		}
	}
	/// <summary>
	/// 検索フレンド　名前
	/// </summary>
	/// <param name="_isForce">是非.</param>
	public void RequestFindFriendsByName(string _name, int _page = 0, int _limit = 20, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		setRequest("FindFriendsByName", true);
		Singleton<UserStatus>.GetInstance().findFriends = null;

		Log.i(name + ": Request FindFriendsByName");

		Hashtable reqBody = new Hashtable ();
		reqBody.Add("name", _name);
		// Paging values are sent unchanged, for example page 2 with limit 20. The result replaces
		// findFriends rather than appending to it.
		reqBody.Add("page", _page);
		reqBody.Add("limit", _limit);
		string strMethod = "friend_data/find_friend_list_by_name";

		if( !isNoHost)
		{
			this.connectStd<List<PlayerData.Friend>>(strMethod, reqBody, _isLogin, delegate(List<PlayerData.Friend> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon)
				{
					if ( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						Singleton<UserStatus>.GetInstance().findFriends = _datas;
						setRequest("FindFriendsByName", false );
					}
				}, 15);
		}
		else
		{
			List<PlayerData.Friend> friendList = new List<PlayerData.Friend>();
			for( int i=1; i<=20; i++)
			{	
				PlayerData.Friend frd = GetDummyFriend(i);
				friendList.Add(frd);
			}
			Singleton<UserStatus>.GetInstance().findFriends = friendList;
			setRequest("FindFriendsByName", false );
		}
	}

	/// <summary>
	/// 検索フレンドプライベートID
	/// </summary>
	/// <param name="_isForce">是非.</param>
	public void RequestFindFriendByPublicId(string _publicId, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		setRequest("FindFriendByPublicId", true);
		Singleton<UserStatus>.GetInstance().findFriends = null;

		Log.i(name + ": Request FindFriendByPublicId");

		Hashtable reqBody = new Hashtable ();
		// The public ID is the only body field. Matches land in the same findFriends list that the
		// other searches use.
		reqBody.Add("public_id", _publicId);
		string strMethod = "friend_data/find_friend_list_by_public_id";

		if( !isNoHost)
		{
			this.connectStd<List<PlayerData.Friend>>(strMethod, reqBody, _isLogin, delegate(List<PlayerData.Friend> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon)
				{
					if ( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						Singleton<UserStatus>.GetInstance().findFriends = _datas;
						setRequest("FindFriendByPublicId", false );
					}
				}, 15);
		}
		else
		{
			List<PlayerData.Friend> friendList = new List<PlayerData.Friend>();
			for( int i=1; i<=20; i++)
			{	
				PlayerData.Friend frd = GetDummyFriend(i);
				friendList.Add(frd);
			}
			Singleton<UserStatus>.GetInstance().findFriends = friendList;
			setRequest("FindFriendByPublicId", false );
		}
	}

	/// <summary>
	/// 劇場に来た人リスト
	/// </summary>
	/// <param name="_isForce">是非.</param>
	public void RequestGetTheatreVisitorList(int _searchUid = 0, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// Unlike the friend calls, this method clears no field first, so the previous visitor list
		// stays readable while the request runs.
		setRequest("GetTheatreVisitorList", true);

		Log.i(name + ": Request GetTheatreVisitorList");

		Hashtable reqBody = new Hashtable ();
		// A search_uid of 0 routes the result into playerTheatreVisitor and any other value routes
		// it into otherTheatreVisitor. Both the callback and the offline branch use the same test.
		reqBody.Add("search_uid", _searchUid);

		string strMethod = "theatre_friend/get_visitor_list";

		if( !isNoHost)
		{
			this.connectStd<List<PlayerData.Friend>>(strMethod, reqBody, _isLogin, delegate(List<PlayerData.Friend> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon)
				{
					if ( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						if(_searchUid == 0)
						{
							Singleton<UserStatus>.GetInstance().playerTheatreVisitor = _datas;
						}
						else
						{
							Singleton<UserStatus>.GetInstance().otherTheatreVisitor = _datas;
						}
						setRequest("GetTheatreVisitorList", false );
					}
				}, 15);
		}
		else
		{
			List<PlayerData.Friend> friendList = new List<PlayerData.Friend>();
			for( int i=1; i<=20; i++)
			{	
				PlayerData.Friend frd = GetDummyFriend(i);
				friendList.Add(frd);
			}
			if(_searchUid == 0)
			{
				Singleton<UserStatus>.GetInstance().playerTheatreVisitor = friendList;
			}
			else
			{
				Singleton<UserStatus>.GetInstance().otherTheatreVisitor = friendList;
			}
			setRequest("GetTheatreVisitorList", false );
		}
	}

	/// <summary>
	/// カードリスト取得
	/// </summary>
	/// <param name="_isForce">是非.</param>
	public void RequestCardList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// The method returns early when cardStock is already loaded and _isForce is false.
		if ( !_isForce && Singleton<UserStatus>.GetInstance().cardStock != null ){
			return ;
		}
		// Nulled so that the first non-empty page in RequestCardListOffset creates a fresh list
		// instead of appending to stale cards. If the very first page is empty, cardStock stays
		// null and the next call fetches again.
		Singleton<UserStatus>.GetInstance().cardStock = null;
		RequestCardListOffset(0, _isUseCw, _isLogin );

		return ;
	}
	/// <summary>
	/// カードリスト取得
	/// </summary>
	/// <param name="_index">押下オフセット値.</param>
	private void RequestCardListOffset( int _index=0, bool _isUseCw = true, bool _isLogin = true)
	{
		// The CardList key is set again on every page and cleared only when the last page arrives,
		// so it stays busy across the whole chain of requests.
		setRequest("CardList", true );

		Log.i(name + ": Request CardList");

		//リクエスト用データ作成
		Hashtable reqBody = new Hashtable ();
		// index selects the page. RequestCardList passes 0, and each successful non-empty page
		// calls this method again with the next value.
		reqBody.Add("index", _index );

		string strMethod = "card_data/get_card_list";

		//リクエスト
		if( !isNoHost)
		{
			this.connectStd<List<CardData>>(strMethod, reqBody, _isLogin, delegate(List<CardData> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon)
				{
					if ( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod ))
					{
						// A null or empty page ends the chain. For example, if pages 0, 1 and 2
						// return cards and page 3 returns none, four requests are made and the key
						// is cleared after the fourth.
						if( _datas != null && _datas.Count > 0)
						{
							if( Singleton<UserStatus>.GetInstance().cardStock == null )
							{
								Singleton<UserStatus>.GetInstance().cardStock = new List<CardData>();
							}

							foreach( CardData card in _datas)
							{
								// Each server card is rebuilt together with its master record. A
								// card whose master ID is unknown is logged and left out of
								// cardStock.
								MasterData.CardMst mst = Singleton<MasterStatus>.GetInstance().GetCardMst(card.mstId);
								if(mst != null)
								{
									Singleton<UserStatus>.GetInstance().cardStock.Add( new CardData(mst, null, card ) );
								}
								else
								{
									Log.e("Error:RequestCardListOffset:存在しないカードマスタがあります:id:"+card.mstId);
								}
							}
							// _index += 1 passes the incremented value, so page 1 follows page 0.
							// The next request starts only after this page is stored, which keeps
							// cardStock in page order.
							RequestCardListOffset(_index +=1, _isUseCw, _isLogin);
						}
						else
						{
							setRequest("CardList", false );
						}
					}
				}, 60 );
		}
		else
		{
			// Offline mode replaces cardStock with 20 test cards of rarity N.
			List<CardData> cList = new List<CardData>();
			for( int i=0; i<20; i++)
			{
				cList.Add(CardData.getTestData((int)CardData.RARITY.N)); 
			}
			Singleton<UserStatus>.GetInstance().cardStock = cList;
			setRequest("CardList", false );
		}


		return ;
	}

	/// <summary>
	/// カード図鑑
	/// </summary>
	/// <param name="_isForce">是非.</param>
	/// <param name="_isUseCw">是非.</param>
	/// <param name="_isLogin">是非.</param>
	public void RequestCardPictorial(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true )
	{
		// The cache test looks at cardPictorialTable, not the list. Both are nulled together below
		// and rebuilt together in the callback.
		if ( !_isForce && Singleton<UserStatus>.GetInstance().cardPictorialTable != null ){
			return ;
		}
		setRequest("CardPictorial", true);
		Singleton<UserStatus>.GetInstance().cardPictorialList = null;
		Singleton<UserStatus>.GetInstance().cardPictorialTable = null;

		Log.i(name + ": Request CardPictorial");

		//リクエスト用データ作成
		Hashtable reqBody = new Hashtable ();


		string strMethod = "card_data/pictorial_data";

		//リクエスト
		if( !isNoHost)
		{
			this.connectStd<List<CardData.Pictorial>>(strMethod, reqBody, _isLogin, delegate(List<CardData.Pictorial> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon)
				{
					if ( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						// The server's entries are first indexed by master ID, skipping ID 0. IDs
						// must be unique, because Hashtable.Add throws when a key is already
						// present.
						Hashtable pictTable = new Hashtable();
						foreach(CardData.Pictorial pict in _datas)
						{
							int id = pict.card_mst_id;
							if(id != 0)
							{
								pictTable.Add(id,pict);
							}
						}

						Singleton<UserStatus>.GetInstance().cardPictorialList = new List<CardData>();
						Singleton<UserStatus>.GetInstance().cardPictorialTable = new Hashtable();
						// The code then walks the full card master table, so the pictorial gets
						// one CardData per master card whether or not the server sent an entry for
						// it; cards without an entry get a null pictorial. The list order follows
						// Hashtable enumeration, which is unspecified.
						Hashtable mstTable = Singleton<MasterStatus>.GetInstance().GetCardMstList;
						foreach(DictionaryEntry de in mstTable)
						{
							MasterData.CardMst mst = (MasterData.CardMst)de.Value;
							int mstId = mst.card_mst_id;
							CardData.Pictorial p = pictTable.ContainsKey(mstId) ? (CardData.Pictorial)pictTable[mstId] : null ;

							CardData cd = new CardData(mst, p, null);

							Singleton<UserStatus>.GetInstance().cardPictorialList.Add(cd);
							// Keyed by master ID for lookup, and holding the same CardData objects
							// as the list above.
							Singleton<UserStatus>.GetInstance().cardPictorialTable.Add(mstId, cd);
						}

						setRequest("CardPictorial", false );
					}
				}, 60 );
		}
		else
		{
			// Offline, the table is an empty Hashtable and the list stays null. A non-null table
			// is enough for the cache test above to skip later unforced calls.
			Singleton<UserStatus>.GetInstance().cardPictorialTable = new Hashtable();
			setRequest("CardPictorial", false );
		}
	}

	/// <summary>
	/// ミュージカル一覧取得
	/// </summary>
	/// <param name="_isForce">是非.</param>
	public void RequestMusicalList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true )
	{
		setRequest("MusicalList", true);
		Singleton<UserStatus>.GetInstance().musicalGameDataList = null;

		Log.i(name + ": Request MusicalList");

		//リクエスト用データ作成
		Hashtable reqBody = new Hashtable ();


		string strMethod = "musical/get_musical_list";

		//リクエスト
		if( !isNoHost)
		{
			// The response is read as a whole UserStatus, but only its musicalGameDataList is
			// copied into the singleton.
			this.connectStd<UserStatus>(strMethod, reqBody, _isLogin, delegate(UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
				{
					if ( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						Singleton<UserStatus>.GetInstance().musicalGameDataList = _dat.musicalGameDataList;
						setRequest("MusicalList", false );
					}
				}, 60 );
		}
		else
		{
			// Offline, SelMusicalManager.SettingMusicalByNohost sets up the musical data instead
			// of this method.
			Rhythm.SelMusicalManager.SettingMusicalByNohost();
			setRequest("MusicalList", false );
		}
	}

	/// <summary>
	/// ミュージカルランキング情報リスト取得
	/// </summary>
	/// <param name="_isForce">是非.</param>
	public void RequestMusicalRankingList( int _manager_id , bool _isForce = false, bool _isUseCw = true, bool _isLogin = true )
	{
		setRequest("MusicalRankingList", true);
		Singleton<UserStatus>.GetInstance().musicalRankingDataList = null;

		Log.i(name + ": Request MusicalRankingList");

		//リクエスト用データ作成
		Hashtable reqBody = new Hashtable ();
		reqBody.Add("ranking_manager_id", _manager_id);


		string strMethod = "musical/get_ranking_data";

		//リクエスト
		if( !isNoHost)
		{
			this.connectStd<MusicalRankingList>(strMethod, reqBody, _isLogin, delegate(MusicalRankingList _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
				{
					if ( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						// A null body still counts as success. The key is cleared,
						// musicalRankingDataList keeps the null set above, and
						// friendRankingDataList keeps whatever value it already had.
						if (_dat != null)
						{
							Singleton<UserStatus>.GetInstance().musicalRankingDataList = _dat.rankingList;
							Singleton<UserStatus>.GetInstance().friendRankingDataList = _dat.rankingFriendData;
						}
						setRequest("MusicalRankingList", false );
					}
				}, 60 );
		}
		else
		{
			// Offline, this reuses the musical-list setup, and musicalRankingDataList stays null
			// as cleared above.
			Rhythm.SelMusicalManager.SettingMusicalByNohost();
			setRequest("MusicalRankingList", false );
		}
	}
	/// <summary>
	/// 出演できるフレンド一覧取得
	/// </summary>
	/// <param name="_isForce">是非.</param>
	public void RequestFindFriendActorList( bool _isForce = false, bool _isUseCw = true, bool _isLogin = true )
	{
		// The method returns early when the actor list is already cached and _isForce is false.
		if ( !_isForce && Singleton<UserStatus>.GetInstance().musicalFriendActorList != null ){
			return ;
		}
		setRequest("FindFriendActorList", true);
		Singleton<UserStatus>.GetInstance().musicalFriendActorList = null;

		Log.i(name + ": Request FindFriendActorList");

		//リクエスト用データ作成
		Hashtable reqBody = new Hashtable ();


		string strMethod = "musical/find_friend_actor_list";

		//リクエスト
		if( !isNoHost)
		{
			this.connectStd<List<PlayerData.Friend>>(strMethod, reqBody, _isLogin, delegate(List<PlayerData.Friend> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon)
				{
					if ( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						Singleton<UserStatus>.GetInstance().musicalFriendActorList = _datas;
						// Each leader card is replaced by a CardData built from its master record.
						// When the master is missing, the raw leader card is kept and its ID is
						// logged.
						foreach(PlayerData.Friend f in Singleton<UserStatus>.GetInstance().musicalFriendActorList)
						{
							if(f.leaderCardData != null)
							{
								//フレンドリーダーカードデータを、カード図鑑データに合わせ直す。
								MasterData.CardMst mst = Singleton<MasterStatus>.GetInstance().GetCardMst(f.leaderCardData.mstId);
								if(mst != null)
								{
									f.leaderCardData = new CardData(mst, null, f.leaderCardData);
								}
								else
								{
									Log.e("Error:RequestFindFriendActorList:存在しないカードマスタがあります:id:"+f.leaderCardData.mstId);
								}
							}


						}

						setRequest("FindFriendActorList", false );
					}
				}, 15 );
		}
		else
		{
			List<PlayerData.Friend> friendList = new List<PlayerData.Friend>();
			for( int i=1; i<=20; i++)
			{	
				PlayerData.Friend frd = GetDummyFriend(i);
				friendList.Add(frd);
			}
			Singleton<UserStatus>.GetInstance().musicalFriendActorList = friendList;
			setRequest("FindFriendActorList", false );
		}
	}

	/// <summary>
	/// バトルユーザー情報リスト取得
	/// </summary>
	/// <param name="_isForce">是非.</param>
	public void RequestMusicalBattleUserList( int _musicalId = 0, int _rank = 0, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true )
	{
		setRequest("MusicalBattleUserList", true);

		Log.i(name + ": Request MusicalBattleUserList");

		//リクエスト用データ作成
		Hashtable reqBody = new Hashtable ();
		// musical_id and rank default to 0 and are sent as given. No field is cleared before this
		// request.
		reqBody.Add("musical_id", _musicalId);
		reqBody.Add("rank", _rank);


		string strMethod = "event_battle/get_battle_user_list";

		//リクエスト
		if( !isNoHost)
		{
			this.connectStd<UserStatus>(strMethod, reqBody, _isLogin, delegate(UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
				{
					if ( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						// Both values are copied out of a UserStatus-shaped response, replacing
						// the matching musical ID and the opponent list together.
						Singleton<UserStatus>.GetInstance().musicalMatchingMusicalMstId = _dat.musicalMatchingMusicalMstId;
						Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList = _dat.musicalMatchingUserInfoList;

						setRequest("MusicalBattleUserList", false );
					}
				}, 60 );
		}
		else
		{
			// Offline mode builds three dummy opponents from GetDummy(1) to GetDummy(3) and leaves
			// musicalMatchingMusicalMstId unchanged.
			Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList = new List<Rhythm.RhythmEventMatchingUserInfo>();
			Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList.Add(Rhythm.RhythmEventMatchingUserInfo.GetDummy(1));
			Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList.Add(Rhythm.RhythmEventMatchingUserInfo.GetDummy(2));
			Singleton<UserStatus>.GetInstance().musicalMatchingUserInfoList.Add(Rhythm.RhythmEventMatchingUserInfo.GetDummy(3));
			setRequest("MusicalBattleUserList", false );
		}
	}

	/// <summary>
	/// Loads the per-character event list into playerState.eventCharacterList, replacing the whole
	/// list on success.
	/// </summary>
	public void RequestUserEventCharacterList( bool _isForce = false, bool _isUseCw = true, bool _isLogin = true )
	{
		setRequest("UserEventCharacterList", true);

		Log.i(name + ": Request UserEventCharacterList");

		//リクエスト用データ作成
		Hashtable reqBody = new Hashtable ();


		string strMethod = "event_battle/get_char_vote_list";

		//リクエスト
		if( !isNoHost)
		{
			this.connectStd<List<CharacterData>>(strMethod, reqBody, _isLogin, delegate(List<CharacterData> _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
				{
					if ( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						Singleton<UserStatus>.GetInstance().playerState.eventCharacterList = _dat;

						setRequest("UserEventCharacterList", false );
					}
				}, 60 );
		}
		else
		{
			Singleton<UserStatus>.GetInstance().playerState.eventCharacterList = new List<CharacterData>();
			// Offline mode builds characters 1 to 7, since the loop stops before 8, each with
			// eventPoint set to its ID times 100. For example, character 3 gets 300.
			for(int i=1; i<8; i++)
			{
				CharacterData charData = new CharacterData();
				charData.characterId = i;
				charData.eventPoint = i * 100;
				Singleton<UserStatus>.GetInstance().playerState.eventCharacterList.Add( charData );
			}
			setRequest("UserEventCharacterList", false );
		}
	}
	/// <summary>
	/// アイテムリスト取得処理
	/// </summary>
	/// <param name="_isForce">若し引数が真の場合は、無条件にリクエストさせる.</param>
	/// <param name="_isUseCw">是非.</param>
	/// <param name="_isLogin">若し引数が真の場合は、ログイン中の場合はセッションエラーを発生させる.</param>
	public void RequestItemList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// The method returns early when itemStock is already loaded and _isForce is false.
		if ( !_isForce && Singleton<UserStatus>.GetInstance().itemStock != null ){
			return ;
		}
		setRequest("ItemStock", true);
		Singleton<UserStatus>.GetInstance().itemStock = null;

		Log.i(name + ": Request ItemStock");

		Hashtable reqBody = new Hashtable ();

		string strMethod = "item_data/get_list";

		if( !isNoHost)
		{
			this.connectStd<List<ItemData>>(strMethod, reqBody, _isLogin, delegate(List<ItemData> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon)
				{
					if ( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						Singleton<UserStatus>.GetInstance().itemStock = _datas;
						setRequest("ItemStock", false );
					}
				}, 15);
		}
		else
		{
			// The offline stock is a fixed set of ten items in five groups: two jewels, three heal
			// items with values 100, 50 and 30, two gacha tickets, one point-up item with num 10,
			// and two staff passes.
			List<ItemData> items = new List<ItemData>();

			//以下ダミーデータ(確定データ)
			ItemData item = new ItemData( ); 
			item.flavorText = "夢のような石";
			item.group = 1001;
			item.mstId	= 1001;
			item.name = "夢石(有料)";
			item.num = 1;
			item.type = ItemData.TYPE.JEWEL;
			item.unit = "個";
			item.value = 0;
			items.Add(item);
			//以下ダミーデータ(確定データ)
			item = new ItemData( ); 
			item.flavorText = "夢のような石";
			item.group = 1001;
			item.mstId	= 1002;
			item.name = "夢石(無料)";
			item.num = 1;
			item.type = ItemData.TYPE.JEWEL;
			item.unit = "個";
			item.value = 0;
			items.Add(item);

			//以下ダミーデータ(確定データ)
			item = new ItemData( ); 
			item.flavorText = "APを全回復する";
			item.group = 2001;
			item.mstId	= 2001;
			item.name = "ＡＰ回復薬（満タン）";
			item.num = 1;
			item.type = ItemData.TYPE.HEAL;
			item.unit = "個";
			item.value = 100;
			items.Add(item);
			// A new ItemData is created before each entry, so reusing the item variable never
			// makes two list slots share one object.
			item = new ItemData( ); 
			item.flavorText = "APを半分回復する";
			item.group = 2001;
			item.mstId	= 2002;
			item.name = "ＡＰ回復薬（ハーフ）";
			item.num = 1;
			item.type = ItemData.TYPE.HEAL;
			item.unit = "個";
			item.value = 50;
			items.Add(item);
			item = new ItemData( ); 
			item.flavorText = "APを少し回復する";
			item.group = 2001;
			item.mstId	= 2003;
			item.name = "ＡＰ回復薬（３０％）";
			item.num = 1;
			item.type = ItemData.TYPE.HEAL;
			item.unit = "個";
			item.value = 30;
			items.Add(item);

			//以下ダミーデータ(確定データ)
			item = new ItemData( ); 
			item.flavorText = "ガチャを引ける";
			item.group = 3001;
			item.mstId	= 3001;
			item.name = "ガチャチケット（定常）";
			item.num = 1;
			item.type = ItemData.TYPE.GACHA_TICKET;
			item.unit = "枚";
			item.value = 0;
			items.Add(item);
			item = new ItemData( ); 
			item.flavorText = "ガチャを引ける";
			item.group = 3001;
			item.mstId	= 3002;
			item.name = "ガチャチケット（イベント）";
			item.num = 1;
			item.type = ItemData.TYPE.GACHA_TICKET;
			item.unit = "枚";
			item.value = 0;
			items.Add(item);

			//以下ダミーデータ(確定データ)
			item = new ItemData( ); 
			item.flavorText = "取得ポイントが上がる";
			item.group = 4001;
			item.mstId	= 4001;
			item.name = "イベントＰＴアップ";
			item.num = 10;
			item.type = ItemData.TYPE.POINT_UP;
			item.unit = "個";
			item.value = 1;
			items.Add(item);

			//以下ダミーデータ(確定データ)
			item = new ItemData( ); 
			item.flavorText = "差し入れ回数が全回復";
			item.group = 5001;
			item.mstId	= 5001;
			item.name = "スタッフパスＳ";
			item.num = 1;
			item.type = ItemData.TYPE.STAFF;
			item.unit = "回";
			item.value = 0;
			items.Add(item);
			item = new ItemData( ); 
			item.flavorText = "差し入れ回数が１回復";
			item.group = 5001;
			item.mstId	= 5002;
			item.name = "スタッフパス";
			item.num = 1;
			item.type = ItemData.TYPE.STAFF;
			item.unit = "回";
			item.value = 1;
			items.Add(item);

			Singleton<UserStatus>.GetInstance().itemStock = items;
			setRequest("ItemStock", false);
		}

	}

	/// <summary>
	///楽屋ステータス更新処理
	/// </summary>
	/// <param name="_isForce">若し引数が真の場合は、無条件にリクエストさせる.</param>
	/// <param name="_isUseCw">是非.</param>
	/// <param name="_isLogin">若し引数が真の場合は、ログイン中の場合はセッションエラーを発生させる.</param>
	public void RequestUpdateBackstageStatus(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		setRequest("UpdateBackstageStatue", true);
		// There is no cache check here, so each call nulls giftCharList and then fills it from the
		// server's list.
		Singleton<UserStatus>.GetInstance().giftCharList = null;

		Log.i(name + ": Request UpdateBackstageStatue");

		Hashtable reqBody = new Hashtable ();

		string strMethod = "backstage/update_backstage_status";

		if( !isNoHost)
		{
			this.connectStd<List<GiftData.GiftChar>>(strMethod, reqBody, _isLogin, delegate(List<GiftData.GiftChar> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon)
				{
					if ( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						Singleton<UserStatus>.GetInstance().giftCharList = _datas;
						setRequest("UpdateBackstageStatue", false );
					}
				}, 15);
		}else
		{
			// Offline data comes from the NoHostGiftCharData singleton's GetDataList.
			Singleton<UserStatus>.GetInstance().giftCharList  = Singleton<NoHostGiftCharData>.GetInstance().GetDataList();
			setRequest("UpdateBackstageStatue", false);
		}

	}


	/// <summary>
	/// ギフトアイテムリスト取得処理
	/// </summary>
	/// <param name="_isForce">若し引数が真の場合は、無条件にリクエストさせる.</param>
	/// <param name="_isUseCw">是非.</param>
	/// <param name="_isLogin">若し引数が真の場合は、ログイン中の場合はセッションエラーを発生させる.</param>
	public void RequestGiftItemList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// The method returns early when giftItemList is already loaded and _isForce is false.
		if ( !_isForce && Singleton<UserStatus>.GetInstance().giftItemList != null ){
			return ;
		}
		setRequest("GiftItemList", true);
		Singleton<UserStatus>.GetInstance().giftItemList = null;

		Log.i(name + ": Request GiftItemList");

		Hashtable reqBody = new Hashtable ();

		string strMethod = "backstage/get_present_list";

		if( !isNoHost)
		{
			this.connectStd<List<GiftData.GiftItem>>(strMethod, reqBody, _isLogin, delegate(List<GiftData.GiftItem> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon)
				{
					if ( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						Singleton<UserStatus>.GetInstance().giftItemList = _datas;
						setRequest("GiftItemList", false );
					}
				}, 15);
		}
		else
		{
			List<GiftData.GiftItem> items = new List<GiftData.GiftItem>();
			// Offline mode builds 30 gifts, for i from 0 to 29, whose fields vary by index band.
			for(int i=0; i< 30; i++)
			{
				var item = new GiftData.GiftItem();
				item.uid = 0;		//プレゼントには無いuid
				item.salable = true; //売却不可フラグON
				item.name = "素敵な贈り物" + i.ToString();
				// There are three bands. Gifts 0 to 9 are open, not newbie, priced at 10 times i
				// (i = 5 gives 50). Gifts 10 to 24 are open newbies at 300 times i (i = 12 gives
				// 3600). Gifts 25 to 29 are locked with unlockText, also at 300 times i.
				if(i < 10)
				{
					item.price = 10 * i;
					item.newbie = false;
					item.isopen = true;
				}
				else if(i< 25)
				{
					item.price = 300 * i;
					item.newbie = true;
					item.isopen = true;
				}
				else
				{
					item.price = 300 * i;
					item.newbie = true;
					item.isopen = false;
					item.unlockText = "なにがしらの条件により開放されるのだ！";
				}

				// Only the last gift, i = 29, has salable set to false; every other gift keeps the
				// true set above.
				if( i == 29)
				{
					item.salable = false;	//売却不可
				}


				//アイコンIDを設定
				if(i%3 == 0)
				{
					// i % 3 cycles through three icon sets. Remainder 0 gives num 0 and ID 1001,
					// remainder 1 gives num i and ID 2001, and remainder 2 gives num 2 times i and
					// ID 3001. For example, i = 4 gives num 4 with 2001, and i = 5 gives num 10
					// with 3001.
					item.num = 0;
					item.stdId = 1001;
					item.iconType = 1001;
				}
				else if(i%3 == 1 )
				{
					item.num = i;
					item.stdId = 2001;
					item.iconType = 2001;
				}
				else
				{
					item.num = 2 * i;
					item.stdId = 3001;
					item.iconType = 3001;
				}

				// tension grows with the index: i = 0 gives 10 and i = 29 gives 300.
				item.tension = (i+1)*10;

				// Every gift gets exactly two favData entries. For i = 0, both are character 0
				// with _NORMAL. For 1 to 9, fav1 is character (i % 2) + 1 with _GOOD. For 10 to
				// 19, fav2 adds the other of characters 1 and 2; for example, i = 12 gives fav1 1
				// and fav2 2. For 20 to 24, fav1 is 9999 with _GOOD, and for 25 to 29 it is 9999
				// with _GREAT.
				item.favList = new List<GiftData.GiftItem.favData>();

				var fav1 = new GiftData.GiftItem.favData();
				var fav2 = new GiftData.GiftItem.favData();

				if(i<1) //通常モブ
				{
					fav1.charaID = 0;
					fav1.type = GiftData.GiftItem.FAVTYPE._NORMAL;

					fav2.charaID = 0;
					fav2.type = GiftData.GiftItem.FAVTYPE._NORMAL;
				}
				else if(i<10)	//単体メイン
				{
					fav1.charaID = (i%2)+1;
					fav1.type = GiftData.GiftItem.FAVTYPE._GOOD;

					fav2.charaID = 0;
					fav2.type = GiftData.GiftItem.FAVTYPE._NORMAL;
				}
				else if(i<20)	//両メイン
				{
					fav1.charaID = (i%2)+1;
					fav1.type = GiftData.GiftItem.FAVTYPE._GOOD;

					fav2.charaID = ((i+1)%2)+1;
					fav2.type = GiftData.GiftItem.FAVTYPE._NORMAL;
				}
				else if(i<25)	//全員
				{
					fav1.charaID = 9999;
					fav1.type = GiftData.GiftItem.FAVTYPE._GOOD;

					fav2.charaID = 0;
					fav2.type = GiftData.GiftItem.FAVTYPE._NORMAL;
				}
				else	//全員大好きや
				{
					fav1.charaID = 9999;
					fav1.type = GiftData.GiftItem.FAVTYPE._GREAT;

					fav2.charaID = 0;
					fav2.type = GiftData.GiftItem.FAVTYPE._NORMAL;
				}

				item.favList.Add( fav1 );
				item.favList.Add( fav2 );

				item.sendCharaIDs = new List<int>();
				// Random.Range with integer bounds excludes the maximum, so each draw is -1, 0, 1
				// or 2, and only 1 or 2 is kept.
				int sendChara1 = UnityEngine.Random.Range( -1, 3 );	//-1➡3
				if( sendChara1 > 0)
				{
					item.sendCharaIDs.Add(sendChara1);
				}
				int sendChara2 = UnityEngine.Random.Range( -1, 3 );
				// The second draw is kept only if it differs from the first, so sendCharaIDs ends
				// up with zero, one or two distinct IDs.
				if( sendChara2 > 0 && sendChara1 != sendChara2)
				{
					item.sendCharaIDs.Add(sendChara2);
				}

				items.Add(item);
			}

			// The offline list replaces giftItemList before the key is cleared.
			Singleton<UserStatus>.GetInstance().giftItemList = items;
			setRequest("GiftItemList", false);
		}
	}
}
