/*
 * Initializes Live2D on Awake and disposes it on destroy.
 */
using UnityEngine;
using live2d;

public class L2DManagerTheatre : MonoBehaviour
{
	void Awake ()
	{
        Live2D.init();
	}
	
	void OnDestroy ()
	{
        Live2D.dispose();
	}
}
