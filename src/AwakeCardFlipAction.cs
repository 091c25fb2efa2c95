/*
 * Flips a card by mapping the tween value onto the x scale each frame and tinting all child
 * UITextures with the back color while x is negative and the front color otherwise; finishing the
 * tween pins the end state.
 */
using UnityEngine;

public class AwakeCardFlipAction:MonoBehaviour {
	public float cardScaleMin = -0.13f;
	public float cardScaleMax = 0.71f;
	public Color backColor = Color.black;
	public Color frontColor = Color.white;

	UITexture[] m_texList;
	float m_scaleLength;

	TweenParam m_tweenParam;

	void Awake()
	{
		if(m_tweenParam==null)
		{
			m_tweenParam = GetComponent<TweenParam>();
			EventDelegate.Add (m_tweenParam.onFinished, OnFinishedTween);
		}
		m_texList = GetComponentsInChildren<UITexture> ();
		m_scaleLength = cardScaleMax - cardScaleMin;
	}
	public void OnFinishedTween()
	{
		RenewScale (1f);
	}

	void RenewScale(float value_)
	{
		// With the defaults, value 0 gives x -0.13 and value 1 gives x 0.71; y stays at
		// cardScaleMax.
		Vector3 vec = new Vector3 (cardScaleMin + m_scaleLength * value_, cardScaleMax, 1f);
		transform.localScale = vec;

		if(vec.x<0f)
		{
			foreach(UITexture tex in m_texList)
			{
				tex.color = backColor;
			}
		}else{
			foreach(UITexture tex in m_texList)
			{
				tex.color = frontColor;
			}
		}
	}

	void Update()
	{
		if(!m_tweenParam.enabled)
		{
			return;
		}
		RenewScale (m_tweenParam.value.x);

	}
}
