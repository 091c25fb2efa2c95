/*
 * Toggles a tab between normal and active looks using two position tweens stored by tween group.
 * Switch flips the state and plays tween 0 forward for on or tween 1 in reverse for off.
 * OnFinishedDown and OnFinishedUp then swap the sprite, size it to the atlas sprite, recolour the
 * label and play the other tween. Disable greys out the tab and blocks switching; re-enabling
 * restores the look for the current state.
 */
using UnityEngine;

public class TabSwitchAction : MonoBehaviour
{	
	//デフォルト状態
	public string normalSpriteName = "layout_tab_normal";
	public Color normalLabelColor = Color.black;
	//選択状態
	public string activeSpriteName = "layout_tab_act";
	public Color activeLabelColor = Color.white;
	
	bool m_switch;
	public bool SwitchFlag { get { return m_switch; } }
	
	TweenPosition[] m_action;
	UIButton m_button;
	UISprite m_sprite;
	UILabel m_label;
	bool m_isDisable;
	
	//========================
	/// <summary>
	/// 初期化
	/// 
	/// 参照をキャッシュしたい場合はAwake、
	/// 頻繁に参照しない場合はSwitch内でGetComponentする
	/// </summary>
	//========================
	void Awake()
	{

		GetControll();
	}
	
	void GetControll()
	{
		// References are already cached once the label is set, so repeat calls return at once.
		if(m_label != null)return;
		
		TweenPosition[] action = GetComponents<TweenPosition>();
		m_action = new TweenPosition[action.Length];
		foreach(TweenPosition t in action)
		{
			// Each tween goes to the slot of its group number, so the groups must be 0 and 1 with
			// no gaps.
			m_action[t.tweenGroup] = t;
		}//0:ON,1:OFF

		m_button = transform.GetSafeComponent<UIButton>();
		m_sprite = transform.SafeFind("Background").GetComponent<UISprite>();
		m_label = transform.SafeFind("Label").GetComponent<UILabel>();
	}

	//========================
	/// <summary>
	/// 自身の状態をボタンのOnClickから呼ぶ
	/// </summary>
	//========================
	public void Switch()
	{
		if(m_isDisable)return;
		if(m_action == null)GetControll();
		
		//アクション再生中はクリックできないように
		foreach(TweenPosition t in m_action)
		{
			if(t.enabled)return;
		}
		
		m_switch = !m_switch;
		if(m_switch)m_action[0].PlayForward();
		else m_action[1].PlayReverse();
		return;
	}
	
	//========================
	/// <summary>
	/// 状態をONに
	/// </summary>
	//========================
	public void SwitchOn()
	{
		if(m_switch)return;
		Switch();
	}
	
	//========================
	/// <summary>
	/// 状態をOFFに
	/// </summary>
	//========================
	public void SwitchOff()
	{
		if(!m_switch)return;
		Switch();
	}
	
	/// <summary>
	/// 押せるデバッグ中以外のトグルを押せないように
	/// </summary>
	public void Disable(bool flag_)
	{	
		GetControll();
		
		m_isDisable = flag_;
		if(!m_isDisable)
		{
			Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(m_sprite,(!m_switch)?normalSpriteName:activeSpriteName);
			m_label.color = (!m_switch)?normalLabelColor:activeLabelColor;
			m_button.enabled = true;
		}
		else
		{
			// A disabled tab shows the disable sprite and a grey 197,197,197 label, and its button
			// stops taking clicks.
			Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(m_sprite,"cmn_tab_disable");
			m_label.color = Singleton<DorviTra>.GetInstance().Color(197,197,197);
			m_button.enabled = false;
		}
	}
	
	public bool IsDisable()
	{
		return m_isDisable;
	}
	
	public void OnFinishedDown()
	{
		if(m_switch)
		{
			m_sprite.spriteName = activeSpriteName;
			// The sprite's height is set to the new sprite's height in the atlas.
			UISpriteData atlasData = m_sprite.GetAtlasSprite();
			m_sprite.height = atlasData.height;
			m_label.color = activeLabelColor;
			m_action[1].PlayForward();
		}
	}
	
	//========================
	/// <summary>
	/// OnFinishedDown、Upの両方でSpriteを設定するのは
	/// ActiveSpriteから最初にTweenが再生されるかによって
	/// OnFinishedDown、Upどちらかのみに適用されるため
	/// </summary>
	//========================
	public void OnFinishedUp()
	{
		if(m_switch)
		{
			return;
		}
		
		m_sprite.spriteName = normalSpriteName;
		UISpriteData atlasData = m_sprite.GetAtlasSprite();
		m_sprite.height = atlasData.height;		
		m_label.color = normalLabelColor;		
		m_action[0].PlayReverse();
	}
}
