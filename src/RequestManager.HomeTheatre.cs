/*
 * Fetches banner, story, character, theatre avatar, spectator, deck, home and friend data and
 * stores the results on the shared UserStatus instance. Each method marks its request key busy
 * with setRequest(name, true), then clears it with setRequest(name, false) once the data is in
 * place. Most methods either call connectStd with an endpoint path, a Hashtable of parameters and
 * a typed callback, or, when isNoHost is true, fill UserStatus from local tables or data built in
 * code and clear the flag at once. In the remote path the callback stores data and clears the flag
 * only when GetErrorResponce returns false. Several methods skip the call while their cached field
 * is non-null unless _isForce is set, and they null that field first so it reads as pending.
 */
using UnityEngine;
using System;
using System.Collections;
using Ionic.Zlib;
using System.Security.Cryptography;
using System.Collections.Generic;

/// <summary>
/// リクエスト管理
/// </summary>
public partial class RequestManager : MonoSingleton<RequestManager> {

    /// <summary>
    /// プレイヤーバナーリストリクエスト
    /// </summary>
    public void RequestPlayerBannerList( bool _isForce = false, bool _isUseCw = true ,bool _isLogin = true)
    {
        // The skip checks bannerList, so a cached banner list prevents a new request unless
        // forced.
        if( !_isForce && UserStatus.GetInstance().bannerList != null )
        {
            // バナーリストが有る場合はリクエスト通信しない
            return;
        }

        // The key is marked busy and the old list is dropped, so bannerList reads null until a
        // reply arrives, and an unforced call made meanwhile passes the cache check and requests
        // again.
        setRequest( "PlayerBannerList", true );
        UserStatus.GetInstance().bannerList = null;
        Dorbetor.Log.i( name + ": Request PlayerBannerList" );

        Hashtable param = new Hashtable();

        // The same path string goes to connectStd and to GetErrorResponce, so error handling is
        // told which endpoint failed.
        string strMethod = "news_info/banner_list";
        if( isNoHost == false )
        {
            // The type argument is the shape the reply is read into; _timelimit is 15 here,
            // against 30 for the avatar list, friend avatar list and spectator update calls.
            connectStd<List<PlayerData.BannerInfo>>( strMethod, param, _isLogin, ( _dat, _err, _httpcode, _recon ) =>
            {
                // The flag is cleared only inside this branch, so after an error reply the
                // "PlayerBannerList" key stays set and bannerList stays null.
                if( GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false )
                {
                    UserStatus.GetInstance().bannerList = _dat;
                    setRequest( "PlayerBannerList", false );
                }
            }, _timelimit:15 );
        }
        else
        {
            // With isNoHost set, the list is taken from NoHostBannerData at once, with no callback
            // and no time limit.
            UserStatus.GetInstance().bannerList = NoHostBannerData.GetInstance().GetDataTableList();
            setRequest( "PlayerBannerList", false );
        }
    }
    
