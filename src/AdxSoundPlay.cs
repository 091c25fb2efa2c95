/*
 * Plays one configured cue from the shared sound manager when the object wakes, is enabled or is
 * clicked, depending on which flags are set. Play does nothing while the cue name is empty or the
 * manager is not ready.
 */
using UnityEngine;

public class AdxSoundPlay : MonoBehaviour
{
	public bool playOnAwake;
	public bool playOnEnable;
	public bool playOnClick;

	public AdxSoundManager.CueSheetType adxCueSheet;

	public string adxCueName = string.Empty;

	public CriAtomExPlayback? m_CriAtomExPlayback;

	private void Awake()
	{
		if ( playOnAwake ) {
			Play();
		}
	}

	private void OnEnable()
	{
		if ( playOnEnable ) {
			Play();
		}
	}
	
	public void OnClick()
	{
		if ( playOnClick ) {
			Play();
		}
	}

	public void Play()
	{
		if( adxCueName != string.Empty && AdxSoundManager.GetInstance(true).IsReady)
		{
			if( adxCueSheet == AdxSoundManager.CueSheetType.BGM )
			{
                // BGM is requested with isContinue set, so a track that is already playing is not
                // restarted.
                m_CriAtomExPlayback = AdxSoundManager.GetInstance(true).PlayBgm( adxCueName, true );
			}
			else
			{
				m_CriAtomExPlayback = AdxSoundManager.GetInstance(true).PlayAdx( adxCueSheet , adxCueName );
			}
		}
	}
}
