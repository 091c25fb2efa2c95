using UnityEngine;
using System.Collections;
using System;

public class TitleController : MenuBase
{
	private enum STEP : int
	{
		NO = 0,
		LOGO,
		MAIN,
		DATA_DOWNLOAD_WAIT_REQUEST,
		DATA_DOWNLOAD_WAIT_EXIST,
		DATA_DOWNLOAD_WAIT_BIND,
		DATA_DOWNLOAD,
		DATA_DOWNLOAD_END,
		END_WAIT_REQUEST,
		END_WAIT_REQUEST_END,
		END,
		MAX,
	};

	public GameObject		m_goBg;
	public GameObject		m_goLogo;
	public GameObject		m_goMain;
	public GameObject		m_goMainNewuserTop;
	public GameObject		m_goMainTop;
	public GameObject		m_goMainBtns;
	public GameObject		m_goMainLogos;
	public GameObject		m_goConnect;
	public Animation		m_LogoAnim;
	public Animation		m_MainAnim;
	public WebViewWindow	m_webview;
	public DownloadDispMain	m_downloadDisp;
	public GameObject		m_TitleDialogBase;
	public SystemDialogBase m_TakeoverSelect;
	public SystemDialogBase m_TakeoverIssue;
	public SystemDialogBase m_TakeoverInput;
	public SystemDialogBase m_TakeoverMigrated;
	public SystemDialogBase m_TakeoverFinish;
	public SystemDialogBase m_CleanCache;
	public UILabel			m_VersionLabel;

	NoahBannerUtility m_noahBanner = new NoahBannerUtility();

	static bool m_isLogoDisp = true;
	bool m_isRequestMasterData;
	bool m_isRequestPnote;
	static bool m_isMentenanceMode;
	static bool m_skipTitleMain;

	public UIMasterController m_uIMasterController;

	TitleController.STEP	m_step;
	float m_stepTime;
	bool m_bOpenMenteWeb;
	static bool m_bTakeOverError;

	public static void SetMentenanceMode()
	{
		m_isMentenanceMode = true;
	}

	public static void SetSkipTitleMain()
	{
		m_skipTitleMain = true;
	}

	void Awake()
	{
		m_step = STEP.NO;
		m_isDecide = false;
		Boot.DebugInit (false);
		m_VersionLabel.text = "ver " + Ralnezo.ServerConnector.GetGameVersion();
	}
	
	void Start()
	{
		m_goLogo.SetActive(false);
		m_goMain.SetActive(false);

		Transform transCameraMask = AdxSoundManager.GetInstance().transform.FindChild("MaskCamera");
		if( transCameraMask != null )
		{
			transCameraMask.gameObject.GetSafeComponent<LetterBoxMask>().SetClearFlagColor();
		}

		m_goConnect.SetActive(false);

		m_noahBanner.BannerType = NoahUnity.Noah.BannerSize.BANNER_468x60;
		m_noahBanner.BannerEffect = NoahUnity.Noah.BannerEffect.RESPONSIVE_COMPACT;
		m_noahBanner.Pivot = NoahBannerUtility.PivotAlignment.TopRight;
		m_noahBanner.OffsetPos = new Vector2(0f, 0f);

		if(m_skipTitleMain)
		{
			m_step = STEP.DATA_DOWNLOAD_WAIT_REQUEST;
			m_isDecide = true;
			m_stepTime = 0f;
			m_goMainNewuserTop.SetActive(false);
			m_goMainTop.SetActive(false);
			m_goMainBtns.SetActive(false);
			m_skipTitleMain = false;
		}
	}

