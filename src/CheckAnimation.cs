using UnityEngine;

public class CheckAnimation : MonoBehaviour {
	public string[] animationOrderList;
	int m_idx;

	// Use this for initialization
	void Start () {
		m_idx = 0;
		animation.clip = animation[animationOrderList[m_idx]].clip;
		animation.Play();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!animation.isPlaying)
		{
			// When the current clip ends, move on to the next name in the list.
			++m_idx;
			if (m_idx >= animationOrderList.Length)
			{
				// Stops polling after the last clip.
				enabled = false;
				return;
			}
			animation.clip = animation[animationOrderList[m_idx]].clip;
			animation.Play();
		}
	}

}
