/*
 * Each frame, makes the target's model look toward this object's local x and y when enable is set,
 * or back at the screen otherwise.
 */
using UnityEngine;

public class L2DGazeTarget : MonoBehaviour
{
	public LAppModelTheatreBase target;
    public bool enable = false;

    void Update()
    {
        if (target != null)
        {
            if (enable == true)
            {
                target.GetModel().SetLookAtView(transform.localPosition.x,
                                                     transform.localPosition.y);
            }
            else
            {
				target.GetModel().SetLookAtScreen();
			}
        }
    }
}
