/*
 * Notified when a story scene starts and when it finishes.
 */
using UnityEngine;

public interface CardNewbieSceneInterface
{

		void OnStorySceneStart ();

		void OnStorySceneFinish ();
}
