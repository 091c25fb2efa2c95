/*
 * Keeps one persistent BackgroundSystem object that calls the connection check every frame and
 * passes low-memory notifications to registered callbacks. Init creates the object and Awake makes
 * the first instance the singleton, so instance() returns null until Init has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundSystem : MonoBehaviour
{
    //===================================================================
    //メモリ不足時
    public delegate void onLowMemory();
    private List<onLowMemory> mOnLowMemory = new List<onLowMemory>();

    //===================================================================
    //シングルトン
    private static BackgroundSystem	ENTITY;
    public static void Init()
    {
        var obj = new GameObject("BackgroundSystem");
        obj.AddComponent<BackgroundSystem>();
    }

    public static BackgroundSystem instance()
    {
        return ENTITY;
    }

    /// <summary>
    /// Reuses the first null slot, or appends if there is none, and returns that index as the id
    /// for delOnLowMemory. For example, slots [A, null, C] give D the id 1.
    /// </summary>
    public int addOnLowMemory(onLowMemory func)
    {
        int idx = -1;
        for (int i = 0, max = mOnLowMemory.Count; i < max; ++i)
        {
            if (mOnLowMemory[i] == null)
            {
                idx = i;
                mOnLowMemory[i] = func;
                break;
            }
        }
        if (idx < 0)
        {
            idx = mOnLowMemory.Count;
            mOnLowMemory.Add(func);
        }
        return idx;
    }

    public void delOnLowMemory(int id)
    {
        if (id < 0 || mOnLowMemory.Count <= id)
        {
            return;
        }
        // Nulling the slot instead of removing it keeps every other id pointing at its own
        // callback.
        mOnLowMemory[id] = null;
    }

    public void callFromNativeOnLowMemory(string msg)
    {
        // The count is read once, so a callback added during this pass runs only on the next
        // notification; msg is not used.
        for (int i = 0, max = mOnLowMemory.Count; i < max; ++i)
        {
            if (mOnLowMemory[i] != null)
            {
                mOnLowMemory[i]();
            }
        }
    }

    public void Update()
    {
        DataBase.Base.CheckConnection();
    }

    void Awake()
    {
        if (ENTITY==null)
        {
            ENTITY	=	this;
            Dorbetor.Scene.DontDestroyOnLoad(gameObject);
        }
        else
        {
            // A second Init or a duplicate object destroys itself here, so only the first instance
            // survives scene loads.
            Destroy(gameObject);
        }
    }

}
