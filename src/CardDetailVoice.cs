/*
 * Shows and plays the voice samples of one card in a three-tab panel: solo main voice, solo sub
 * voice and skill voice. Setup loads the card's master and pictorial data, splits the performance
 * musical groups into those of the card's own series and the others, and records for each tab
 * whether a voice exists and may be played. UpdateFrame draws the tab chosen through OnSwitchTab
 * from that state. OnClickSoloVoice starts a coroutine for the current tab that lowers the BGM,
 * plays the voice, waits until the playback is removed and then restores the volume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rhythm;
using static MasterData;

public class CardDetailVoice : MonoBehaviour
{
	/// <summary>
	/// These values double as tab indices: m_currentTabIndex from the tab manager is switched on
	/// and used to index m_voiceEnable, and Max sizes that array.
	/// </summary>
	private enum VoiceType : int
	{
		SoloMain = 0,
		SoloSub,
		Skill,
		Max,
	}

	// Hard Code
	private enum EnableType : int
	{
		NoVoice = 0,	// 無し（再生不可)
		PlayOK,			// 再生OK
		PlayNG,			// 再生NG
	}

	/// <summary>
	/// Allocated in Setup. UpdateFrame reads it only while isCardEnable holds, and only Setup can
	/// make that true, so it is never read while still null.
	/// </summary>
	private EnableType[] m_voiceEnable = null;	// VoiceType分
#region SerializedField
	[SerializeField]
	public GameObject cpkSceneBindManagerPrefab;
#endregion SerializedField
	private CpkSceneBindManager m_cpkSceneBindManager = null;
	private CriAtomSource m_soloVoiceAtomSource;

	private MasterData.CardMst m_cardMst = null;
	private CardData m_cardPictorialData = null;
	/// <summary>
	/// Groups of the card's own series, filled by Setup. PlaySoloVoice plays from the first entry
	/// and UpdateFrameSub lists all of them.
	/// </summary>
	private List<MasterData.PerformMusicalGroup> m_musicalGroupList = new List<MasterData.PerformMusicalGroup>();
	private PerformMusicalGroup m_subMusicalGroup = null;

	private TabButtonManager m_tabButtonManager = null;
	private int m_currentTabIndex = 0;
	private VoiceFrame m_voiceFrameGui = null;
	private GameObject m_nothingFrameGui = null;

	void CreateCpkSceneBindManager()
	{
		// The manager is looked up by object name, and a new instance is renamed to that name, so
		// repeated calls reuse one object instead of creating duplicates. Setup calls this again,
		// so a manager destroyed since Awake is recreated.
		var obj = GameObject.Find( "CpkSceneBindManager" );
		if( obj == null )
		{
			obj = Instantiate( cpkSceneBindManagerPrefab ) as GameObject;
			obj.transform.name = "CpkSceneBindManager";
		}
		m_cpkSceneBindManager = obj.GetComponent<CpkSceneBindManager>();
	}

	void Awake()
	{
		CreateCpkSceneBindManager();

		m_soloVoiceAtomSource = this.GetComponent<CriAtomSource>();

		m_tabButtonManager = transform.FindChild("PanelTab/ContainerTabs").GetComponent<TabButtonManager>();
		m_tabButtonManager.switchEvent = OnSwitchTab;

		m_voiceFrameGui = new VoiceFrame(transform.FindChild("VoiceFrame0"));
		m_nothingFrameGui = transform.FindChild("NothingFrame").gameObject;
	}

	private bool isCardEnable
	{
		get
		{
			// Setup nulls both fields for cards it rejects, so this one check also excludes cards
			// that are neither main nor collaboration characters.
			return (this.m_cardMst != null && this.m_cardPictorialData != null);
		}
	}

	/// <summary>
	/// カード情報の初期化（タブの再構築）
	/// </summary>
	public void Setup( int cardMstId )
	{
		CreateCpkSceneBindManager();

		m_cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(cardMstId);
		m_cardPictorialData = Singleton<UserStatus>.GetInstance().GetCardPictorial(cardMstId);
		m_musicalGroupList.Clear();

		m_voiceEnable = new EnableType[(int)VoiceType.Max];

		if( isCardEnable && ( m_cardPictorialData.isMainCharacter || m_cardPictorialData.isCollaboCharacter ) )
		{
			// チャンネル（楽曲番号）
			Hashtable pmgTable = Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroupList();
			// Example: for a card of series 3 and groups of series 3 and 5, the series-3 group
			// joins m_musicalGroupList and sets SoloMain to PlayOK if the card is awakened,
			// otherwise PlayNG. The series-5 group becomes m_subMusicalGroup and sets SoloSub to
			// PlayOK. With no group of another series, SoloSub stays NoVoice, and when there are
			// several, the last one visited wins.
			foreach( DictionaryEntry pair in pmgTable )
			{
				MasterData.PerformMusicalGroup pmg = (MasterData.PerformMusicalGroup)pair.Value;
				if( pmg.series_mst_id == m_cardMst.series_mst_id )
				{
					m_voiceEnable[(int)VoiceType.SoloMain] = (m_cardPictorialData.isAlreadyAwake)? EnableType.PlayOK: EnableType.PlayNG;
					m_musicalGroupList.Add(pmg);
				}
				else
				{
					m_voiceEnable[(int)VoiceType.SoloSub] = EnableType.PlayOK;
					m_subMusicalGroup = pmg;
				}
			}

			// スキル
			if( m_cardPictorialData.isSkillEnable )
			{
				// Without an enabled skill the tab stays at NoVoice, the default of the fresh
				// array.
				m_voiceEnable[(int)VoiceType.Skill] = (m_cardPictorialData.isTestPlaySkillVoiceMain)? EnableType.PlayOK: EnableType.PlayNG;
			}
		}
		else
		{
			// 非対応カード
			m_cardMst = null;
			m_cardPictorialData = null;
		}
		UpdateFrame(m_currentTabIndex);
	}

	// スキル時の処理
	private IEnumerator PlaySkillVoice()
	{
		if( isCardEnable && m_cardPictorialData.isSkillEnable )
		{
			// スキルボイス再生
			int voiceId = RhythmSkillController.EffectType2VoiceId( m_cardPictorialData.skill[0].type );

			// BGMを下げる
			float tmpVolume = AdxSoundManager.GetInstance(true).m_volumeBGM;
			// The BGM drops to 0.1 while the voice plays. The saved value is restored after the
			// wait, and at once when PlayVoice returns no playback.
			AdxSoundManager.GetInstance(true).m_volumeBGM = 0.1f;
			AdxSoundManager.GetInstance(true).UpdateVolume();

			var promise = AdxSoundManager.GetInstance(true).PlayVoice( m_cardMst.character_mst_id, voiceId, "sv_" );

			if( promise != null )
			{
				// 音声再生が終わるまで待つ
				while( promise.Value.GetStatus() != CriAtomExPlayback.Status.Removed )
				{
					yield return null;
				}
			}

			// 元の音量に戻す
			AdxSoundManager.GetInstance(true).m_volumeBGM = tmpVolume;
			AdxSoundManager.GetInstance(true).UpdateVolume();
		}
	}

	/// <summary>
	/// ソロボイス(BTN)ダイアログ
	/// </summary>
	public void OnClickSoloVoice()
	{
		// Enable state is not checked here; for a PlayNG tab, UpdateFrame has already disabled the
		// button collider. An index outside the three tabs does nothing.
		switch( this.m_currentTabIndex )
		{
			case (int)VoiceType.SoloMain:
				StartCoroutine( PlaySoloVoice(true) );
				break;
			case (int)VoiceType.SoloSub:
				StartCoroutine( PlaySoloVoice(false) );
				break;
			case (int)VoiceType.Skill:
				StartCoroutine( PlaySkillVoice() );
				break;
		}
	}

	void OnSwitchTab( int index )
	{
		m_currentTabIndex = index;
		UpdateFrame(m_currentTabIndex);
	}

	void UpdateFrame(int index)
	{
		// Same condition as in Setup, so the voice frame and tabs show only for accepted cards;
		// otherwise the nothing frame is shown instead.
		if( isCardEnable && ( m_cardPictorialData.isMainCharacter || m_cardPictorialData.isCollaboCharacter ) )
		{
			this.m_voiceFrameGui.m_root.SetActive(true);
			m_tabButtonManager.gameObject.SetActive(true);
			m_nothingFrameGui.SetActive(false);

			// PlayOK and PlayNG both show the enabled frame with its labels. They differ in
			// whether the button collider takes clicks, in the icon sprite and in the ButtonOption
			// overlay. NoVoice shows the disabled frame and leaves the labels untouched.
			if( this.m_voiceEnable[m_currentTabIndex] == EnableType.PlayOK )
			{
				this.m_voiceFrameGui.m_EnableFrame.SetActive(true);
				this.m_voiceFrameGui.m_DisableFrame.SetActive(false);
				this.m_voiceFrameGui.m_ButtonImage.transform.parent.collider.enabled = true;
				this.m_voiceFrameGui.m_ButtonImage.spriteName = "tension_button_icon_on";
				this.m_voiceFrameGui.m_ButtonOption.gameObject.SetActive(false);
				UpdateFrameSub(index);

			}
			else if( this.m_voiceEnable[m_currentTabIndex] == EnableType.PlayNG )
			{
				this.m_voiceFrameGui.m_EnableFrame.SetActive(true);
				this.m_voiceFrameGui.m_DisableFrame.SetActive(false);
				this.m_voiceFrameGui.m_ButtonImage.transform.parent.collider.enabled = false;
				this.m_voiceFrameGui.m_ButtonImage.spriteName = "tension_button_icon_off";
				this.m_voiceFrameGui.m_ButtonOption.gameObject.SetActive(true);
				UpdateFrameSub(index);
			}
			else
			{
				this.m_voiceFrameGui.m_EnableFrame.SetActive(false);
				this.m_voiceFrameGui.m_DisableFrame.SetActive(true);
			}
		}
		else
		{
			this.m_voiceFrameGui.m_root.SetActive(false);
			m_tabButtonManager.gameObject.SetActive(false);
			m_nothingFrameGui.SetActive(true);
		}
	}

	void UpdateFrameSub(int index)
	{
		if( isCardEnable )
		{
			switch( (VoiceType)index )
			{
				case VoiceType.SoloMain:
				{
					m_voiceFrameGui.m_Label[0].text = "発生する楽曲\n";
					// Builds one line per group: a full-width space, a bracketed kind when the
					// group's perform master has type 1, 2 or 3, then the group name. A missing
					// master or any other type gives just the space and the name.
					for( int idx = 0; idx < m_musicalGroupList.Count; ++idx )
					{
						string musical_group_name = "　";
						PerformMst pm = UserStatus.GetMusicalMstByGroupID(this.m_musicalGroupList[idx].group_mst_id);
						if(pm != null)
						{
							switch(pm.type)
							{
								case 1:
								musical_group_name += "【通常演目】";
								break;
								case 2:
								musical_group_name += "【特別演目】";
								break;
								case 3:
								musical_group_name += "【イベント演目】";
								break;
							}
						}
						
						musical_group_name += m_musicalGroupList[idx].name;
						musical_group_name += "\n";
						m_voiceFrameGui.m_Label[0].text += musical_group_name;
						m_voiceFrameGui.m_Label[1].text = "試聴可能条件\n　キャストを覚醒させる";
					}
				}
				break;

				case VoiceType.SoloSub:
				{
					m_voiceFrameGui.m_Label[0].text = "発生する楽曲";
					m_voiceFrameGui.m_Label[0].text += "\n";
					m_voiceFrameGui.m_Label[0].text += "　";
					// The wording depends on whether the card has any group of its own series,
					// that is, whether SoloMain is anything other than NoVoice.
					m_voiceFrameGui.m_Label[0].text += (m_voiceEnable[(int)VoiceType.SoloMain] != EnableType.NoVoice)? "ソロボイス①以外の楽曲": "全ての楽曲";
					m_voiceFrameGui.m_Label[1].text = "試聴可能条件\n　キャストを入手する";
				}
				break;

				case VoiceType.Skill:
				{
					m_voiceFrameGui.m_Label[0].text = "スキル名\n　";
					m_voiceFrameGui.m_Label[0].text += m_cardPictorialData.skill[0].name;
					m_voiceFrameGui.m_Label[1].text = "試聴可能条件\n　キャストを覚醒させる\n　またはキャストをレベルＭＡＸにする";
				}
				break;
			}
		}
	}

	/// <summary>
	/// ソロボイスの再生
	/// </summary>
	private IEnumerator PlaySoloVoice( bool isMain )
	{
		// 再生条件のチェック。Status_Voice_Confirmationでチェック済み。
		if( isCardEnable )
		{
			// As in the musical: a song of the card's own series plays its MC group's voice, any
			// other song its MC group's sub voice; the voice id also names the cue sheet.
			PerformMusicalGroup pmg = isMain ? m_musicalGroupList[0] : m_subMusicalGroup;
			PerformMcGroup mcGroup = Singleton<MasterStatus>.GetInstance().GetPerformMcGroupMst( pmg.mc_group_mst_id );
			int voiceId = isMain ? mcGroup.mc_voice_id : mcGroup.mc_voice_sub_id;

			// Example: voice id 12 gives cue sheet "SoloVoice12", which is added from
			// "SoloVoice12.acb" and "SoloVoice12.awb".
			string cueName = "SoloVoice" + voiceId.ToString();

			// ボイスキューシートをバインド
			m_cpkSceneBindManager.RequestBind( cueName );
			// The cue sheet is added only after the bind manager reports every requested bind
			// finished, so the coroutine polls it once per frame.
			while( !m_cpkSceneBindManager.IsBindCpkFileAll() )
			{
				yield return null;
			}

			// ボイスキューシートを登録する
			CriAtom.AddCueSheet( cueName, cueName+".acb", cueName+".awb", AdxFileManager.GetInstance(true).GetBinder() );

			// 対象のキューを再生する
			m_soloVoiceAtomSource.cueSheet = cueName;
			m_soloVoiceAtomSource.cueName = AdxSoundManager.GetVoiceCueName( m_cardMst.character_mst_id, voiceId, "sv_" );

			// BGMを下げる
			float tmpVolume = AdxSoundManager.GetInstance(true).m_volumeBGM;
			AdxSoundManager.GetInstance(true).m_volumeBGM = 0.1f;
			AdxSoundManager.GetInstance(true).UpdateVolume();
			
			// The playback handle is polled each frame, and the BGM is restored only once its
			// status reports Removed.
			var caep = m_soloVoiceAtomSource.Play();

			// 音声再生が終わるまで待つ
			while( caep.GetStatus() != CriAtomExPlayback.Status.Removed )
			{
				yield return null;
			}
			
			// 元の音量に戻す
			AdxSoundManager.GetInstance(true).m_volumeBGM = tmpVolume;
			AdxSoundManager.GetInstance(true).UpdateVolume();
		}

		yield return null;
	}

	private class VoiceFrame
	{
		public GameObject m_root;
		public GameObject m_EnableFrame;
		public GameObject m_DisableFrame;

		public UISprite m_ButtonImage;
		public UISprite m_ButtonOption;
		public UILabel[] m_Label = new UILabel[2];

		public VoiceFrame(Transform tr)
		{
			m_root = tr.gameObject;

			m_EnableFrame = tr.FindChild("EnableFrame").gameObject;
			m_DisableFrame = tr.FindChild("DisableFrame").gameObject;

			// The parent of this sprite carries the collider that UpdateFrame enables or disables.
			m_ButtonImage = tr.FindChild("EnableFrame/Button/ButtonImage").GetComponent<UISprite>();
			m_ButtonOption = tr.FindChild("EnableFrame/Button/ButtonImage/ButtonOption").GetComponent<UISprite>();

			m_Label[0] = tr.FindChild("EnableFrame/Label01").GetComponent<UILabel>();
			m_Label[1] = tr.FindChild("EnableFrame/Label02").GetComponent<UILabel>();
		}
	}
}
