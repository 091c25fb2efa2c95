/*
 * Runs a list of EventDelegates on the first tap, then disables itself so the list runs once until
 * the component is enabled again.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckTouch : MonoBehaviour
{
    List<EventDelegate> onTouchDelegate = new List<EventDelegate>();
	
    public List<EventDelegate> GetDelegate()
    {
        // Returns the live list, so callers add delegates to it directly.
        return onTouchDelegate;
    }
	
	// Update is called once per frame
	void Update ()
	{
        if( DorviTra.GetInstance().IsTapTrigger() )
        {
            // Disabling before the calls means a delegate that re-enables this component stays
            // enabled.
            enabled = false;
            if( onTouchDelegate != null )
            {
                for( int i=0; i<onTouchDelegate.Count; i++ )
                {
                    onTouchDelegate[i].Execute();
                }
            }

            return;
        }
	}
}
