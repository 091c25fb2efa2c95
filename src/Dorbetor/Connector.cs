/*
 * Sends the HTTP requests that HttpHandler objects describe through one of two connector back
 * ends, and drives them to completion from Unity's frame loop. Http is a static front end backed
 * by one scene object. Init stores a connector factory. connect clones the handler, starts a new
 * connector on the clone and queues the pair. Update polls each queued connector every frame and
 * passes data, progress or an error code to the original handler's callbacks before dropping the
 * pair. Both connectors prefix Http.base_url unless the handler is absolute, and both apply Http's
 * global headers before the handler's own, so the handler's value wins on a shared key.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Dorbetor{
    //================================================================
    // Generic
    //================================================================
    public class UniWebConnector : HttpConnector{
        /// <summary>
        /// Null until connect runs, and status() reports WAIT in that state; progress, data and
        /// error read it directly, so connect must come first.
        /// </summary>
        private HTTP.Request mWWW;

        public UniWebConnector(){}

        public static HttpConnector Factory(){
            return new UniWebConnector();
        }

        /// <summary>
        /// A POST sends the form fields as a WWWForm body and a GET puts them in the query string.
        /// Either way the handler's timeout goes to the request, the headers are set, and Send
        /// starts the request without blocking.
        /// </summary>
        public override void connect(HttpHandler handler){
            string url = string.Empty;

            if(handler.isAbsoluteUrl){
                url = handler.url;
            }
            else{
                // The relative url is appended as it is, so any separating slash must already be
                // in base_url or url: base 'B/' and url 'x' give 'B/x'.
                url = Http.base_url + handler.url;
            }
            
            Dictionary<string, string> dic;
            if(handler.method == HttpHandler.Method.POST){
                WWWForm form = new WWWForm();
                dic = handler.getForm();
                foreach(string key in dic.Keys){
                    form.AddField(key, dic[key]);
                }

                mWWW = new HTTP.Request(url, form);
                mWWW.method = "POST";
                mWWW.timeout = handler.timeout;
            }
            else{
                string param = null;
                dic = handler.getForm();
                foreach(string key in dic.Keys){
                    // The first pair opens the query with '?' and each later pair adds '&', with
                    // keys and values URL-escaped. Fields a=1 and b=2 give '?a=1&b=2', in the
                    // dictionary's enumeration order.
                    if(param == null){
                        param = "?" + WWW.EscapeURL(key) + "=" + WWW.EscapeURL(dic[key]);
                    }
                    else{
                        param += "&" + WWW.EscapeURL(key) + "=" + WWW.EscapeURL(dic[key]);
                    }
                }
                
                if(param == null){
                    param = String.Empty;
                }
                
                mWWW = new HTTP.Request("GET", url + param);
                mWWW.method = "GET";
                mWWW.timeout = handler.timeout;
            }
            
            // The handler headers always include the two reserved keys that HttpHandler.getHeader
            // adds.
            dic = Http.getHeader();
            foreach(string key in dic.Keys){
                mWWW.headers.Set(key, dic[key]);
            }
            
            dic = handler.getHeader();
            foreach(string key in dic.Keys){
                mWWW.headers.Set(key, dic[key]);
            }
            
            mWWW.Send();
        }

        /// <summary>
        /// A finished request counts as LOADED only if a response exists, no exception was recorded
        /// and isSuccess accepts the code. A 404 response is ERROR and a 304 is LOADED.
        /// </summary>
        public override HttpConnector.Status status(){
            if(mWWW == null){
                return Status.WAIT;
            }
            if(mWWW.isDone){
                if(mWWW.response == null) {
                    return Status.ERROR;
                }

                if(mWWW.exception != null)
                {
                    return Status.ERROR;
                }

                if(!isSuccess(mWWW.response.status)) {
                    return Status.ERROR;
                }

                return Status.LOADED;
            }
            else{
                return Status.WORKING;
            }
        }

        public override float progress(){
            return mWWW.Progress;
        }
        
        public override byte[] data(){
            return mWWW.response.Bytes;
        }
        
        /// <summary>
        /// Returns the response's HTTP status code, or the fixed value 105 when no response
        /// arrived.
        /// </summary>
        public override int error(){
            if(mWWW.response == null) {
                return 105;
            }
            return mWWW.response.status;
        }

        private bool isSuccess(int code) {
            return (200 <= code && code < 300) || code == 304;
        }
    }

    /// <summary>
    /// This is the same contract over Unity's WWW, which starts its request in its constructor, so
    /// connect has no separate send step.
    /// </summary>
    public class WWWConnector : HttpConnector{
        private WWW mWWW;

        public WWWConnector(){}

        public static HttpConnector Factory(){
            return new WWWConnector();
        }

        public override void connect(HttpHandler handler){
            string url = string.Empty;

            if(handler.isAbsoluteUrl){
                url = handler.url;
            }
            else{
                url = Http.base_url + handler.url;
            }

            // The form body and the query string are both built for every method, and the method
            // below decides which one is used.
            WWWForm form = new WWWForm();
            Dictionary<string, string> dic = handler.getForm();
            string param = null;
            foreach(string key in dic.Keys){
                form.AddField(key, dic[key]);
                if(param == null){
                    param = "?" + WWW.EscapeURL(key) + "=" + WWW.EscapeURL(dic[key]);
                }
                else{
                    param += "&" + WWW.EscapeURL(key) + "=" + WWW.EscapeURL(dic[key]);
                }
            }
            if(param == null){
                param = String.Empty;
            }
            // A POST starts from the WWWForm's own headers so that the body's content type is
            // sent; a GET starts from an empty set.
            Dictionary<string, string> headers = (handler.method == HttpHandler.Method.POST) ? form.headers : new Dictionary<string, string>();
        
            dic = Http.getHeader();
            foreach(string key in dic.Keys){
                headers[key] = dic[key];
            }
        
            dic = handler.getHeader();
            foreach(string key in dic.Keys){
                headers[key] = dic[key];
            }
        
            if(handler.method == HttpHandler.Method.POST){
                mWWW = new WWW(url, form.data, headers);
            }
            else{
                mWWW = new WWW(url + param, null, headers);
            }
        }

        /// <summary>
        /// A non-empty error string is checked before isDone, so a failed request reports ERROR. No
        /// status-code check is made here.
        /// </summary>
        public override HttpConnector.Status status(){
            if(mWWW == null){
                return Status.WAIT;
            }
            if(!String.IsNullOrEmpty(mWWW.error)){
                return Status.ERROR;
            }
            if(mWWW.isDone){
                return Status.LOADED;
            }
            else{
                return Status.WORKING;
            }
        }

        public override float progress(){
            return mWWW.progress;
        }
        
        public override byte[] data(){
            return mWWW.bytes;
        }
        
        /// <summary>
        /// Finds the 'status' response header by a case-insensitive key and returns its first token
        /// that parses as an integer. 'HTTP/1.1 404 Not Found' fails on 'HTTP/1.1' and returns 404.
        /// Returns 0 when there is no such header or no numeric token.
        /// </summary>
        public override int error(){
            string statusLine = null;
            
            foreach(string str in mWWW.responseHeaders.Keys){
                if(str.ToLower() == "status"){
                    statusLine = mWWW.responseHeaders[str];
                    break;
                }
            }
            
            if(statusLine == null){
                return 0;
            }

            foreach(string str in statusLine.Split(' ')){
                int code = 0;
                if(Int32.TryParse(str, out code)){;
                    return code;
                }
            }

            return 0;
        }
    }

    //================================================================
    // Http
    //================================================================
	public class Http : MonoBehaviour{
        /// <summary>
        /// Pairs the caller's handler, whose callbacks receive the results, with the connector
        /// running a clone of it. elapsed counts the seconds spent in WORKING.
        /// </summary>
        private class ConnectSet{
            public HttpHandler handle;
            public HttpConnector con;
            public float elapsed = 0f;
            
            public ConnectSet(HttpHandler h, HttpConnector c){
                handle = h;
                con    = c;
            }
        }

        /// <summary>
        /// Init sets it and Destroy clears it. connect calls it once per request, so each request
        /// gets its own connector.
        /// </summary>
        private static HttpConnector.Creater conFactory = null;
        private static Http instance = null;

        /// <summary>
        /// Number of seconds a request may stay WORKING before Update reports it as an error. It is
        /// separate from HttpHandler.timeout.
        /// </summary>
        private float timeOutSec = 15f;
        private List<ConnectSet> mWorker = new List<ConnectSet>();

        private static string url = string.Empty;
        /// <summary>
        /// Awake replaces this with an empty dictionary, so global headers added before Init are
        /// lost.
        /// </summary>
        private static Dictionary<string, string> header = new Dictionary<string, string>();

        /// <summary>
        /// AddComponent runs Awake at once, so instance is set before Init returns. Calling Init
        /// again creates an object that Awake destroys, but the factory is still replaced.
        /// </summary>
        public static void Init(HttpConnector.Creater factory){
            new GameObject("Http").AddComponent<Http>();
            conFactory = factory;
        }

        /// <summary>
        /// base_url and the global headers are kept. Requests still queued on the destroyed object
        /// are no longer polled.
        /// </summary>
        public static void Destroy(){
            if(instance == null){
                return;
            }

            // Given a GameObject argument, this call resolves to UnityEngine.Object.Destroy and
            // not to this static method.
            Destroy(instance.gameObject);
            instance = null;
            conFactory = null;
        }

        /// <summary>
        /// Throws until Init has run. When the device reports no network the method only logs, and
        /// the request is still started.
        /// </summary>
        public static void connect(HttpHandler handle){
            if(instance == null){
                throw new System.Exception("Http.Initが呼ばれていません");
            }

            if(Application.internetReachability == NetworkReachability.NotReachable){
                Debug.Log("NetworkReachability.NotReachable");
            }

            ConnectSet set = new ConnectSet(handle, conFactory());
            // The connector gets a clone, so later edits to handle's url, form or headers don't
            // affect the request in flight. Results still reach handle's callbacks because Update
            // reads them from the original handler.
            set.con.connect(set.handle.Clone());

            instance.mWorker.Add(set);
        }

        public static string base_url{
            set{
                url = value;
            }

            get{
                return url;
            }
        }

        public static void clearHeader(){
            header = new Dictionary<string, string>();
        }

        public static void addHeader(string key, string val){
            header[key] = val;
        }

        public static void delHeader(string key){
            if(header.ContainsKey(key)){
                header.Remove(key);
            }
        }

        public static Dictionary<string, string> getHeader(){
            Dictionary<string, string> ret = new Dictionary<string, string>(header);
            return ret;
        }

        private void Awake(){
            if(instance == null){
                instance = this;
                Scene.DontDestroyOnLoad(this.gameObject);

                header = new Dictionary<string, string>();
            }
            else{
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// Walks the queue from the end so that Remove doesn't shift entries not yet visited. WAIT
        /// entries are left alone. A WORKING entry adds each frame's delta time, so at 60 fps it
        /// times out after roughly 900 frames. The timeout is reported through error with whatever
        /// code the connector returns at that moment, and the return ends this frame's pass,
        /// leaving earlier entries for the next frame.
        /// </summary>
        private void Update(){
            for(int i=mWorker.Count-1;i>=0;i--){
                ConnectSet set = mWorker[i];
                HttpConnector.Status s = set.con.status();
                if(s == HttpConnector.Status.LOADED){
                    timeOutSec = 15f;
                    Log.d("HttpConnector.Status.LOADED URL:" + set.handle.url);
                    set.handle.loaded(set.con.data());
                    mWorker.Remove(set);
                }
                else if(s == HttpConnector.Status.ERROR){
                    Log.d("HttpConnector.Status.ERROR");
                    set.handle.error(set.con.error(), set.handle);
                    mWorker.Remove(set);
                    timeOutSec = 15f;
                }
                else if(s == HttpConnector.Status.WORKING){
                    set.elapsed += Time.deltaTime;

                    if(set.elapsed > timeOutSec) {
                        Log.d("HttpConnector.Status.ERROR TimeOut");
                        set.handle.error(set.con.error(), set.handle);
                        mWorker.Remove(set);
                        timeOutSec = 15f;
                        return;
                    }

                    if(set.handle.loading != null){
                        set.handle.loading(set.con.progress());
                    }
                }
            }
        }
	}
}
