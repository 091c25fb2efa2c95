/*
 * Callbacks after an HTTP request, keyed by method name; a failure also passes an error code.
 */
using UnityEngine;
//　リクエストマネージャーが使うコールバック。各成功or失敗した、コールバックで呼びたい関数を考えてください。
//　（アプリがHTTP通信を行った後のコールバック用の関数を記述）
public interface RequestManagerInterface
{
	void requestFailed(string methedName , int errorCode);
	void requestCompleted(string methedName);
}
