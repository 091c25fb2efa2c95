/*
 * Scrolls a texture's UV rectangle sideways at u_speed to make a moving highlight, and scales both
 * the UV width and the object's X scale by value so the bar shows only that fraction.
 */
using UnityEngine;

/// <summary>
/// プログレスバーを光って揺れてる感じのアニメーションをしてくれるスクリプト
/// 使い方：バーにこのスクリプトを張り付ける。
/// </summary>
public class AnimProgressbar : MonoBehaviour
{	
	public	float	u_speed;										// 発光箇所アニメーションのスピード

	private UITexture	m_Tex;										// ログインバーの画像
	private Rect		base_rect;									// UVanimationスクロールに使う
	private float		u_anim;										// 発光箇所のスクロール位置
	
	//fillする量
	public	float	value = 1.0f;

	private void Awake()
	{
		this.m_Tex		= this.gameObject.GetSafeComponent<UITexture>();
		// The starting UV rect is captured once, so each frame offsets from it instead of adding
		// up.
		this.base_rect		= this.m_Tex.uvRect;
	}
	
	void Start ()
	{
	}
	
	/// <summary>
	/// コントローラーのUpdate
	/// </summary>
	void Update ()
	{
		//発光箇所アニメーション
		u_anim += u_speed*Time.deltaTime;
		// Wraps the offset back into 0..1 by one step; with u_speed 0.5 at 60 fps, 0.995 becomes
		// about 1.0033 and then 0.0033.
		if (u_anim > 1.0f)  u_anim -= 1.0f;
		if (u_anim < 0.0f)  u_anim += 1.0f;
		
		//補正
		m_Tex.uvRect = new Rect(this.base_rect.x + u_anim, this.base_rect.y, this.base_rect.width*value, this.base_rect.height);

		this.transform.localScale = new Vector3(value, 1.0f, 1.0f);
	}
}
