/*
 * Loads help and tips entries once from a JSON array and sorts them into a help list and four tips
 * lists. LoadJsonData starts a coroutine on the caller's MonoBehaviour unless loading has already
 * finished. IsLoadCompleted turns true only once m_helpHashList is set. The fill and the sort run
 * in the same coroutine step after the last yield, so readers never see a half-built list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class HelpJsonData : Singleton<HelpJsonData>
{
	public List<Hashtable>	m_helpHashList;			//! ヘルプ設定用
	/// <summary>
	/// Filled by use_tips: 1 goes to list 0, 2 to lists 0 and 1, 3 to list 2 and 4 to list 3; any
	/// other value is dropped.
	/// </summary>
	public List<Hashtable>[] m_tipsHashList = new List<Hashtable>[4];	//! ティップス設定用

	JsonFileLoder[]					jfl	= new JsonFileLoder[2];

	public void LoadJsonData(MonoBehaviour mb)
	{
		// ロード終わってたら
		if( IsLoadCompleted )
		{
			// なんもしない
			return;
		}

		// コルーチン開始
		mb.StartCoroutine(LoadJsonDataInternal(mb));
	}

	public bool IsLoadCompleted
	{
		get { return m_helpHashList != null; }
	}

	IEnumerator LoadJsonDataInternal(MonoBehaviour mb)
	{
		// jsonのロードクラス
		this.jfl[0] = new JsonFileLoder();
		this.jfl[1] = new JsonFileLoder();

		// The license text is loaded first so that it is ready when an entry's msg turns out to be
		// "[license_disp]".
		yield return mb.StartCoroutine( this.jfl[1].RequestLoadByStreamingAssets( "html/oss.txt" ) );

		//! ここからjson読み込み
		yield return mb.StartCoroutine( this.jfl[0].RequestLoadByCpk( "help/help_set.json" ) );
		object decodeData = this.jfl[0].m_decodeData;
		ArrayList jdata = decodeData as ArrayList;

		List<Hashtable> tmpHash = new List<Hashtable>( ( Hashtable[] )jdata.ToArray( typeof( Hashtable ) ) );

		m_helpHashList = new List<Hashtable>();
		for( int i=0;i<m_tipsHashList.Length;++i ) {
			m_tipsHashList[ i ] = new List<Hashtable>();
		}
		for( int i=0;i<tmpHash.Count;++i ) {
			Hashtable hash = tmpHash[i];

			if(hash.Contains("msg")) {
				hash["msg"] = Utility.ConvMesString(hash["msg"].ToString());

				if(hash["msg"].ToString() == "[license_disp]"){
					hash["msg"] = Utility.ColorDefaultTextStr + this.jfl[1].m_decodeData;
				}
			}

			if(hash.ContainsKey("use_tips")) {
				int		tips_type = int.Parse( hash["use_tips"].ToString() );
				switch( tips_type ) {
				case 1:
					m_tipsHashList[ 0 ].Add( hash );
					break;
				case 2:
					m_tipsHashList[ 0 ].Add( hash );
					m_tipsHashList[ 1 ].Add( hash );
					break;
				case 3:
					m_tipsHashList[ 2 ].Add( hash );
					break;
				case 4:
					m_tipsHashList[ 3 ].Add( hash );
					break;
				}
			}
			//! ヘルプメニューに設定するユーザデータ
			if(hash.ContainsKey("use_help")) {
				m_helpHashList.Add(hash);
			}
		}

		m_helpHashList.Sort((Hashtable a, Hashtable b) => 
		{
			// The cast needs index to be a boxed double; an entry that lacks it, or holds another
			// type, throws here.
			return (int)(double)a["index"] - (int)(double)b["index"];
		} );

		// ファイルローダ廃棄
		this.jfl[0] = null;
		this.jfl[1] = null;
	}
}