    /// <summary>
    /// ドラマデータリクエスト
    /// </summary>
    public void RequestStoryDataList( bool _isForce = false, bool _isUseCw = true ,bool _isLogin = true)
    {
        // Uses the same cache rule as the banner request: a non-null dramaList skips the call
        // unless _isForce is true.
        if( !_isForce && UserStatus.GetInstance().dramaList != null )
        {
            // リストが有る場合はリクエスト通信しない
            return;
        }

        setRequest( "StoryDataList", true );
        // Clearing dramaList makes it read null while the request is pending, and it stays null if
        // the reply is an error.
        UserStatus.GetInstance().dramaList = null;
        Dorbetor.Log.i( name + ": Request StoryDataList" );

        Hashtable param = new Hashtable();

        string strMethod = "story_data/get_story_data_list";
        if( isNoHost == false )
        {
            // The reply is read as a whole UserStatus, but only its dramaList member is copied
            // into the shared instance.
            connectStd<UserStatus>( strMethod, param, _isLogin, ( _dat, _err, _httpcode, _recon ) =>
            {
                if( GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false )
                {
                    UserStatus.GetInstance().dramaList = _dat.dramaList;
                    setRequest( "StoryDataList", false );
                }
            }, _timelimit:15 );
        }
        else
        {
            // Without a host, a DramaData tree is built in code: four main chapters of five
            // episodes, ten event chapters of ten, seven character entries with 10, 10 and 5
            // episodes, and one extra entry with 32 sub and 32 extra episodes.
            DramaData list = new DramaData();
            list.MainDrama = new List<DramaData.ChapterData>();
            for( int i = 0 ; i < 4 ; i++ )
            {
                DramaData.ChapterData ch = new DramaData.ChapterData();
                ch.number = i + 1;
                ch.image = string.Empty;
                // In C#, "\\n" in a regular literal is a backslash followed by n, not a newline
                // character, so any line break depends on how the text is shown.
                ch.text = "メインのドラマです。\\n" + ch.number.ToString() + "章\\nテスト\\nテスト\\nテスト\\nテスト";
                ch.Episode = new List<DramaData.EpisodeData>();
                for( int j = 0 ; j < 5 ; j++ )
                {
                    DramaData.EpisodeData ep = new DramaData.EpisodeData();
                    // The int overload of UnityEngine.Random.Range excludes its upper bound, so
                    // readCount is 0 to 19 and changes from run to run.
                    ep.readCount = UnityEngine.Random.Range( 0, 20 );
                    // Main episode ids are chapter number times 100 plus episode number: i=1 and
                    // j=2 give 2*100+2+1 = 203.
                    ep.id = ( i + 1 ) * 100 + j + 1;
                    ep.cardId = 0;
                    ep.title = "EP." + ( j + 1 ).ToString();
                    ep.subtitle = ( i + 1 ).ToString() + "章 " + ( j + 1 ).ToString() + "話";
                    ep.image = "backstage_bg";
                    ch.Episode.Add( ep );
                }
                list.MainDrama.Add( ch );
            }
            list.EventDrama = new List<DramaData.ChapterData>();
            for( int i = 0 ; i < 10 ; i++ )
            {
                DramaData.ChapterData ch = new DramaData.ChapterData();
                ch.number = i + 1;
                // i % 4 + 1 cycles the image suffix through 1 to 4: i=5 (chapter 6) gets suffix 2,
                // and chapters 1, 5 and 9 share suffix 1.
                ch.image = "drama_image_eventselector_0" + ( i % 4 + 1 ).ToString();
                ch.text = "2015." + ch.number.ToString() + ".15贈ｫ" + ch.number.ToString() + ".29\\n開催";
                ch.Episode = new List<DramaData.EpisodeData>();
                for( int j = 0 ; j < 10 ; j++ )
                {
                    DramaData.EpisodeData ep = new DramaData.EpisodeData();
                    ep.readCount = UnityEngine.Random.Range( 0, 20 );
                    // Event and character episodes all get id 0, unlike the main episodes, so ids
                    // are not unique in this data.
                    ep.id = 0;
                    ep.cardId = 0;
                    ep.title = "EP." + ( j + 1 ).ToString();
                    ep.subtitle = "イベント" + ( i + 1 ).ToString() + " その" + ( j + 1 ).ToString();
                    ep.image = "backstage_bg";
                    ch.Episode.Add( ep );
                }
                list.EventDrama.Add( ch );
            }
            // Each of the seven entries gets three episode lists built the same way; only the
            // subtitles and the counts (10, 10, 5) differ.
            list.MainCharaDrama = new List<DramaData.CharaList>();
            for( int i = 0 ; i < 7 ; i++ )
            {
                DramaData.CharaList ch = new DramaData.CharaList();
                ch.MainEpisode = new List<DramaData.EpisodeData>();
                for( int j = 0 ; j < 10 ; j++ )
                {
                    DramaData.EpisodeData ep = new DramaData.EpisodeData();
                    ep.readCount = UnityEngine.Random.Range( 0, 20 );
                    ep.id = 0;
                    ep.cardId = 0;
                    ep.title = "EP." + ( j + 1 ).ToString();
                    ep.subtitle = "恋愛エピソード、その" + ( j + 1 ).ToString();
                    ep.image = "backstage_bg";
                    ch.MainEpisode.Add( ep );
                }
                ch.SubEpisode = new List<DramaData.EpisodeData>();
                for( int j = 0 ; j < 10 ; j++ )
                {
                    DramaData.EpisodeData ep = new DramaData.EpisodeData();
                    ep.readCount = UnityEngine.Random.Range( 0, 20 );
                    ep.id = 0;
                    ep.cardId = 0;
                    ep.title = "EP." + ( j + 1 ).ToString();
                    ep.subtitle = "サブエピソード、その" + ( j + 1 ).ToString();
                    ep.image = "backstage_bg";
                    ch.SubEpisode.Add( ep );
                }
                ch.ExtEpisode = new List<DramaData.EpisodeData>();
                for( int j = 0 ; j < 5 ; j++ )
                {
                    DramaData.EpisodeData ep = new DramaData.EpisodeData();
                    ep.readCount = UnityEngine.Random.Range( 0, 20 );
                    ep.id = 0;
                    ep.cardId = 0;
                    ep.title = "EP." + ( j + 1 ).ToString();
                    ep.subtitle = "出会いエピソード、その" + ( j + 1 ).ToString();
                    ep.image = "backstage_bg";
                    ch.ExtEpisode.Add( ep );
                }
                list.MainCharaDrama.Add( ch );
            }

            list.OtherCharaDrama = new DramaData.CharaList();
            // MainEpisode is null for this entry, so code that reads this data must handle a null
            // list there.
            list.OtherCharaDrama.MainEpisode = null;
            list.OtherCharaDrama.SubEpisode = new List<DramaData.EpisodeData>();
            for( int j = 0 ; j < 32 ; j++ )
            {
                DramaData.EpisodeData ep = new DramaData.EpisodeData();
                ep.readCount = UnityEngine.Random.Range( 0, 20 );
                ep.id = 0;
                // Sub episodes get even card ids: j=0 gives 10000+0+2 = 10002 and j=31 gives
                // 10000+62+2 = 10064.
                ep.cardId = 10000 + j * 2 + 2;
                ep.title = ep.cardId.ToString() + "太郎";
                ep.subtitle = "もうエサとは呼ばせない";
                ep.image = "backstage_bg";
                list.OtherCharaDrama.SubEpisode.Add( ep );
            }
            list.OtherCharaDrama.ExtEpisode = new List<DramaData.EpisodeData>();
            for( int j = 0 ; j < 32 ; j++ )
            {
                DramaData.EpisodeData ep = new DramaData.EpisodeData();
                ep.readCount = UnityEngine.Random.Range( 0, 20 );
                ep.id = 0;
                // Extra episodes get the odd ids between them: j=0 gives 10001 and j=31 gives
                // 10063, so the two lists never share a card id.
                ep.cardId = 10000 + j * 2 + 1;
                ep.title = ep.cardId.ToString() + "太郎";
                ep.subtitle = "エサと呼ばないで";
                ep.image = "backstage_bg";
                list.OtherCharaDrama.ExtEpisode.Add( ep );
            }

            // The tree is assigned only after it is complete, so dramaList never holds a partly
            // built object.
            UserStatus.GetInstance().dramaList = list;
            setRequest( "StoryDataList", false );
        }
    }
    
