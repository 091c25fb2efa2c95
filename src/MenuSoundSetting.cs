/*
 * Each time the panel is enabled, copies the sound manager's volume and mute values into three
 * sliders and three toggles. It wires each control to a handler on the manager, named by string,
 * so later changes go straight to the manager. It also plays test sounds and can restore the
 * default volumes.
 */
using UnityEngine;

public class MenuSoundSetting : MonoBehaviour {
	// Settings
	public UISlider	SliderBGM;
	public UISlider	SliderSE;
	public UISlider	SliderVoice;
	public UIToggle	ToggleBGM;
	public UIToggle	ToggleSE;
	public UIToggle	ToggleVoice;

	void OnEnable()
	{
		UpdateGui();
	}

	void UpdateGui()
	{
		// AdxSoundManager
		AdxSoundManager adx = AdxSoundManager.GetInstance(true);
		
		// Bgm
		EventDelegate eveBgmSlider = new EventDelegate();
		SliderBGM.value = adx.m_volumeBGM;
		eveBgmSlider.Set(adx, "SetVolumeUISliderBGM");
		EventDelegate.Add(SliderBGM.onChange, eveBgmSlider);
		
		ToggleBGM.value = adx.m_muteBGM;
		EventDelegate eveBgmToggle = new EventDelegate();
		eveBgmToggle.Set(adx, "SetMuteUIToggleBGM");
		EventDelegate.Add(ToggleBGM.onChange, eveBgmToggle);
		
		// Se
		EventDelegate eveSeSlider = new EventDelegate ();
		SliderSE.value = adx.m_volumeSE;
		eveSeSlider.Set(adx, "SetVolumeUISliderSE");
		EventDelegate.Add(SliderSE.onChange, eveSeSlider);
		
		ToggleSE.value = adx.m_muteSE;
		EventDelegate eveSeToggle = new EventDelegate();
		eveSeToggle.Set(adx, "SetMuteUIToggleSE");
		EventDelegate.Add(ToggleSE.onChange, eveSeToggle);
		
		// Voice
		EventDelegate eveVoiceSlider = new EventDelegate ();
		SliderVoice.value = adx.m_volumeVoice;
		eveVoiceSlider.Set(adx, "SetVolumeUISliderVoice");
		EventDelegate.Add(SliderVoice.onChange, eveVoiceSlider);
		
		ToggleVoice.value = adx.m_muteVoice;
		EventDelegate eveVoiceToggle = new EventDelegate();
		eveVoiceToggle.Set(adx, "SetMuteUIToggleVoice");
		EventDelegate.Add(ToggleVoice.onChange, eveVoiceToggle);

		// キャラクターID（１〜７）
		voiceCharaId = (int)Random.Range(1,8);
	}

	int voiceCharaId = 1;
	public void OnClickTestSound()
	{
		// The id is the number after the "ScrollBar" prefix in the button's parent name, so
		// "ScrollBar2" gives 2. A non-numeric suffix makes int.Parse throw.
		int id = int.Parse(UIButtonCustom.current.transform.parent.name.Substring("ScrollBar".Length));

		// Only id 1 (the SE test cue) and id 2 (a voice line, played after the current voice
		// stops) do anything; other ids are ignored.
		switch(id) {
			// SE
			case 1: AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE , "yt_38", false);	break;
			// Voice
			case 2: AdxSoundManager.GetInstance(true).Stop(AdxSoundManager.CueSheetType.VOICE); AdxSoundManager.GetInstance(true).PlayVoice(voiceCharaId, 1, "sv_"); break;
		}
	}

	void OnDisable()
	{
	}

	public void ResetVolume ()
	{
		AdxSoundManager adx = AdxSoundManager.GetInstance(true);
		adx.SetVolumeByDefault();
		// Refreshes the controls so they show the defaults just restored.
		UpdateGui();
	}
}
