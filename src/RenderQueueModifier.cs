using UnityEngine;

/// <summary>
/// Draws the renderers under this object (particle effects) just in front of the target widget:
/// each gets render queue 3000 (NGUI's first queue) + the widget's depth + 1. Reset takes the
/// renderers present now; Clear forgets them.
/// </summary>
public class RenderQueueModifier : MonoBehaviour
{
	const int START_RENDER_QUEUE = 3000;

	public UIWidget m_target;

	Renderer[] m_renderers;
	int m_lastQueue = -1;

	public void Reset()
	{
		m_renderers = GetComponentsInChildren<Renderer>(true);
		m_lastQueue = -1;
		Apply();
	}

	public void Clear()
	{
		m_renderers = null;
		m_lastQueue = -1;
	}

	void LateUpdate()
	{
		Apply();
	}

	void Apply()
	{
		if (m_target == null || m_renderers == null) { return; }
		int queue = START_RENDER_QUEUE + m_target.depth + 1;
		if (queue == m_lastQueue) { return; }
		m_lastQueue = queue;
		foreach (Renderer r in m_renderers) {
			if (r != null) { r.material.renderQueue = queue; }
		}
	}
}
