using UnityEngine;

/// <summary>
/// Marker component found by LoginBonusBaseMain under ContinuousBonusBase; its visibility is
/// toggled from there.
/// </summary>
public class ContinuousBonusBaseMain : MonoBehaviour
{
	// -------------------------------------------------------
	// Unity events

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
}