    /// <summary>
    /// キャラクターデータリクエスト
    /// </summary>
    public void RequestCharacterDataList( bool _isForce = false, bool _isUseCw = true ,bool _isLogin = true)
    {
        // A non-null characterList skips the call unless forced; characterTable is not checked,
        // only the list.
        if( !_isForce && UserStatus.GetInstance().characterList != null )
        {
            // キャラクターリストが有る場合はリクエスト通信しない
            return;
        }


        setRequest( "CharacterDataList", true );
        UserStatus.GetInstance().characterList = null;
        Dorbetor.Log.i( name + ": Request CharacterDataList" );

        Hashtable param = new Hashtable();

        string strMethod = "character_data/get_character_data_list";
        if( isNoHost == false )
        {
            connectStd<List<CharacterData>>( strMethod, param, _isLogin, ( _dat, _err, _httpcode, _recon ) =>
            {
                if( GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false )
                {
                    // The lookup table is rebuilt from scratch and keyed by characterId as a
                    // string, so id 12 is stored under "12". Hashtable.Add throws on a repeated
                    // key, and foreach throws on a null list, so such a reply ends before the flag
                    // is cleared.
                    UserStatus.GetInstance().characterList = _dat;
                    UserStatus.GetInstance().characterTable = new Hashtable();
                    foreach( var item in UserStatus.GetInstance().characterList )
                    {
                        UserStatus.GetInstance().characterTable.Add( item.characterId.ToString(), item );
                    }
                    setRequest( "CharacterDataList", false );
                }
            }, _timelimit:15 );
        }
        else
        {
            // Without a host, entries get lovelyLvNum 0, 8, 16 and so on in list order, so the
            // third entry gets 16, and are added to the same string-keyed table.
            UserStatus.GetInstance().characterList = NoHostCharacterData.GetInstance().GetDataTableList();
            UserStatus.GetInstance().characterTable = new Hashtable();
            int count = 0;
            foreach( var item in UserStatus.GetInstance().characterList )
            {
                item.lovelyLvNum = count;
                count += 8;
                UserStatus.GetInstance().characterTable.Add( item.characterId.ToString(), item );
            }
            setRequest( "CharacterDataList", false );
        }
    }

