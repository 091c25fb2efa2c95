/*
 * Downloads master data tables from the server one master ID at a time and caches each raw reply
 * in the PlayerPrefs store under a key built from that ID. It then passes the decoded rows to the
 * MasterStatus setters. RequestMasterRecode picks the row type and setter for a MASTER_TYPE and
 * calls RequestOrderMst, or RequestOrderMstSub through reflection for event masters. Either one
 * marks the API name as in flight with RequestManager and calls connectMaster, which decodes the
 * cached string or sends an HTTP request and stores the reply. UpdateMasterRecode walks the
 * version master list in a coroutine guarded by RequestManager.NowMasterUpdate, pausing every ten
 * requests. The cache is flushed to storage on SaveData, pause and quit.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using static MasterData;

/**
 * @brief マスターデータをDCから取得し、端末に保存する
 */
public class MasterManager : MonoSingleton<MasterManager>
{
//--------------------------------------マスター定義--------------------------------------


	public enum MASTER_TYPE
	{
		// フレームワーク系
		NONE			= 0,
		/// <summary>
		/// These integer values are sent to the server as master_mst_id and are used in the cache
		/// key. UpdateMasterRecodeInternal also casts VersionMaster.id straight to this enum, so a
		/// number here must equal the server's ID for that master.
		/// </summary>
		VERSION_MASTER	= 1,
		COMMON_NG_WORD	= 1000,
		SERIES_MST		= 1100,
		CARD_MST					= 10000,
		CARD_GROUP					= 10001,
		CARD_GROW_TYPE				= 10002,
		CARD_FUTION_CASH			= 10003,
		CARD_FUTION_SYSTEM			= 10004,
		CARD_SKILL_MST				= 10100,
		CARD_SKILL_DETAIL			= 10101,
		CARD_SKILL_GROW_TYPE		= 10102,
		CARD_DECK_RANK				= 10200,
		CARD_DECK_NICKNEME_MST		= 10300,
		CARD_DECK_NICKNEME_TERMS	= 10301,
		CARD_LEADER_SKILL_MST		= 10400,
		CARD_LEADER_SKILL_DETAIL	= 10401,
		CARD_COMMON_SYSTEM_MST		= 10500,
		GACHA_GAIA_MST				= 20000,
		GACHA_GAIA_GROUP			= 20001,
		GACHA_GAIA_CARD				= 20002,
		GACHA_GAIA_DISPLAY_RATE		= 20003,
		GACHA_SYSTEM				= 20100,
		GACHA_COMMERCIAL			= 20200,
		THEATRE_AVATAR_MST			= 30000,
		THEATRE_AVATAR_SALE			= 30001,
		THEATRE_AVATAR_TERMS		= 30002,
		THEATRE_CHEER_GROUP			= 30100,
		THEATRE_CHEER_MANAGER		= 30101,
		THEATRE_CHEER_DROPITEM		= 30102,
		THEATRE_HARVEST_SYSTEM		= 30200,
		THEATRE_HARVEST_GROUP		= 30201,
		THEATRE_HARVEST_MANAGER		= 30202,
		THEATRE_HARVEST_DROPITEM	= 30203,
		THEATRE_SD_CHAR_DRESS_MANAGER	= 30300,
		THEATRE_SD_CHAR_DRESS_TERMS		= 30301,
		THEATRE_SD_CHAR_TALK_MANAGER	= 30400,
		THEATRE_SD_CHAR_TALK_TERMS		= 30401,
		THEATRE_SKILL				= 30500,
		THEATRE_SPECTATOR_POSTION	= 30600,
		BACKSTAGE_MST				= 40000,
		BACKSTAGE_GROUP				= 40001,
		BACKSTAGE_SYSTEM			= 40002,
		BACKSTAGE_PRESENT_MST		= 40100,
		BACKSTAGE_PRESENT_REACTION	= 40101,
		BACKSTAGE_PRESENT_TERMS		= 40102,
		BACKSTAGE_TALK				= 40200,
		BACKSTAGE_VISIT				= 40300,
		USER_DATA_SYSTEM			= 50000,
		USER_DATA_LV				= 50100,
		PERFORM_MST					= 60000,
		PERFORM_SYSTEM				= 60001,
		PERFORM_TERMS				= 60002,
		PERFORM_MUSICAL_GROUP		= 60003,
		PERFORM_CLEAR_VOICE			= 60004,
		PERFORM_REWARD_DROP				= 60100,
		PERFORM_REWARD_ITEM				= 60101,
		PERFORM_REWARD_CLEAR_MANAGER	= 60102,
		PERFORM_REWARD_COMBO_MANAGER	= 60103,
		PERFORM_REWARD_DEFAULT_MANAGER	= 60104,
		PERFORM_REWARD_FULL_MANAGER		= 60105,
		PERFORM_REWARD_MC_MANAGER		= 60106,
		PERFORM_REWARD_RANK_MANAGER		= 60107,
		PERFORM_TENSION_LOTTERY		= 60200,
		PERFORM_TENSION_MANAGER		= 60201,
		PERFORM_MC_GROUP			= 60400,
		PERFORM_SERIES_BONUS		= 60401,
		QUEST_MANAGER				= 70000,
		QUEST_CONTENTS				= 70001,
		QUEST_CLEAR_TERMS			= 70100,
		QUEST_CLEAR_REWARD			= 70101,
		QUEST_CLEAR_UNLOCK			= 70102,
		STORY_SYSTEM				= 80000,
		STORY_MAIN					= 80100,
		STORY_NEWBIE				= 80101,
		STORY_MEMBER				= 80102,
		STORY_LOVELY				= 80103,
		STORY_BACKSTAGE				= 80104,
		STORY_EVENT					= 80105,
		STORY_CLEAR_REWARD			= 80200,
		SKILL_TERMS_CONTINUE		= 90000,
		SKILL_TERMS_PROC			= 90001,
		SKILL_TERMS_TARGET			= 90002,
		CHARACTER_LOVELY			= 100000,
		CPK_FILE_VERSION			= 110000,
		EVENT_MANAGER				= 120000,
		EVENT_POINT_REWARD_DROP		= 120001,
		EVENT_POINT_REWARD_ITEM		= 120002,
		EVENT_RANKING_REWARD_RANGE	= 120003,
		EVENT_RANKING_REWARD_ITEM	= 120004,
		EVENT_RANKING_REWARD_AGREE	= 120005,
		EVENT_STORY_CONFIG			= 120006,
		EVENT_STORY_CONTENTS		= 120007,
		EVENT_STORY_CLEAR_REWARD	= 120008,
		EVENT_STORY_CLEAR_UNLOCK	= 120009,
		EVENT_STORY_CLEAR_TERMS		= 120010,
		EVENT_BATTLE_CONFIG			= 120011,
		EVENT_POINT_BOOST_MANAGER	= 120012,
		EVENT_POINT_BOOST_CONTENTS	= 120013,
		EVENT_POINT_BOOST_GROUP		= 120014,
		USER_AGREE_MST				= 130000,
		ASSET_MST					= 140000,
		COLLECTION_TREE_MST			= 150000,
		COLLECTION_TREE_ASSET_MST	= 150001,
		MAX
	}

