/*
 * Loads an atlas for this object by id, optionally from a given path, and sets isInit once the
 * face sprite has been applied after loading.
 */
using UnityEngine;

public class SDCharaAtlasSetting : MonoBehaviour {

    public bool isAwakeInit;
    public int initId;

    [HideInInspector]
    public bool isInit;

    // Use this for initialization
    void Awake () {

        if(isAwakeInit) SettingAtlas(initId);
	}

    public void SettingAtlas(int id_, string ext_ = "")
    {
        m_id = id_;
        m_ext = ext_;

        // The id indexes an eight-entry table; for example, id 3 gives "SDChara02Atlas". A
        // non-empty ext_ replaces that path instead of adding to it.
        string path = sdCharaAssetPath[m_id];
        if (m_ext != string.Empty) path = m_ext;
        new AtlasAssetCallbackSDChara(this.gameObject, m_id, path, OnFinishedAtlasLoad);
    }

    void OnFinishedAtlasLoad()
    {
        DorviTra.GetInstance().ChangeSpriteNGUINoFit(transform.SafeFind("merge/body/head/face").GetSafeComponent<UISprite>(), "face");

        // isInit turns true only in this load callback, not when SettingAtlas returns.
        isInit = true;

    }
int m_id;
string m_ext;

UISprite[] m_spriteList;
UIAtlas m_tmpAtlas;


string[] sdCharaAssetPath =
    {
        string.Empty,
        "SDChara00Atlas",
        "SDChara01Atlas",
        "SDChara02Atlas",
        "SDChara03Atlas",
        "SDChara04Atlas",
        "SDChara05Atlas",
        "SDChara06Atlas"
    };

    string[] sdCharaNameList =
    {
        string.Empty,
        "kyoya",
        "iori",
        "sousei",
        "hinata",
        "kaito",
        "jin",
        "subaru"
    };


}