    /// <summary>
    /// キャラクタープロフィール閲覧申請
    /// </summary>
    public void RequestWatchCharaProfile(bool _isForce = false, bool _isUseCw = true ,bool _isLogin = true)
    {
        // No cache check: every call marks the key busy and, with a host, posts an empty parameter
        // table; the bool reply is not stored anywhere.
        setRequest( "RequestWatchCharaProfile", true );
        Dorbetor.Log.i( name + ": Request RequestWatchCharaProfile" );

        Hashtable param = new Hashtable();

        string strMethod = "character_data/watch_character_profile";
        if( isNoHost == false )
        {
            connectStd<bool>( strMethod, param, _isLogin, ( _dat, _err, _httpcode, _recon ) =>
            {
                if( GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false )
                {
                    setRequest( "RequestWatchCharaProfile", false );
                }
            }, _timelimit:15 );
        }
        else
        {
            setRequest( "RequestWatchCharaProfile", false );
        }
    }

    /// <summary>
    /// 劇場台詞再取得
    /// </summary>
    public void RequestCharacterDataTheatreTalk(int _character_id = 1, bool _isForce = false, bool _isUseCw = true ,bool _isLogin = true)
    {
        // There is no cache check, so each call clears this character's theatreTalk and loads it
        // again.
        setRequest( "CharacterDataTheatreTalk", true );

        if( isNoHost == true )
        {
            // Without a host, characterList is replaced with NoHostCharacterData's list on every
            // call, and characterTable is not rebuilt here.
            UserStatus.GetInstance().characterList = NoHostCharacterData.GetInstance().GetDataTableList();
        }

        Debug.Log("talk character id = " + _character_id);

        // Character n is read at position n-1, so id 1 is element 0. With a host,
        // RequestCharacterDataList must have filled characterList first, or this line throws
        // NullReferenceException. An id of 0 or above Count throws ArgumentOutOfRangeException
        // before any request is sent, with the key still marked busy.
        UserStatus.GetInstance().characterList[_character_id-1].theatreTalk = null;
        Dorbetor.Log.i( name + ": Request CharacterTheatreTalk" );

        Hashtable param = new Hashtable();
        // The same id used for the list index is sent as character_mst_id.
        param.Add("character_mst_id", _character_id);

        string strMethod = "character_data/get_character_data_theatre_talk";
        if( isNoHost == false )
        {
            connectStd<List<CharacterData.TheatreTalkInfo>>( strMethod, param, _isLogin, ( _dat, _err, _httpcode, _recon ) =>
            {
                if( GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false )
                {
                    // The callback indexes characterList again when the reply arrives, so the talk
                    // is stored in whatever list is current at that moment.
                    UserStatus.GetInstance().characterList[_character_id-1].theatreTalk = _dat;
                    setRequest( "CharacterDataTheatreTalk", false );
                }
            }, _timelimit:15 );
        }
        else
        {
            UserStatus.GetInstance().characterList[_character_id-1].theatreTalk = NoHostCharacterData.GetInstance().GetTalkList();
            setRequest( "CharacterDataTheatreTalk", false );
        }
    }
    
    /// <summary>
    /// たこベア図鑑データリクエスト
    /// </summary>
    public void RequestSeriesData( bool _isForce = false, bool _isUseCw = true ,bool _isLogin = true)
    {
        // A non-null seriesDataList skips the call unless _isForce is true.
        if( !_isForce && UserStatus.GetInstance().seriesDataList != null )
        {
            // リストが有る場合はリクエスト通信しない
            return;
        }


        setRequest( "SeriesData", true );
        UserStatus.GetInstance().seriesDataList = null;
        Dorbetor.Log.i( name + ": Request SeriesData" );

        Hashtable param = new Hashtable();

        string strMethod = "theatre_avatar/get_series_list";
        if( isNoHost == false )
        {
            // The reply is read as a UserStatus, and only its seriesDataList is copied.
            connectStd<UserStatus>( strMethod, param, _isLogin, ( _dat, _err, _httpcode, _recon ) =>
            {
                if( GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false )
                {
                    UserStatus.GetInstance().seriesDataList = _dat.seriesDataList;
                    setRequest( "SeriesData", false );
                }
            }, _timelimit:15 );
        }
        else
        {
            // Without a host nothing is stored, so seriesDataList stays null after being cleared
            // above, and each later unforced call repeats the request instead of using a cache.
            setRequest( "SeriesData", false );
        }
    }

