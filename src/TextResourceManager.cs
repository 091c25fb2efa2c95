/*
 * Holds text strings keyed by their type. Load only creates the empty dictionary, so it must run
 * before LoadCallBack, which adds copies of the received entries. GetText reads from the
 * dictionary. A duplicate type makes Add throw, and a missing key makes GetText throw.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextResourceManager : Singleton<TextResourceManager>
{
	public class Data {
		public int id;
		public string type;
		public string text;
		public Data(){
			id = 0;
			type = "no";
			text = "no";
		}
	}

	Dictionary<string, Data> m_dataDict;

	public string GetText(string _type)
	{
		// An empty or uncreated dictionary logs an error and returns an empty string instead of
		// looking up the key.
		if (m_dataDict != null && m_dataDict.Count > 0){
			return m_dataDict[_type].text;
		}
		else{
			Dorbetor.Log.e("Text Resource is not received.");
			return string.Empty;
		}
	}
	
	// データ読み込み
	public void Load()
	{
		if( m_dataDict == null){
			m_dataDict = new Dictionary<string, Data>();
			Dorbetor.Log.i("Request lang_text_jp.");
		}
	}

	public void LoadCallBack(List<Data> _res)
	{
		for (int i = 0; i < _res.Count; i++){
			Data data = new Data();
			data.id = _res[i].id;
			data.type = _res[i].type;
			data.text = _res[i].text;
			m_dataDict.Add(data.type, data);
			Dorbetor.Log.i("Add TextResource :" + data.type);
		}
		Dorbetor.Log.i("TextResource dictionary Loaded.");
	}
}
