/*
 * Exposes BGM, SE and voice sliders and their named handlers for the home screen's sound settings.
 */
using UnityEngine;

public class MenuHomeSoundSetting : MonoBehaviour {
	// Settings
	public UISlider	SliderBGM;
	public UISlider	SliderSE;
	public UISlider	SliderVOICE;

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	public void SetVolumeUISliderBGM()
	{
	}
	
	public void SetVolumeUISliderSE()
	{
	}
	
	public void SetVolumeUISliderVOICE()
	{
	}
}
