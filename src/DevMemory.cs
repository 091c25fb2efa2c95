/*
 * Holds a static instance slot and a visibility flag; its static constructor and SetVisible are
 * both empty.
 */
using UnityEngine;


public class DevMemory : MonoBehaviour
{
    private static DevMemory    m_instance = null;
    private bool                isVisible  = false;

    static DevMemory()
    {
    }

	public static  void  SetVisible( bool _eneble )
	{
    }


}
