/*
 * Each frame, overwrites the collider size on every axis where boxSize is above zero and keeps the
 * collider's own value on the other axes. For example, boxSize (2,0,0) forces only the x size to
 * 2.
 */
using UnityEngine;

public class BoxColliderForceSize : MonoBehaviour
{
	public BoxCollider	boxCollider;
	public Vector3	boxSize;

	void Awake ()
	{
		if( boxCollider==null )
		{
			boxCollider	=	gameObject.GetComponent<BoxCollider>();
		}
	}

	void Update ()
	{
		if( boxCollider!=null )
		{
			Vector3	size	=	boxCollider.size;
			if( boxSize.x>0.0f )	{	size.x	=	boxSize.x;	}
			if( boxSize.y>0.0f )	{	size.y	=	boxSize.y;	}
			if( boxSize.z>0.0f )	{	size.z	=	boxSize.z;	}
			boxCollider.size	=	size;
		}
	}
}
