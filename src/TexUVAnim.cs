using UnityEngine;

/// <summary>
/// Plays a sprite sheet on this object's UITexture: the texture is divX x divY cells, shown left to
/// right and top to bottom, one every frameTime seconds, after delayTime cells' worth of waiting.
/// After the last cell the object is hidden and the callback runs.
/// </summary>
public class TexUVAnim : MonoBehaviour
{
	public int divX = 1;
	public int divY = 1;
	public float frameTime = 0.05f;     /// 1コマの時間(秒)
	public float delayTime = 0.0f;      /// 開始までの待ち(コマ数)

	EventDelegate.Callback m_callback;
	UITexture m_tex;
	float m_time = 0.0f;
	int m_frame = -1;

	public void SetCallback(EventDelegate.Callback callback_) { m_callback = callback_; }

	void OnEnable()
	{
		m_time = 0.0f;
		m_frame = -1;
	}

	void Update()
	{
		if (m_tex == null) { m_tex = GetComponent<UITexture>(); }
		m_time += Time.deltaTime;
		// The delay is read every frame, so a value set just after the object is shown counts.
		float t = m_time - delayTime * frameTime;
		if (t < 0.0f) { return; }

		int frame = (frameTime > 0.0f) ? (int)(t / frameTime) : divX * divY;
		if (frame >= divX * divY) {
			gameObject.SetActive(false);
			if (m_callback != null) { m_callback(); }
			return;
		}
		if (frame != m_frame && m_tex != null) {
			m_frame = frame;
			float w = 1.0f / divX;
			float h = 1.0f / divY;
			m_tex.uvRect = new Rect((frame % divX) * w, 1.0f - (frame / divX + 1) * h, w, h);
		}
	}
}
