/*
 * Loads a text file, either from a CPK through AdxFileManager or from StreamingAssets, and decodes
 * it with Dorbetor.NewJSON. Both coroutines store the result in m_decodeData and then pass it to
 * the optional callback. Callers can either yield on the coroutine and read the field, or wait for
 * the callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


// jsonファイルを取得して、デコード
public class JsonFileLoder
{
    public delegate void LoadFinishCallBack(object decodeData);

    ////////////////================== jsonファイルを取得して、デコード =================////////////////
    public object m_decodeData;
    private string m_loadTextByCpk;

    private void CpkLoadFinish(string text)
    {
        m_loadTextByCpk = text;
    }

    public IEnumerator RequestLoadByCpk(string filePathName, LoadFinishCallBack callback = null)
    {
        m_loadTextByCpk = string.Empty;
        Debug.Log(filePathName + "=" + AdxFileManager.GetInstance().GetBinder().GetFileSize(filePathName));
        AdxFileManager.GetInstance().LoadTextFile(filePathName, CpkLoadFinish);

        // Polls each frame until CpkLoadFinish stores the loaded text.
        while (m_loadTextByCpk == string.Empty)
        {
            yield return null;
        }

        m_decodeData = Dorbetor.NewJSON.JsonDecode(m_loadTextByCpk);
        if(callback != null)
        {
            callback(m_decodeData);
        }
    }

    public IEnumerator RequestLoadByStreamingAssets(string filePathName, LoadFinishCallBack callback = null, bool isDecodeJson = true)
    {
        string data = string.Empty;

        string path = Application.streamingAssetsPath + "/" + filePathName;

		// A path containing "://", as on Android where StreamingAssets sits inside the package, is
		// read through WWW; any other path is read straight from disk.
		if (path.Contains("://"))
        {
            // Android対応
            WWW www = new WWW(path);
            yield return www;
            data = www.text;
        }
        else
        {
            System.IO.FileInfo fi = new System.IO.FileInfo(path);
            using(System.IO.StreamReader r = new System.IO.StreamReader(fi.OpenRead()))
            {
                data = r.ReadToEnd();
            }
        }
        // With isDecodeJson false, the raw text is stored and passed on undecoded.
        m_decodeData = isDecodeJson ? Dorbetor.NewJSON.JsonDecode(data) : data;
        if (callback != null)
        {
            callback(m_decodeData);
        }
    }

}
