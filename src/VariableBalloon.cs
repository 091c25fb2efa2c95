/*
 * Each frame while enabled, sizes a balloon to its label text. More than LONG_TEXTNUM characters
 * selects the long width and x position; otherwise the short ones are used.
 */
using UnityEngine;

public class VariableBalloon : MonoBehaviour {


	public UILabel m_label;
	public UISprite	m_sprite;
	public TweenPosition m_tweenPosition;

	public int LONG_TEXTNUM = 6;
	public int SHORT_WIDTH = 138;
	public int LONG_WIDTH = 230;
	public int BALLOON_MARGIN = 10;
	public int SHORT_POSITION = -46;
	public int LONG_POSITION;
	// Use this for initialization
	void Start () {
		


	}
	
	// Update is called once per frame
	void Update () {
	
		int len = m_label.text.Length;
		if( len > LONG_TEXTNUM )
		{
			m_label.width = LONG_WIDTH; 
			// The sprite is BALLOON_MARGIN wider than the label; with the defaults, 7 characters
			// give 230 and 240.
			m_sprite.width = LONG_WIDTH + BALLOON_MARGIN; 

			m_tweenPosition.from.x = LONG_POSITION;
			// Setting from.x and to.x to the same value pins the tween horizontally.
			m_tweenPosition.to.x = LONG_POSITION;
		}
		else
		{
			m_label.width = SHORT_WIDTH;
			m_sprite.width = SHORT_WIDTH + BALLOON_MARGIN;

			m_tweenPosition.from.x = SHORT_POSITION;
			m_tweenPosition.to.x = SHORT_POSITION;
		}


	}


}