    /// <summary>
    /// 劇場アバターマスタリクエスト
    /// </summary>
    public void RequestTheatreAvatar( bool _isForce = true, bool _isUseCw = true ,bool _isLogin = true)
    {
        // Here _isForce defaults to true and is the only gate: false returns with no request,
        // whatever lists are held, and nothing is cleared beforehand.
        if( !_isForce )
        {
            // 強制でない場合はリクエスト通信しない
            return;
        }

        setRequest( "TheatreAvatar", true );
        Dorbetor.Log.i( name + ": Request TheatreAvatar" );

        Hashtable param = new Hashtable();

        string strMethod = "theatre_avatar/get_avatar_list";
        if( isNoHost == false )
        {

            // The five stage, floor, wall, chair and interior lists are taken from one reply, with
            // a 30 time limit.
            connectStd<UserStatus>( strMethod, param, _isLogin, ( _dat, _err, _httpcode, _recon ) =>
            {
                if( GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false )
                {
                    // The lists are stored and then reversed in place with List.Reverse. A null
                    // list in the reply throws at its Reverse call, and the flag is then never
                    // cleared.
                    UserStatus.GetInstance().stageList = _dat.stageList;
                    UserStatus.GetInstance().floorList = _dat.floorList;
                    UserStatus.GetInstance().wallList = _dat.wallList;
                    UserStatus.GetInstance().chairList = _dat.chairList;
                    UserStatus.GetInstance().interiorList = _dat.interiorList;

                    //逆順に並べておく
                    UserStatus.GetInstance().stageList.Reverse();
                    UserStatus.GetInstance().floorList.Reverse();
                    UserStatus.GetInstance().wallList.Reverse();
                    UserStatus.GetInstance().chairList.Reverse();
                    UserStatus.GetInstance().interiorList.Reverse();

                    setRequest( "TheatreAvatar", false );
                }
            }, _timelimit:30 );
        }
        else
        {
            // Lists from NoHostAvatarData are stored as returned and are not reversed, unlike the
            // remote path.
            UserStatus.GetInstance().stageList = NoHostAvatarData.GetInstance().GetMstTableStageList();
            UserStatus.GetInstance().floorList = NoHostAvatarData.GetInstance().GetMstTableFloorList();
            UserStatus.GetInstance().wallList = NoHostAvatarData.GetInstance().GetMstTableWallList();
            UserStatus.GetInstance().chairList = NoHostAvatarData.GetInstance().GetMstTableChairList();
            UserStatus.GetInstance().interiorList = NoHostAvatarData.GetInstance().GetMstTableInteriorList();

            setRequest( "TheatreAvatar", false );
        }
    }

    /// <summary>
    /// 劇場アバターマスタリクエスト
    /// </summary>
    public void RequestTheatreFriendAvatar(int _uid, bool _isForce = true, bool _isUseCw = true ,bool _isLogin = true)
    {
        // Uses the same gate as RequestTheatreAvatar: only a false _isForce returns early.
        if( !_isForce )
        {
            // 強制でない場合はリクエスト通信しない
            return;
        }

        setRequest( "TheatreFriendAvatar", true );
        Dorbetor.Log.i( name + ": Request TheatreFriendAvatar" );

        var postParam = new Hashtable();
        // The friend's id is posted as friend_id; there is no cache check on the friend lists.
        postParam.Add("friend_id",_uid);

        string strMethod = "theatre_avatar/get_friend_avatar_list";

        if( isNoHost == false )
        {
            connectStd<UserStatus>( strMethod, postParam, _isLogin, ( _dat, _err, _httpcode, _recon ) =>
            {
                if( GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false )
                {
                    // Friend data goes to separate friend* fields, so the player's own lists from
                    // RequestTheatreAvatar stay untouched. The same in-place reversal and null
                    // rule apply.
                    UserStatus.GetInstance().friendStageList = _dat.stageList;
                    UserStatus.GetInstance().friendFloorList = _dat.floorList;
                    UserStatus.GetInstance().friendWallList = _dat.wallList;
                    UserStatus.GetInstance().friendChairList = _dat.chairList;
                    UserStatus.GetInstance().friendInteriorList = _dat.interiorList;

                    //逆順に並べておく
                    UserStatus.GetInstance().friendStageList.Reverse();
                    UserStatus.GetInstance().friendFloorList.Reverse();
                    UserStatus.GetInstance().friendWallList.Reverse();
                    UserStatus.GetInstance().friendChairList.Reverse();
                    UserStatus.GetInstance().friendInteriorList.Reverse();

                    setRequest( "TheatreFriendAvatar", false );
                }
            }, _timelimit:30 );
        }
        else
        {
            // Without a host, the friend fields are filled from the same master table calls as the
            // player's own lists.
            UserStatus.GetInstance().friendStageList = NoHostAvatarData.GetInstance().GetMstTableStageList();
            UserStatus.GetInstance().friendFloorList = NoHostAvatarData.GetInstance().GetMstTableFloorList();
            UserStatus.GetInstance().friendWallList = NoHostAvatarData.GetInstance().GetMstTableWallList();
            UserStatus.GetInstance().friendChairList = NoHostAvatarData.GetInstance().GetMstTableChairList();
            UserStatus.GetInstance().friendInteriorList = NoHostAvatarData.GetInstance().GetMstTableInteriorList();

            setRequest( "TheatreFriendAvatar", false );
        }
    }

