/*
 * Sets the contract every HTTP back end meets for Http: connect starts a request, status is
 * polled, and progress, data or error are read depending on the status. Creater builds a new
 * connector for each request.
 */
using UnityEngine;

namespace Dorbetor{
    /// <summary>
    /// 通信確立サポートクラス
    /// Unityのバージョンに合わせたHTTPによる通信のサポートクラス。
    /// コンストラクタとして使いUnityバージョン別のインターフェイスを実装する
    /// </summary>
    public abstract class HttpConnector{
        public enum Status{
            WAIT,
            WORKING,
            LOADED,
            ERROR,
        }

        public delegate HttpConnector Creater();

        public abstract void connect(HttpHandler handler);
        public abstract Status status();
        public abstract float progress();
        public abstract byte[] data();
        public abstract int error();
    }
}
