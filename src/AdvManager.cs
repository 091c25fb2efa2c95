/*
 * Loads the scene-text master table and groups its rows into per-scene lists keyed by dungeon id
 * and scene type, each sorted by step. Load keeps to one pending request at a time; LoadCallBack
 * builds the dictionary, and isReady both reports whether it exists and starts a load when it does
 * not.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class AdvManager : Singleton<AdvManager>  
{
	bool m_isRequest = false;		//通信中
	Dictionary<int, List<AdvData.Data>> m_dataDict;	//ADVデータ.


	//--------------------------------------------------------------
	// Public methods.
	//--------------------------------------------------------------
	/// <summary>
	/// 準備完了(通信完了)
	/// </summary>
	/// <returns><c>true</c>, if ready was ised, <c>false</c> otherwise.</returns>
	public bool isReady
	{
		get
		{
			if (m_dataDict == null)
			{
				if (!m_isRequest)
					Load();
				return false;
			}
			return true;
		}
	}

	public List<AdvData.Data> GetData(int _dungeonId, AdvData.TYPE _type)
	{
		if ( m_dataDict != null && m_dataDict.Count > 0 )
		{
			List<AdvData.Data> list;
			// TryGetValue leaves list null when the key is absent, so a missing scene also returns
			// null, but without the error log.
			m_dataDict.TryGetValue(GetAdvId(_dungeonId, _type), out list);
			return list;
		}

		Dorbetor.Log.e("Adv Resource is not received. dungeonId:" + _dungeonId + " / " + _type);
		return null;
	}

	public void Load()
	{
		if (!m_isRequest)
		{
			Server.MasterData.load<AdvData.ReceiveData>("lang_adv_jp", LoadCallBack, "id" );
			m_isRequest = true;
			Dorbetor.Log.i("Request lang_adv_jp.");
		}
	}

	/// <summary>
	/// 取得データをDictionary化.
	/// </summary>
	/// <param name="_res">Res.</param>
	public void LoadCallBack( List<AdvData.ReceiveData> _res )
	{
		m_dataDict = new Dictionary<int, List<AdvData.Data>>();
		for (int i=0; i<_res.Count; i++)
		{
			AdvData.Data advData = _res[i].GetData();
			int id = GetAdvId(advData.dungeonId, advData.type);
			if ( m_dataDict.ContainsKey(id))
			{
				m_dataDict[id].Add( advData );
			}
			else
			{
				m_dataDict.Add(id, new List<AdvData.Data>());
				m_dataDict[id].Add(advData);
			}
		}

		//ステップ順に整列.
		foreach( int key in m_dataDict.Keys )
		{
			// Ascending by step; List.Sort is not stable, so entries sharing a step may come out
			// in any order.
			m_dataDict[key].Sort( (AdvData.Data a, AdvData.Data b) => { return a.step - b.step; } );
		}

		m_isRequest = false;
		Dorbetor.Log.i("AdvData dictionary Loaded.");
	}

	//--------------------------------------------------------------
	// Private methods.
	//--------------------------------------------------------------
	/// <summary>
	/// Gets the adv identifier.
	/// </summary>
	/// <returns>The adv identifier.</returns>
	/// <param name="_dungeonId">Dungeon identifier.</param>
	/// <param name="_type">Type.</param>
	int GetAdvId(int _dungeonId, AdvData.TYPE _type)
	{
		// Example: dungeon 1010101 with a type whose value is 2 gives 10101012; keys stay distinct
		// per pair only while type values lie in 0 to 9.
		return _dungeonId * 10 + (int)_type;
	}
}