    /// <summary>
    /// 劇場アバター新アイテムフラグリクエスト
    /// </summary>
    public void RequestTheatreIsNewAvatar( bool _isForce = true, bool _isUseCw = true ,bool _isLogin = true)
    {
        if( !_isForce )
        {
            // 強制でない場合はリクエスト通信しない
            return;
        }

        setRequest( "TheatreIsNewAvatar", true );
        // isNewAvatar is reset to false first, so it reads false while the call is pending and
        // stays false after an error reply.
        UserStatus.GetInstance().isNewAvatar = false;
        Dorbetor.Log.i( name + ": Request TheatreIsNewAvatar" );

        Hashtable param = new Hashtable();

        string strMethod = "theatre_avatar/is_new_avatar";
        if( isNoHost == false )
        {
            connectStd<bool>( strMethod, param, _isLogin, ( _dat, _err, _httpcode, _recon ) =>
            {
                if( GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false )
                {
                    // The bool reply is stored as is.
                    UserStatus.GetInstance().isNewAvatar = _dat;
                    setRequest( "TheatreIsNewAvatar", false );
                }
            }, _timelimit:15 );
        }
        else
        {
            UserStatus.GetInstance().isNewAvatar = false;
            setRequest( "TheatreIsNewAvatar", false );
        }
    }
    
    /// <summary>
    /// 劇場アバター観客リクエスト
    /// </summary>
    public void RequestGetTheatreSpectator( bool _isForce = false, bool _isUseCw = true ,bool _isLogin = true)
    {
        // There is no cache check, and unlike the two update requests, visitorList is not cleared
        // first, so the old list stays readable until the reply replaces it.
        setRequest( "GetTheatreSpectator", true );
        Dorbetor.Log.i( name + ": Request GetTheatreSpectator" );

        Hashtable param = new Hashtable();

        string strMethod = "theatre_visitor/get_spectator_list";
        if( isNoHost == false )
        {
            connectStd<UserStatus>( strMethod, param, _isLogin, ( _dat, _err, _httpcode, _recon ) =>
            {
                if( GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false )
                {
                    // Only visitorList is copied from the UserStatus reply.
                    UserStatus.GetInstance().visitorList = _dat.visitorList;
                    
                    setRequest( "GetTheatreSpectator", false );
                }
            }, _timelimit:15 );
        }
        else
        {
            UserStatus.GetInstance().visitorList = NoHostVisitorData.GetInstance().GetDataTableList();
            setRequest( "GetTheatreSpectator", false );
        }
    }
    
    /// <summary>
    /// 自分の劇場アバター観客リクエスト
    /// </summary>
    public void RequestUpdateTheatreSpectator( bool _isForce = false, bool _isUseCw = true ,bool _isLogin = true)
    {
        setRequest( "UpdateTheatreSpectator", true );
        // Clearing visitorList makes it read null while the update is pending, and it stays null
        // after an error reply.
        UserStatus.GetInstance().visitorList = null;
        Dorbetor.Log.i( name + ": Request UpdateTheatreSpectator" );

        Hashtable param = new Hashtable();

        string strMethod = "theatre_visitor/update_spectator_list";
        if( isNoHost == false )
        {
            connectStd<UserStatus>( strMethod, param, _isLogin, ( _dat, _err, _httpcode, _recon ) =>
            {
                if( GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false )
                {
                    UserStatus.GetInstance().visitorList = _dat.visitorList;
                    // On success a forced RequestPlayerBasic starts with the same _isUseCw and
                    // _isLogin, before this request's own flag is cleared.
                    RequestPlayerBasic( true, _isUseCw, _isLogin );
                    
                    setRequest( "UpdateTheatreSpectator", false );
                }
            }, _timelimit:30 );
        }
        else
        {
            // The no-host branch stores the local visitor table and does not call
            // RequestPlayerBasic.
            UserStatus.GetInstance().visitorList = NoHostVisitorData.GetInstance().GetDataTableList();
            setRequest( "UpdateTheatreSpectator", false );
        }
    }

