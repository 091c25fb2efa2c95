/*
 * Loads an XML resource once and turns each type element into a dictionary from category to text.
 * An object child uses its name attribute as the key and any other child uses its element name,
 * with the inner text as the value. Lookups are by type index and category, and an error is logged
 * when nothing has been loaded yet.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

//共通インスタンス生成用の定義テーブルを管理
public class XmlLoader
{
	private bool m_isLoaded = false;											//ロード済みかそうでないか
	private string m_path = "";													//Xmlのパス
	private List<Dictionary<string, string>> m_types = new List<Dictionary<string, string>>();		//定義情報が入っているリスト
	
	//共通情報の取得
	public string GetString(int _type, string _cat)
	{
		if (!m_isLoaded) {
			Debug.LogError("Xml is not loaded.");
		}

		string ret = "";
		// An index outside the loaded types throws; a missing category returns null because
		// TryGetValue overwrites ret.
		m_types[_type].TryGetValue(_cat, out ret);
		return ret;
	}
	
	//定義情報の数を取得
	public int GetNbType()
	{
		if (!m_isLoaded) {
			Debug.LogError("Xml is not loaded.");
		}
		return m_types.Count;
	}
	
	//Xmlロード
	//@param	_path			Xmlファイルのパス
	public void Load(string _path)
	{
		//ロード済みじゃないかどうか
		if (m_isLoaded) {
			Debug.LogError("Xml is already loaded." + m_path);
			return;
		}

		//ロード
		m_path = _path;
		TextAsset xmlasset = Resources.Load(_path) as TextAsset;
		Debug.Log(xmlasset);
		XmlDocument xdoc = new XmlDocument();
		// With no resolver, external DTDs and entities are not fetched.
		xdoc.XmlResolver = null;
		xdoc.LoadXml(xmlasset.text);

		//定義情報を取得/登録
		XmlNodeList typelist = xdoc.GetElementsByTagName("type");
		foreach (XmlNode type in typelist) {
			XmlNodeList attrs = type.ChildNodes;

			//カテゴリ・パスを返す
			Dictionary<string, string> tmp = new Dictionary<string, string>();
			foreach (XmlNode attr in attrs) {
				//objectはぐるーぷ指定用、nameにカテゴリ、Innerテキストにパスが入る
				if (attr.Name == "object") {
					// A repeated key within one type makes Dictionary.Add throw and stops the
					// load.
					tmp.Add(attr.Attributes["name"].Value, attr.InnerText);
				}
				//object以外はそのままカテゴリ、パスを返す
				else {
					tmp.Add(attr.Name, attr.InnerText);
				}
			}
			m_types.Add(tmp);
		}
		
		//ロード済にセット
		m_isLoaded = true;
	}
}