	// マスタ取得後の処理をくくるための大枠清算をどうするか決定する
	public delegate void MstRecodeCallback<DataType> ( DataType data );

//--------------------------------------マスター定義内関数--------------------------------------

	// 汎用キー名取得
	private string GetMasterRecodePrefsKey( int _type )
	{
		// For COMMON_NG_WORD (1000) this gives "MasterRecodeInClientValues_1000". connectMaster
		// reads and writes this key and DeleteMasterRecode removes it, so changing the prefix
		// leaves earlier cached masters unreachable.
		return "MasterRecodeInClientValues_" + _type;
	}

	// 端末に記録する
	public void SaveData()
	{
		// connectMaster only calls SetString and never flushes, so cached replies depend on this
		// call or the two lifecycle hooks below to be written out.
		PreviewLabs.PlayerPrefs.Flush();
	}

	// 終了直前
	public void OnApplicationQuit()
	{
		// Unity calls this on MonoBehaviours just before the application exits, so masters fetched
		// during the session are flushed.
		PreviewLabs.PlayerPrefs.Flush();
	}

	// アプリケーション一時停止
	public void OnApplicationPause( bool _isPause )
	{
		// 一時停止の時だけでよい
		if ( _isPause ) {
			// Unity passes true when the application is being paused, such as when it goes to the
			// background. A paused mobile app may be terminated without a quit callback, so
			// flushing here keeps the cache.
			PreviewLabs.PlayerPrefs.Flush();
		}
	}

	/// <summary>
	/// UpdateMasterRecodeInternal waits for RequestManager to go idle after this many requests.
	/// With 25 masters to update, it waits after the 10th and the 20th, and the last 5 are not
	/// waited for.
	/// </summary>
	private static readonly int REQUEST_UNIT_NUM = 10;

//--------------------------------------マスター定義内関数--------------------------------------

	// 実際に通信が走る場所
	private void connectMaster<DataType>( MASTER_TYPE _type, RequestManager.StdCallback<DataType> cb, bool _isForceServer = false ,bool _isForceResData = false )
	{
		// Every MASTER_TYPE maps to one cache key, so each master has exactly one cached reply
		// string.
		string prefKey = GetMasterRecodePrefsKey((int)_type);

		// 強制サーバーから取る場合にはKeyを作らない
		string prefVal = _isForceServer ? null : PreviewLabs.PlayerPrefs.GetString(prefKey);

		// An empty cached string counts as no cache, so a stored "" is never decoded.
		if( prefVal != null && prefVal.Length <= 0){
			prefVal = null;
		}

		// There are three outcomes. With no cache and _isForceResData false, a network request is
		// sent. With a cache, the cache is decoded. With no cache and _isForceResData true, the
		// callback gets empty data. _isForceServer makes prefVal null, so it forces the network
		// branch unless _isForceResData is also true.
		if(prefVal == null && _isForceResData == false ){
			Dorbetor.Log.i("★新しいバージョンがあるマスタです。更新開始: " + _type);

			// The encrypted request is appended after this path to form the handler URL.
			string command = "common/get_master_recode";

			// リクエストするData
			Hashtable requestData = new Hashtable();
			// The session key held by UserStatus supplies the sid sent with every master request.
			Ralnezo.CmnAccount.SessionKey k = Singleton<UserStatus>.GetInstance().sKey;
			requestData.Add("sid", k.sid);
			requestData.Add("version", 	Ralnezo.ServerConnector.GetGameVersion());
			requestData.Add("platform", 2);    //	このユーザデータが使用するプラットフォーム(1:android、2:unity)
			requestData.Add("rnd", 		0); //	1:xor暗号化通信を行わない
			requestData.Add("login", 	0); //	マスタ情報のアップデート対象は init/start と SecurityManagerの起動チェックのみ
			requestData.Add("version_mst_revision", 0); //	取得済みのバージョンマスタリビジョン
			// The enum's integer value, so for example CARD_MST is requested as 10000.
			requestData.Add("master_mst_id", ((int)_type )); // 取得するマスタID

			// One handler is built per call and shared by the success, error and reconnect
			// delegates below.
			Dorbetor.HttpHandler hdl = new Dorbetor.HttpHandler();

			// The reconnector captures hdl and calls connect again with the same handler and URL.
			// It is passed to the callback so RequestManager's error handling can use it. The
			// cache branches pass an empty delegate because there is no request to repeat.
			RequestManager.Reconnector recon = delegate () {
				Dorbetor.Log.i("reconnect : " + hdl.url);
				Dorbetor.Http.connect(hdl);
			};

			// The request table is JSON-encoded and then X_OR-encrypted into the URL path. hdl.url
			// must be set before connect, and the reconnector reads it when it runs.
			hdl.url = command + "/" + Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR, Dorbetor.NewJSON.JsonEncode(requestData));

			Dorbetor.Log.i("Connecting URL: " + hdl.url);

			hdl.timeout = 60;	// 特に日本の端末とiPhoneＸだと5秒では足らない
			hdl.loaded = delegate(byte[] in_data){

				// The reply is kept as the UTF-8 string of the raw bytes, still in the form the
				// server sent. This lets the cache branch later decode it with the same Rpc
				// constructor and the same X_OR mode.
				string strInData = System.Text.Encoding.UTF8.GetString(in_data);

				// チェックして、サーバー側から受け取ったと認定する

				if(_isForceServer == true)
				{
					// When forced from the server, the store is written only if the reply differs
					// from what is cached. Otherwise it is always written. In both cases the reply
					// is stored before it is decoded, whatever its error field holds.
					if (PreviewLabs.PlayerPrefs.GetString(prefKey) != strInData) {
						PreviewLabs.PlayerPrefs.SetString(prefKey, strInData);
					};
				}
				else
				{
					// With no cache present, the fresh reply becomes the cache that later
					// non-forced calls read instead of going to the network.
					PreviewLabs.PlayerPrefs.SetString(prefKey, strInData);
				}

				//あとはdataだけ返ってくるのでそれをデータに合わせて分解して、返却すればよい
				Ralnezo.Rpc<DataType, RequestManager.ErrorResponse> _res = new Ralnezo.Rpc<DataType, RequestManager.ErrorResponse>(Ralnezo.Security.Mode.X_OR, in_data, null);

				//Callbackを呼び出す
				cb( _res.data, _res.err, -1, recon );
			};

			// On a transport failure nothing is cached. The callback gets default data (null for
			// the list types used here), no ErrorResponse, the handler's error code and the
			// reconnector.
			hdl.error = delegate(int error_code, Dorbetor.HttpHandler handle){
				cb(default(DataType), null, error_code, recon);
			};

			// The request is asynchronous. The loaded or error delegate runs later, after
			// connectMaster has returned.
			Dorbetor.Http.connect(hdl);
		}
		else if(prefVal != null)
		{
			// The cache branch makes no network call and runs the callback synchronously, before
			// connectMaster returns.
			Dorbetor.Log.i("同じバージョンのマスタです。更新不要: " + _type);

			//要求されているバージョンである＆prefKeyが有効だったので今使っているのから取る
			Ralnezo.Rpc<DataType, RequestManager.ErrorResponse> _ohter = new Ralnezo.Rpc<DataType, RequestManager.ErrorResponse>(Ralnezo.Security.Mode.X_OR, prefVal, null);
			cb(_ohter.data, _ohter.err, -1, delegate(){} );
		}
		else
		{
			//ほかより早く、預かり先データベースへ移ったタイミングなどで発生し、通信でリカバリーされる挙動なので
			//ログは出すが通常運用として報告不要
			Dorbetor.Log.i("※データが存在しないマスタです。異常事態: " + _type);

			// This case is reached only when _isForceResData is true and nothing is cached. The
			// callers then see null data with no error, skip the row setters, and clear their
			// request mark.
			cb(default(DataType), null, -1, delegate(){} );
		}
	}

