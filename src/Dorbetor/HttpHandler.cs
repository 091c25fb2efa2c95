/*
 * Describes one HTTP request and the delegates Http calls with its result. The request is a URL,
 * an absolute flag, a method, a timeout, form fields and headers. Construction gives each instance
 * two random keys, which getHeader always adds under reserved header names that addHeader refuses.
 * The form and header getters return copies, and Clone copies the request fields but not the
 * callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Dorbetor{
    public class HttpHandler{
        public delegate void LoadedCallback(byte[] data);
        public delegate void ProgressCallback(float rate);
        public delegate void ErrorCallback(int error_code, HttpHandler handle);

        public enum Method{GET, POST};

        // utility -------------------
        private static System.DateTime UNIX_EPOCH = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
        // ---------------------------

        private string mUrl = "http://localhost";
        /// <summary>
        /// False by default, so connectors put Http.base_url in front of url.
        /// </summary>
        private bool mIsAbsolute;

        /// <summary>
        /// Handlers built with the parameterless constructor, such as ServerConnector's, send POST.
        /// </summary>
        private Method mMethod = Method.POST;
        /// <summary>
        /// 0 with the parameterless constructor and -1 by default in the others. UniWebConnector
        /// passes it to its request and WWWConnector ignores it.
        /// </summary>
        private int mTimeout;
        private Dictionary<string, string> mForm = new Dictionary<string, string>();
        private Dictionary<string, string> mHead = new Dictionary<string, string>();

        private LoadedCallback mLoaded;
        private ErrorCallback mError;
        private ProgressCallback mProg;
        /// <summary>
        /// Reserved header names under which getHeader sends mCacheKey and mPrivateKey.
        /// </summary>
        private const string CacheKey = "DorbetorCacheKey";
        private const string PrivateKey = "SGNAppConnect";

        /// <summary>
        /// Random letters plus a timestamp from GetCacheKey. Clone copies this value.
        /// </summary>
        private string mCacheKey = string.Empty;
        /// <summary>
        /// Eight random letters made by init. Clone does not copy it, because the clone's
        /// constructor makes a new one.
        /// </summary>
        private string mPrivateKey = string.Empty;

        public HttpHandler(){
            init();
        }

        public HttpHandler(
                string _url,
                Method _method = Method.POST,
                Dictionary<string, string> _form = null,
                int _timeout = -1,
                ProgressCallback _loading = null,
                LoadedCallback _loaded = null,
                ErrorCallback _error = null
            ){
            // init runs before any field is set, so both keys exist whichever constructor builds
            // the handler.
            init();
            url = _url;
            method  = _method;
            // Copies the caller's dictionary entry by entry, so later changes to that dictionary
            // don't reach the handler.
            if (_form != null) {
              foreach (var k in _form.Keys) {
                this.addForm(k, _form[k]);
              }
            }
            timeout = _timeout;
            loading = _loading;
            loaded  = _loaded;
            error   = _error;
        }

        /// <summary>
        /// Takes no method or form, so the request is a POST with no fields. The callbacks come in
        /// the order loaded, error, loading.
        /// </summary>
        public HttpHandler(
                string _url,
                int _timeout = -1,
                LoadedCallback _loaded = null,
                ErrorCallback _error = null,
                ProgressCallback _loading = null
            ){
            init();
            url = _url;
            timeout = _timeout;
            loading = _loading;
            loaded  = _loaded;
            error   = _error;
        }

        /// <summary>
        /// The clone's callbacks are null. Its constructor runs init, so it gets a fresh private
        /// key, and its cache key is then overwritten with this handler's.
        /// </summary>
        public HttpHandler Clone(){
            HttpHandler clone = new HttpHandler();
            clone.mUrl         = mUrl;
            clone.mIsAbsolute  = mIsAbsolute;
            clone.mMethod      = mMethod;
            clone.mHead        = new Dictionary<string, string>(this.mHead);
            clone.mForm        = new Dictionary<string, string>(this.mForm);
            clone.mCacheKey    = this.mCacheKey;
            clone.mTimeout     = this.mTimeout;
            return clone;
        }

        public string url{
            set{
                mUrl = value;
            }
            get{
                return mUrl;
            }
        }

        public bool isAbsoluteUrl{
            set{
                mIsAbsolute = value;
            }
            get{
                return mIsAbsolute;
            }
        }

        public Method method{
            set{
                mMethod = value;
            }
            get{
                return mMethod;
            }
        }

        public int timeout{
            set{
                mTimeout = value;
            }
            get{
                return mTimeout;
            }
        }

        public void clearHeader(){
            mHead = new Dictionary<string, string>();
        }

        /// <summary>
        /// Throws for the two reserved names so the keys added by getHeader cannot be replaced. Any
        /// other key overwrites an earlier value.
        /// </summary>
        public void addHeader(string key, string val){
            if(key == HttpHandler.CacheKey || key == HttpHandler.PrivateKey){
                throw new System.Exception(key + "をキーにすることはできません");
            }
            mHead[key] = val;
        }

        public void delHeader(string key){
            if(mHead.ContainsKey(key)){
                mHead.Remove(key);
            }
        }

        /// <summary>
        /// Built on a copy, so adding the reserved entries never changes mHead.
        /// </summary>
        public Dictionary<string, string> getHeader(){
            Dictionary<string, string> ret;
            ret = new Dictionary<string, string>(mHead);
            ret[CacheKey] = this.mCacheKey;
            ret[PrivateKey] = this.mPrivateKey;
            return ret;
        }

        public void clearForm(){
            mForm = new Dictionary<string, string>();
        }

        public void addForm(string key, string val){
            mForm[key] = val;
        }

        public void delForm(string key){
            if(mForm.ContainsKey(key)){
                mForm.Remove(key);
            }
        }

        public Dictionary<string, string> getForm(){
            Dictionary<string, string> ret;
            ret = new Dictionary<string, string>(mForm);
            return ret;
        }

        public LoadedCallback loaded{
            set{
                mLoaded = value;
            }
            get{
                return mLoaded;
            }
        }

        public ProgressCallback loading{
            set{
                mProg = value;
            }
            get{
                return mProg;
            }
        }

        public ErrorCallback error{
            set{
                mError = value;
            }
            get{
                return mError;
            }
        }

        /// <summary>
        /// Each character is 'A' plus a scaled UnityEngine.Random value, which gives uppercase
        /// letters. Because UnityEngine.Random is used, handlers must be built on Unity's main
        /// thread.
        /// </summary>
        private void init(){
            mPrivateKey = string.Empty;

            for(int i=0;i<8;i++){
                mPrivateKey += (char)('A' + (int)(Random.value * 25f));
            }

            mCacheKey = GetCacheKey();
        }

        /// <summary>
        /// Returns eight random letters followed by the milliseconds since the Unix epoch in UTC.
        /// The milliseconds come from a double, so the text may have a fraction, as in 'QWERTYUI' +
        /// '123456.789'.
        /// </summary>
        public static string GetCacheKey()
        {
            string mCacheKey = string.Empty;

            for(int i=0;i<8;i++){
                mCacheKey += (char)('A' + (int)(Random.value * 25f));
            }

            var mCacheKeyTime = (System.DateTime.UtcNow - UNIX_EPOCH).TotalMilliseconds;

            return mCacheKey + mCacheKeyTime;
        }
    }
}
