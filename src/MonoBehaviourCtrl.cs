/*
 * Holds one static pause flag shared by every subclass; PauseAll and ResumeAll set it and IsPause
 * reads it.
 */
using UnityEngine;

public class MonoBehaviourCtrl : MonoBehaviour {
    private static bool isPause = false;

    // ポーズ前にこれ呼ぶ！！！
    public static void PauseAll() { isPause = true; }
    // 再開前にこれ呼ぶ！！
    public static void ResumeAll() { isPause = false; }

    protected static bool IsPause()
    {
        return isPause;
    }
}