//--------------------------------------汎用マスター取得要求関数--------------------------------------

	private void RequestOrderMst<DataType>( MASTER_TYPE _type, string _requestAPI, MstRecodeCallback<DataType> _cb, bool _isForceServer = false
			,bool _isForceResData = false, VersionMaster _vm_data=null )
	{
		// The API name is marked as in flight before the host check. The mark is cleared only
		// inside the callback, and only when GetErrorResponce returns false.
		MonoSingleton<RequestManager>.GetInstance().setRequest( _requestAPI, true );

		// DCHostを叩く処理
		if ( !MonoSingleton<RequestManager>.GetInstance().isNoHost ) {

			// connectMaster may call back at once from the cache or later from the network. The
			// lambda below handles both cases the same way.
			connectMaster<DataType>( _type,
				(DataType _dat, RequestManager.ErrorResponse _err, int _httpcode, RequestManager.Reconnector _recon) => {

					// When GetErrorResponce returns true, neither the data callback nor the
					// completion mark runs here. The API stays marked as in flight.
					if(!MonoSingleton<RequestManager>.GetInstance().GetErrorResponce( _err, _httpcode, _recon, true, _requestAPI )) {

						// Null data, from a transport failure or the empty forced case, skips both
						// the row setters and the revision save. The stored revision only changes
						// after data has been applied.
						if(_dat != null){
							// ロジック(データ取得後の処理)進行
							_cb( _dat );
							// The revision is saved only when a VersionMaster was supplied.
							// UpdateMasterRecodeInternal supplies one, but
							// RequestOrderMstVersionMaster does not.
							if(_vm_data!=null){
								// リビジョン記憶
								string data_name	= _vm_data.name + _vm_data.id.ToString();
								// The key is the version entry's name followed by its id. A name
								// "card" with id 10000 gives "card10000", which
								// SetDownloadRevision stores as "card10000DownLoadRevision".
								MonoSingleton<MasterManager>.GetInstance().SetDownloadRevision( data_name, _vm_data.revision);
							}
						}
						// リクエスト完了
						MonoSingleton<RequestManager>.GetInstance().setRequest( _requestAPI, false );
					}
				},
				_isForceServer,
				_isForceResData);
		}
	}

	//汎用マスター取得要求関数(サブデータ取得用)
	public void RequestOrderMstSub<DataType>( MASTER_TYPE _type, string _requestAPI, MstRecodeCallback<object> _cb
	                                      , bool _isForceServer = false ,bool _isForceResData = false, VersionMaster _vm_data=null )
	{
		// Same flow as RequestOrderMst, but the callback takes object so a caller can pick
		// DataType at runtime. It must stay public and be the only public method of this name,
		// because RequestMasterRecode finds it with GetType().GetMethod("RequestOrderMstSub"). A
		// non-public method is not found that way, and an overload causes an ambiguous-match
		// exception.
		MonoSingleton<RequestManager>.GetInstance().setRequest( _requestAPI, true );

		// DCHostを叩く処理
		if ( !MonoSingleton<RequestManager>.GetInstance().isNoHost ) {
			// Here DataType is the concrete List<EventX> type chosen through
			// MasterType2GenericType, so Rpc decodes the reply into the right row class.
			connectMaster<DataType>( _type,
				(DataType _dat, RequestManager.ErrorResponse _err, int _httpcode, RequestManager.Reconnector _recon) => {

					if(!MonoSingleton<RequestManager>.GetInstance().GetErrorResponce( _err, _httpcode, _recon, true, _requestAPI )) {

						if(_dat != null){
							// ロジック(データ取得後の処理)進行
							_cb( _dat );
							if(_vm_data!=null){
								// リビジョン記憶
								string data_name	= _vm_data.name + _vm_data.id.ToString();
								// Same revision key rule as in RequestOrderMst: the version name
								// followed by its id, plus the DownLoadRevision suffix.
								MonoSingleton<MasterManager>.GetInstance().SetDownloadRevision( data_name, _vm_data.revision);
							}
						}
						// リクエスト完了
						MonoSingleton<RequestManager>.GetInstance().setRequest( _requestAPI, false );
					}
				},
				_isForceServer,
				_isForceResData);
		}
	}

	// 更新をキャンセルする
	public void CancelUpdate()
	{
		// Stops UpdateMasterRecodeInternal mid-loop, along with any other coroutine on this
		// component. The loop never reaches its own reset at the end, so NowMasterUpdate is
		// cleared here instead.
		StopAllCoroutines();

		MonoSingleton<RequestManager>.GetInstance().NowMasterUpdate = false;
	}

	public void UpdateMasterRecode()
	{
		// Prevents a second update loop. StartCoroutine runs the coroutine up to its first yield
		// before returning, so the flag is already set when this call returns.
		if ( MonoSingleton<RequestManager>.GetInstance().NowMasterUpdate == false ) {
			StartCoroutine( UpdateMasterRecodeInternal() );
		}
	}

	// マスターの個別更新
	private IEnumerator UpdateMasterRecodeInternal()
	{
		// Set first, so RequestOrderMstVersionMaster logs an error if it is called while this loop
		// runs.
		MonoSingleton<RequestManager>.GetInstance().NowMasterUpdate = true;

		// Hashtable enumeration order is not defined, so masters are not requested in any fixed
		// order.
		Hashtable _versionMst = Singleton<MasterStatus>.GetInstance().versionMasterList;

		// サーバー負荷を分散する処理
		int requestCount = 0;

		foreach( DictionaryEntry _de in _versionMst )
		{
			VersionMaster _data = (VersionMaster)_de.Value;

			// An id with no matching case in RequestMasterRecode falls into its default branch and
			// sends nothing, but it still counts toward requestCount below.
			MASTER_TYPE _type = (MASTER_TYPE)_data.id;

			#region 個別マスター更新処理

			if(_type == MASTER_TYPE.VERSION_MASTER){
				// バージョンマスタは通し更新をさせると危険
			}else{
				//_data.IsNotUpdate = かけ返ってきてる際にDB対比があっている場合にTRUE
				RequestMasterRecode( _type, !_data.IsNotUpdate, _data);
				requestCount++;

				// サーバー負荷分散
				if ( requestCount >= REQUEST_UNIT_NUM ) {
					requestCount = 0;
					// Each check waits one frame until RequestManager reports no requests in
					// flight. A request whose error keeps it marked holds the loop here.
					while ( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(true) ) {
						yield return null;
					}
				}
			}

			#endregion
		}
		// Requests after the last full batch are not waited for, so some may still be in flight
		// when the flag is cleared.
		MonoSingleton<RequestManager>.GetInstance().NowMasterUpdate = false;
	}

	//マスタ情報全消去
	public void DeleteMasterRecode()
	{
		// Only types listed in master_type_all have their cache keys removed. The DownLoadRevision
		// keys are left as they are, and nothing is flushed here.
		foreach( MasterManager.MASTER_TYPE _type in master_type_all ) {
			string prefKey = GetMasterRecodePrefsKey((int)_type);
			PreviewLabs.PlayerPrefs.DeleteKey( prefKey );
		}
	}

