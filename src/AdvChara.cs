using UnityEngine;

/// <summary>
/// アドベンチャーのキャラ/絵/背景の1枠.
/// Shows a texture (fading in or at once), fades it out, greys it when another slot speaks, and
/// shakes it for SHAKE_TIME seconds. isAct is true while a fade or shake runs.
/// </summary>
public class AdvChara : MenuBase
{
	const float SHAKE_TIME  = 0.5f;     /// 振動時間(AdvControllerの待ちと同じ)
	const float SHAKE_WIDTH = 10.0f;    /// 振動幅
	const float SHAKE_CYCLE = 0.1f;     /// 1往復の時間
	const float FADE_TIME   = 0.3f;

	static readonly Color DISABLE_COLOR = new Color(0.5f, 0.5f, 0.5f, 1.0f);

	UITexture   m_tex;
	TweenAlpha  m_anim;
	bool        m_isFade = false;
	float       m_shakeTime = 0.0f;
	Vector3     m_shakeDir;
	Vector3     m_basePos;

	/// <summary>
	/// 再生中かどうか.
	/// </summary>
	public bool isAct { get { return m_isFade || m_shakeTime > 0.0f; } }

	UITexture Tex { get { if (m_tex == null) { m_tex = gameObject.GetSafeComponent<UITexture>(); } return m_tex; } }

	/// <summary>
	/// Shows the texture, mirrored when _isRev; with _isFade it fades in from clear.
	/// </summary>
	public void SetShow(string _texName, bool _isRev, bool _isFade)
	{
		UITexture tex = Tex;
		new TextureAssetCallBack(ref tex, _texName);

		Vector3 scale = transform.localScale;
		scale.x = Mathf.Abs(scale.x) * (_isRev ? -1.0f : 1.0f);
		transform.localScale = scale;

		gameObject.SetActive(true);
		SetEnable(true);
		if (_isFade) {
			StartFade(0.0f, 1.0f, FADE_TIME);
		} else {
			StopFade();
			Tex.alpha = 1.0f;
		}
	}

	/// <summary>
	/// Fades out over _time seconds; with _isRelease the texture is dropped once hidden.
	/// </summary>
	public void SetHide(float _time, bool _isRelease)
	{
		if (!gameObject.activeSelf) { return; }
		m_isRelease = _isRelease;
		StartFade(Tex.alpha, 0.0f, _time);
	}
	bool m_isRelease = false;

	/// <summary>
	/// 話し手でない枠は暗くする.
	/// </summary>
	public void SetEnable(bool _isEnable)
	{
		Tex.color = new Color(
			_isEnable ? 1.0f : DISABLE_COLOR.r,
			_isEnable ? 1.0f : DISABLE_COLOR.g,
			_isEnable ? 1.0f : DISABLE_COLOR.b,
			Tex.alpha);
	}

	public void SetShakeH() { StartShake(Vector3.right); }

	public void SetShakeV() { StartShake(Vector3.up); }

	void StartShake(Vector3 _dir)
	{
		// A shake during a shake keeps the first resting position.
		if (m_shakeTime <= 0.0f) { m_basePos = transform.localPosition; }
		m_shakeDir  = _dir;
		m_shakeTime = SHAKE_TIME;
	}

	void StartFade(float _from, float _to, float _time)
	{
		SetTweenAlpha(gameObject, ref m_anim, _from, _to, _time);
		m_anim.PlayForward();
		m_isFade = true;
		EventDelegate.Set(m_anim.onFinished, OnFinishFade);
	}

	void StopFade()
	{
		if (m_anim != null) { m_anim.enabled = false; }
		m_isFade = false;
	}

	public void OnFinishFade()
	{
		m_isFade = false;
		if (Tex.alpha <= 0.0f) {
			if (m_isRelease) { Tex.mainTexture = null; }
			gameObject.SetActive(false);
		}
	}

	void Update()
	{
		if (m_shakeTime <= 0.0f) { return; }

		m_shakeTime -= Time.deltaTime;
		if (m_shakeTime <= 0.0f) {
			m_shakeTime = 0.0f;
			transform.localPosition = m_basePos;
			return;
		}
		// The swing narrows as the shake runs out.
		float swing = Mathf.Sin((SHAKE_TIME - m_shakeTime) / SHAKE_CYCLE * Mathf.PI * 2.0f);
		transform.localPosition = m_basePos + m_shakeDir * (SHAKE_WIDTH * swing * m_shakeTime / SHAKE_TIME);
	}
}
