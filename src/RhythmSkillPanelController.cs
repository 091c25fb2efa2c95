/*
 * Cycles a SpriteRenderer through m_spriteList, showing each sprite for 0.3 seconds of real time
 * counted from the last enable and then wrapping; an empty list leaves the sprite unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class RhythmSkillPanelController : MonoBehaviour
{
	private SpriteRenderer m_spriteRenderer;

	public List<Sprite> m_spriteList = new List<Sprite>();

	private float onEnableTime;

	private void Awake()
	{
		this.m_spriteRenderer = base.transform.GetComponent<SpriteRenderer>();
	}

	private void OnEnable()
	{
		this.onEnableTime = Time.realtimeSinceStartup;
	}

	private void Update()
	{
		if (this.m_spriteList.Count > 0)
		{
			int index = (int)((Time.realtimeSinceStartup - this.onEnableTime) / 0.3f) % this.m_spriteList.Count;
			this.m_spriteRenderer.sprite = this.m_spriteList[index];
		}
	}
}
