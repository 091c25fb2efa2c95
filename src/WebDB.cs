/*
 * Fetches server tables asynchronously and hands each one to its callback as a LocalDB row cursor.
 * create stores a request and its callback in a shared static list. One persistent WebDB instance
 * polls that list each frame, builds a LocalDB from each successful result and invokes the
 * callback. A failed request is issued again with the same table and callback. Init creates the
 * polling instance.
 */
using UnityEngine;
using DataBase;
using System.Collections;
using System.Collections.Generic;

public class WebDB : MonoBehaviour
{
	private class CallbackPair
	{
		public callback	cb;
		public DirectTableConnector db;
	}

	public delegate void callback(LocalDB ldb);
	static List<CallbackPair> mCb = new List<CallbackPair>();

	/// <summary>
	/// サーバーからテーブルの中身を所得し、コールバック返す
	/// </summary>
	/// <param name="tbl_name">サーバー上のテーブル名定義がされているシート名</param>
	/// <param name="cb">コールバック返す</param>
	public static void create(string tbl_name, callback cb)
	{
		CallbackPair replace = new CallbackPair();
		replace.cb = cb;
		replace.db = new DirectTableConnector(tbl_name);
		bool add = true;
		// Reuses the first null slot, so the list grows only when every slot is busy.
		for (int i = 0, max=mCb.Count; i < max ; ++i) {
			if (mCb[i] == null) {
				mCb[i] = replace;
				add = false;
				break;
			}
		}
		
		if (add) {
			mCb.Add(replace);
		}
	}

	void Update()
	{
		for (int i = 0, max=mCb.Count; i < max ; ++i) {
			CallbackPair finish = mCb[i];
			if (finish != null) {
				if (finish.db.isFinished()) {
					if (finish.db.state() == DataBase.State.Success) {
						LocalDB ldb = new LocalDB(finish.db.get()); // ロード時間が時間かかるといけないから同期で。結構重いです
						finish.cb(ldb);
	
					} else {
						// On failure the same table and callback are queued as a new request
						// before this slot is cleared.
						create(finish.db.name, finish.cb);
					}
					
					mCb[i]=null;
				}
			}
		}
	}

	static WebDB instance = null;

	public static void Init()
	{
		Dorbetor.Log.i("WebDB.Init");
		(new GameObject("WebDB")).AddComponent<WebDB>();
	}

	void Awake()
	{
		if(instance == null) {
			instance = this;
			Dorbetor.Scene.DontDestroyOnLoad(gameObject);

		} else {
			GameObject.Destroy(gameObject);
		}
	}

	public class LocalDB
	{
		Dictionary<string, int> mKey = new Dictionary<string, int>();
		List<ArrayList>			mValue = new List<ArrayList>();
		int mCursor = -1;

		public LocalDB(ArrayList data)
		{
			// Element 1 must map column names to indexes stored as doubles, and element 2 must
			// hold one ArrayList per row.
			Hashtable key=data[1] as Hashtable;
			ArrayList value=data[2] as ArrayList;

			foreach (string k in key.Keys) {
				mKey.Add(k, (int)(double)key[k]);
			}

			for (int i = 0, max = value.Count; i < max; ++i) {
				mValue.Add(value[i] as ArrayList);
			}
		}

		public void first()
		{
			mCursor = -1;
		}

		/// <summary>
		/// Call next before the first read: the cursor starts at -1, and next returns false once it
		/// passes the last row.
		/// </summary>
		public bool next()
		{
			mCursor += 1;
			return mCursor < mValue.Count;
		}

		public string getString(string key)
		{
			return (string)getElem(key);
		}

		public int getInt(string key)
		{
			return (int)(double)getElem(key);
		}

		public long getLong(string key)
		{
			return (long)(double)getElem(key);
		}

		public double getDouble(string key)
		{
			return (double)getElem(key);
		}

		public float getFloat(string key)
		{
			return (float)(double)getElem(key);
		}

		object getElem(string key)
		{
			// The key is lowercased before lookup, so a column is found only if its stored name is
			// lowercase; an unknown column yields null.
			key = key.ToLower();

			if (mKey.ContainsKey(key) == false) {
				return null;
			}
			
			return mValue[mCursor][mKey[key]];
		}
	}
}
