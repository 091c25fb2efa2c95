/*
 * Receives CardMainController mode-request events: advancing from a previous mode, returning
 * toward a requested mode, and a mode completing or finishing.
 */
using UnityEngine;

public interface CardMainControllerInterface {

	void onRequestAdvanced( CardMainController.MODE preMode, CardMainController.MODE mode );

	void onRequestReturn( CardMainController.MODE requestMode, CardMainController.MODE mode );

	void onRequestCompleted( CardMainController.MODE mode );

	void onRequestFinished( CardMainController.MODE mode );
}
