using UnityEngine;

/// <summary>
/// Marker component for EventBonusBase, which is shared by the BEGINER and COMMON bonus types.
/// </summary>
public class EventBonusBaseMain : MonoBehaviour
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
