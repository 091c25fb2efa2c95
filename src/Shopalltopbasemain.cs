/*
 * MonoBehaviour whose Start and Update are empty, so it does nothing.
 */
using UnityEngine;

public class ShopAllTopBaseMain : UnityEngine.MonoBehaviour {
    private void Start() {
    }
    
    private void Update() {
    }
}
