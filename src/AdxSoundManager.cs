/*
 * Plays sound effects, looping sounds, BGM and character voices through the CRI Atom library from
 * one persistent component, and keeps per-category volume and mute settings in PlayerPrefs. Awake
 * loads the saved settings and flags setup. The first Update then starts a coroutine that binds
 * the downloadable voice packs, registers the cue sheets and picks up the four CriAtomSource
 * components, after which IsReady turns true. Until then the play methods return null.
 * CueSheetName, IsDLVoiceData, CategoryName and m_isExsitDLVoiceCpk are indexed by the
 * CueSheetType value, so the enum and these arrays must stay in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdxSoundManager : MonoBehaviour
{
	private static readonly string SystemVoiceCpkName  = "SystemVoice000";
	private static readonly string CollaboVoiceCpkName = "CollaboVoice";

	public enum CueSheetType : int
	{
		COMMON_SE = 0,
		VOICE = 1,
		BGM = 2,
		LOCAL_VOICE = 3,
		COLLABO_VOICE = 4,
	}

	/// <summary>
	/// Each name serves both as the cue sheet name and as the base name of its .acb and .awb files.
	/// </summary>
	public static readonly string[] CueSheetName = new string[]
	{
		"Common",
		SystemVoiceCpkName,
		"BGM",
		"SystemVoiceLocal",
		CollaboVoiceCpkName
	};

	/// <summary>
	/// True marks VOICE and COLLABO_VOICE, whose sheets come from downloaded packs that must be
	/// bound before the sheet is registered; the other sheets load from local files.
	/// </summary>
	public static readonly bool[] IsDLVoiceData = new bool[]
	{
		false,
		true,
		false,
		false,
		true
	};

	/// <summary>
	/// These are the categories passed to SetCategoryVolume. VOICE and COLLABO_VOICE share "Voice",
	/// so the voice volume also governs collaboration voices.
	/// </summary>
	public static readonly string[] CategoryName = new string[]
	{
		"SE",		// CueSheetType.COMMON_SE
		"Voice",	// CueSheetType.VOICE
		"BGM",		// CueSheetType.BGM
		"VoiceLocal",		// CueSheetType.LOCAL_VOICE
		"Voice"		// CueSheetType.COLLABO_VOICE
	};

	/// <summary>
	/// Used when no saved volume exists, and by SetVolumeByDefault.
	/// </summary>
	public static readonly float DEFAULT_VOLUME = 0.7f;

	private static AdxSoundManager m_instance = null;

	public static void Finish()
	{
		if (m_instance != null) {
			GameObject.Destroy(m_instance.gameObject);
		}
	}

	public CriAtomSource CriAtomSourceBGM
	{
		get {
			return m_criAtomSourceBGM;
		}
	}

	public CriWareInitializer criWareInitializer
	{
		get {
			return m_criWareInitializer;
		}
	}

	/// <summary>
	/// Looks for an existing component in the scene before creating a new object for it. With
	/// isCreate false it returns whatever is stored, which may be null. The found or created object
	/// is kept across scene loads.
	/// </summary>
	public static AdxSoundManager GetInstance(bool isCreate = true)
	{
		if (m_instance == null) {
			if (isCreate) {
				System.Type type = typeof(AdxSoundManager);
				m_instance = (AdxSoundManager)GameObject.FindObjectOfType(type);
				if (m_instance == null) {
					string name = type.ToString();
					GameObject obj =  new GameObject(name, new System.Type[] { type });
					m_instance = obj.GetComponent<AdxSoundManager>();
					if (m_instance == null) {
						Debug.LogError("Problem during the creation of " + name, obj);
					}
				}
				if (m_instance != null) {
					GameObject.DontDestroyOnLoad(m_instance.gameObject);
				}
			}
		}
		return m_instance;
	}

	/// <summary>
	/// Called from Awake so that a second copy placed in a scene destroys its own object and stops
	/// initializing, leaving the existing singleton in charge.
	/// </summary>
	protected bool CheckInstance()
	{
		if (this == GetInstance(true)) {
			return true;
		}
		
		GameObject.Destroy(this.gameObject);
		return false;
	}

	/// <summary>
	/// Becomes true only in InitManager after binding; the four sources are assigned in the same
	/// step without a yield, so once this is true they are all set.
	/// </summary>
	public bool IsReady { get { return m_criAtom != null; } }

	void Awake()
	{
		if (CheckInstance() == false) {
			return;
		}

		// The initializer is found on a child object by name, so the hierarchy must keep that
		// child.
		m_criWareInitializer = this.transform.SafeFind("CriWareLibraryInitializer").GetComponent<CriWareInitializer>();

		InitVolume();

		// Full setup waits for the first Update, which sees this flag and starts InitManager once.
		m_isInit = true;
	}

	IEnumerator InitManager()
	{
		// Waits until every downloadable pack has been checked and, if present, bound, because
		// adding those sheets with the binder needs the bound pack.
		yield return StartCoroutine(BindVoiceData());
		
		// The CriAtom component is given its ACF path and activated only after binding has
		// finished.
		m_criAtom = this.transform.SafeFind("CRIWARE").GetComponent<CriAtom>();
		m_criAtom.acfFile = "CriSound/TheatrePJ.acf";
		m_criAtom.gameObject.SetActive(true);
		for (int i = 0; i < CueSheetName.Length; i++) {
			var cueName = CueSheetName[i];
			// A downloaded sheet is registered through the file manager's binder, and only when
			// its pack was found; a missing pack leaves that sheet unregistered. Local sheets are
			// registered from local storage.
			if (IsDLVoiceData[i]) {
				if (m_isExsitDLVoiceCpk[i]) {
					CriAtom.AddCueSheet(cueName, cueName + ".acb", cueName + ".awb", AdxFileManager.GetInstance(true).GetBinder());
				}
			}
			else {
				Utility.CriAtomAddCueSheetByLocal(cueName, cueName + ".acb", cueName + ".awb", null);
			}
		}

		// Relies on the CRIWARE object carrying at least four CriAtomSource components in this
		// order: one-shot, loop, BGM, voice.
		CriAtomSource[] tmp = this.transform.SafeFind("CRIWARE").GetComponents<CriAtomSource>();
		m_criAtomSourceOnshot = tmp[0];
		m_criAtomSourceLoop = tmp[1];
		m_criAtomSourceLoop.loop = true;
		m_criAtomSourceBGM = tmp[2];
		m_criAtomSourceBGM.loop = true;
		m_criAtomSourceVoice = tmp[3];

		// Applies the saved volumes now that the library is active.
		UpdateVolume();
	}

	/// <summary>
	/// Handles the downloadable entries one at a time. For each one it requests an existence check
	/// and yields frames until all checks finish, then records in m_isExsitDLVoiceCpk whether the
	/// pack exists. If it does, it binds the pack and yields until all binds finish. For
	/// COLLABO_VOICE the pack name gets "000" appended, giving CollaboVoice000, while the cue sheet
	/// keeps the plain name.
	/// </summary>
	IEnumerator BindVoiceData()
	{
		for (int i = 0; i < CueSheetName.Length; i++) {
			if (IsDLVoiceData[i]) {
				var cpkFileName = CueSheetName[i];
				if (cpkFileName == CollaboVoiceCpkName) {
					cpkFileName += "000";
				}

				AdxFileManager.GetInstance(true).CheckExistCpkFile(cpkFileName);
				while (!AdxFileManager.GetInstance(true).IsFinishCheckExistCpkFileAll()) {
					yield return null;
				}
				if (!AdxFileManager.GetInstance(true).IsExsitCpkFile(cpkFileName)) {
					m_isExsitDLVoiceCpk[i] = false;
					continue;
				}
				m_isExsitDLVoiceCpk[i] = true;

				AdxFileManager.GetInstance(true).BindCpkFile(cpkFileName, 0);

				while (!AdxFileManager.GetInstance(true).IsBindCpkFileAll()) {
					yield return null;
				}
			}
		}
	}

	/// <summary>
	/// Replaces the system voice sheet every time, but replaces the collaboration sheet only when
	/// master data lists at least one collaboration pack version for the time from
	/// playerBasic.now(). Afterwards every pack flag is set to true, so the company and title calls
	/// switch to downloaded voices.
	/// </summary>
	public void UpdateVoiceData()
	{
		CriAtom.RemoveCueSheet(SystemVoiceCpkName);
		CriAtom.AddCueSheet(SystemVoiceCpkName, SystemVoiceCpkName + ".acb", SystemVoiceCpkName + ".awb", AdxFileManager.GetInstance(true).GetBinder());

		var nowDate = Singleton<UserStatus>.GetInstance().playerBasic.now();
		var list = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixName(CollaboVoiceCpkName, nowDate);
		if (list.Count > 0) {
			CriAtom.RemoveCueSheet(CollaboVoiceCpkName);
			CriAtom.AddCueSheet(CollaboVoiceCpkName, CollaboVoiceCpkName + ".acb", CollaboVoiceCpkName + ".awb", AdxFileManager.GetInstance(true).GetBinder());
		}
		
		for (int i = 0; i < m_isExsitDLVoiceCpk.Length; i++) {
			m_isExsitDLVoiceCpk[i] = true;
		}
	}

	void Start()
	{
	}

	void Update()
	{
		// Clearing the list at the start of each Update limits the duplicate block in PlayAdx to a
		// single frame.
		if (limitConcurrentEnable) {
			m_playCueNameList.Clear();
		}

		// Clearing the flag before starting the coroutine keeps later frames from starting
		// InitManager again.
		if (m_isInit) {
			m_isInit = false;
			StartCoroutine(InitManager());
		}
	}

    /// <summary>
    /// Returns null when the cue name is null, when the manager is not ready, or when
    /// limitConcurrentEnable is on and the same cue already played this frame; otherwise it returns
    /// the playback handle. Only VOICE uses the voice source. Every other type, including
    /// LOCAL_VOICE, COLLABO_VOICE and BGM, goes through the loop or one-shot source, and that
    /// source's cue sheet is switched to the requested one before each play.
    /// </summary>
    public CriAtomExPlayback? PlayAdx( CueSheetType _type, string _cueName, bool isLoop = false )
    {
        if (_cueName == null)
        {
            Debug.LogError("error AdxSoundManager::PlayAdx CueName is null");
            return null;
        }

        if (IsReady)
        {
            // 1フレーム内に同じサウンドを何度も再生できないようにする
            if (limitConcurrentEnable)
            {
                if (m_playCueNameList.IndexOf(_cueName) >= 0) {
                    return null;
                }
                m_playCueNameList.Add(_cueName);
            }

            var adxSource = (_type == AdxSoundManager.CueSheetType.VOICE ? m_criAtomSourceVoice : (isLoop ? m_criAtomSourceLoop : m_criAtomSourceOnshot));
            adxSource.cueSheet = CueSheetName[(int)_type];
            var ret = adxSource.Play(_cueName);
            return ret;
        }
        return null;
    }

    /// <summary>
    /// If isContinue is true and the same cue is already preparing or playing, returns the stored
    /// handle without restarting it. Otherwise it stops the BGM source, starts the cue and
    /// remembers both the name and the handle. Example: PlayBgm("A", true) twice plays A once,
    /// while a second PlayBgm("A", false) restarts it.
    /// </summary>
    public CriAtomExPlayback? PlayBgm(string _cueName, bool isContinue)
    {
        if (_cueName == null)
        {
            Debug.LogError("error AdxSoundManager::PlayBgm CueName is null");
            return null;
        }

        if (IsReady)
        {
            var adxSource = m_criAtomSourceBGM;
            var isPlay = true;
            
            // 同じBGM再生でisContinueがtrueの場合、BGMをリスタートさせない
            if (isContinue && m_currentBgmName == _cueName && IsPlayBgm()) {
                isPlay = false;
            }
            
            if (isPlay) {
                m_currentBgmName = _cueName;
                adxSource.cueSheet = CueSheetName[(int)AdxSoundManager.CueSheetType.BGM];
                adxSource.Stop(); //再生済みのBGM音楽があれば一度止める
                m_currentBgm = adxSource.Play(_cueName);
            }
            return m_currentBgm;
        }
        return null;
    }
    
    /// <summary>
    /// Character id 0 plays nothing. Main characters use the VOICE sheet on the voice source; all
    /// others use COLLABO_VOICE, which PlayAdx sends through the one-shot source.
    /// </summary>
    public CriAtomExPlayback? PlayVoice(int _charaId, int _voiceId, string prefix = "sv_")
    {
        if (_charaId == 0) {
            return null;
        }
        var cueName = GetVoiceCueName(_charaId, _voiceId, prefix);
        return PlayAdx(CardData.IsMainCharacterID(_charaId) ? AdxSoundManager.CueSheetType.VOICE : AdxSoundManager.CueSheetType.COLLABO_VOICE, cueName);
    }

    public static string GetVoiceCueName(int _charaId, int _voiceId, string prefix = "sv_")
	{
		// Pads the character id to at least two digits and the voice id to at least three.
		// Character 3 with voice 12 gives sv_03012; longer ids keep all their digits, so character
		// 123 with voice 12 gives sv_123012.
		return prefix + _charaId.ToString("00") + _voiceId.ToString("000");
	}

    /// <summary>
    /// Returns an empty string while nothing is preparing or playing, even if a name is still
    /// stored.
    /// </summary>
    public string GetCurrentBgmName()
    {
        if(IsReady && IsPlayBgm())
        {
            return m_currentBgmName;
        }
        return string.Empty;
    }

    /// <summary>
    /// Counting Prep as playing keeps PlayBgm from restarting a cue that is still loading.
    /// </summary>
    public bool IsPlayBgm()
    {
        switch( m_criAtomSourceBGM.status )
        {
            case CriAtomSource.Status.Prep:
            case CriAtomSource.Status.Playing:
                return true;
        }
        return false;
    }

    /// <summary>
    /// A null handle, which the play methods return on failure, counts as not playing.
    /// </summary>
    public static bool IsPlay(CriAtomExPlayback? caep)
    {
        if(caep.HasValue)
        {
            CriAtomExPlayback playback = caep.Value;
            switch( playback.status )
            {
                case CriAtomExPlayback.Status.Prep:
                case CriAtomExPlayback.Status.Playing:
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only BGM, COMMON_SE and VOICE are handled. LOCAL_VOICE and COLLABO_VOICE play through the
    /// one-shot source, so Stop(COMMON_SE) stops them together with every looping sound. Stopping
    /// BGM also clears the stored name, so the next PlayBgm with isContinue starts the track again.
    /// </summary>
    public void Stop(CueSheetType _type)
    {
        switch( _type )
        {
            case CueSheetType.BGM:
                m_criAtomSourceBGM.Stop();
                m_currentBgmName = string.Empty;
                break;
            case CueSheetType.COMMON_SE:
                m_criAtomSourceOnshot.Stop();
                m_criAtomSourceLoop.Stop();
                break;
            case CueSheetType.VOICE:
                m_criAtomSourceVoice.Stop();
                break;
        }
    }

    public void Stop()
    {
        Stop(CueSheetType.BGM);
        Stop(CueSheetType.COMMON_SE);
        Stop(CueSheetType.VOICE);
    }

    /// <summary>
    /// Reference-counts looping sounds by cue name so that several callers can share one playback.
    /// An enable plays the cue looped only when its count is absent or zero, and sets the count to
    /// 1 only if a handle came back; any further enable just adds one and returns null. A disable
    /// subtracts one and stops the stored playback when the count reaches zero or _isForce is set.
    /// Example: enable, enable, disable leaves the count at 1 and the sound playing; a second
    /// disable stops it.
    /// </summary>
    public CriAtomExPlayback? SwitchPlayAdx (CueSheetType _type, string _cueName, bool _isEnable, bool _isForce = false)
    {
        CriAtomExPlayback? ret = null;

        if (_isEnable) {
            if ( m_enableCountList.ContainsKey(_cueName) == false || m_enableCountList[_cueName] == 0)
            {
                // Plays through the singleton instance rather than through this object.
                ret = GetInstance(true).PlayAdx(_type, _cueName, true);
                if (ret != null) {
                    m_enableCountList[_cueName] = 1;
                    m_obsCriAtomExPlaybackList[_cueName] = ret.Value;
                }
            }
            else {
                m_enableCountList[_cueName] = m_enableCountList[_cueName] + 1;
            }
        }
        else {
            if ( m_enableCountList.ContainsKey(_cueName) )
            {
                m_enableCountList[_cueName] = m_enableCountList[_cueName] - 1;

                if ( m_enableCountList[_cueName] <= 0 || _isForce)
                {
                    // Resetting to 0 keeps the count from going negative, so the next enable
                    // starts the sound again.
                    m_enableCountList[_cueName] = 0;
                    m_obsCriAtomExPlaybackList[_cueName].Stop();
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// When true, PlayAdx ignores a repeated cue name within one frame; it is off by default.
    /// </summary>
    public bool limitConcurrentEnable {
        get {
            return m_limitConcurrentEnable;
        }
        set {
            m_limitConcurrentEnable = value;
        }
    }
    public static bool limitConcurrentEnableDefault {
        get {
            return false;
        }
    }

    private CriAtom                 m_criAtom;
    private CriAtomSource           m_criAtomSourceOnshot;
    private CriAtomSource           m_criAtomSourceLoop;
    private CriAtomSource           m_criAtomSourceVoice;
    private CriAtomSource           m_criAtomSourceBGM;
    /// <summary>
    /// Holds the last BGM handle, which PlayBgm returns unchanged when it keeps the current track
    /// running.
    /// </summary>
    private CriAtomExPlayback       m_currentBgm = new CriAtomExPlayback();
    private string                  m_currentBgmName; 
    private CriWareInitializer      m_criWareInitializer;
    private bool                    m_isInit;
    private bool                    m_limitConcurrentEnable = AdxSoundManager.limitConcurrentEnableDefault;

    private System.Collections.Generic.List<string> m_playCueNameList = new System.Collections.Generic.List<string>();
    /// <summary>
    /// An entry is added here only together with its playback in m_obsCriAtomExPlaybackList, so a
    /// disable for a known name always finds a handle to stop.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, int> m_enableCountList = new System.Collections.Generic.Dictionary<string, int>();
    private System.Collections.Generic.Dictionary<string, CriAtomExPlayback> m_obsCriAtomExPlaybackList = new System.Collections.Generic.Dictionary<string, CriAtomExPlayback>();

    /// <summary>
    /// Indexed by CueSheetType. Only the VOICE and COLLABO_VOICE entries are read, and they record
    /// whether the downloaded pack was found.
    /// </summary>
    private bool[] m_isExsitDLVoiceCpk = new bool[5];

    // UserDataサウンド設定保存用
    [Range(0.0f, 1.0f)]
    public float m_volumeSE = AdxSoundManager.DEFAULT_VOLUME;
    public bool m_muteSE = false;
    [Range(0.0f, 1.0f)]
    public float m_volumeVoice = AdxSoundManager.DEFAULT_VOLUME;
    public bool m_muteVoice = false;
    [Range(0.0f, 1.0f)]
    public float m_volumeBGM = AdxSoundManager.DEFAULT_VOLUME;
    public bool m_muteBGM = false;

    // サウンドファイル情報
    private class SoundFileData {
        private string fileName;
    }

    /// <summary>
    /// Falls back to a volume of 0.7 and unmuted. Mute flags are stored as ints where 1 means
    /// muted. The values reach the library only when UpdateVolume runs at the end of InitManager.
    /// </summary>
    void InitVolume()
    {
        m_volumeSE = PlayerPrefs.GetFloat("ADXSoundVolumeSE", AdxSoundManager.DEFAULT_VOLUME);
        m_volumeVoice = PlayerPrefs.GetFloat("ADXSoundVolumeVoice", AdxSoundManager.DEFAULT_VOLUME);
        m_volumeBGM = PlayerPrefs.GetFloat("ADXSoundVolumeBGM", AdxSoundManager.DEFAULT_VOLUME);
        m_muteSE = (1 == PlayerPrefs.GetInt("ADXSoundMuteSE", 0));
        m_muteVoice = (1 == PlayerPrefs.GetInt("ADXSoundMuteVoice", 0));
        m_muteBGM = (1 == PlayerPrefs.GetInt("ADXSoundMuteBGM", 0));
    }

    // プレファレンスの設定で音量設定
    public void UpdateVolume()
    {
        // The VoiceLocal category used by LOCAL_VOICE is not among the three set here.
        SetVolumeInternal(AdxSoundManager.CueSheetType.BGM, m_volumeBGM, m_muteBGM);
        SetVolumeInternal(AdxSoundManager.CueSheetType.COMMON_SE, m_volumeSE, m_muteSE);
        SetVolumeInternal(AdxSoundManager.CueSheetType.VOICE, m_volumeVoice, m_muteVoice);
    }

    // サウンド設定画面や前回の保存データに依らず、音量をデフォルト値で再生させる際に使用する
    public void SetVolumeByDefault()
    {
        // These calls also overwrite the stored fields, so a later SaveVolume would write the
        // defaults.
        SetVolumeInternal(AdxSoundManager.CueSheetType.BGM, AdxSoundManager.DEFAULT_VOLUME, false);
        SetVolumeInternal(AdxSoundManager.CueSheetType.COMMON_SE, AdxSoundManager.DEFAULT_VOLUME, false);
        SetVolumeInternal(AdxSoundManager.CueSheetType.VOICE, AdxSoundManager.DEFAULT_VOLUME, false);
    }

    void OnDestroy()
    {
    }
    
    /// <summary>
    /// Rounds the value to two decimals (0.456 becomes 45.6, then 46, then 0.46) and stores volume
    /// and mute in the matching fields for BGM, VOICE and COMMON_SE. It sends 0 to the category
    /// while muted but keeps the stored volume, so unmuting restores the earlier level.
    /// </summary>
    void SetVolumeInternal(AdxSoundManager.CueSheetType cst, float _val, bool isMute)
    {
        float val = Mathf.Round(_val * 100) / 100.0f;
        switch( cst  )
        {
            case AdxSoundManager.CueSheetType.BGM:
                m_volumeBGM = val;
                m_muteBGM = isMute;
                break;
            case AdxSoundManager.CueSheetType.VOICE:
                m_volumeVoice = val;
                m_muteVoice = isMute;
                break;
            case AdxSoundManager.CueSheetType.COMMON_SE:
                m_volumeSE = val;
                m_muteSE = isMute;
                break;
        }
        CriAtom.SetCategoryVolume(AdxSoundManager.CategoryName[(int)cst], isMute ? 0 : val);
    }
    
    /// <summary>
    /// Reads the slider that raised the current UI event, so it only works as that slider's change
    /// handler; the mute flag is left as it is.
    /// </summary>
    public void SetVolumeUISliderSE()
    {
        SetVolumeInternal(AdxSoundManager.CueSheetType.COMMON_SE, UIProgressBar.current.value, m_muteSE);
    }
    
    public void SetVolumeUISliderVoice()
    {
        SetVolumeInternal(AdxSoundManager.CueSheetType.VOICE, UIProgressBar.current.value, m_muteVoice);
    }

    public void SetVolumeUISliderBGM()
    {
        SetVolumeInternal(AdxSoundManager.CueSheetType.BGM, UIProgressBar.current.value, m_muteBGM);
    }

    /// <summary>
    /// Keeps the stored volume and takes the mute flag from the toggle that raised the current UI
    /// event.
    /// </summary>
    public void SetMuteUIToggleSE()
    {
        SetVolumeInternal(AdxSoundManager.CueSheetType.COMMON_SE, m_volumeSE, UIToggle.current.value);
    }

    public void SetMuteUIToggleVoice()
    {
        SetVolumeInternal(AdxSoundManager.CueSheetType.VOICE, m_volumeVoice, UIToggle.current.value);
    }

    public void SetMuteUIToggleBGM()
    {
        SetVolumeInternal(AdxSoundManager.CueSheetType.BGM, m_volumeBGM, UIToggle.current.value);
    }

    /// <summary>
    /// Settings are written only here, and PlayerPrefs.Save flushes them to storage. Slider and
    /// toggle changes are lost on restart unless this is called.
    /// </summary>
    public void SaveVolume()
    {
        PlayerPrefs.SetFloat("ADXSoundVolumeSE", m_volumeSE);
        PlayerPrefs.SetFloat("ADXSoundVolumeVoice", m_volumeVoice);
        PlayerPrefs.SetFloat("ADXSoundVolumeBGM", m_volumeBGM);
        PlayerPrefs.SetInt("ADXSoundMuteSE", (m_muteSE ? 1 : 0));
        PlayerPrefs.SetInt("ADXSoundMuteVoice", (m_muteVoice ? 1 : 0));
        PlayerPrefs.SetInt("ADXSoundMuteBGM", (m_muteBGM ? 1 : 0));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Index 1 is the VOICE pack flag. If that pack was found, a random character id from 1 to 7
    /// says voice 2, because Random.Range excludes its int upper bound. Otherwise the local cue
    /// plays whose name matches what GetVoiceCueName gives for character 1, voice 2.
    /// </summary>
    public void PlayVoiceByCompanyCall()
    {
        if (m_isExsitDLVoiceCpk[1]) {
            var charaId = UnityEngine.Random.Range(1, 8);
            PlayVoice(charaId, 2, "sv_");
        }
        else {
            PlayAdx(CueSheetType.LOCAL_VOICE, "sv_01002");
        }
    }

    /// <summary>
    /// Makes the same choice as PlayVoiceByCompanyCall, but with voice 1.
    /// </summary>
    public void PlayVoiceByTitleCall()
    {
        if (m_isExsitDLVoiceCpk[1]) {
            var charaId = UnityEngine.Random.Range(1, 8);
            PlayVoice(charaId, 1, "sv_");
        }
        else {
            PlayAdx(CueSheetType.LOCAL_VOICE, "sv_01001");
        }
    }
}
