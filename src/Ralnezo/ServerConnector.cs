/*
 * Requests a base URL from the server. connections encodes the game version and platform as JSON,
 * RSA-encrypts the JSON into a relative request path and sends it through Dorbetor.Http. The reply
 * is read in XOR mode into an Rpc and mapped to a RetMes for the caller's callback. On success the
 * returned table and its 'url' entry are kept and exposed through ReturnHash and ResultBaseUrl.
 */
using UnityEngine;
using System.Collections;

namespace Ralnezo{
    public class ServerConnector
    {
        public enum RetMes
        {
            SUCCESS,
            FAILED,
            SVERROR,
            INVALID
        }

        /// <summary>
        /// net_err_code is -1 whenever a response arrived. When Http reports an error or a timeout,
        /// it is the connector's code.
        /// </summary>
        public delegate void ConnectCallBack(RetMes mes, ServerConnector scon, int net_err_code);

        private string result_base_url;
        private Hashtable rHash;

        public ServerConnector()
        {
        }

        public void connections(ConnectCallBack cb, int timeout = -1)
        {
            Hashtable hash = new Hashtable();
            hash.Add("game_version", GetGameVersion());
            hash.Add("platform", ServerConnector.getPlatformInt());
            
            var http = new Dorbetor.HttpHandler();
            // The path is relative, so Http.base_url goes in front of it. The encryption runs
            // here, before the request is queued.
            http.url = "ralnezo/connector/" + Ralnezo.Security.encrypt(Ralnezo.Security.Mode.RSA, Dorbetor.NewJSON.JsonEncode(hash));

            Dorbetor.Log.d(http.url);

            // With the default of -1, UniWebConnector passes -1 on to its request. Http's
            // 15-second WORKING limit applies either way.
            http.timeout = timeout;
            http.loaded = (e) =>{
                var er = System.Text.Encoding.UTF8.GetString(e);
                var rpc = new Rpc(Ralnezo.Security.Mode.X_OR, er);

                // An error takes precedence over data. Error codes other than the two named ones,
                // and replies with neither error nor data, are reported as INVALID.
                if(rpc.err != null) {
                    switch((Rpc.err_code)rpc.err) {
                        case Rpc.err_code.ERROR_RUNTIME_EXCEPTION:
                            cb(RetMes.FAILED, this, -1);
                            break;
                        case Rpc.err_code.ERROR_SERVER:
                            cb(RetMes.SVERROR, this, -1);
                            break;
                        default:
                            cb(RetMes.INVALID, this, -1);
                            break;
                    }
                } else if(rpc.data != null) {
                    rHash = rpc.data as Hashtable;

                    // Null when 'url' is missing or is not a string.
                    this.result_base_url = rHash["url"] as string;

                    cb(RetMes.SUCCESS, this, -1);
                } else {
                    cb(RetMes.INVALID, this, -1);
                }
            };

            http.error = (code, handle) =>{
                Dorbetor.Log.e("ServerConnector. connection error : code " + code);
                cb(RetMes.SVERROR, this, code);
            };

            Dorbetor.Http.connect(http);
        }

        public string ResultBaseUrl
        {
            get{
                return this.result_base_url;
            }
        }

        public Hashtable ReturnHash
        {
            get{
                return this.rHash;
            }
        }
        
        /// <summary>
        /// Android maps to 0 and iPhone to 1. Any platform whose enum name contains 'WebPlayer'
        /// maps to 2, and every other platform, the editor included, maps to 3.
        /// </summary>
        public static int getPlatformInt()
        {
            int platform;
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    platform = 0;
                    break;
                case RuntimePlatform.IPhonePlayer:
                    platform = 1;
                    break;
                default:
                    if (Application.platform.ToString().Contains("WebPlayer"))
                    {
                        platform = 2;
                    }
                    else
                    {
                        platform = 3;
                    }
                    break;
            }


            return platform;
        }

        public static string GetGameVersion()
        {
            return "1.9.0";
        }
    }
}