    /// <summary>
    /// 他人の劇場アバター観客リクエスト
    /// </summary>
    public void RequestUpdateFriendTheatreSpectator(int uid_ , bool _isForce = false, bool _isUseCw = true ,bool _isLogin = true)
    {
        setRequest( "UpdateFriendTheatreSpectator", true );
        // The friend's visitors go into the same visitorList field as the player's own, so this
        // call replaces the player's list and nulls it while pending.
        UserStatus.GetInstance().visitorList = null;
        Dorbetor.Log.i( name + ": Request UpdateFriendTheatreSpectator" );

        var postParam = new Hashtable();
        postParam.Add("friend_id",uid_);

        string strMethod = "theatre_visitor/update_friend_spectator_list";
        if( isNoHost == false )
        {
            connectStd<UserStatus>( strMethod, postParam, _isLogin, ( _dat, _err, _httpcode, _recon ) =>
            {
                if( GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false )
                {
                    UserStatus.GetInstance().visitorList = _dat.visitorList;
                    // The loop only logs the index of entries whose visitorType is nonzero and
                    // leaves the stored list unchanged. A null visitorList in the reply throws
                    // here, before the flag is cleared.
                    foreach(var item in _dat.visitorList)
                    {
                        if(item.visitorType != 0)
                        {
                            Debug.Log("friend set index = " + item.index.ToString());
                        }
                    }
                    
                    setRequest( "UpdateFriendTheatreSpectator", false );
                }
            }, _timelimit:15 );
        }
        else
        {
            UserStatus.GetInstance().visitorList = NoHostVisitorData.GetInstance().GetDataTableList();
            setRequest( "UpdateFriendTheatreSpectator", false );
        }
    }

    /// <summary>
    /// プレイヤー劇場用アバターデッキリクエスト
    /// </summary>
    public void RequestTheatreAvatarDeckData( int _deckIndex = 0, bool _isForce = false, bool _isUseCw = true ,bool _isLogin = true)
    {
        setRequest( "TheatreAvatarDeckData", true );
        Dorbetor.Log.i( name + ": Request TheatreAvatarDeckData" );

        Hashtable param = new Hashtable();
        // deck_index defaults to 0, and the value is sent unchecked.
        param.Add("deck_index", _deckIndex);

        string strMethod = "theatre_avatar/get_avatar_deck_data";
        if( isNoHost == false )
        {
            connectStd<UserStatus>( strMethod, param, _isLogin, ( _dat, _err, _httpcode, _recon ) =>
            {
                if( GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false )
                {
                    // Only theatreDeck is copied from the UserStatus reply.
                    UserStatus.GetInstance().theatreDeck = _dat.theatreDeck;
                    setRequest( "TheatreAvatarDeckData", false );
                }
            }, _timelimit:15 );
        }
        else
        {
            UserStatus.GetInstance().theatreDeck = NoHostTheatreDeckData.GetInstance().GetDeckData();
            setRequest( "TheatreAvatarDeckData", false );
        }
    }

    /// <summary>
    /// プレイヤー劇場用アバターデッキリクエスト
    /// </summary>
    public void RequestTheatreFriendAvatarDeckData( int _friendId,int _deckIndex = 0, bool _isForce = false, bool _isUseCw = true ,bool _isLogin = true)
    {
        setRequest( "TheatreFriendAvatarDeckData", true );
        Dorbetor.Log.i( name + ": Request TheatreFriendAvatarDeckData" );

        var postParam = new Hashtable();
        postParam.Add("deck_index",_deckIndex);
        // Both the deck index and the friend's id are posted.
        postParam.Add("friend_id",_friendId);

        string strMethod = "theatre_avatar/get_friend_avatar_deck_data";
        if( isNoHost == false )
        {
            connectStd<UserStatus>( strMethod, postParam, _isLogin, ( _dat, _err, _httpcode, _recon ) =>
            {
                if( GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false )
                {
                    // The friend's deck is stored in the same theatreDeck field as the player's
                    // own, so whichever of the two requests finishes last sets the value.
                    UserStatus.GetInstance().theatreDeck = _dat.theatreDeck;
                    setRequest( "TheatreFriendAvatarDeckData", false );
                    // The log runs after the flag is cleared and reads chairId from the stored
                    // deck, so a reply with a null deck throws here.
                    Debug.Log("Request Set = " + UserStatus.GetInstance().theatreDeck.chairId);
                }
            }, _timelimit:15 );
        }
        else
        {
            UserStatus.GetInstance().theatreDeck = NoHostTheatreDeckData.GetInstance().GetDeckData();
            setRequest( "TheatreFriendAvatarDeckData", false );
        }
    }

