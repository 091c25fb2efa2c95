/*
 * Draws a straight line between two local points by centring, rotating and stretching a child
 * sprite named "line". Setup caches the scale per unit of width and length from the sprite's
 * texture size; every setter and OnValidate then recompute the transform through UpdateLine.
 */
using UnityEngine;

/// <summary>
/// LineRendererにするとワーニングが鬱陶しいので代わりに実装しました
/// </summary>
public class SimpleLineRenderer : MonoBehaviour
{
	private SpriteRenderer	m_lineSprite		= null;
	private float			m_unitWidth;					// 幅1の時の拡縮度
	private float			m_unitHeight;					// 始点終点間の距離が1の時の拡縮度

	[SerializeField]
	private	Vector2 		m_element0		= new Vector2();
	[SerializeField]
	private Vector2 		m_element1		= new Vector2();
	[SerializeField]
	private float			m_width			= 1.0f;			// 幅

	private void Awake()
	{
		if( m_lineSprite == null )
		{
			Setup();
		}
	}

	void Setup()
	{
		m_lineSprite		= transform.FindChild( "line" ).GetComponent<SpriteRenderer>();
		// A 20-pixel-wide texture gives 5, so a width of 1 scales the sprite by 5, matching 100
		// pixels per unit.
		m_unitWidth			= 100f / m_lineSprite.sprite.texture.width;	// sprite photoshop上のpixelsPerUnit同様
		m_unitHeight		= 100f / m_lineSprite.sprite.texture.height;
	}

	/// <summary>
	/// 手動実行
	/// </summary>
	public void UpdateLine()
	{
		Vector2 _mid	= ( ( m_element0 + m_element1 ) / 2 );
		Vector2 _dir;
		float _length;
		_dir = ( m_element0 - m_element1 ).normalized;
		_length = ( m_element0 - m_element1 ).magnitude;
		// Vector2.Angle is unsigned, so the sign comes from the x order. For element0 (0,0) and
		// element1 (2,0): direction (-1,0), angle 90, sign 1, rotation 90, length 2, centre (1,0).
		int _sign = m_element0.x < m_element1.x ? 1 : -1;		// 回転方向の修正
		m_lineSprite.transform.localPosition = new Vector3( _mid.x, _mid.y, 0 );
		m_lineSprite.transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, _sign * Vector2.Angle( new Vector2( 0, 1 ), _dir ) ) );
		m_lineSprite.transform.localScale	=  new Vector3( ( m_unitWidth * m_width ), m_unitHeight * _length , 1f );
	}

	/// <summary>
	/// 始点、終点指定
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="ele">Ele.</param>
	public void SetElement( int index, Vector2 ele )
	{
		// Indices other than 0 and 1 change nothing but still redraw.
		switch( index )
		{
		case 0: m_element0 = ele; break;
		case 1: m_element1 = ele; break;
		}
		UpdateLine();
	}

	/// <summary>
	/// 幅の廣さ
	/// </summary>
	/// <param name="wid">幅</param>
	public void SetWidth( float wid )
	{
		m_width = wid;
		UpdateLine();
	}

	/// <summary>
	/// カラー指定
	/// </summary>
	public void SetColor( Color c )
	{
		m_lineSprite.color = c;
	}


	void Update () {
	
	}

	/// <summary>
	/// インスペクタで変更があるときにも動かす
	/// </summary>
	void OnValidate()
	{
		// Setup runs here too when Awake has not run yet, so editing values in the inspector can
		// redraw.
		if( m_lineSprite == null )
		{
			Setup();
		}
		UpdateLine();
	}
}
