using UnityEngine;
/// <summary>
/// ScrollViewの子供になるものにつけて
/// 起動時にActiveにする
/// </summary>
public class ScrollViewContainsBase : MonoBehaviour {
    /// <summary>
    /// Makes sure the list item is active when it wakes, even if it was saved inactive.
    /// </summary>
    void Awake () {
        gameObject.SetActive( true );
    }
}
