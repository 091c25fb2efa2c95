/*
 * On a hit, this coin stops moving and colliding, starts its get action and makes its parent jump.
 */
using UnityEngine;

public class CoinMain : MonoBehaviour
{
	public void CallHit()
	{
		this.GetComponent<TweenPosition>().enabled = false;
		this.GetComponent<BoxCollider2D>().enabled = false;
		this.GetComponent<CoinGetAction>().enabled = true;
		this.transform.parent.GetComponent<JumpAction>().CallJump();
	}
}
