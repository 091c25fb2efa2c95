/*
 * Maps the current slider position to an integer from Min to Max and writes it to the label, in
 * red at Min when MinTextRed is set.
 */
using UnityEngine;

/// <summary>
/// SliderIntValue.
/// UIProgressBar Int型バージョン
/// </summary>
public class SliderIntValue : MonoBehaviour
{
	public int	Min = 0;
	public int	Max = 100;
	public UILabel label;
	public bool MinTextRed;
	[HideInInspector]
	public int	Value;
	[HideInInspector]
	public float SliderValue;	// 0.0f～1.0f

	void Awake()
	{
	}

	public void OnSliderChange()
	{
		SliderValue = UIProgressBar.current.value;

		// The cast truncates, so Min 0, Max 100 and 0.456 give 45.
		Value = Min + (int)((Max-Min)*SliderValue);

		if( Value < Min ) Value = Min;
		if( Value > Max ) Value = Max;

		if( label != null ) {
			if( MinTextRed && Value == Min ) {
				//赤字表示
				label.text = "[FF0000]"+Value.ToString();
			}else{
				label.text = Value.ToString();
			}
		}
	}
}
