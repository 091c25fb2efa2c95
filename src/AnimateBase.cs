using UnityEngine;

/// <summary>
/// Animateコンポーネントの基底
/// </summary>
public class AnimateBase : MonoBehaviour {

	public AnimateBase()
	{
	}
}
