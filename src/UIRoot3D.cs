/*
 * On Awake, stores its transform and GameObject in static fields for global access and turns
 * itself off. The values are null until an instance wakes, and the last instance to wake replaces
 * them.
 */
using UnityEngine;

public class UIRoot3D : MonoBehaviour
{
	static Transform			mTran;
	static GameObject			mGo;

	public static Transform GetTransform
	{
		get
		{
			return mTran;
		}
	}
	
	public static GameObject GetGameObject
	{
		get
		{
			return mGo;
		}
	}
	
	void Awake()
	{
		mTran = this.transform;
		mGo = this.gameObject;
		enabled = false;
	}

}
