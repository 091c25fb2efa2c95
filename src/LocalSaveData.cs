using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the device-side push-notification switches, one bool per PUSH_TYPE, kept in PlayerPrefs.
/// </summary>
public class LocalSaveData : MonoSingleton<LocalSaveData>{
    /// <summary>
    /// Member names are part of the PlayerPrefs keys, so renaming a member orphans the value saved
    /// under the old name.
    /// </summary>
    public enum PUSH_TYPE
    {
        ALL,
        COMP_FACTORY,
        BEGIN_DUNGEON,
        INVITATION,
        STAMINA_FULL,
        INFOMATION,
        /// <summary>
        /// MAX is a count, not a setting; loops stop before it, so new types must be added above
        /// it.
        /// </summary>
        MAX
    };

    /// <summary>
    /// Indexed by (int)PUSH_TYPE; Save expects exactly MAX entries.
    /// </summary>
    public List<bool> pushList;

    // Use this for initialization
    void Awake () {
        //ここでロード
        Load();
	}
	
	void Load() {
        // A list that already has entries, for example one serialized on the component, is kept and
        // not reloaded from PlayerPrefs.
        if (pushList != null && pushList.Count > 0)
            return;
        
        pushList = new List<bool>();
        for (int index = 0; index < (int)PUSH_TYPE.MAX; ++index) {
            // The key is "Push" plus the member name, e.g. "PushSTAMINA_FULL". A key never saved
            // reads as 0, so that switch starts off.
            pushList.Add((PlayerPrefs.GetInt("Push" + (PUSH_TYPE)index) > 0)); 
        }  
    }

    public void Save() {
        for (int index = 0; index < (int)PUSH_TYPE.MAX; ++index) {
            int pushint = 0;
            if (pushList[index])
                pushint = 1;

            // Stored as 1 or 0 so that Load's "> 0" test reads it back.
            PlayerPrefs.SetInt("Push" + (PUSH_TYPE)index, pushint);
        }
        // Forces the write to disk instead of waiting for a normal shutdown.
        PlayerPrefs.Save();
        Dorbetor.Log.i("LocalData Saved.");
    }
}
