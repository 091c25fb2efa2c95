using UnityEngine;

/// <summary>
/// Effectのエフェクト、アニメーションスクリプトを管理するwraperの親
/// </summary>
public class EffectWrapper : MonoBehaviour
{
	/// <summary>
	/// エフェクトの再生
	/// </summary>
	/// <param name="isRefresh">プレファブを一度、破壊/再引き出しするかどうか</param>
	public virtual void Play(bool isRefresh = false)
	{ }
	/// <summary>
	/// 再生しているかかうか
	/// </summary>
	/// <value><c>true</c> if is playing; otherwise, <c>false</c>.</value>
	public virtual bool isPlaying{ get { return false; } }
}
