/*
 * Sound-test scene that prepares offline data and offers buttons that drive the shared sound
 * manager. Awake runs this setup when there is no session key or the request manager is in no-host
 * mode: it sets up the HTTP layer, creates a new session key, switches to no-host and issues the
 * player, card, deck, character, musical, friend, pictorial and badge requests. If no musical game
 * data exists after that, it adds dummy data for 6×4 groups and registers a CPK version for each.
 * The test buttons alternate between two BGMs or two voices using a shared counter, set a
 * requested file name on a selector sound controller, reload the scene, or play a child's sound
 * source.
 */
using System.Collections.Generic;
using Rhythm;
using UnityEngine;

public class SoundTestController : MonoBehaviour
{
	public SelRhythmSoundContoroller m_selSoundController;
	
	private bool isSetup;
	
	private int m_count;
	
	private List<int> indexList = new List<int>();
	
	private void Awake()
	{
		if (Singleton<UserStatus>.GetInstance().sKey == null || MonoSingleton<RequestManager>.GetInstance().isNoHost)
		{
			Dorbetor.Http.Init(new Dorbetor.HttpConnector.Creater(Dorbetor.UniWebConnector.Factory));
			Singleton<UserStatus>.GetInstance().sKey = new Ralnezo.CmnAccount.SessionKey();
			MonoSingleton<RequestManager>.GetInstance().isNoHost = true;
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestCardList(false, true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(false, true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(false, true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestMusicalList(true, true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestFindFriendActorList(false, true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(false, true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBadgeState(false, true, false);
		}
		if (Singleton<UserStatus>.GetInstance().musicalGameDataList.Count == 0)
		{
			// Builds 24 dummy groups, i from 0 to 5 and j from 0 to 3. Each one adds its
			// per-segment data, registers its group and registers a CPK version.
			for (int i = 0; i < 6; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					SelectorMusicalData dummyData = SelectorMusicalData.GetDummyData(i, j, false);
					foreach (MusicalGameData current in dummyData.m_mgdBySegment)
					{
						Singleton<UserStatus>.GetInstance().musicalGameDataList.Add(current);
					}
					Singleton<MasterStatus>.GetInstance().SetPerformMusicalGroup(dummyData.m_mstGroup);
					string cpkFileName = string.Empty;
					RhythmSoundController.MakeCpkFileName(dummyData.UnionData.GetFileNamePrefix(), ref cpkFileName);
					MasterData.CpkVersion cpkVersion = new MasterData.CpkVersion();
					// Ids are i*100+j, so (2,3) gives 203; they stay unique because j is below
					// 100.
					cpkVersion.id = i * 100 + j;
					cpkVersion.active_flg = true;
					// The CPK name derived from the file name prefix gets a _000 suffix; the
					// version is active within a fixed start and end window.
					cpkVersion.cpk_file_name = cpkFileName + "_000";
					cpkVersion.start_date = "2000-01-01 00:00:00";
					cpkVersion.end_date = "2036-01-01 00:00:00";
					Singleton<MasterStatus>.GetInstance().SetCpkFileVersion(cpkVersion);
				}
			}
			Singleton<UserStatus>.GetInstance().playerBasic.tutorialMiniFlag = -1;
		}
	}
	
	private void OutLog(string log)
	{
		Singleton<LogCatcher>.GetInstance().AddLogError(log);
	}
	
	private void Start()
	{
	}
	
	private void Update()
	{
		// Runs once, on the first frame the sound manager reports ready; isSetup stops it on later
		// frames.
		if (AdxSoundManager.GetInstance(true).IsReady && !this.isSetup)
		{
			string[] array = new string[]
			{
				"_PanelSE",
				"_PanelVoice",
				"_PanelBGM"
			};
			this.isSetup = true;
		}
	}
	
	public void OnClickPlay()
	{
		AdxSoundManager.CueSheetType cueSheetType = AdxSoundManager.CueSheetType.COMMON_SE;
		// The parent panel's name selects the cue sheet type; any other parent keeps COMMON_SE.
		if (UIButton.current.transform.parent.name == "_PanelSE")
		{
			cueSheetType = AdxSoundManager.CueSheetType.COMMON_SE;
		}
		else if (UIButton.current.transform.parent.name == "_PanelBGM")
		{
			cueSheetType = AdxSoundManager.CueSheetType.BGM;
		}
		else if (UIButton.current.transform.parent.name == "_PanelVoice")
		{
			cueSheetType = AdxSoundManager.CueSheetType.VOICE;
		}
	}
	
	public void OnClickCursor()
	{
		AdxSoundManager.CueSheetType cueSheetType = AdxSoundManager.CueSheetType.COMMON_SE;
		if (UIButton.current.transform.parent.name == "_PanelSE")
		{
			cueSheetType = AdxSoundManager.CueSheetType.COMMON_SE;
		}
		else if (UIButton.current.transform.parent.name == "_PanelBGM")
		{
			cueSheetType = AdxSoundManager.CueSheetType.BGM;
		}
		else if (UIButton.current.transform.parent.name == "_PanelVoice")
		{
			cueSheetType = AdxSoundManager.CueSheetType.VOICE;
		}
	}
	
	public void OnClickTest()
	{
		// m_count is shared with OnClickTest2, so presses of either button change the choice: an
		// even count plays the first track, an odd count the second.
		if (this.m_count % 2 == 0)
		{
			AdxSoundManager.GetInstance(true).PlayBgm("bgm_drama_basic01", true);
		}
		else
		{
			AdxSoundManager.GetInstance(true).PlayBgm("bgm_home01", true);
		}
		this.m_count++;
	}
	
	public void OnClickTest2()
	{
		if (this.m_count % 2 == 0)
		{
			AdxSoundManager.GetInstance(true).PlayVoice(3, 309, "sv_");
		}
		else
		{
			AdxSoundManager.GetInstance(true).PlayVoice(2, 502, "sv_");
		}
		this.m_count++;
	}
	
	public void OnClickTest3()
	{
		// Sets the file name the selector sound controller is asked to load; OnClickTest5 clears
		// it to empty.
		this.m_selSoundController.m_requestFileName = "m_100311";
	}
	
	public void OnClickTest4()
	{
		this.m_selSoundController.m_requestFileName = "m_100111";
	}
	
	public void OnClickTest5()
	{
		this.m_selSoundController.m_requestFileName = string.Empty;
	}
	
	public void OnClickTest6()
	{
		// Reloads this scene, so Awake runs again; the no-host setup repeats only if its condition
		// still holds.
		Application.LoadLevel("SoundTest");
	}
	
	public void OnClickTest7()
	{
		// Plays the CriAtomSource on the direct child BtnOrg1 with that source's own cue settings.
		base.transform.FindChild("BtnOrg1").GetComponent<CriAtomSource>().Play();
	}
}
