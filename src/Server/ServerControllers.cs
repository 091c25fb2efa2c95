/*
 * Loads rows of named server tables into typed objects and fetches one user's profile.
 * MasterData.load checks a shared static row cache, requests only the uncached ids (or the whole
 * table when no ids are given), maps reply columns onto same-named fields or properties of T, and
 * passes the list to the completion handler. Handlers arrive as delegates, and load itself returns
 * nothing. UserInfo sends its request on construction; callers poll isFinished and then read get.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ralnezo;
using Dorbetor;

namespace Server
{
    // マスターデータ
    public class MasterData
    {
        // エラーコード
        public enum ERR_CODE
        {
            /// <summary>
            /// NETWORK comes from transport failure, NOTABLE and DATABASE from server error codes 1
            /// and 2, EXPORT from a reply missing its column or row list, and UNKNOWN from any
            /// other server code.
            /// </summary>
            NETWORK,		// ネットワークエラー
            DATABASE,		// データベースエラー
            NOTABLE,		// テーブル未定義
            EXPORT,			// 出力エラー
            UNKNOWN,		// 不明
        }

        // 完了ハンドラ
        public delegate void Loadend<T>(List<T> data);

        // エラーハンドラ
        public delegate void Errorend(ERR_CODE err);

        /// <summary>
        /// After an insert, if the count exceeds 1000, the last entry is dropped.
        /// </summary>
        private const int CacheSize   = 1000; // 記憶データ数
        /// <summary>
        /// Once more than 200 entries exist, a new key enters at index 200, not at the front. It
        /// reaches the front only when it is stored again.
        /// </summary>
        private const int CacheInsert = 200;  // 新規データ挿入位置

        // 拡張
        private class CachePair
        {
            /// <summary>
            /// Built as table + ":" + id, so table tbl with id 5 gives "tbl:5".
            /// </summary>
            public string      key;
            /// <summary>
            /// Raw row from the server, with values in the order of the reply's column list.
            /// </summary>
            public ArrayList   val;
        }

        // 記憶データ
        private static List<CachePair> mCache = new List<CachePair>();

        public static void clearCache()
        {
            // Later loads must fetch every row from the server again.
            mCache.Clear();
        }

        // 読み込み
        public static void load<T>(string tbl, Loadend<T> cb, string id_key="id")
        {
            // ids is null here, so the whole table is requested and the request is retried after
            // every error.
            load<T>(tbl, null, cb, id_key);
        }

        // 読み込み
        public static void load<T>(string tbl, Loadend<T> cb, Errorend err, string id_key="id")
        {
            load<T>(tbl, null, cb, err, id_key);
        }

        // 読み込み
        public static void load<T>(string tbl, int id, Loadend<T> cb, string id_key="id")
        {
            // The id is wrapped in a one-element array, so cb receives a one-element list, holding
            // default(T) if no row came back.
            load<T>(tbl, new int[] { id }, cb, id_key);
        }

        // 読み込み
        public static void load<T>(string tbl, int id, Loadend<T> cb, Errorend err, string id_key="id")
        {
            load<T>(tbl, new int[] { id }, cb, err, id_key);
        }

        // 複数を読み込む
        public static void load<T>(string tbl, int[] ids, Loadend<T> cb, string id_key="id")
        {
            // 無限リトライ処理
            Errorend ee = null;
            // ee captures itself, so each failure logs and reissues the same request with the same
            // handler. There is no limit or delay, and cb runs only after a request succeeds.
            ee = delegate(ERR_CODE err){
                Log.e("MasterData code:" + err);
                load<T>(tbl, ids, cb, ee, id_key);
            };
            load<T>(tbl, ids, cb, ee, id_key);
        }

        // 複数を読み込む
        public static void load<T>(string tbl, int[] ids, Loadend<T> cb, Errorend err, string id_key="id")
        {
            HttpHandler h = new HttpHandler();
            Hashtable data = new Hashtable();
            List<ArrayList> buff = new List<ArrayList>();
            // A null ids means the whole table, and the "i" entry is then left out of the request.
            bool    is_all = ids == null;

            // リクエストデータの作成
            data["t"] = tbl;
            if(!is_all) {
                // キャッシュが有る場合はキャッシュから取得する
                var ids_sv = new ArrayList();
                // buff keeps one slot per requested id in request order, holding the cached row or
                // null. For example, ids {5,7,9} with only 7 cached give buff [null,row7,null] and
                // ids_sv [5,9].
                for(int i=0; i<ids.Length; i++) {
                    var tmp = hasCache(tbl, ids[i]);
                    buff.Add(tmp);
                    if(tmp == null) {
                        ids_sv.Add(ids[i]);
                    }
                }
                // Only uncached ids are sent, but a request is still made when every id is cached.
                data["i"] = ids_sv;
            }
            data["k"] = id_key;

            // The request hashtable is JSON-encoded, encrypted with the X_OR mode and appended to
            // the URL path.
            h.url = "arpg/MasterData/load/" + Security.encrypt(Security.Mode.X_OR, NewJSON.JsonEncode(data));
            // 完了ハンドラ
            h.loaded = delegate(byte[] res) {
                Rpc rpc = new Rpc(Security.Mode.X_OR, res);
                if(rpc.err != null) {
                    // The error value is unboxed as a double and then truncated to int.
                    switch((int)(double)rpc.err) {
                        case 1:
                            err(ERR_CODE.NOTABLE);
                            break;
                        case 2:
                            err(ERR_CODE.DATABASE);
                            break;
                        default:
                            err(ERR_CODE.UNKNOWN);
                            break;
                    }
                }
                else {
                    Type cls = typeof(T);
                    Hashtable dat = rpc.data as Hashtable;
                    // "k" holds column names. "v" holds rows, each an ArrayList in that column
                    // order.
                    ArrayList keys = dat["k"] as ArrayList;
                    ArrayList vals = dat["v"] as ArrayList;
                    if(keys == null || vals == null) {
                        err(ERR_CODE.EXPORT);
                        return;
                    }

                    // キー名とテーブル名のペア作成
                    Dictionary<System.Reflection.MemberInfo, int> col_map = new Dictionary<System.Reflection.MemberInfo, int>();
                    int id_pos = -1;
                    for(int i=0, num=keys.Count; i<num; i++) {
                        string k = (string)keys[i];
                        // The comparison ignores case, so a column "ID" matches the default "id".
                        // If several columns match, the last one wins.
                        if(k.ToLower() == id_key.ToLower()) {
                            // ID値のために記録しておく
                            id_pos = i;
                        }
                        // A column k binds to a public field or property named k or "_"+k, and
                        // both can bind at once. Methods and other member kinds are skipped.
                        var m = cls.GetMember(k).Concat(cls.GetMember("_"+k)).ToArray();
                        for(int j=0; j<m.Length; j++) {
                            if(m[j].MemberType != System.Reflection.MemberTypes.Field && m[j].MemberType != System.Reflection.MemberTypes.Property) {
                                continue;
                            }
                            if(m[j].Name == k || m[j].Name == ("_"+k)) {
                                col_map.Add(m[j], i);
                            }
                        }
                    }

                    List<T> rt_dat = new List<T>();
                    if(is_all) {
                        // 全テーブルの場合
                        for(int i=0, num=vals.Count; i<num; i++) {
                            ArrayList v = vals[i] as ArrayList;
                            // The id column value is converted to int, for example "12" to 12, and
                            // becomes the cache key for this row.
                            int id = (int)System.Convert.ChangeType(v[id_pos], typeof(int));
                            // T needs a public parameterless constructor.
                            object cdat = System.Activator.CreateInstance(cls);
                            foreach(var it in col_map) {
                                if(it.Key.MemberType == System.Reflection.MemberTypes.Field) {
                                    var fld = cls.GetField(it.Key.Name);
                                    fld.SetValue(cdat, cnvType(fld.FieldType, v[it.Value]));
                                }
                                else if(it.Key.MemberType == System.Reflection.MemberTypes.Property) {
                                    var fld = cls.GetProperty(it.Key.Name);
                                    fld.SetValue(cdat, cnvType(fld.PropertyType, v[it.Value]), null);
                                }
                            }
                            rt_dat.Add((T)cdat);
                            // In whole-table mode, every returned row is written to the cache
                            // under its own id.
                            addCache(tbl, id, v);
                        }
                    }
                    else {
                        // テーブルを指定した場合
                        int n = 0;
                        // Returned rows fill the null slots of buff in order, so the server must
                        // return them in the order of ids_sv. With buff [null,row7,null] and two
                        // returned rows A and B, A goes to slot 0 and B to slot 2.
                        for(int j=0, num=vals.Count; j<num; j++) {
                            for(int e=buff.Count; n < e; n++) {
                                if(buff[n] == null) {
                                    buff[n] = vals[j] as ArrayList;
                                    break;
                                }
                            }
                        }
                        for(int i=0, num=buff.Count; i<num; i++) {
                            ArrayList v = buff[i];
                            if(v == null) {
                                // An id with no row, cached or returned, yields default(T) at its
                                // position, so the result always has ids.Length entries.
                                rt_dat.Add(default(T));
                                continue;
                            }
                            // Cached rows are read with the column indexes of the current reply.
                            object cdat = System.Activator.CreateInstance(cls);
                            foreach(var it in col_map) {
                                if(it.Key.MemberType == System.Reflection.MemberTypes.Field) {
                                    var fld = cls.GetField(it.Key.Name);
                                    fld.SetValue(cdat, cnvType(fld.FieldType, v[it.Value]));
                                }
                                else if(it.Key.MemberType == System.Reflection.MemberTypes.Property) {
                                    var fld = cls.GetProperty(it.Key.Name);
                                    fld.SetValue(cdat, cnvType(fld.PropertyType, v[it.Value]), null);
                                }
                            }
                            rt_dat.Add((T)cdat);
                            // buff and ids share indexes. Rows that were already cached are stored
                            // again, which moves them to the cache front.
                            addCache(tbl, ids[i], v);
                        }
                    }
                    // cb runs once, with objects in request order.
                    cb(rt_dat);
                }
            };
            // 通信エラーハンドラ
            h.error = delegate(int error_code, HttpHandler handle){
                Log.e("MasterData network error code:"+error_code);
                // A transport failure reaches err only as NETWORK; the numeric code is only
                // logged.
                err(ERR_CODE.NETWORK);
            };

            Http.connect(h);
        }

        // 値型変換
        private static object cnvType(Type to_type, object data)
        {
            // Scalar columns must arrive as strings, which Convert.ChangeType parses into the
            // target type.
            if( to_type == typeof(bool)   || to_type == typeof(Boolean) ||
                to_type == typeof(Int16)  || to_type == typeof(UInt16) ||
                to_type == typeof(Int32)  || to_type == typeof(short) ||
                to_type == typeof(int) ||
                to_type == typeof(Int64)  || to_type == typeof(UInt32) ||
                to_type == typeof(uint)   || to_type == typeof(UInt16) ||
                to_type == typeof(uint)   || to_type == typeof(UInt64) ||
                to_type == typeof(long)   || to_type == typeof(ulong)  ||
                to_type == typeof(Double) || to_type == typeof(Single) ||
                to_type == typeof(Char)   ||
                to_type == typeof(Decimal) ) {
                return System.Convert.ChangeType((string)data, to_type);
            }
            else
            if(to_type == typeof(String)) {
                // Types not listed here and in the branches below convert to null.
                return ((string)data);
            }
            else
            if(to_type == typeof(List<Boolean>)) {      return cnvList<bool>((string)data); }
            else
            if(to_type == typeof(List<Char>))     {      return cnvList<char>((string)data); }
            else
            if(to_type == typeof(List<short>))    {      return cnvList<short>((string)data); }
            else
            if(to_type == typeof(List<int>))      {      return cnvList<int>((string)data); }
            else
            if(to_type == typeof(List<Int64>))    {      return cnvList<long>((string)data); }
            else
            if(to_type == typeof(List<Single>))   {      return cnvList<float>((string)data); }
            else
            if(to_type == typeof(List<Double>))   {      return cnvList<double>((string)data); }
            else
            if(to_type == typeof(List<UInt16>))   {      return cnvList<ushort>((string)data); }
            else
            if(to_type == typeof(List<uint>))     {      return cnvList<uint>((string)data); }
            else
            if(to_type == typeof(List<ulong>))    {      return cnvList<ulong>((string)data); }
            else
            {                return null;              }
        }
        private static object cnvList<T>(string data) {
            Type to_type = typeof(T);
            List<T>   list = new List<T>();
            // A null or empty string yields an empty list, not null.
            if(data != null && data.Length > 0) {
                string[] ary = data.Split(new char[] {','});
                for(int i=0; i<ary.Length; i++) {
                    // Each comma-separated item is parsed as a double and then converted. "1,2.6"
                    // for List<int> gives [1,3], because Convert rounds to the nearest value.
                    list.Add((T)System.Convert.ChangeType(System.Convert.ToDouble(ary[i]), to_type));
                }
            }
            return list;
        }

        // 記憶データに有るかチェックする
        private static ArrayList hasCache(string tbl, int id)
        {
            // With Boot.isCache off, lookups always miss and addCache stores nothing.
            if(!Boot.isCache) {
                return null;
            }
            string  key = tbl + ":" + id;
            // The lookup is a linear scan that returns the first entry whose key matches.
            var tmp = mCache.Where(cache => cache.key == key).Select(cache => cache.val);
            ArrayList ary = null;
            foreach(var it in tmp) {
                ary = it;
                break;
            }
            return ary;
        }

        // 記憶データに追加
        private static void addCache(string tbl, int id, ArrayList ary)
        {
            if(!Boot.isCache) {
                return;
            }
            string key = tbl + ":" + id;

            var tmp = mCache.Where(cache => cache.key == key);
            CachePair tmp_idx = null;
            foreach(var it in tmp) {
                tmp_idx = it;
                break;
            }
            bool is_new = false;
            // A key already present keeps its stored row; ary is used only when the key is new.
            if(tmp_idx == null) {
                tmp_idx = new CachePair();
                tmp_idx.key = key;
                tmp_idx.val = ary;
                is_new = true;
            }
            // With 500 entries, a new key is inserted at index 200. With 150 entries, it goes to
            // index 0.
            if(is_new && mCache.Count > CacheInsert) {
                mCache.Insert(CacheInsert, tmp_idx);
            }
            else {
                // For an existing key, the entry moves to the front. Remove does nothing for a new
                // pair, which is then inserted at 0.
                mCache.Remove(tmp_idx);
                mCache.Insert(0, tmp_idx);
            }
            if(mCache.Count > CacheSize) {
                mCache.RemoveAt(mCache.Count-1);
            }
            return;
        }
    }

    // ユーザー情報
    public class UserInfo : Access
    {
        // データ保持
        public class Data {
            public string   id;
            public string   name;
            public int      job;
            public int      atk;
            public int      def;
        }

        // 内部状態
        private bool    mLoaded = false;
        /// <summary>
        /// mData stays null both while loading and after a missing-user reply, so only isFinished
        /// tells these cases apart.
        /// </summary>
        private Data    mData = null;

        // ユーザーIDから取得する
        public static UserInfo getUserInfoById(string id)
        {
            // The request carries the single pair "id" → id.
            return new UserInfo("id", id);
        }

        // ユーザー名から取得する
        public static UserInfo getUserInfoByName(string name)
        {
            return new UserInfo("name", name);
        }

        // コンストラクタ
        public UserInfo(string key, string data)
            :base("arpg/MasterData/getUserInfo", 30, Security.Mode.X_OR, Security.Mode.X_OR)
        {
            // Construction starts the request at once, and the reply arrives through onLoaded or
            // onError.
            var dat = new Hashtable();
            dat.Add(key, data);
            connect(dat);
        }

        // 完了
        public bool isFinished()
        {
            // Becomes true only after a successful reply or a missing-user reply.
            return mLoaded;
        }

        // データ取得
        public Data get()
        {
            return mData;
        }

        // 受信処理
        override protected void onLoaded(Rpc rpc)
        {
            if(rpc.err != null) {
                // Code 2 logs and breaks to reconnect. Any code other than 1 also ends in
                // reconnect.
                switch((int)(double)rpc.err) {
                    case 2:
                        Log.e("データベース接続エラー");
                        break;
                    // With no such user, the result is marked finished with null data and no
                    // reconnect is made.
                    case 1: // ユーザーがいない
                        Log.e("そんなユーザーはいない");
                        mData = null;
                        mLoaded = true;
                        return;
                }
                reconnect();
            }
            else
            if(rpc.data != null) {
                Hashtable dat = rpc.data as Hashtable;
                Data    d = new Data();
                d.name = dat["name"] as string;
                // Numbers in the reply are unboxed as double and then truncated to int.
                d.job  = (int)(double)dat["job"];
                d.id   = dat["id"] as string;
                d.atk  = (int)(double)dat["atk"];
                d.def  = (int)(double)dat["def"];
                mData = d;
                mLoaded = true;
            }
            else {
                Log.e("取得でーたが変");
                // A reply with neither an error nor data is requested again.
                reconnect();
            }
        }

        // エラー処理
        override protected void onError(int error_code)
        {
            Log.e("Server.DungeonList.onError code:"+error_code);
            // Every transport error retries without limit.
            reconnect();
        }
    }
}