	void Update()
	{
		if(Singleton<UserStatus>.GetInstance().sKey == null && !m_isMentenanceMode)
		{
			return;
		}

		switch(m_step)
		{
		case STEP.NO:
			
			if(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				return;
			}
			if (!m_isMentenanceMode) {
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(true, true);
			}
			m_isRequestMasterData = false;
			m_isRequestPnote = false;
			m_goBg.SetActive(true);
			if(m_isLogoDisp)
			{
				AdxSoundManager.GetInstance().PlayVoiceByCompanyCall();
				m_goLogo.SetActive(true);
				m_step = STEP.LOGO;
			}
			else
			{
				m_goMain.SetActive(true);
				m_step = STEP.MAIN;
				m_noahBanner.enableBanner();
			}
			m_stepTime = 0f;
			break;

		case STEP.LOGO:
			if( !m_isMentenanceMode && !m_isRequestPnote && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() )
			{
				pNoteSupport.pNotePushAprove(Singleton<UserStatus>.GetInstance().playerBasic.publicId.ToString(),Singleton<UserStatus>.GetInstance().lKey.uuid);
				m_isRequestPnote = true;
			}
			if( !m_LogoAnim.isPlaying )
			{
				SetSkipLogo();
			}
			break;

		case STEP.MAIN:
			if(m_isMentenanceMode && !m_MainAnim.isPlaying)
			{
				OpenMentenanceWeb();
			}
			if(!m_isMentenanceMode && !m_isRequestPnote && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				pNoteSupport.pNotePushAprove(Singleton<UserStatus>.GetInstance().playerBasic.publicId.ToString(),Singleton<UserStatus>.GetInstance().lKey.uuid);
				m_isRequestPnote = true;
			}
			if(!m_goMainLogos.activeSelf && !m_MainAnim.isPlaying)
			{
				m_goMainLogos.SetActive(true);
				AdxSoundManager.GetInstance().PlayVoiceByTitleCall();
			}
			if(!m_isMentenanceMode && !m_isRequestMasterData && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() && !m_MainAnim.isPlaying)
			{
				m_uIMasterController.SetupMasterData();
				m_isRequestMasterData = true;
			}
			if(!m_isMentenanceMode && !m_goMainBtns.activeSelf && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() && m_uIMasterController.IsSetupComplete && !m_MainAnim.isPlaying)
			{
				m_goMainBtns.SetActive(true);
				if(Singleton<UserStatus>.GetInstance().GetNowTutorialMain() != PlayerData.TutorialMainID.NONE)
				{
					m_goMainTop.SetActive(true);	
				}
				else
				{
					m_goMainNewuserTop.SetActive(true);
				}
				CheckAssetbundleVersion();
			}

			if(m_goMainTop.activeSelf || m_goMainNewuserTop.activeSelf)
			{
				if(	!m_webview.gameObject.activeSelf &&
				   	!m_CleanCache.gameObject.activeSelf &&
				   	!m_TakeoverSelect.gameObject.activeSelf &&
					!m_TakeoverIssue.gameObject.activeSelf &&
					!m_TakeoverInput.gameObject.activeSelf &&
					!m_TakeoverMigrated.gameObject.activeSelf &&
					!m_TakeoverFinish.gameObject.activeSelf )
				{
					EscClickerNGUI.CheckAbort();
				}
			}
			break;

		case STEP.DATA_DOWNLOAD_WAIT_REQUEST:
			if(!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				AdxFileManager.GetInstance().UpdateStageTable();

				if(!Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN007))
				{
					AdxFileManager.GetInstance().CheckExistCpkListMaster(AdxFileManager.STAGE.TUTORIAL);
				}
				else
				{
					AdxFileManager.GetInstance().CheckExistCpkListMaster(AdxFileManager.STAGE.COMMON);
				}
				m_step = STEP.DATA_DOWNLOAD_WAIT_EXIST;
			}
			break;
		case STEP.DATA_DOWNLOAD_WAIT_EXIST:
			if(AdxFileManager.GetInstance().IsFinishCheckExistCpkFileAll())
			{
				if(!Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN007))
				{
					AdxFileManager.GetInstance().BindCpkListMaster(AdxFileManager.STAGE.TUTORIAL);
				}
				else
				{
					AdxFileManager.GetInstance().BindCpkListMaster(AdxFileManager.STAGE.COMMON);
				}

				m_step = STEP.DATA_DOWNLOAD_WAIT_BIND;
			}
			break;
		case STEP.DATA_DOWNLOAD_WAIT_BIND:
			if(AdxFileManager.GetInstance().IsBindCpkFileAll())
			{
				bool bDowload = false;
				
				if(!Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN007))
				{
					bDowload = AdxFileManager.GetInstance().CheckDownLoadCpkListMaster(AdxFileManager.STAGE.TUTORIAL);
				}
				else
				{
					bDowload = AdxFileManager.GetInstance().CheckDownLoadCpkListMaster(AdxFileManager.STAGE.COMMON);
				}

				if(Singleton<UserStatus>.GetInstance().GetNowTutorialMain() == PlayerData.TutorialMainID.NONE)
				{
					MonoSingleton<RequestManager>.GetInstance().RequestPlayerCreate(2,true,false,true);
				}

