/*
 * Receives GachaMainController mode events: advancing from a previous mode, completion and finish.
 */
using UnityEngine;

public interface GachaMainControllerInterface
{

		void onRequestAdvanced ( GachaMainController.MODE preMode, GachaMainController.MODE mode );

		void onRequestCompleted ( GachaMainController.MODE mode );
 
		void onRequestFinished ( GachaMainController.MODE mode );

}
