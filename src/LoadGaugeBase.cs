/*
 * Eases a displayed value toward the target each frame and feeds it to the progress bar and a
 * percentage label. The downloading label shows only while isLoading is set and the displayed
 * value is below 1.
 */
using UnityEngine;

public class LoadGaugeBase : MonoBehaviour {
	
	//------------------------------------------------
	public bool		isLoading;
	//------------------------------------------------

	//プログレスバー
	public		AnimProgressbar	m_Progressbar;
	//パーセント
	public		UILabel			m_labelPersent;
	//ＤＬ中の表示
	public		GameObject		m_labelDownload;

	//表示用のバー値
	private		float		view_value;

	//実際の値を指定してください
	[Range(0, 1)]	public		float		value = 1.0f;

	// Use this for initialization
	void Start ()
	{
		view_value = 0.0f;
	}

	void Update()
	{
		//増え過ぎは修正( 10.0f * Time.deltaTimeぶん)
		float value_	= this.value - this.view_value;
		
		// Only upward gaps larger than 0.1*deltaTime are eased; smaller gaps and any drop snap to
		// the target. At 60 fps the lerp closes about a sixth of the remaining gap per frame.
		if( value_ > 0.01f * Time.deltaTime * 10.0f )
		{
			view_value	= Mathf.Lerp( view_value, this.value, Time.deltaTime * 10.0f );
		}
		else
		{
			view_value		= this.value;
		}
		
		//増えすぎは修正
		if( view_value > 1.0f ) view_value = 1.0f;

		m_Progressbar.value		= view_value;
		// The f2 format keeps two decimals, so 0.5 shows as 50.00%.
		m_labelPersent.text		= (100.0f * view_value).ToString("f2") + "%";

		// DL中かどうかの判定
		if(isLoading && (view_value < 1.0f ))
		{
			if(!m_labelDownload.activeSelf)
			{
				m_labelDownload.SetActive(true);
			}
		}
		else
		{
			if(m_labelDownload.activeSelf)
			{
				m_labelDownload.SetActive(false);
			}
		}
	}
}