//--------------------------------------マスターアクセス可能リスト--------------------------------------

	static private MASTER_TYPE[] master_type_all = {
		MASTER_TYPE.NONE,
		MASTER_TYPE.VERSION_MASTER,
		MASTER_TYPE.COMMON_NG_WORD,
		MASTER_TYPE.SERIES_MST,
		MASTER_TYPE.CARD_MST					, MASTER_TYPE.CARD_GROUP					, MASTER_TYPE.CARD_GROW_TYPE , MASTER_TYPE.CARD_FUTION_CASH , MASTER_TYPE.CARD_FUTION_SYSTEM ,
		MASTER_TYPE.CARD_SKILL_MST				, MASTER_TYPE.CARD_SKILL_DETAIL 			, MASTER_TYPE.CARD_SKILL_GROW_TYPE ,
		MASTER_TYPE.CARD_DECK_RANK				, MASTER_TYPE.CARD_DECK_NICKNEME_MST		, MASTER_TYPE.CARD_DECK_NICKNEME_TERMS ,
		MASTER_TYPE.CARD_LEADER_SKILL_MST		, MASTER_TYPE.CARD_LEADER_SKILL_DETAIL		, MASTER_TYPE.CARD_COMMON_SYSTEM_MST ,
		MASTER_TYPE.GACHA_GAIA_MST				, MASTER_TYPE.GACHA_GAIA_GROUP				, MASTER_TYPE.GACHA_GAIA_CARD	, MASTER_TYPE.GACHA_GAIA_DISPLAY_RATE ,
		MASTER_TYPE.GACHA_SYSTEM				, MASTER_TYPE.GACHA_COMMERCIAL ,
		MASTER_TYPE.THEATRE_AVATAR_MST			, MASTER_TYPE.THEATRE_AVATAR_SALE			, MASTER_TYPE.THEATRE_AVATAR_TERMS	,
		MASTER_TYPE.THEATRE_CHEER_GROUP			, MASTER_TYPE.THEATRE_CHEER_MANAGER			, MASTER_TYPE.THEATRE_CHEER_DROPITEM ,
		MASTER_TYPE.THEATRE_HARVEST_SYSTEM		, MASTER_TYPE.THEATRE_HARVEST_GROUP			, MASTER_TYPE.THEATRE_HARVEST_MANAGER	, MASTER_TYPE.THEATRE_HARVEST_DROPITEM ,
		MASTER_TYPE.THEATRE_SD_CHAR_DRESS_MANAGER , MASTER_TYPE.THEATRE_SD_CHAR_DRESS_TERMS ,
		MASTER_TYPE.THEATRE_SD_CHAR_TALK_MANAGER , MASTER_TYPE.THEATRE_SD_CHAR_TALK_TERMS ,
		MASTER_TYPE.THEATRE_SKILL				, MASTER_TYPE.THEATRE_SPECTATOR_POSTION ,
		MASTER_TYPE.BACKSTAGE_MST				, MASTER_TYPE.BACKSTAGE_GROUP				, MASTER_TYPE.BACKSTAGE_SYSTEM ,
		MASTER_TYPE.BACKSTAGE_PRESENT_MST		, MASTER_TYPE.BACKSTAGE_PRESENT_REACTION	, MASTER_TYPE.BACKSTAGE_PRESENT_TERMS ,
		MASTER_TYPE.BACKSTAGE_TALK				, MASTER_TYPE.BACKSTAGE_VISIT ,
		MASTER_TYPE.USER_DATA_SYSTEM			, MASTER_TYPE.USER_DATA_LV ,
		MASTER_TYPE.PERFORM_MST					, MASTER_TYPE.PERFORM_SYSTEM				, MASTER_TYPE.PERFORM_TERMS 		, MASTER_TYPE.PERFORM_MUSICAL_GROUP		, MASTER_TYPE.PERFORM_CLEAR_VOICE ,
		MASTER_TYPE.PERFORM_REWARD_DROP			, MASTER_TYPE.PERFORM_REWARD_ITEM			, MASTER_TYPE.PERFORM_REWARD_CLEAR_MANAGER		, MASTER_TYPE.PERFORM_REWARD_COMBO_MANAGER		, MASTER_TYPE.PERFORM_REWARD_DEFAULT_MANAGER ,
		MASTER_TYPE.PERFORM_REWARD_FULL_MANAGER	, MASTER_TYPE.PERFORM_REWARD_MC_MANAGER		, MASTER_TYPE.PERFORM_REWARD_RANK_MANAGER	,
		MASTER_TYPE.PERFORM_TENSION_LOTTERY		, MASTER_TYPE.PERFORM_TENSION_MANAGER ,
		MASTER_TYPE.PERFORM_MC_GROUP			, MASTER_TYPE.PERFORM_SERIES_BONUS ,
		MASTER_TYPE.QUEST_MANAGER				, MASTER_TYPE.QUEST_CONTENTS ,
		MASTER_TYPE.QUEST_CLEAR_TERMS			, MASTER_TYPE.QUEST_CLEAR_REWARD			, MASTER_TYPE.QUEST_CLEAR_UNLOCK ,
		MASTER_TYPE.STORY_SYSTEM				, MASTER_TYPE.STORY_MAIN , MASTER_TYPE.STORY_NEWBIE, MASTER_TYPE.STORY_MEMBER , MASTER_TYPE.STORY_LOVELY , MASTER_TYPE.STORY_BACKSTAGE, MASTER_TYPE.STORY_EVENT , MASTER_TYPE.STORY_CLEAR_REWARD ,
		MASTER_TYPE.SKILL_TERMS_CONTINUE		, MASTER_TYPE.SKILL_TERMS_PROC				, MASTER_TYPE.SKILL_TERMS_TARGET ,
		MASTER_TYPE.CHARACTER_LOVELY			, MASTER_TYPE.CPK_FILE_VERSION ,
		MASTER_TYPE.EVENT_MANAGER				, MASTER_TYPE.EVENT_POINT_REWARD_DROP		, MASTER_TYPE.EVENT_POINT_REWARD_ITEM , MASTER_TYPE.EVENT_RANKING_REWARD_RANGE , MASTER_TYPE.EVENT_RANKING_REWARD_ITEM , MASTER_TYPE.EVENT_RANKING_REWARD_AGREE , MASTER_TYPE.EVENT_STORY_CONFIG , MASTER_TYPE.EVENT_STORY_CONTENTS  ,
		MASTER_TYPE.EVENT_STORY_CLEAR_REWARD	, MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK		, MASTER_TYPE.EVENT_STORY_CLEAR_TERMS , MASTER_TYPE.EVENT_BATTLE_CONFIG , MASTER_TYPE.EVENT_POINT_BOOST_MANAGER ,
		MASTER_TYPE.USER_AGREE_MST				,
		MASTER_TYPE.ASSET_MST					,
		MASTER_TYPE.COLLECTION_TREE_ASSET_MST	,
		MASTER_TYPE.COLLECTION_TREE_MST			,
	};

	// 単独で取得する場合の処理
	public void RequestMasterRecode ( MASTER_TYPE _type, bool _isForceServer = false , VersionMaster _vm_data=null)
	{
		// Types without a case, NONE among them, fall to default and send no request.
		switch ( _type ) {
			default:
				break;

			// NGワード
			case MASTER_TYPE.COMMON_NG_WORD:
				// The API name passed here is also the name that RequestManager's in-flight mark
				// tracks for this master.
				RequestOrderMst<List<MasterData.NgWord>>( _type, "OrderMstCardMst",
					( List<MasterData.NgWord> _dat )=> {
						// The flag is true only for the first row and false after it, so SetNgWord
						// sees a single first call per non-empty list. An empty list makes no
						// call.
						bool isFirst = true;
						foreach ( MasterData.NgWord d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetNgWord( d, isFirst );
							isFirst = false;
						}
					}, _isForceServer, false, _vm_data);
				break;

			// シリーズ一覧情報
			case MASTER_TYPE.SERIES_MST:
				// Each row of the list is handed to its MasterStatus setter in the order the
				// server returned.
				RequestOrderMst<List<MasterData.SeriesMst>>( _type, "OrderMstSeriesMst",
					( List<MasterData.SeriesMst> _dat )=> {
						foreach ( MasterData.SeriesMst d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetSeriesMst( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			//キャラカードMST情報
			case MASTER_TYPE.CARD_MST:
				// The same per-row pattern as above. Only the row type, the API name and the
				// setter differ between these cases.
				RequestOrderMst<List<MasterData.CardMst>>( _type, "OrderMstCardMst",
					( List<MasterData.CardMst> _dat )=> {
						foreach ( MasterData.CardMst d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetCardMst( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			//キャラカード成長タイプ情報
			case MASTER_TYPE.CARD_GROW_TYPE:
				RequestOrderMst<List<MasterData.CardGrowType>>( _type, "OrderMstCardGrowType",
					( List<MasterData.CardGrowType> _dat )=> {
						foreach ( MasterData.CardGrowType d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetCardGrowType( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			//キャラカード融合システム情報
			case MASTER_TYPE.CARD_FUTION_SYSTEM:
				RequestOrderMst<List<MasterData.CardFusionSystem>>( _type, "OrderMstCardFusionSystem",
					( List<MasterData.CardFusionSystem> _dat )=> {
						foreach ( MasterData.CardFusionSystem d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetCardFusionSystem( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			//スキルMST情報
			case MASTER_TYPE.CARD_SKILL_MST:
				RequestOrderMst<List<MasterData.CardSkillMst>>( _type, "OrderMstCardSkillMst",
					( List<MasterData.CardSkillMst> _dat )=> {
						foreach ( MasterData.CardSkillMst d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetCardSkillMst( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			//スキルパラメータ情報
			case MASTER_TYPE.CARD_SKILL_DETAIL:
				RequestOrderMst<List<MasterData.CardSkillDetail>>( _type, "OrderMstCardSkillDetail",
					( List<MasterData.CardSkillDetail> _dat )=> {
						foreach ( MasterData.CardSkillDetail d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetCardSkillDetail( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			//スキルパラメータ成長タイプ情報
			case MASTER_TYPE.CARD_SKILL_GROW_TYPE:
				RequestOrderMst<List<MasterData.CardSkillGrowType>>( _type, "OrderMstCardSkillGrowType",
					( List<MasterData.CardSkillGrowType> _dat )=> {
						foreach ( MasterData.CardSkillGrowType d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetCardSkillGrowType( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			//リーダースキルMST情報
			case MASTER_TYPE.CARD_LEADER_SKILL_MST:
				RequestOrderMst<List<MasterData.CardLeaderSkillMst>>( _type, "OrderMstCardLeaderSkillMst",
					( List<MasterData.CardLeaderSkillMst> _dat )=> {
						foreach ( MasterData.CardLeaderSkillMst d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetCardLeaderSkillMst( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			//リーダースキルパラメータ情報
			case MASTER_TYPE.CARD_LEADER_SKILL_DETAIL:
				RequestOrderMst<List<MasterData.CardLeaderSkillDetail>>( _type, "OrderMstCardLeaderSkillDetail",
					( List<MasterData.CardLeaderSkillDetail> _dat )=> {
						foreach ( MasterData.CardLeaderSkillDetail d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetCardLeaderSkillDetail( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			//共通設定情報
			case MASTER_TYPE.CARD_COMMON_SYSTEM_MST:
				RequestOrderMst<List<MasterData.CardCommonSystemMst>>( _type, "OrderMstCardCommonSystemMst",
					( List<MasterData.CardCommonSystemMst> _dat )=> {
						foreach ( MasterData.CardCommonSystemMst d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetCardCommonSystemMst( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			//ガチャ枠情報
			case MASTER_TYPE.GACHA_SYSTEM:
				RequestOrderMst<List<MasterData.GachaSystem>>( _type, "OrderMstGachaSystem",
					( List<MasterData.GachaSystem> _dat )=> {
						foreach ( MasterData.GachaSystem d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetGachaSystem( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			//ガチャコマーシャル情報
			case MASTER_TYPE.GACHA_COMMERCIAL:
				RequestOrderMst<List<MasterData.GachaCommercial>>( _type, "OrderMstGachaCommercial",
					( List<MasterData.GachaCommercial> _dat )=> {
						foreach ( MasterData.GachaCommercial d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetGachaCommercial( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			// シアター観客アバターMST情報
			case MASTER_TYPE.THEATRE_AVATAR_MST:
				// RequestOrderMst marks the API as in flight before it checks isNoHost. This outer
				// check means that without a host these theatre cases leave no mark set.
				if ( !MonoSingleton<RequestManager>.GetInstance().isNoHost ) {
					RequestOrderMst<List<MasterData.TheatreAvatarMst>>( _type, "OrderMstTheatreAvatarMst",
						( List<MasterData.TheatreAvatarMst> _dat )=> {
							foreach ( MasterData.TheatreAvatarMst d in _dat ) {
								Singleton<MasterStatus>.GetInstance().SetTheatreAvatarMst( d );
							}
							// Runs once after all rows are set. The terms case below runs it too,
							// so the derived list is rebuilt whichever of the two masters arrives
							// last.
							Singleton<MasterStatus>.GetInstance().UpdateTheatreAvatarMstListByMusical();
						}, _isForceServer, false, _vm_data);
				}
				break;

			// シアター観客アバター文言MST情報
			case MASTER_TYPE.THEATRE_AVATAR_TERMS:
				if ( !MonoSingleton<RequestManager>.GetInstance().isNoHost ) {
					RequestOrderMst<List<MasterBase.Terms>>( _type, "OrderMstTheatreAvatarTerms",
						( List<MasterBase.Terms> _dat )=> {
							foreach ( MasterBase.Terms d in _dat ) {
								Singleton<MasterStatus>.GetInstance().SetTheatreAvatarTerms( d );
							}
							Singleton<MasterStatus>.GetInstance().UpdateTheatreAvatarMstListByMusical();
						}, _isForceServer, false, _vm_data);
				}
				break;

			// バックステージ: プレゼント: マスタデータ
			case MASTER_TYPE.BACKSTAGE_PRESENT_MST:
				if ( !MonoSingleton<RequestManager>.GetInstance().isNoHost ) {
					RequestOrderMst<List<MasterData.BackstagePresentMst>>( _type, "OrderMstBackstagePresentMst",
						( List<MasterData.BackstagePresentMst> _dat )=> {
							// An empty list is logged as an error, but processing continues and no
							// rows are set.
							if ( _dat.Count == 0 ) {
								Debug.LogError( "RequestOrderMst data count 0" );
							}
							foreach ( MasterData.BackstagePresentMst d in _dat ) {
								Singleton<MasterStatus>.GetInstance().SetBackstagePresentMst( d );
							}
						}, _isForceServer, false, _vm_data);
				}
				break;

			// ユーザーデータ系: ユーザーデータマスタ
			case MASTER_TYPE.USER_DATA_SYSTEM:
				RequestOrderMst<List<MasterData.UserDataSystem>>( _type, "OrderMstUserDataSystem",
					( List<MasterData.UserDataSystem> _dat )=> {
						foreach ( MasterData.UserDataSystem d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetUserDataSystem( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			// ユーザーデータ系: 必要経験値テーブル
			case MASTER_TYPE.USER_DATA_LV:
				RequestOrderMst<List<MasterData.UserDataLv>>( _type, "OrderMstUserDataLv",
					( List<MasterData.UserDataLv> _dat )=> {
						foreach ( MasterData.UserDataLv d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetUserDataLv( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			// パフォーマンス: 楽曲マスタデータ
			case MASTER_TYPE.PERFORM_MST:
				RequestOrderMst<List<MasterData.PerformMst>>( _type, "OrderMstPerformMst",
					( List<MasterData.PerformMst> _dat )=> {
						foreach ( MasterData.PerformMst d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetPerformMst( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			// パフォーマンス: パフォーマンスシステムマスタデータ
			case MASTER_TYPE.PERFORM_SYSTEM:
				RequestOrderMst<List<MasterData.PerformSystem>>( _type, "OrderMstPerformSystem",
					( List<MasterData.PerformSystem> _dat )=> {
						foreach ( MasterData.PerformSystem d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetPerformSystem( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			// パフォーマンス: 楽曲グループマスタデータ
			case MASTER_TYPE.PERFORM_MUSICAL_GROUP:
				RequestOrderMst<List<MasterData.PerformMusicalGroup>>( _type, "OrderMstPerformMusicalGroup",
					( List<MasterData.PerformMusicalGroup> _dat )=> {
						foreach ( MasterData.PerformMusicalGroup d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetPerformMusicalGroup( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			// パフォーマンス: MCボーナスグループマスタデータ
			case MASTER_TYPE.PERFORM_MC_GROUP:
				RequestOrderMst<List<MasterData.PerformMcGroup>>( _type, "OrderMstPerformMcGroup",
					( List<MasterData.PerformMcGroup> _dat )=> {
						foreach ( MasterData.PerformMcGroup d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetPerformMcGroupMst( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			// パフォーマンス: パフォーマンスシリーズグループマスタデータ
			case MASTER_TYPE.PERFORM_SERIES_BONUS:
				RequestOrderMst<List<MasterData.PerformSeriesBonus>>( _type, "OrderMstPerformSeriesBonus",
					( List<MasterData.PerformSeriesBonus> _dat )=> {
						foreach ( MasterData.PerformSeriesBonus d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetPerformSeriesBonusMst( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			// ストーリー: ストーリーシステム
			case MASTER_TYPE.STORY_SYSTEM:
				RequestOrderMst<List<MasterData.StorySystem>>( _type, "OrderMstStorySystem",
					( List<MasterData.StorySystem> _dat )=> {
						foreach ( MasterData.StorySystem d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetStorySystem( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			// ストーリー: メイン
			case MASTER_TYPE.STORY_MAIN:
				RequestOrderMst<List<MasterData.StoryMain>>( _type, "OrderMstStoryMain",
					( List<MasterData.StoryMain> _dat )=> {
						foreach ( MasterData.StoryMain d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetStoryMain( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			// ストーリー: ニュービー
			case MASTER_TYPE.STORY_NEWBIE:
				RequestOrderMst<List<MasterData.StoryNewbie>>( _type, "OrderMstStoryNewbie",
					( List<MasterData.StoryNewbie> _dat )=> {
						foreach ( MasterData.StoryNewbie d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetStoryNewbie( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			// ストーリー: メンバー
			case MASTER_TYPE.STORY_MEMBER:
				RequestOrderMst<List<MasterData.StoryMember>>( _type, "OrderMstStoryMember",
					( List<MasterData.StoryMember> _dat )=> {
						foreach ( MasterData.StoryMember d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetStoryMember( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			// ストーリー: ラブリー
			case MASTER_TYPE.STORY_LOVELY:
				RequestOrderMst<List<MasterData.StoryLovely>>( _type, "OrderMstStoryLovely",
					( List<MasterData.StoryLovely> _dat )=> {
						foreach ( MasterData.StoryLovely d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetStoryLovely( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			// ストーリー: バックステージ
			case MASTER_TYPE.STORY_BACKSTAGE:
				RequestOrderMst<List<MasterData.StoryBackstage>>( _type, "OrderMstStoryBackstage",
					( List<MasterData.StoryBackstage> _dat )=> {
						foreach ( MasterData.StoryBackstage d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetStoryBackstage( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			// ストーリー: イベント
			case MASTER_TYPE.STORY_EVENT:
				RequestOrderMst<List<MasterData.StoryEvent>>( _type, "OrderMstStoryEvent",
					( List<MasterData.StoryEvent> _dat )=> {
						foreach ( MasterData.StoryEvent d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetStoryEvent( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			// ストーリー: クリア報酬
			case MASTER_TYPE.STORY_CLEAR_REWARD:
				RequestOrderMst<List<MasterData.StoryClearReward>>( _type, "OrderMstStoryClearReward",
					( List<MasterData.StoryClearReward> _dat )=> {
						foreach ( MasterData.StoryClearReward d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetStoryClearReward( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			// スキル条件: 継続
			case MASTER_TYPE.SKILL_TERMS_CONTINUE:
				RequestOrderMst<List<MasterData.SkillContinueTerms>>( _type, "OrderMstSkillContinueTerms",
					( List<MasterData.SkillContinueTerms> _dat )=> {
						foreach ( MasterData.SkillContinueTerms d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetSkillContinueTerms( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			// スキル条件: 発動
			case MASTER_TYPE.SKILL_TERMS_PROC:
				RequestOrderMst<List<MasterData.SkillProcTerms>>( _type, "OrderMstSkillProcTerms",
					( List<MasterData.SkillProcTerms> _dat )=> {
						foreach ( MasterData.SkillProcTerms d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetSkillProcTerms( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			// スキル条件: 対象
			case MASTER_TYPE.SKILL_TERMS_TARGET:
				RequestOrderMst<List<MasterData.SkillTargetTerms>>( _type, "OrderMstSkillTargetTerms",
					( List<MasterData.SkillTargetTerms> _dat )=> {
						foreach ( MasterData.SkillTargetTerms d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetSkillTargetTerms( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			//好感度演出マスター情報
			case MASTER_TYPE.CHARACTER_LOVELY:
				RequestOrderMst<List<MasterData.CharacterLovely>>( _type, "OrderMstCharacterLovely",
					( List<MasterData.CharacterLovely> _dat )=> {
						// As with NG words, only the first row gets true, so SetCharacterLovely
						// can tell the first row of a non-empty list.
						bool isFirst = true;
						foreach ( MasterData.CharacterLovely d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetCharacterLovely( d, isFirst );
							isFirst = false;
						}
					}, _isForceServer, false, _vm_data);
				break;

			//CPKファイルバージョン情報
			case MASTER_TYPE.CPK_FILE_VERSION:
				RequestOrderMst<List<MasterData.CpkVersion>>( _type, "OrderMstCpkVersion",
					( List<MasterData.CpkVersion> _dat )=> {
						foreach ( MasterData.CpkVersion d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetCpkFileVersion( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			// イベント系は引数の型から汎用取得関数を判断させる
			case MASTER_TYPE.EVENT_MANAGER:
			case MASTER_TYPE.EVENT_POINT_REWARD_DROP:
			case MASTER_TYPE.EVENT_POINT_REWARD_ITEM:
			case MASTER_TYPE.EVENT_RANKING_REWARD_RANGE:
			case MASTER_TYPE.EVENT_RANKING_REWARD_ITEM:
			case MASTER_TYPE.EVENT_RANKING_REWARD_AGREE:
			case MASTER_TYPE.EVENT_STORY_CONFIG:
			case MASTER_TYPE.EVENT_STORY_CONTENTS:
			case MASTER_TYPE.EVENT_STORY_CLEAR_REWARD:
			case MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK:
			case MASTER_TYPE.EVENT_STORY_CLEAR_TERMS:
			case MASTER_TYPE.EVENT_BATTLE_CONFIG:
			case MASTER_TYPE.EVENT_POINT_BOOST_MANAGER:
				{
					// Event masters share one callback. The generic type cannot be written at
					// compile time here, so RequestOrderMstSub is closed over the List<EventX>
					// type at runtime.
					Type genericType = MasterType2GenericType( _type );
					System.Reflection.MethodInfo method = GetType().GetMethod( "RequestOrderMstSub" ).MakeGenericMethod( new Type[]{ genericType } );
					MstRecodeCallback<object> eventCb = ( object _dat )=> {
						// The cast works because every type MasterType2GenericType returns for
						// these cases is a List<T>. Each row goes to SetEventMasterInternal
						// together with the master type.
						foreach ( object d in (IList)_dat ) {
							Singleton<MasterStatus>.GetInstance().SetEventMasterInternal( _type, d );
						}
					};
					// The arguments must follow RequestOrderMstSub's parameter order. The API name
					// is built from the enum name, so EVENT_MANAGER becomes
					// "OrderMstEVENT_MANAGER".
					method.Invoke( this, new object[]{ _type, "OrderMst" + _type.ToString(), eventCb, _isForceServer, false, _vm_data } );
				}
				break;

			//ユーザー同意Mst
			case MASTER_TYPE.USER_AGREE_MST:
				RequestOrderMst<List<MasterData.UserAgree>>( _type, "OrderMstUserAgree",
					( List<MasterData.UserAgree> _dat )=> {
						foreach ( MasterData.UserAgree d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetUserAgree( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			// アセット
			case MASTER_TYPE.ASSET_MST:
				RequestOrderMst<List<MasterData.AssetMst>>( _type, "OrderMstAssetMst",
					( List<MasterData.AssetMst> _dat )=> {
						foreach ( MasterData.AssetMst d in _dat ) {
							Singleton<MasterStatus>.GetInstance().SetAssetMst( d );
						}
					}, _isForceServer, false, _vm_data);
				break;

			// コレクションツリーMST情報
			case MASTER_TYPE.COLLECTION_TREE_MST:
				RequestOrderMst<List<MasterData.CollectionTreeMst>>( _type, "OrderMstCollectionTreeMst",
					( List<MasterData.CollectionTreeMst> _dat )=> {
						// Unlike the cases above, the whole list is passed in a single call.
						Singleton<MasterStatus>.GetInstance().SetCollectionTreeMst( _dat );
					}, _isForceServer, false, _vm_data);
				break;

			// コレクションツリーアセットMST情報
			case MASTER_TYPE.COLLECTION_TREE_ASSET_MST:
				RequestOrderMst<List<MasterData.CollectionTreeAssetMst>>( _type, "OrderMstCollectionTreeAssetMst",
					( List<MasterData.CollectionTreeAssetMst> _dat )=> {
						Singleton<MasterStatus>.GetInstance().SetCollectionTreeAssetMst( _dat );
					}, _isForceServer, false, _vm_data);
				break;

//ここから下はUpdateMasterRecodeから読んではいけない

			case MasterManager.MASTER_TYPE.VERSION_MASTER:
				// Routed to its own method so version masters are never passed a VersionMaster,
				// and so their fetch can use _isForceResData.
				RequestOrderMstVersionMaster( _isForceServer );
				break;

		}
	}

#region 引数の型から汎用取得関数を判断させる関数群

	/// <summary>
	/// Maps each event MASTER_TYPE to the list type its reply decodes into. Any other type logs an
	/// error and returns null.
	/// </summary>
	public static Type MasterType2GenericType ( MASTER_TYPE type )
	{
		switch(type)
		{
			case MASTER_TYPE.EVENT_MANAGER:						return typeof(List<EventManager>);
			case MASTER_TYPE.EVENT_POINT_REWARD_DROP:			return typeof(List<EventPointRewardDrop>);
			case MASTER_TYPE.EVENT_POINT_REWARD_ITEM:			return typeof(List<EventPointRewardItem>);
			case MASTER_TYPE.EVENT_RANKING_REWARD_RANGE:		return typeof(List<EventRankingRewardRange>);
			case MASTER_TYPE.EVENT_RANKING_REWARD_ITEM:			return typeof(List<EventRankingRewardItem>);
			case MASTER_TYPE.EVENT_RANKING_REWARD_AGREE:		return typeof(List<EventRankingRewardAgree>);
			case MASTER_TYPE.EVENT_STORY_CONFIG:				return typeof(List<EventStoryConfig>);
			case MASTER_TYPE.EVENT_STORY_CONTENTS:				return typeof(List<EventStoryContents>);
			case MASTER_TYPE.EVENT_STORY_CLEAR_REWARD:			return typeof(List<EventStoryClearReward>);
			case MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK:			return typeof(List<EventStoryClearUnlock>);
			case MASTER_TYPE.EVENT_STORY_CLEAR_TERMS:			return typeof(List<EventStoryClearTerms>);
			case MASTER_TYPE.EVENT_BATTLE_CONFIG:				return typeof(List<EventBattleConfig>);
			case MASTER_TYPE.EVENT_POINT_BOOST_MANAGER:			return typeof(List<EventPointBoostManager>);

			default:
				Debug.LogError( "MasterType unkwon:" + type );
				break;
		}
		return null;
	}

#endregion

#region 個別取得リクエスト呼び出しの実装群

	// マスターバージョン情報取得
	public void RequestOrderMstVersionMaster( bool _isForceServer = false ,bool _isForceResData = false )
	{
		// The request is only logged and still goes ahead while an update loop is running.
		if ( MonoSingleton<RequestManager>.GetInstance().NowMasterUpdate ) {
			Debug.LogError( "RequestOrderMstVersionMaster : Error : マスタ更新中にマスタバージョンの更新リクエストが来ました" );
		}
		string api = "OrderMstVersionMaster";
		// _isForceResData is passed through, so a caller can ask for cache-only data that comes
		// back empty when nothing is cached. No VersionMaster is passed, so no revision is saved
		// for this master.
		RequestOrderMst<List<VersionMaster>>( MASTER_TYPE.VERSION_MASTER, api,
			( List<VersionMaster> _dat )=> {
				foreach ( VersionMaster d in _dat ) {
					Singleton<MasterStatus>.GetInstance().SetVersionMaster( d );
				}
			}, _isForceServer, _isForceResData);
	}

	// 個別ダウンロードリビジョン取得
	public int GetDownloadRevision( string _name ) {

		// Returns 0 for a name that has never been stored.
		string data_name	= _name + "DownLoadRevision";
		int _rev				= PreviewLabs.PlayerPrefs.GetInt(data_name, 0 );
		return _rev;
	}
	// 個別ダウンロードリビジョンセット
	public void SetDownloadRevision( string _name, int _rev ) {

		string data_name	= _name + "DownLoadRevision";
		// The store is written only when the revision actually changes, so repeating the same
		// revision leaves it untouched.
		int _oldRev			= GetDownloadRevision( _name );
		if(_rev != _oldRev)
		{
			PreviewLabs.PlayerPrefs.SetInt(data_name, _rev );
		}
	}
#endregion

}
