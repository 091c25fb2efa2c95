/*
 * Routes full scene loads through an optional intermediate scene. LoadLevel first loads the buffer
 * scene set by Init, stores the real target in static fields and spawns a persistent Scene object
 * whose Update later destroys itself and loads that target. Passing original as true, or leaving
 * the buffer name null, loads the target directly. The async and additive wrappers ignore both the
 * buffer scene and the original flag.
 */
using UnityEngine;

namespace Dorbetor{
public class Scene : MonoBehaviour
{
    // -------------------------------------------------------------------------------
    // Load level常駐化処理
    // -------------------------------------------------------------------------------
    private static string mBufferSceneName;
    /// <summary>
    /// Pending target: a non-null name wins over the index in Update, so the string overload sets
    /// the index to 0 and the int overload clears the name.
    /// </summary>
    private static string mNextSceneName;
    private static int    mNextSceneIndex;

    /// <summary>
    /// Calling with no argument or with null turns buffering off for later LoadLevel calls.
    /// </summary>
    public static void Init(string name = null){ mBufferSceneName = name; }
    public static void DontDestroyOnLoad(GameObject obj){ UnityEngine.Object.DontDestroyOnLoad(obj); }
    public static void LoadLevel(string name, bool original = false){
        if(!original && mBufferSceneName != null){
            Application.LoadLevel(mBufferSceneName);
            mNextSceneName = name;
            mNextSceneIndex = 0;
            // The helper object is marked persistent so it survives the switch into the buffer
            // scene and can finish the hop.
            DontDestroyOnLoad(new GameObject("Scene").AddComponent<Scene>());
        }else { Application.LoadLevel(name); }
    }
    
    public static void LoadLevel(int index, bool original = false){
        if(!original && mBufferSceneName != null){
            Application.LoadLevel(mBufferSceneName);
            mNextSceneName = null;
            mNextSceneIndex = index;
            DontDestroyOnLoad(new GameObject("Scene").AddComponent<Scene>());
        }else { Application.LoadLevel(index); }
    }
    
    public static AsyncOperation LoadLevelAsync(string name, bool original = false){ return Application.LoadLevelAsync(name); }
    public static AsyncOperation LoadLevelAsync(int index, bool original = false)  { return Application.LoadLevelAsync(index); }

    public static void LoadLevelAdditive(string name, bool original = false) { Application.LoadLevelAdditive(name); }
    public static void LoadLevelAdditive(int index, bool original = false) { Application.LoadLevelAdditive(index); }
    
    public static AsyncOperation LoadLevelAdditiveAsync(string name, bool original = false) { return Application.LoadLevelAdditiveAsync(name); }
    public static AsyncOperation LoadLevelAdditiveAsync(int index, bool original = false) { return Application.LoadLevelAdditiveAsync(index); }

    private bool mIsFirst = true;

    // -------------------------------------------------------------------------------
    // メインループ
    // -------------------------------------------------------------------------------
    void Update()
    {
        // 次のシーンの読み込みは２回Updateコール後に行う（カメラなりが旧シーンを写すのを防ぐする為）
        if(mIsFirst){
            // 実装依存
            mIsFirst = false;
            return;
        }

        // ゲームオブジェクト開放
        Destroy(gameObject);

        // Destroy is deferred to the end of the frame, so this load call still runs.
        if (mNextSceneName != null) { Application.LoadLevel(mNextSceneName); }
        else                        { Application.LoadLevel(mNextSceneIndex); }
    }
}
}
