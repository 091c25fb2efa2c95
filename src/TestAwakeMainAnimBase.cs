/*
 * On enable, calls SettingLocal on the linked AwakeMainAnimBase and then activates its GameObject.
 */
using UnityEngine;

public class TestAwakeMainAnimBase : MonoBehaviour
{
    public AwakeMainAnimBase core;

    void OnEnable()
    {
        core.SettingLocal();
        core.gameObject.SetActive(true);
    }
}