    /// <summary>
    /// プレイヤーホームリクエスト
    /// </summary>
    public void RequestPlayerHome( bool _isForce = false, bool _isUseCw = true ,bool _isLogin = true)
    {
        // A non-null playerHome skips the work unless _isForce is true.
        if( !_isForce && UserStatus.GetInstance().playerHome != null )
        {
            // お知らせリストが有る場合はリクエスト通信しない
            return;
        }

        setRequest( "PlayerHome", true );
        UserStatus.GetInstance().playerHome = null;
        Dorbetor.Log.i( name + ": Request PlayerHome" );

        Hashtable param = new Hashtable();

		// No connectStd call is made in either mode: a fixed PlayerData.Home with five placeholder
		// info lines is always stored, and the flag is cleared at once.
		string strMethod = "player_home";
            // 仮データを作っておく
            PlayerData.Home info = new PlayerData.Home();
            info.infoList = new List<string>();
            info.infoList.Add( "仮インフォーメーション");
            info.infoList.Add( "[ff0000]仮運営からのお知らせ[ffffff]" );
            info.infoList.Add( "[00ff00]仮【イベント開催情報】 [ffff00]～12月26日[ffffff]まで絶賛開催中!!" );
            info.infoList.Add( "仮インフォメーション [00ff00]コラボ情報!![ffffff]" );
            info.infoList.Add( "[00ff00]仮【新イベント開催情報】[ffff00]12月26日～[ffffff]新たなる挑戦がはじまります。お楽しみに!!" );

            UserStatus.GetInstance().playerHome = info;
            setRequest( "PlayerHome", false );
    }
    
    
    /// <summary>
    /// プレイヤーフレンズリクエスト
    /// </summary>
    public void RequestPlayerFriends( bool _isDeleteNew=false, bool _isForce = false, bool _isUseCw = true ,bool _isLogin = true)
    {
        if( !_isForce && UserStatus.GetInstance().playerFriends != null )
        {
            // プレイヤーフレンズリストが有る場合はリクエスト通信しない
            return;
        }

        setRequest( "PlayerFriends", true );
        UserStatus.GetInstance().playerFriends = null;
        Dorbetor.Log.i( name + ": Request PlayerFriends" );

        Hashtable param = new Hashtable();
        // _isDeleteNew is sent as is_delete_new and does not change how the reply is handled here.
        param.Add( "is_delete_new", _isDeleteNew );

        string strMethod = "friend_data/get_friend_data_list";
        if( isNoHost == false )
        {
            connectStd<List<PlayerData.Friend>>( strMethod, param, _isLogin, ( _datas, _err, _httpcode, _recon ) =>
            {
                if( GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false )
                {
                    // The friend list from the reply is stored as is.
                    UserStatus.GetInstance().playerFriends = _datas;

                    setRequest( "PlayerFriends", false );
                }
            }, _timelimit:15 );
        }
        else
        {
            List<PlayerData.Friend> friendsList = new List<PlayerData.Friend>();

            // Without a host, 20 entries are built by GetDummyFriend with indices 1 through 20
            // inclusive.
            for (int i=1;i<=20;i++)
            {
                PlayerData.Friend friend = GetDummyFriend(i);
                friendsList.Add(friend);
            }
            UserStatus.GetInstance().playerFriends = friendsList;

            setRequest( "PlayerFriends", false );
        }
    }
    
    /// <summary>
    /// プレイヤー申請受諾フレンズリクエスト
    /// </summary>
    public void RequestPlayerAcceptFriends( bool _isDeleteNew=false, bool _isForce = false, bool _isUseCw = true ,bool _isLogin = true)
    {
        // A non-null playerAcceptFriends skips the call unless _isForce is true.
        if( !_isForce && UserStatus.GetInstance().playerAcceptFriends != null )
        {
            // プレイヤー受諾フレンズリストが有る場合はリクエスト通信しない
            return;
        }

        setRequest( "PlayerAcceptFriends", true );
        UserStatus.GetInstance().playerAcceptFriends = null;
        Dorbetor.Log.i( name + ": Request PlayerAcceptFriends" );

        Hashtable param = new Hashtable();
        param.Add( "is_delete_new", _isDeleteNew );

        string strMethod = "friend_data/get_friend_accept_list";
        if( isNoHost == false )
        {
            connectStd<List<PlayerData.Friend>>( strMethod, param, _isLogin, ( _datas, _err, _httpcode, _recon ) =>
            {
                if( GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) == false )
                {
                    UserStatus.GetInstance().playerAcceptFriends = _datas;

                    setRequest( "PlayerAcceptFriends", false );
                    // RequestPlayerBadgeState runs only after a successful reply in the host
                    // branch, after this request's flag is cleared; the no-host branch does not
                    // call it.
                    RequestPlayerBadgeState( false, true, false );
                }
            }, _timelimit:15 );
        }
        else
        {
            List<PlayerData.Friend> friendsList = new List<PlayerData.Friend>();
            // Without a host, ten entries are built with GetDummyFriend indices 1 through 10, the
            // first half of what RequestPlayerFriends builds.
            for (int i=1;i<=10;i++)
            {
                PlayerData.Friend friend = GetDummyFriend(i);
                friendsList.Add(friend);
            }
            UserStatus.GetInstance().playerAcceptFriends = friendsList;

            setRequest( "PlayerAcceptFriends", false );
        }
    }
}
