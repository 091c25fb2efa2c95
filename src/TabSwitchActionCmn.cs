/*
 * Tab button that tracks on, off and disabled states and drives two TweenPosition animations,
 * stored by their tweenGroup index. Switch flips the state and plays tween 0 forward or tween 1 in
 * reverse. When OnFinishedDown or OnFinishedUp is called, it checks the current state, swaps the
 * sprite and label colour, and plays the next tween. SwitchOn and SwitchOff only act when the tab
 * is enabled and in the opposite state. The disable methods bypass the animation chain and set
 * state, collider and graphics directly.
 */
using UnityEngine;

public class TabSwitchActionCmn : MonoBehaviour
{
	public bool SwitchFlag {
		get {
			return(m_switch);
		}
	}
	
	public bool DisableFlag {
		get {
			return(m_disable);
		}
	}
	
	bool		m_switch;
	bool		m_disable = false;
	TweenPosition[]	m_action;
	UISprite	m_sprite;
	UILabel		m_label;
	
	// Use this for initialization
	void Awake()
	{
		// アクション初期化
		TweenPosition[]	temp = GetComponents<TweenPosition>();
		m_action = new TweenPosition[temp.Length];
		foreach (TweenPosition _w in temp) {
			// Each tween is stored at its tweenGroup index, so the groups must be distinct and run
			// from 0 to count-1. Switch and the handlers need groups 0 and 1.
			m_action[_w.tweenGroup] = _w;
		}
		// グラフィック初期化
		m_sprite = transform.SafeFind("Background").GetComponent<UISprite>();
		m_label = transform.SafeFind("Label").GetComponent<UILabel>();
		
		SetSpriteOff();
	}
	
	void SetSpriteOff()
	{
		m_sprite.spriteName = "cmn_tab_off";
		m_label.color = new Color(1f, (float)0xd7 / 255f, 1f);	// RGDA(#FFFFD7)
	}
	
	void SetSpriteOn()
	{
		m_sprite.spriteName = "cmn_tab_on";
		m_label.color = new Color((float)0xF5 / 255f, (float)0xae / 255f, (float)0x36 / 255f);	// RGDA(#F5AE36)
	}
	
	void SetSpriteDisable()
	{
		m_sprite.spriteName = "cmn_tab_disable";
		m_label.color = new Color((float)0xc8 / 255f, (float)0xc8 / 255f, (float)0xc8 / 255f);	// RGDA(#C8C8C8)
	}
	
	// 文字列指定
	public void SetLabelText(string _str)
	{
		m_label.text = _str;
	}
	
	// 状態変更
	public void Switch()
	{
		// Switch does not check m_disable; only SwitchOn and SwitchOff guard against a disabled
		// tab.
		m_switch = !m_switch;
		
		if (m_switch) {
			m_action[0].PlayForward();
		}
		else {
			m_action[1].PlayReverse();
		}
	}
	
	public void SwitchOff()
	{
		if (m_disable || (m_switch == false)) {
			return;
		}
		Switch();
	}
	
	public void SwitchOn()
	{
		if (m_disable || m_switch) {
			return;
		}
		Switch();
	}
	
	public void DisableOn()
	{
		m_disable = true;
		m_switch = false;
		
		collider.enabled = false;
		
		// 前に移動
		Vector3		_pos = gameObject.transform.localPosition;
		// Only y is overwritten, with the fixed value 0xcf; x and z keep their current values.
		gameObject.transform.localPosition = new Vector3(_pos.x, 0xcf, _pos.z);

		SetSpriteDisable();
	}
	
	public void DisableOff()
	{
		m_disable = false;
		m_switch = false;
		
		collider.enabled = true;
		
		// Tween 0 is reversed to bring the tab back from wherever the disable step left it.
		m_action[0].PlayReverse();
		SetSpriteOff();
	}
	
	// イベントハンドラ
	public void OnFinishedDown()
	{
		if (m_switch) {
			SetSpriteOn();
			m_action[1].PlayForward();	// 浮かび上がる
		}
	}
	
	public void OnFinishedUp()
	{
		if (m_switch == false) {
			SetSpriteOff();
			m_action[0].PlayReverse();	// 元に戻る
		}
	}
}
