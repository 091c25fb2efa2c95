using UnityEngine;
/// <summary>
/// 渡させるのを期待する
/// </summary>
public class ScrollViewContains : MonoBehaviour {
}
