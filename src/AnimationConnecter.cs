/*
 * Plays every clip on the attached Animation one after another. OnEnable records the clip names in
 * order, and Update starts the next clip whenever nothing is playing.
 */
using UnityEngine;
using System.Collections.Generic;


// 複数のアニメーションを再生する場合に使う
public class AnimationConnecter : MonoBehaviour
{
	/// <summary>
	/// Advances only after a clip has been started, so each clip plays once per enable.
	/// </summary>
	private int currentIndex;
	private List<string> nameList = new List<string>();

	void OnEnable()
	{
		currentIndex = 0;

        nameList.Clear();
        foreach (AnimationState state in animation)
        {
            nameList.Add(state.name);
        }
    }

	void Update()
	{
		if( animation.isPlaying == false && currentIndex < nameList.Count )
		{
			animation.Play( nameList[currentIndex] );
			currentIndex++;
		}
	}
}