				if(bDowload)
				{
					SetMainEnd();
				}
				else
				{
					SetEnd();
				}
			}
			break;

		case STEP.DATA_DOWNLOAD:
			if(m_downloadDisp.isDownloadFinish())
			{
				m_step = STEP.DATA_DOWNLOAD_END;
				m_stepTime = 0f;
				AdxFileManager.GetInstance().UnInstallCpkUnusedMaster();
			}
			break;
		case STEP.DATA_DOWNLOAD_END:
			if(m_stepTime > 1.0f && AdxFileManager.GetInstance().IsBindCpkFileAll())
			{
				SetDownloadEnd();
			}
			break;

		case STEP.END_WAIT_REQUEST:
			if(!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(true, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(true, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList(true, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestCardList(true, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(true, true, true);
				m_step = STEP.END_WAIT_REQUEST_END;
				m_stepTime = 0f;
			}
			break;

		case STEP.END_WAIT_REQUEST_END:
			if(!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				m_noahBanner.disableBanner();

				Transform transCameraMask = AdxSoundManager.GetInstance().transform.FindChild("MaskCamera");
				if( transCameraMask != null )
				{
					transCameraMask.gameObject.GetSafeComponent<LetterBoxMask>().SetClearFlagDepth();
				}

				m_step = STEP.END;
				m_stepTime = 0f;
				AdxSoundManager.GetInstance().Stop(AdxSoundManager.CueSheetType.BGM);

				Singleton<UserStatus>.GetInstance().badgeInfo.load();
				AdxSoundManager.GetInstance().UpdateVoiceData();

				if(Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN007))
				{
					Application.LoadLevel("Menu");
				}
				else
				{
					switch (Singleton<UserStatus>.GetInstance().GetNowTutorialMain()) {
					case PlayerData.TutorialMainID.NONE:
					{
						MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN001, false, true, false);
						Application.LoadLevel("TutorialNameEntry");
						break;
					}
					case PlayerData.TutorialMainID.MAIN001:
					{
						Application.LoadLevel("TutorialNameEntry");
						break;
					}
					case PlayerData.TutorialMainID.MAIN002:
					{
						Rhythm.RhythmRamData.GetInstance().tutorialType = 1;
						Application.LoadLevel("Rhythm");
						break;
					}
					case PlayerData.TutorialMainID.MAIN003:
					{
						Application.LoadLevel("TutorialStory2");
						break;
					}
					case PlayerData.TutorialMainID.MAIN004:
					{
						if(Singleton<UserStatus>.GetInstance().cardStock != null
						   && Singleton<UserStatus>.GetInstance().cardStock.Count > 0)
						{
							Application.LoadLevel("TutorialCastGachaOnly");
						}
						else
						{
							Application.LoadLevel("TutorialCastSelectOnly");
						}
						break;
					}
					case PlayerData.TutorialMainID.MAIN005:
					{
						Rhythm.RhythmRamData.GetInstance().tutorialType = 2;
						Application.LoadLevel("SelRhythm");
						break;
					}
					case PlayerData.TutorialMainID.MAIN006:
					{
						Application.LoadLevel("TutorialMenu");
						break;
					}
					}
				}
			}
			break;

		case STEP.END:
			break;
		}
		m_noahBanner.updateBanner();
		m_stepTime += Time.deltaTime;
		SetDispConnect();
	}

	public void SetSkipLogo()
	{
		if( m_step == STEP.LOGO )
		{
			SetFadeOut(m_goLogo, null, 0.2f);
			m_goMain.SetActive(true);
			m_step = STEP.MAIN;
			m_isLogoDisp = false;
			m_stepTime = 0f;
			m_noahBanner.enableBanner();
		}
	}

	public void SetSkipMain()
	{
		if(!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() && m_step == STEP.MAIN )
		{
			m_step = STEP.DATA_DOWNLOAD_WAIT_REQUEST;
			m_isDecide = true;
			m_stepTime = 0f;
			m_goMainNewuserTop.SetActive(false);
			m_goMainTop.SetActive(false);
			m_goMainBtns.SetActive(false);
			m_noahBanner.disableBanner();
		}
	}

	public void OnClickOpenTerms()
	{
		if(m_isDecide)
		{
			return;
		}

		m_webview.OpenURL("http://terms.example/sp/rule/", true, false);
	}

	public void ChangeMentenanceMode()
	{
		SetMentenanceMode ();
		if(m_step != STEP.LOGO && m_step != STEP.NO)
		{
			m_step = STEP.NO;
		}
	}

	public bool IsOpenMentenanceWeb()
	{
		return m_bOpenMenteWeb;
	}


	void OpenMentenanceWeb()
	{
		if(!m_bOpenMenteWeb)
		{
			string url = "contents/web/maintenance.html";
#if UNITY_EDITOR
			url = "Assets/StreamingAssets/" + url;
#endif
			m_webview.OpenURL(url, false, false);
			m_webview.SetCloseCallback(CloseMentenanceWeb);
			m_bOpenMenteWeb = true;
		}
	}

	public void CloseMentenanceWeb()
	{
		m_bOpenMenteWeb = false;
		m_isMentenanceMode = false;
		MonoSingleton<RequestManager>.GetInstance().SetSceneBoot ();
	}

	private void CheckAssetbundleVersion()
	{
		int savedAssetVersion = PlayerPrefs.GetInt("CleanAssetbundleVersion", 0);
		
		if(Singleton<UserStatus>.GetInstance ().playerBasic != null)
		{
			int currentAssetVersion = Singleton<UserStatus>.GetInstance ().playerBasic.assetVersion;
			if( currentAssetVersion > savedAssetVersion )
			{
				Resources.UnloadUnusedAssets();
				Caching.CleanCache();
				PlayerPrefs.SetInt ("CleanAssetbundleVersion", currentAssetVersion);
			}
		}
	}

	public void OnClickCleanCache()
	{
		if(m_isDecide)
		{
			return;
		}
		m_TitleDialogBase.SetActive (true);
		m_CleanCache.Open (this.CloseCleanCacheDelegate);
		m_isDecide = true;
	}
	
	public void CloseCleanCacheDelegate()
	{
		switch (m_CleanCache.GetClickBtnName ())
		{
		case "DecideBtn" :
			AssetbundleLoader.UnloadUnusedAssets ();
			Caching.CleanCache ();
			AdxFileManager.UnInstallCpkAll ();
			PreviewLabs.PlayerPrefs.DeleteSaveFile ();
			Singleton<MasterStatus>.GetInstance ().versionMasterList = null;

			EventDataAccessor.Utill.ClearTemporaryData ();
			Rhythm.RhythmRamData.Destroy ();
			
			String caption = "キャッシュ削除";
			String desc = "データ再構築のため、再起動します。";

			SystemDialogController.GetInstance ().Open (caption, desc);
			SystemDialogController.GetInstance ().SetBtn ("再起動",
			() =>
			{
				MonoSingleton<RequestManager>.GetInstance().SetSceneBoot();
			});

			m_TitleDialogBase.SetActive (false);

			break;
		case "CancelBtn" :
		case "CloseBtn" :
			m_TitleDialogBase.SetActive (false);
			break;
		}	
		m_isDecide = false;
	}


	public void OnClickTakeover()
	{
		if( m_step != STEP.MAIN )
		{
			return;
		}
		m_TitleDialogBase.SetActive (true);
		m_TakeoverSelect.Open (this.CloseTakeoverSelectDelegate);
	}
	
	public void CloseTakeoverSelectDelegate()
	{
		switch (m_TakeoverSelect.GetClickBtnName ())
		{
		case "IssueBtn" :
			if(!PlayerPrefs.HasKey ("TAKEOVER_DATA_TIME"))
			{
				MonoSingleton<RequestManager>.GetInstance().RequestGetTakeOverData (true, true, false);
				StartCoroutine(WaitForTakeOverIssue());
			}
			else
			{
				OpenTakeoverIssue();
			}
			break;
		case "InputBtn" :
			m_TakeoverInput.Open (this.CloseTakeoverInputDelegate);
			break;
		case "CancelBtn" :
		case "CloseBtn" :
			m_TitleDialogBase.SetActive (false);
			break;
		}	
	}
	
	public IEnumerator WaitForTakeOverIssue()
	{
		yield return MonoSingleton<RequestManager>.GetInstance().WaitForRequesting(this);
		
		if(Singleton<UserStatus>.GetInstance ().playerTakeOver != null)
		{
			PlayerPrefs.SetString ("TAKEOVER_DATA_ID", Singleton<UserStatus>.GetInstance ().playerTakeOver.takeOverId);
			PlayerPrefs.SetString ("TAKEOVER_DATA_PASS", Singleton<UserStatus>.GetInstance ().playerTakeOver.password);
			PlayerPrefs.SetString ("TAKEOVER_DATA_TIME", Singleton<UserStatus>.GetInstance ().playerTakeOver.validTime.ToString());
			PlayerPrefs.Save ();
			OpenTakeoverIssue();
		}
		else
		{
			m_TitleDialogBase.SetActive (false);
		}
	}


	void OpenTakeoverIssue()
	{
		m_TakeoverIssue.Open (this.CloseTakeoverIssueDelegate);
		string id = PlayerPrefs.GetString ("TAKEOVER_DATA_ID");
		string pass = PlayerPrefs.GetString ("TAKEOVER_DATA_PASS");
		string time = PlayerPrefs.GetString ("TAKEOVER_DATA_TIME");
		ulong validTime = System.Convert.ToUInt64(time);

		bool expired = false;
		if(Singleton<UserStatus>.GetInstance ().playerBasic != null)
		{
			ulong nowTime = (ulong)Singleton<UserStatus>.GetInstance ().playerBasic.now () * 1000;
			if( nowTime >= validTime )
			{
				expired = true;
			}
		}

		System.DateTime validDate = Utility.UnixTime2LocalDateTime((int)(validTime / 1000));
		m_TakeoverIssue.transform.FindChild ("InfoDialogBase/IDTextBase/Label").GetComponent<UILabel> ().text = id;
		m_TakeoverIssue.transform.FindChild ("InfoDialogBase/PassTextBase/Label").GetComponent<UILabel> ().text = pass;
		string desc = validDate.Year.ToString() + "年" + validDate.Month.ToString() + "月" + validDate.Day.ToString()+ "日" + validDate.Hour.ToString() + "時" + validDate.Minute.ToString() + "分";
		if(expired)
		{
			desc = "[ff0000]有効期限が切れています、再発行してください";
		}
		else
		{
			desc = "[000000]有効期限 [ff0000]"+ desc +"[-] まで";
		}
		m_TakeoverIssue.transform.FindChild ("InfoDialogBase/MsgLabel").GetComponent<UILabel> ().text = desc;
	}

	public void OnClickCopyID()
	{
		CopyClipBoardPlugin.SetClipBoard (PlayerPrefs.GetString ("TAKEOVER_DATA_ID"));
	}
	
	public void OnClickCopyPASS()
	{
		CopyClipBoardPlugin.SetClipBoard (PlayerPrefs.GetString ("TAKEOVER_DATA_PASS"));
	}

	public void CloseTakeoverIssueDelegate()
	{
		switch (m_TakeoverIssue.GetClickBtnName ())
		{
		case "DecideBtn":
		case "CloseBtn":
		default:
			m_TitleDialogBase.SetActive (false);
			break;
		case "RetryBtn":
			PlayerPrefs.DeleteKey("TAKEOVER_DATA_TIME");
			PlayerPrefs.DeleteKey("TAKEOVER_DATA_ID");
			PlayerPrefs.DeleteKey("TAKEOVER_DATA_PASS");
			MonoSingleton<RequestManager>.GetInstance().RequestGetTakeOverData (true, true, false);
			StartCoroutine(WaitForTakeOverIssue());
			break;
		}	
	}

	public void OnClickTakeoverInput()
	{
		if( m_step != STEP.MAIN )
		{
			return;
		}
		m_TitleDialogBase.SetActive (true);
		m_TakeoverInput.Open (this.CloseTakeoverInputDelegate);
	}
	
	public void CloseTakeoverInputDelegate()
	{
		switch (m_TakeoverInput.GetClickBtnName ())
		{
		case "DecideBtn" :
			TakeoverInput();
			break;
		case "CancelBtn" :
		case "CloseBtn" :
			m_TitleDialogBase.SetActive (false);
			break;
		}	
	}

	void TakeoverInput()
	{
		string id = m_TakeoverInput.transform.FindChild ("InfoDialogBase/IDInput").GetComponent<UIInput>().value;
		string pass = m_TakeoverInput.transform.FindChild ("InfoDialogBase/PassInput").GetComponent<UIInput>().value;

		if( id == string.Empty || pass == string.Empty )
		{
			m_TakeoverInput.Open (this.CloseTakeoverInputDelegate);
			return;
		}
	
		m_bTakeOverError = false;
		MonoSingleton<RequestManager>.GetInstance().RequestOrderTakeOverUser (id, pass, true, true, false);
		StartCoroutine(WaitForTakeOverInput());
	}

	public static void SetTakeOverError()
	{
		m_bTakeOverError = true;
	}

	public IEnumerator WaitForTakeOverInput()
	{
		yield return MonoSingleton<RequestManager>.GetInstance().WaitForRequesting(this);

		if(m_bTakeOverError)
		{
			m_TakeoverInput.Open (this.CloseTakeoverInputDelegate);
		}
		else
		{
			PlayerPrefs.DeleteKey("TAKEOVER_DATA_TIME");
			m_TakeoverFinish.Open (this.CloseTakeoverFinishDelegate);
		}
	}
	
	public void CloseTakeoverFinishDelegate()
	{
		switch (m_TakeoverFinish.GetClickBtnName ())
		{
		case "DecideBtn":
		case "CloseBtn":
			MonoSingleton<RequestManager>.GetInstance().SetSceneBoot();
			break;
		}	
	}

	public void SetMainEnd()
	{
		m_step = STEP.DATA_DOWNLOAD;
		m_stepTime = 0f;
		m_isDecide = true;
		if(m_goMain.activeSelf)
		{
			EventDelegate finishDelegate = new EventDelegate();
			finishDelegate.Set(this,"EventSetDownloadDisp");
			SetFadeOut(m_goMain,finishDelegate,0.5f);
		}
		else
		{
			EventSetDownloadDisp();
		}
	}

	public void EventSetDownloadDisp()
	{
		m_goMain.SetActive(false);
		m_goBg.SetActive(false);
		m_isDecide = false;
		m_downloadDisp.gameObject.SetActive(true);
		SetFadeIn(m_downloadDisp.gameObject, null, 0.5f);
	}

	public void EventOnStartDownload()
	{
		if(!Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN007))
		{
			AdxFileManager.GetInstance().StartDownLoadCpkListMaster(AdxFileManager.STAGE.TUTORIAL);
		}
		else
		{
			AdxFileManager.GetInstance().StartDownLoadCpkListMaster(AdxFileManager.STAGE.COMMON);
		}
	}

	public void EventOnFinishDownload()
	{
		if(!Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN007))
		{
			AdxFileManager.GetInstance().BindCpkListMaster(AdxFileManager.STAGE.TUTORIAL);
		}
		else
		{
			AdxFileManager.GetInstance().BindCpkListMaster(AdxFileManager.STAGE.COMMON);
		}
	}
	
	public void EventOnRetryDownload()
	{
		AdxFileManager.GetInstance().RetryInstallCpkFileAll();
	}
	
	public void EventOnCancelDownload()
	{
		MonoSingleton<RequestManager>.GetInstance().SetSceneBoot();
	}

	public void SetDownloadEnd()
	{
		m_step = STEP.END;
		m_stepTime = 0f;
		m_isDecide = true;
		EventDelegate finishDelegate = new EventDelegate();
		finishDelegate.Set(this,"EventSetActiveFalse");
		SetFadeOut(m_downloadDisp.gameObject,finishDelegate,0.2f);
	}

	public void SetEnd()
	{
		m_goMainNewuserTop.SetActive(false);
		m_goMainTop.SetActive(false);
		m_step = STEP.END;
		m_stepTime = 0f;
		m_isDecide = true;
		if(m_goMain.activeSelf)
		{
			EventDelegate finishDelegate = new EventDelegate();
			finishDelegate.Set(this,"EventSetActiveFalse");
			SetFadeOut(m_goMain,finishDelegate,0.5f);
		}
		else
		{
			EventSetActiveFalse();
		}
	}

	public void EventSetActiveFalse()
	{
		m_step = STEP.END_WAIT_REQUEST;
		m_stepTime = 0f;
		m_isDecide = false;
	}

	void SetDispConnect()
	{
		if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() &&
		   m_step != STEP.LOGO &&
		   !(m_step == STEP.MAIN && m_MainAnim.isPlaying)
		   )
		{
			if( !m_goConnect.activeSelf )
			{
				m_goConnect.SetActive(true);
			}
		}
		else
		{
			if( m_goConnect.activeSelf )
			{
				m_goConnect.SetActive(false);
			}
		}
	}

}
