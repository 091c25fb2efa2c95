/*
 * Runs one rhythm-game scene as a per-frame state machine. Awake consumes the one-shot tutorial
 * and calibration flags and starts the loading coroutines. Those coroutines build RhythmGameData,
 * turn chart JSON into RhythmChipData through MusicDataConverter, and texture the panels. Update
 * then dispatches on m_step: start effects, the play loop (UpdatePlaying), solo (MC) effects,
 * failure and continue, result upload, story scenes, tips, and finally a scene change to
 * MoveScene. UpdatePlaying reads the BGM playback time, collects hit info from the panel
 * controllers, spawns notes as their start time nears, and resolves finished notes through skills,
 * scoring and effects. Tutorial and calibration reuse that loop through their own step counters.
 * Effect code shares integer step fields such as m_effStep with coroutines like EffectWait, which
 * advance them after a delay, so a step with no code of its own is a waiting state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Rhythm;
using System;

namespace Rhythm
{
	public class RhythmController : Base, CardNewbieSceneInterface
	{
		#region mono
		/// <summary>
		/// Number of rows in m_panelHitInfo. UpdatePlaying treats the last row as a catch-all: a
		/// panel that wins no earlier row gets that row's value, which may be NONE.
		/// </summary>
		public static readonly int PANEL_HIT_INFO_NUM = 4; // HIT_TOUCH, HIT_DETACH, HOLD_END, TAP
		/// <summary>
		/// Starting value for the lowest-note-index search in UpdatePlaying. Any real note index
		/// below it replaces it, so the earliest pending note wins each hit kind.
		/// </summary>
		public static readonly int INVALID_PRIORITY = 65536;

		/// <summary>
		/// Scene loaded by GOTO_MENU_WAIT and GameExitForce. Awake sets a default, and GOTO_MENU
		/// overwrites it according to calibration and tutorial mode.
		/// </summary>
		private string MoveScene;

		public GameObject resultSpr 			= null;
		public Animation m_fadeAnime 			= null;
		
		public SimpleDialogCtrl m_dialogCtrl    = null;
		
		/// <summary>
		/// Filled in loadCardTexture in PEx0, PEx1, ... order, so a list index equals a chip's
		/// m_panelIndex. It is empty until loading finishes, so code that indexes it directly
		/// (SetDispBySkillObstacle, UpdateSkillEffect) must not run earlier.
		/// </summary>
		List<RhythmPanelController> 	m_panelCtrlList = new List<RhythmPanelController>();

		private RhythmSoundController 		m_soundCtrl;
		private RhythmGuiController			m_guiCtrl;
		private RhythmGameData				m_gameData;

		private Transform baseLineTrns 		= null;
		private Transform baseLineTrns2 	= null;

		private RhythmHitResultContoller	m_tapEffectCtrl = null;

		private Transform					m_bgObject 		= null;

		private GameObject					m_goConnect 	= null;

		private GameObject					m_uiRootStory 	= null;

		//debug
		private UILabel[] 					m_debugLabel	= new UILabel[2];
		/// <summary>
		/// Number of chips removed by the debug start time. The debug label adds it back, so the
		/// shown chip number matches the unfiltered chart.
		/// </summary>
		private int 						m_debugOffset 	= 0;

		/// <summary>
		/// Shared texture cache. loadCardTexture and m_guiCtrl.MakeDictionary request names into
		/// it, and later code fetches the textures by the same names once IsLoading clears.
		/// </summary>
		private TextureLoderWrapper m_textureLoderWrapper = new TextureLoderWrapper();

		/// <summary>
		/// YOKOKU objects hidden at start for the panels of the opening note(s). UpdatePlaying
		/// re-enables entry i when chip i, a row-1 chip, finishes, so the list index lines up with
		/// the chip index.
		/// </summary>
		private List<GameObject> m_firstPanelMask = new List<GameObject>();

		/// <summary>
		/// Set when a story scene starts and cleared by the OnStorySceneFinish callback.
		/// STORY_PLAY_WAIT polls it to move to the next story.
		/// </summary>
		private bool m_isPlayingStory 						= false;

		private CardNewbieScene m_cardNewbieScene       	= null;

		/// <summary>
		/// Per-panel texture names used instead of deck cards in tutorial mode 1 and in
		/// calibration. Indexed by panel number, so it needs at least one entry per panel.
		/// </summary>
		private static readonly string[] TutorialFileName =
		{
			"card_c_20056",
			"card_c_20020",
			"card_c_20002",
			"card_c_20038",
			"card_c_20110",
			"card_c_20074",
			"card_c_20002",
			"card_c_20092",
		};

		/// <summary>
		/// Copied from RhythmRamData in Awake. Zero is normal play and 1 is the practice tutorial.
		/// Values 2 and 3 add tutorial-progress requests around the result upload. Awake turns 4
		/// into 1 with m_tutorialModeSub = 1.
		/// </summary>
		private int m_tutorialMode = 0;
		/// <summary>
		/// 1 marks a review run of the practice tutorial. It decides between the review dialog and
		/// direct menu exit, is sent as the branch for JUDGE_BY_MODE_SUB, and picks "Rhythm" over
		/// "TutorialStory2" in GOTO_MENU.
		/// </summary>
		private int m_tutorialModeSub = 0;
		private TipsController m_tipsController = null;
		/// <summary>
		/// Playback handle of the last skill voice. UseSkill checks it so a new skill voice never
		/// starts while one is still playing.
		/// </summary>
		private CriAtomExPlayback? m_skillVoiceCAEP = null;

		/// <summary>
		/// Filled by CreateMassageScript with three entries, or none when no message data exists.
		/// Each entry runs as its own SoloMsgAction coroutine during the main-character solo
		/// effect.
		/// </summary>
		private List<SoloMsgScript> m_msgScriptList = new List<SoloMsgScript>();

		/// <summary>
		/// Enabled when the end effect starts.
		/// </summary>
		private GameObject m_tweenWatchGuardMask = null;

		/// <summary>
		/// Saved in Awake and restored in OnDestroy, so the scene's quality and gyro changes do not
		/// outlive it.
		/// </summary>
		private int oldQualityLevel;
		private bool oldGyroFlag;

		/// <summary>
		/// Cards whose story is shown after the result, built in STORY_MAKE_LIST.
		/// m_currentStoryIndex walks it from -1 upward.
		/// </summary>
		private List<CardData> m_dispStoryCardList = new List<CardData>();
		private int m_currentStoryIndex;

		/// <summary>
		/// Debug counter for the T key. It passes count - 1 and then wraps at 8, so the first press
		/// requests -1 (the tension-skill look), followed by panels 0 to 6.
		/// </summary>
		private int count;
		/// <summary>
		/// Static request flags that outside code can raise. Update acts on them like the A and E
		/// keys and clears both at the end of the same frame.
		/// </summary>
		public static bool change_auto_play;
		public static bool change_end_play;
		#endregion

		#region public
		/// <summary>
		/// Null until loadRankBorder has created the game data.
		/// </summary>
		public RhythmGameData GetRhythmData()
		{
			return m_gameData;
		}
		#endregion
		#region enum
		/// <summary>
		/// States walked by Update. The normal path is NO, START_WAIT, START_EFFECT(_WAIT),
		/// optional START_TUTORIAL, START_MISIC, PLAYING with MC_MODE_* inside it,
		/// END_EFFECT(_WAIT), UPLOAD_RESULT(_WAIT), RESULT_*, STORY_*, TIPS_*, GOTO_MENU(_WAIT).
		/// Failure branches through FAILED_EFFECT, and calibration goes from START_WAIT to
		/// START_CALIBRATION.
		/// </summary>
		enum STEP
		{
			NO,				// 何もしない
			START_WAIT,		// 開始トリガーを待っている
			START_EFFECT,	// 開始演出中 
			START_EFFECT_WAIT,
			START_TUTORIAL,
			NEXT_CHECK_BY_TUTORIAL,
			START_MISIC,	// 開始処理１（音楽）
			START_CALIBRATION,
			PLAYING,		// プレイ中
			MC_MODE_BEGIN,  // MCモード開始トリガー
			MC_MODE_FINISH,
			PAUSE_WAIT,		// ポーズ画面待ち
			END_EFFECT,		// 終了演出
			END_EFFECT_WAIT,

			FAILED_EFFECT,
			FAILED_EFFECT_WAIT,

			UPLOAD_RESULT,		// 結果アップロード中
			UPLOAD_RESULT_WAIT,

			RESULT_BEGIN,	// 結果演出開始待ち
			RESULT_WAIT,	// 結果演出中

			STORY_MAKE_LIST,
			STORY_START,
			STORY_PLAY_WAIT,

			TIPS_START,
			TIPS_WAIT,

			GOTO_MENU,		// メニューへ移動中
			GOTO_MENU_WAIT,	// メニューへ移動中

			MAX,
		}
		#endregion
		#region step
		STEP _m_step;
		/// <summary>
		/// Every step change goes through this setter, so it is the one place where transitions can
		/// be observed.
		/// </summary>
		private STEP m_step
		{
			set
			{
				_m_step = value;
			}
			get { return _m_step; }
		}
		/// <summary>
		/// Step saved on entering PAUSE_WAIT and restored on resume, so play continues in PLAYING
		/// or whichever MC state it left.
		/// </summary>
		STEP m_stepTemporary;

		/// <summary>
		/// True only in MC_MODE_BEGIN. During MC_MODE_FINISH skills, voices and scoring already
		/// behave as in normal play while the closing effect runs.
		/// </summary>
		private bool isMcMode
		{
			get { return m_step == STEP.MC_MODE_BEGIN; }
		}

		/// <summary>
		/// Read from the singleton on every access, so toggling test data changes behaviour right
		/// away.
		/// </summary>
		private bool isDebugMode
		{
			get { return Singleton<RhythmTestData>.GetInstance().isEnable; }
		}
		#endregion

		#region chip
		/// <summary>
		/// Replaced as a whole by the converter's list in loadMusicData. Calibration, tutorial and
		/// debug shuffling then rebuild entries in place. A chip's index is its note index for
		/// PutChipData, UpdateSkill and the first-panel masks.
		/// </summary>
		List<RhythmChipData> m_chipDataList 	= new List<RhythmChipData>();
		#endregion
		#region MC
		RhythmController.MusicDataConverter m_musicDataConverter = new RhythmController.MusicDataConverter();
		#endregion
		#region work
		/// <summary>
		/// Shared step counter for the start, solo and end effects. EffectWait and EffectWaitEx
		/// increment it from coroutines, so values with no code of their own, such as 1, 4 and 8 in
		/// the start effect, are timed waits.
		/// </summary>
		private int m_effStep 					= 0;
		/// <summary>
		/// Time of lineAnimeAll when the start effect paused it. Step 2 resumes the animation from
		/// this point.
		/// </summary>
		private float m_lineStopTime			= 0;
		/// <summary>
		/// Whichever Animation the current effect step is waiting on. Steps move on when its
		/// isPlaying goes false, so a step that leaves it pointing at a finished animation passes
		/// on the next frame.
		/// </summary>
		private Animation m_obsAnimation 		= null;
		/// <summary>
		/// Animation states sped up to 100 when the player taps to skip the end effect.
		/// </summary>
		private List<AnimationState> m_currentAnimationList = new List<AnimationState>();
		private PerformanceTemporary m_pt		= null;
		/// <summary>
		/// Becomes 1 once the main-character solo effect has started its second phase. MC finish
		/// uses it to choose which closing animation to wait on.
		/// </summary>
		private int m_mcEffectStep				= 0;
		/// <summary>
		/// Set by any mouse press during the end effect. It stays set until the voice step clears
		/// it, fast-forwarding the animations in between.
		/// </summary>
		private bool m_skipFlag					= false;
		/// <summary>
		/// Toggles between 0 and 1 on each accepted skill request, alternating the
		/// SkillEffect/CharaSprite00 and CharaSprite01 slots.
		/// </summary>
		private int m_currentSkillEffectIndex	= 0;
		/// <summary>
		/// Panel whose card art the skill effect shows. A negative value selects panel 2's art
		/// together with the tension-skill background.
		/// </summary>
		private int m_currentSkillEffectPanel	= 0;
		private Animation m_skillEffectObsAnime	= null;
		/// <summary>
		/// Skill effect state: 0 idle, 1 requested, 2 animation playing.
		/// </summary>
		private int m_skillEffectStep			= 0;
		private Sprite m_tensionSkillSprite		= null;
		/// <summary>
		/// Playback time of the previous UpdatePlaying call. Solo start and end, and row previews,
		/// fire when a time threshold falls between oldTime and the current time, so each fires
		/// once as time moves forward.
		/// </summary>
		private long oldTime					= 0;
		/// <summary>
		/// Row whose preview (shutter) was last shown. It keeps UpdateYokoku from firing again for
		/// chips of the same row.
		/// </summary>
		private int currentRow					= -1;
		private int m_finishChipNum				= 0;
		/// <summary>
		/// Hit kinds by panel, cleared at the start of each UpdatePlaying and filled by each
		/// panel's UpdatePanelBefore.
		/// </summary>
		private HitInfo[,] m_panelHitInfo		= new HitInfo[PANEL_HIT_INFO_NUM, RhythmGameData.PanelNum];
		#endregion
		#region performance temporary
		/// <summary>
		/// Caches references to scene objects found by fixed hierarchy names and paths. The
		/// constructor dereferences each lookup, so every named object must exist or construction
		/// throws.
		/// </summary>
		public class PerformanceTemporary
		{
			public AnimationObserver bgAnim = null;
			public Animation bgAnimSub = null;
			public Animation[] panelCharaAnim = new Animation[RhythmGameData.PanelNum];
			public GameObject[] soloLineAnim = new GameObject[2];
			public GameObject tensionEffectBase = null;
			public Animation[] tensionBonusAnim = new Animation[2];
			public UITweener[] tensionBonusTween;
			public LineRenderer[] frameLine = new LineRenderer[4];
			public SimpleLineRenderer[] frameLineSub = new SimpleLineRenderer[4];
			public GameObject tensionSkillEffect = null;
			/// <summary>
			/// Handles to one solo-message balloon: its root, open/close and text animations,
			/// title, frame and two text labels found under fixed child paths.
			/// </summary>
			public class SolEffectMsg
			{
				public GameObject baseObj;
				public Animation baseAnime;
				public Animation moveAnime;
				public UILabel title;
				public UISprite frame;
				public UILabel[] text = new UILabel[2];

				public SolEffectMsg( Transform tr )
				{
					baseObj = tr.gameObject;
					baseAnime = tr.FindChild("position").animation;
					moveAnime = tr.FindChild("position/base_main").animation;
					title = tr.FindChild("position/base_main/Sprite/text_title").GetComponent<UILabel>();
					text[0] = tr.FindChild("position/base_main/Sprite/text_main/text").GetComponent<UILabel>();
					text[1] = tr.FindChild("position/base_main/Sprite/text_main/text2").GetComponent<UILabel>();
					frame = tr.FindChild("position/base_main/Sprite/Sprite_2").GetComponent<UISprite>();
				}
			}
			/// <summary>
			/// Three balloons taken from the _l, _c and _r objects, indexed by
			/// SoloMsgScript.ActType, which must therefore be 0 to 2.
			/// </summary>
			public SolEffectMsg[] solEffectMsg = new SolEffectMsg[3];
			public GameObject soloEffect = null;

			/// <summary>
			/// Gathers the animations and renderers used by the start, solo and tension effects. It
			/// also takes the four frame LineRenderers under the given transform's Lines child,
			/// each with its SimpleLine companion.
			/// </summary>
			public PerformanceTemporary( Transform tr )
			{
				Transform camera = GameObject.Find( "UI Root" ).transform;
				Transform effects = GameObject.Find( "Effects" ).transform;
				Transform lines = tr.FindChild("Lines").transform;

				tensionSkillEffect = camera.FindChild( "GameGui/PanelBack" ).gameObject;
				soloEffect = effects.FindChild("soloanime_rhythm").gameObject;

				Transform panels = GameObject.Find("Panels").transform;
				for( int panelNo=0;panelNo<RhythmGameData.PanelNum;panelNo++ )
				{
					GameObject panelObj = panels.FindChild("PEx"+panelNo).gameObject;
					panelCharaAnim[panelNo] = panelObj.transform.FindChild("BackLayer").FindChild("Chara").GetComponent<Animation>();
				}

				bgAnim = GameObject.Find("BGs").transform.GetComponent<AnimationObserver>();
				bgAnimSub = bgAnim.transform.FindChild("Chara").GetComponent<Animation>();

				Transform gameGUI = UnityEngine.GameObject.Find( "UI Root/GameGui/solo_base_start" ).transform;
				soloLineAnim[0] = gameGUI.FindChild( "base" ).gameObject;
				soloLineAnim[1] = gameGUI.FindChild( "base2" ).gameObject;

				Transform tensionPoint = UnityEngine.GameObject.Find("rhythm_tensionbonus_anim").transform;
				tensionEffectBase = tensionPoint.parent.gameObject;
				tensionBonusAnim[ 0 ] = tensionPoint.FindChild( "main" ).GetComponent<Animation>();
				tensionBonusAnim[ 1 ] = tensionPoint.FindChild( "decision" ).GetComponent<Animation>();
				tensionBonusTween = tensionPoint.FindChild("main/base1/icon").GetComponents<UITweener>();

				solEffectMsg[0] = new SolEffectMsg( camera.FindChild("CameraBack/solopart_effect_2_l") );
				solEffectMsg[1] = new SolEffectMsg( camera.FindChild("CameraBack/solopart_effect_2_c") );
				solEffectMsg[2] = new SolEffectMsg( camera.FindChild("CameraBack/solopart_effect_2_r") );

				for( int i=0;i<frameLine.Length;i++ )
				{
					frameLine[i] = lines.transform.FindChild("Line"+i).GetComponent<LineRenderer>();
					frameLineSub[i] = frameLine[i].transform.FindChild("SimpleLine").GetComponent<SimpleLineRenderer>();
				}
			}
		}
		#endregion

		/// <summary>
		/// One timed message shown during the solo: when it starts, its text and title, animation
		/// speed and a type code.
		/// </summary>
		public class SoloMsgScript
		{
			public int characterID;
			public float startTime;
			public string titleMsg;
			public string massage;
			public float speedRate;
			public int typeId;

			/// <summary>
			/// Last two decimal digits of typeId choose the balloon slot. For example, typeId 102
			/// gives 2, the third slot.
			/// </summary>
			public int ActType
			{
				get { return typeId%100; }
			}

			public SoloMsgScript( int ci, float st, string msg, string title, float speed, int type )
			{
				characterID = ci;
				startTime = st;
				massage = msg;
				titleMsg = title;
				speedRate = speed;
				typeId = type;
			}
		}


		#region innserclass

		/// <summary>
		/// Loads a chart's config and note data from the bound CPK archives, or from a local debug
		/// folder, and converts the notes into RhythmChipData. Results stay in public fields that
		/// the controller copies after the coroutines finish.
		/// </summary>
		public class MusicDataConverter
		{
			public bool m_isLocal = false;

			/// <summary>
			/// False while Convert is running and true once the chips are built. The tutorial's
			/// CUSTOM_RHYTHM step polls it after starting Convert asynchronously.
			/// </summary>
			public bool m_lsConvertFinish	= false;
			public Hashtable m_musicData	= null;
			public Hashtable m_configData	= null;
			public List<RhythmChipData> m_chipDataList;

			/// <summary>
			/// Decoded message JSON, expected to be an ArrayList of Hashtables, or null when none
			/// was found. CreateMassageScript consumes it.
			/// </summary>
			public object m_massageData		= null;

			/// <summary>
			/// Counts raw chip hit times inside the MC window. It is only ever incremented here, so
			/// it includes the counts from every conversion run on this instance.
			/// </summary>
			public int m_maxMcChipNum		= 0;
			public long m_mcStartTime		= 0;
			public long m_mcEndTime			= 0;
			public long m_mcVoiceTime		= 0;

			/// <summary>
			/// Version read from the config file. A value above 0 selects the files whose prefix
			/// ends in "1" and enables part filtering and segment-relative timing.
			/// </summary>
			public float m_version			= 0f;

			/// <summary>
			/// Part borders in milliseconds after the timing offset: [0] ends part A and [1] ends
			/// part B. Zero means the chart defines no parts.
			/// </summary>
			public long[] m_partBorder		= new long[2];
			/// <summary>
			/// Per-border lead-in lengths. Part B or C playback starts this far before its border.
			/// </summary>
			public long[] m_partBorderInterval		= new long[2];

			/// <summary>
			/// Loads "&lt;prefix with last char replaced by 1&gt;_config.json" when the CPK binder
			/// reports it has a nonzero size, and reads m_version from it. When the file is absent,
			/// m_configData stays null and m_version keeps its earlier value.
			/// </summary>
			public IEnumerator ConvertConfig( MonoBehaviour mb, string fileNamePrefix )
			{
				string data_config = string.Empty;

				m_configData = null;
				// Yields one frame before doing any work.
				yield return null;

				if(	data_config == string.Empty )
				{
					JsonFileLoder jfl = new JsonFileLoder();

					// config読み込みver##00.json
					string name = fileNamePrefix.Substring( 0, fileNamePrefix.Length-1 ) + "1";
					// For example, a prefix ending in 3 becomes one ending in 1, so every variant
					// of a chart shares one config file.
					string filePath = "music/"+name+"_config.json";
					if( AdxFileManager.GetInstance(true).GetBinder().GetFileSize(filePath) > 0 )
					{
						yield return mb.StartCoroutine( jfl.RequestLoadByCpk( filePath, null ) );
						// Checks that the owner still exists after the asynchronous load before
						// touching the result.
						if( mb != null )
						{
							m_configData = jfl.m_decodeData as Hashtable;
							if( m_configData.ContainsKey("version") )
							{
								// The version is stored as a string and parsed as an integer; a
								// non-numeric value throws here.
								m_version 					= long.Parse( (string)m_configData["version"] );
							}
						}
					}
				}
			}
			/// <summary>
			/// Resets the outputs, reads chart and message JSON from the debug folder when allowed,
			/// and falls back to the CPK for anything not found. It then builds the chip list and
			/// sets m_lsConvertFinish. ConvertConfig must run first for m_version to pick the right
			/// chart file.
			/// </summary>
			public IEnumerator Convert( MonoBehaviour mb, string fileNamePrefix, bool isDebugMode, MusicalData.Segment segment = MusicalData.Segment.NO, bool isCalibrationMode = false )
			{
				m_lsConvertFinish = false;
				m_musicData = null;
				m_massageData = null;
				m_isLocal = false;

				string data_music		= string.Empty;

				yield return null;

				// メッセージ
				string cpkName = "";
				string msgName = "";
				RhythmSoundController.MakeCpkFileName( fileNamePrefix, ref cpkName );
				RhythmSoundController.MakeMsgScriptFileName( fileNamePrefix, ref msgName );

				// In debug mode, files in persistentDataPath/MusicalTest override the archive
				// copies. The chart is matched by the test data's playFileName and messages by the
				// expected message file name.
				if( isDebugMode )
				{
					// local private file
					string read_path = Application.persistentDataPath + "/MusicalTest/";
					if( Directory.Exists( read_path ) )
					{
						string[] files = Directory.GetFiles( read_path );
						foreach( string file in files )
						{
							// Config.jsonへのフルパスはいらない。ファイル名だけ
							if( Path.GetFileName( file ) == RhythmTestData.GetInstance().playFileName )
							{
								m_isLocal = true;
								data_music = File.ReadAllText( file );
							}

							// massage
							if( Path.GetFileName( file ) == msgName+".json" )
							{
								string data_massage		= File.ReadAllText( file );
								m_massageData			= Dorbetor.NewJSON.JsonDecode( data_massage );
							}
						}
					}
				}

				// No local chart was read, so load from the CPK.
				if( data_music == string.Empty )
				{
					JsonFileLoder jfl = new JsonFileLoder();

					// With a versioned config, the shared "...1" chart is used for every segment,
					// and ConvertChipData later cuts out the requested part.
					if( m_version > 0 )
					{
						// 計算用データに置換
						string name = fileNamePrefix.Substring( 0, fileNamePrefix.Length-1 ) + "1";
						string filePath = "music/" + name + ".json";
						yield return mb.StartCoroutine( jfl.RequestLoadByCpk( filePath, null ) );
					}
					else
					{
						yield return mb.StartCoroutine( jfl.RequestLoadByCpk( "music/" + fileNamePrefix + ".json", null ) );
					}
					m_musicData = jfl.m_decodeData as Hashtable;

				}
				else
				{
					// Local debug chart text is decoded directly.
					m_musicData = Dorbetor.NewJSON.JsonDecode(data_music) as Hashtable;
				}

				// Messages come from the archive unless a local file already supplied them.
				if( m_massageData == null )
				{
					JsonFileLoder jfl = new JsonFileLoder();
					yield return mb.StartCoroutine( jfl.RequestLoadByCpk( "massage/" + msgName + ".json", null ) );
					
					m_massageData			= jfl.m_decodeData;
				}

				ConvertChipData( fileNamePrefix, m_musicData, segment, isCalibrationMode, isDebugMode );

				Dorbetor.Log.w("load music file @" + fileNamePrefix + ".json");

				m_lsConvertFinish = true;
			}

			/// <summary>
			/// Turns the decoded chart into RhythmChipData with a timing offset applied, records
			/// part borders and the MC window, and tags each chip with its segment. For a partial
			/// segment of a versioned chart, only that part's chips are kept, and their rows are
			/// renumbered from 1.
			/// </summary>
			private void ConvertChipData( string fileNamePrefix, Hashtable _jsonData, MusicalData.Segment segment, bool isCalibrationMode, bool isDebugMode )
			{
				long saveOffset 		= 0;

				// Debug offset comes from the chart's own saveOffset, overridden by a nonzero
				// RhythmRamData offset except in calibration.
				if( isDebugMode )
				{
					if( _jsonData.ContainsKey("saveOffset") )
					{
						saveOffset 			= long.Parse( (string)_jsonData["saveOffset"] );
					}
					if( RhythmRamData.GetInstance().saveOffset != 0 && !isCalibrationMode )
					{
						saveOffset 			= RhythmRamData.GetInstance().saveOffset;
					}
				}
				else
				{
					// The option is kept in 10 ms units. For example, a setting of 3 shifts every
					// hit time by 30 ms, so a note at 1000 ms is judged at 1030.
					saveOffset = Singleton<OptionMenuData>.GetInstance().numRhythmTimingOffset * 10;

					if( isCalibrationMode )
					{
						// Calibration measures raw timing, so it ignores the saved offset.
						saveOffset = 0;
					}
				}

				// パートごとの境界値
				if( _jsonData.ContainsKey("partBorderAB") )
				{
					m_partBorder[0]				= long.Parse( ((string)_jsonData["partBorderAB"]) );
					m_partBorder[1]				= long.Parse( ((string)_jsonData["partBorderBC"]) );
					// Borders are shifted with the notes only when a first border is set, keeping
					// a zero "no parts" value at zero.
					if( m_partBorder[0] != 0 )
					{
						m_partBorder[0]			+= saveOffset;
						m_partBorder[1]			+= saveOffset;
					}
				}

				// パートごとの境界値
				if( _jsonData.ContainsKey("partBorderAB") )
				{
					// This block is guarded by the presence of partBorderAB but reads the interval
					// keys, so a chart with borders must also carry borderIntervalAB and
					// borderIntervalBC, or long.Parse receives null and throws.
					m_partBorderInterval[0]				= long.Parse( ((string)_jsonData["borderIntervalAB"]) );
					m_partBorderInterval[1]				= long.Parse( ((string)_jsonData["borderIntervalBC"]) );
					if( m_partBorderInterval[0] != 0 )
					{
						m_partBorderInterval[0]			+= saveOffset;
						m_partBorderInterval[1]			+= saveOffset;
					}
				}

				// The MC window is only read for full-song play, so partial segments never trigger
				// the solo.
				if( segment == MusicalData.Segment.FULL )
				{
					// MCフラグ
					if( _jsonData.ContainsKey("mcStartTime") )
					{
						m_mcStartTime				= long.Parse( ((string)_jsonData["mcStartTime"]) );
						m_mcEndTime					= long.Parse( ((string)_jsonData["mcEndTime"]) );
						m_mcVoiceTime				= long.Parse( ((string)_jsonData["mcVoiceTime"]) );
						if( m_mcStartTime != 0 )
						{
							m_mcStartTime			+= saveOffset;
							m_mcEndTime				+= saveOffset;
							m_mcVoiceTime				+= saveOffset;
						}
					}
				}

				// The JSON decoder returns numbers as double, hence the (long)(double) and
				// (int)(double) casts on each field.
				ArrayList musicDataList		= (ArrayList)_jsonData["musicData"];

				// Row counter for partial segments. It goes up only when a kept chip starts a new
				// original row, so chips that shared a row keep sharing one.
				int hoge = 0;
				m_chipDataList				= new List<RhythmChipData>();
				m_chipDataList.Capacity		= musicDataList.Count;
				for( int cnt=0;cnt<musicDataList.Count;cnt++ )
				{
					Hashtable rct 	= (Hashtable)musicDataList[cnt];

					long offsetHitTime =  (long)(double)rct["hitTime"];
					// Counts against the raw, unshifted hit time.
					if (m_mcStartTime <= offsetHitTime
					&& m_mcEndTime >= offsetHitTime
					){
						m_maxMcChipNum++;
					}

					offsetHitTime += saveOffset;

					// For full play each chip is tagged by time. With borders at 60000 and 120000,
					// a hit at 59999 is PART_A, at 60000 PART_B and at 120000 PART_C.
					MusicalData.Segment currentSegment = segment;
					if( currentSegment == MusicalData.Segment.FULL )
					{
						if( offsetHitTime < m_partBorder[0] )
						{
							currentSegment 		= MusicalData.Segment.PART_A;
						}
						else if( offsetHitTime < m_partBorder[1] )
						{
							currentSegment 		= MusicalData.Segment.PART_B;
						}
						else
						{
							currentSegment 		= MusicalData.Segment.PART_C;
						}
					}

					// Versioned partial play keeps only chips inside the requested part. Chips of
					// other parts are dropped entirely.
					if( m_version > 0 && segment != MusicalData.Segment.FULL )
					{
						if( (segment == MusicalData.Segment.PART_A && offsetHitTime < m_partBorder[0])
						|| (segment == MusicalData.Segment.PART_B && offsetHitTime >= m_partBorder[0] && offsetHitTime < m_partBorder[1])
						|| (segment == MusicalData.Segment.PART_C && offsetHitTime >= m_partBorder[1])
						){
							// partBに折り込まれたときの処理 回避
							bool isConnectTiming = false;
							// A kept chip with the same original row as the chip just before it in
							// the full list gets the same number. For example, original rows 5, 5,
							// 6 become 1, 1, 2. The first kept chip stays at 0 if the dropped chip
							// before it shared its row.
							if( cnt > 0 )
							{
								Hashtable rct00 = (Hashtable)musicDataList[cnt-1];
								if( (int)(double)rct["rowIndex"] == (int)(double)rct00["rowIndex"] )
								{
									// 同一
									isConnectTiming = true;
								}
							}
							if( !isConnectTiming )
							{
								hoge ++;
							}
							
							// isNextConnect value 1 marks a chip that links to the next one, and
							// value 2 marks the end of a link.
							m_chipDataList.Add(
								new RhythmChipData(
									(int)(double)rct["panelIndex"],
									offsetHitTime,
									(long)(double)rct["includeTime"],
									(long)(double)rct["holdTime"],
									((int)(double)rct["isSync"] == 1 ) ? true : false,
									hoge,
									(rct.ContainsKey("isNextConnect")) ? ((int)(double)rct["isNextConnect"] == 1 ? true : false) : false,
									(rct.ContainsKey("isNextConnect")) ? ((int)(double)rct["isNextConnect"] == 2 ? true : false) : false,
									currentSegment
								)
							);
						}
					}
					else
					{
						// Unversioned or full play keeps every chip with its original rowIndex, or
						// 0 when absent.
						m_chipDataList.Add(
							new RhythmChipData(
								(int)(double)rct["panelIndex"],
								offsetHitTime,
								(long)(double)rct["includeTime"],
								(long)(double)rct["holdTime"],
								((int)(double)rct["isSync"] == 1 ) ? true : false,
								(rct.ContainsKey("rowIndex"))		? (int)(double)rct["rowIndex"] : 0,
								(rct.ContainsKey("isNextConnect")) ? ((int)(double)rct["isNextConnect"] == 1 ? true : false) : false,
								(rct.ContainsKey("isNextConnect")) ? ((int)(double)rct["isNextConnect"] == 2 ? true : false) : false,
								currentSegment
							)
						);
					}
				}

			}

		}
		#endregion

		/// <summary>
		/// Collects the effects of skills applied to one note: border-up bits, border-up
		/// milliseconds, combo-protect bits, and score and damage percentages starting at 100.
		/// </summary>
		public class PlaySkillResult
		{
			public int borderUpMask			= 0;
			public long borderUpValue		= 0;
			public int comboConnectMask		= 0;
			public MusicalData.NoteResult comboOutResult;
			public int scoreRatio 			= 100;
			public int damageRatio 			= 100;
			/// <summary>
			/// True when comboConnectMask has the bit for this result: 0x01 for NO or BOO, 0x02
			/// BAD, 0x04 SAFE, 0x08 GREAT, 0x10 BRAVO. A zero mask or any other result gives false.
			/// </summary>
			public bool isComboConnect( MusicalData.NoteResult noteResult )
			{
				if (comboConnectMask > 0 )
				{
					switch (noteResult)
					{
						case MusicalData.NoteResult.NO: 	return ((comboConnectMask&0x0001) != 0 );
						case MusicalData.NoteResult.BOO: 	return ((comboConnectMask&0x0001) != 0 );
						case MusicalData.NoteResult.BAD: 	return ((comboConnectMask&0x0002) != 0 );
						case MusicalData.NoteResult.SAFE:	return ((comboConnectMask&0x0004) != 0 );
						case MusicalData.NoteResult.GREAT:	return ((comboConnectMask&0x0008) != 0 );
						case MusicalData.NoteResult.BRAVO:	return ((comboConnectMask&0x0010) != 0 );
						default 		                    : break;
					}
				}
				return false;
			}
		}
		/// <summary>
		/// Hit state a panel reports for one hit kind in one frame.
		/// </summary>
		public enum HitInfo
		{
			NONE,
			HIT_TOUCH,
			HIT_DETACH,
		}
		/// <summary>
		/// Reads and clears the one-shot mode flags so a later scene load does not repeat them,
		/// bootstraps a dummy session when there is no server, finds the scene objects this
		/// controller drives, and starts loading.
		/// </summary>
		void Awake()
		{
			m_tutorialMode	= RhythmRamData.GetInstance().tutorialType;
			RhythmRamData.GetInstance().tutorialType = 0;

			m_calibrationMode = RhythmRamData.GetInstance().calibrationType;
			RhythmRamData.GetInstance().calibrationType = 0;

			// Mode 4 requests the practice tutorial again as a review.
			if( m_tutorialMode == 4 )
			{
				m_tutorialMode 		= 1;
				m_tutorialModeSub 	= 1;
			}

			// Without a session key or with no-host set, the scene runs offline. It installs an
			// HTTP connector, creates a session, queues player, deck, card, music and friend
			// requests, and fills deck, friend and option defaults so the rest of the scene finds
			// the data it expects.
			if( (Singleton<UserStatus>.GetInstance().sKey == null) || RequestManager.GetInstance().isNoHost )
			{
				Dorbetor.Http.Init(new Dorbetor.HttpConnector.Creater(Dorbetor.UniWebConnector.Factory));
				Singleton<UserStatus>.GetInstance().sKey = new Ralnezo.CmnAccount.SessionKey();
				RequestManager.GetInstance().isNoHost = true;
				RequestManager.GetInstance().RequestPlayerBasic(false, true, true);
				RequestManager.GetInstance().RequestPlayerState(false, true, true, true);
				RequestManager.GetInstance().RequestCardList(false, true, true);
				RequestManager.GetInstance().RequestGetDeckList(false, true, true);
				RequestManager.GetInstance().RequestCharacterDataList(false, true, true);
				RequestManager.GetInstance().RequestMusicalList(true, true, true);
				RequestManager.GetInstance().RequestFindFriendActorList(false, true, true);
				RequestManager.GetInstance().RequestCardPictorial(false, true, true);
				RequestManager.GetInstance().RequestMusicalBattleUserList(0, 0, false, true, true);

				RhythmRamData.GetInstance().selectDeckIndex	= 0;
				// Takes the first musical friend, so the friend list must have at least one entry
				// here.
				RhythmRamData.GetInstance().selectFriendId	= Singleton<UserStatus>.GetInstance().musicalFriendActorList[0].id;
				RhythmRamData.GetInstance().useTensionPoint	= true;

				Singleton<OptionMenuData>.GetInstance().InitData();

				Singleton<OptionMenuData>.GetInstance().swRhythmEffect[0] = true;
				Singleton<OptionMenuData>.GetInstance().swRhythmEffect[2] = (RhythmTestData.GetInstance().rhythmQuality == OptionMenuData.RhythmQuality.HIGH);

				MasterData.PerformSystem performSystem	= new MasterData.PerformSystem();
				performSystem.retry_used_jewel_num		= 5;
				performSystem.start_date				= "2000-01-01 00:00:00";
				performSystem.end_date					= "2036-01-01 00:00:00";
				performSystem.active_flg				= true;
				MasterStatus.GetInstance().SetPerformSystem(performSystem);

				SelMusicalManager.SettingEventByNohost();
			}

			// Quality level and gyro state are saved here and restored in OnDestroy. Gyro and
			// auto-rotation stay off for the whole scene.
			MonoSingleton<CommonWindow>.GetInstance().Load();
			TextResourceManager.GetInstance().Load();
			oldQualityLevel = QualitySettings.GetQualityLevel();
			oldGyroFlag = Input.gyro.enabled;
			Input.gyro.enabled = false;
			Utility.ScreenAutoRotateEnable( false );

			// Reset to the library default in GOTO_MENU.
			AdxSoundManager.GetInstance(true).limitConcurrentEnable = true;

			m_soundCtrl 		= GameObject.Find( "SoundCtrl" ).GetComponent<RhythmSoundController>();
			m_guiCtrl			= GameObject.Find( "UI Root" ).GetComponent<RhythmGuiController>();

			m_tapEffectCtrl     = GameObject.Find( "TapEffectBox" ).GetComponent<RhythmHitResultContoller>();
			//debug
			for( int debugLabelNo=0;debugLabelNo<2;debugLabelNo++ )
			{
				m_debugLabel[debugLabelNo] = GameObject.Find( "DebugLabel"+debugLabelNo ).GetComponent<UILabel>();
				m_debugLabel[debugLabelNo].gameObject.SetActive( false );
			}
			
			// Event masks of 0 stop these cameras from taking input, leaving touch handling to the
			// main and UI cameras.
			var camObj = GameObject.Find( "MiddleCamera" );
			camObj.camera.eventMask = 0;

			// The background and front cameras copy the main camera's pose and orthographic size
			// so their layers line up with it.
			GameObject.Find( "BgCamera" ).transform.localPosition = Camera.main.transform.position;
			GameObject.Find( "BgCamera" ).transform.localRotation = Camera.main.transform.localRotation;
			GameObject.Find( "BgCamera" ).camera.orthographicSize = Camera.main.orthographicSize;
			GameObject.Find( "BgCamera" ).camera.eventMask = 0;

			GameObject.Find( "FrontCamera" ).transform.localPosition = Camera.main.transform.position;
			GameObject.Find( "FrontCamera" ).transform.localRotation = Camera.main.transform.localRotation;
			GameObject.Find( "FrontCamera" ).camera.orthographicSize = Camera.main.orthographicSize;
			GameObject.Find( "FrontCamera" ).camera.eventMask = 0;

			m_bgObject = GameObject.Find("BGs/bg").transform;

			Transform uiRoot = GameObject.Find( "UI Root" ).transform;
			Transform indicator    = Utility.FindChild( uiRoot, "Indicator" );

			m_goConnect   = Extensions.SafeFind( indicator, "IndConnect" ).gameObject;
			m_goConnect.SetActive( false );

			m_tipsController = GameObject.Find( "TipsGui" ).transform.FindChild( "PanelTips" ).GetComponent<TipsController>();

			//秘め歌ストーリー再生
			m_cardNewbieScene = GameObject.Find( "NewbieStory" ).transform.FindChild( "CardNewbieScenePrefab" ).GetComponent<CardNewbieScene>();
			// Registers this controller for the story scene callbacks; OnStorySceneFinish clears
			// m_isPlayingStory.
			m_cardNewbieScene.SetCardNewbieSceneInterface( this );

			m_tweenWatchGuardMask = uiRoot.FindChild("Camera/TweenWatchGuardMask").gameObject;

			// リズム開始演出用の一時データ参照取得
			m_pt = new PerformanceTemporary ( this.transform );

			// The start-effect references (m_pt) are gathered just before this, so tutorial setup
			// runs with them in place.
			if( m_tutorialMode > 0 )
			{
				SetupTutorial( m_tutorialMode );

				if( m_tutorialMode == 1 )
				{
					RhythmRamData.GetInstance().selectDeckIndex = 0;
				}

			}

			// Default return scene. Debug mode, calibration and tutorials replace it.
			MoveScene = "SelRhythm";

			// Debug runs write a marker file, return to the test scene and show both debug labels.
			if( isDebugMode )
			{
				// ファイル有無によるデバッグ起動
				string tempFileName = Application.persistentDataPath + "/tmp.txt";
				System.IO.File.WriteAllText( tempFileName, "test" );
				MoveScene = "RhythmTest";
				for( int debugLabelNo=0;debugLabelNo<2;debugLabelNo++ )
				{
					m_debugLabel[debugLabelNo].gameObject.SetActive( true );
				}
			}
			else if( RhythmTestData.GetInstance().dispInfo)
			{
				m_debugLabel[ 1 ].gameObject.SetActive( true );
			}

			// Started by name, so it can also be stopped by name.
			StartCoroutine( "loadStreamingAssetData" );
		}

		/// <summary>
		/// Restores quality, gyro and auto-rotation to their state before the scene.
		/// </summary>
		void OnDestroy()
		{
			QualitySettings.SetQualityLevel( oldQualityLevel, true );
			Input.gyro.enabled = oldGyroFlag;
			Utility.ScreenAutoRotateEnable( true );
		}

		public static Vector3 SetVectorZ(Vector3 src, float z)
		{
			return new Vector3(src.x, src.y, z);
		}

		// Use this for initialization
		void Start()
		{
			// Offline runs bind the shared archives that would otherwise be bound elsewhere.
			// Panels are then hidden until step 6 of the start effect turns them on.
			if( (Singleton<UserStatus>.GetInstance().sKey == null) || RequestManager.GetInstance().isNoHost )
			{
				AdxFileManager.GetInstance(true).BindCpkFile( "Etcetera000", 0 );
				AdxFileManager.GetInstance(true).BindCpkFile( "DramaData000", 0 );
				AdxFileManager.GetInstance(true).BindCpkFile( "DramaData001", 0 );
			}

			for( int panelNo=0;panelNo<RhythmGameData.PanelNum;panelNo++ )
			{
				var pObj = GameObject.Find( "PEx"+panelNo );
				if( pObj )
				{
					pObj.SetActive( false );
				}
			}

			m_tweenWatchGuardMask.SetActive( false );
		}
		
	    #region update

		// Update is called once per frame
		void Update()
		{
		    // Advances at most one state per frame. Play states set dispPauseButton, which is then
		    // combined with the sound state and pushed to the GUI. Debug keys and the external
		    // flags are handled after the switch.
		    bool dispPauseButton = false;
			switch( m_step )
			{
				#region NO
				// The resting state after a scene change request, and also the entry point.
				case STEP.NO:
				{
					m_step = STEP.START_WAIT;
				}
				break;
				#endregion
		        #region START_WAIT
				// Waits for GameStart, which the loader calls half a second after loading, or for
				// the S key below.
				case STEP.START_WAIT:
				{
				}
				break;
				#endregion
				#region START_EFFECT
				// One-frame setup of the opening sequence. The tutorial plays drama BGM instead of
				// silence, the title and frame lines start animating, and with tension points the
				// roulette starts showing.
				case STEP.START_EFFECT:
				{
					if( m_tutorialMode != 1 )
					{
						AdxSoundManager.GetInstance(true).Stop(AdxSoundManager.CueSheetType.BGM);
					}
					else
					{
						AdxSoundManager.GetInstance(true).PlayBgm( "bgm_drama_basic01", true );
					}
					m_fadeAnime.Play( "RhythmFadeHide" );
					SetupLine( true );
					m_effStep = 0;
					m_step = STEP.START_EFFECT_WAIT;

					if( RhythmRamData.GetInstance().useTensionPoint )
					{
						// 0～99までのランダムナンバーを抽選させて、
						// テンションボーナスタイプに照らし合わせてsprをセットしておく
						AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_78", false );
						m_pt.tensionBonusAnim[ 0 ].gameObject.SetActive( true );
						// Picks a roulette sprite by rolling 0 to 99 and taking it modulo the list
						// size. With 5 entries, a roll of 73 gives index 3. An empty lotteryEffect
						// list makes the modulo divide by zero.
						int rndNo			= UnityEngine.Random.Range( 0, 100 )%m_gameData.m_personal.md_tensionBonusResult.lotteryEffect.Count;
						UISprite itemSpr = m_pt.tensionBonusTween[0].gameObject.GetComponent<UISprite>();
						itemSpr.spriteName = MusicalGameUtill.TensionBonusType2SprName( m_gameData.m_personal.md_tensionBonusResult.lotteryEffect[ rndNo ] );

						m_pt.tensionBonusAnim[ 0 ].Play( "tensionbonus_main_in" );
					}
					else if( m_tutorialMode != 1 && m_gameData.m_personal.mm_segment == MusicalData.Segment.FULL )
					{
						AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_43", false );
					}

					// Pushes the tension bonus into the GUI whether or not points were used.
					m_guiCtrl.SetGameDataTensionBonus( m_gameData );
				}
				break;
				#endregion
				#region START_EFFECT_WAIT
				case STEP.START_EFFECT_WAIT:
				{
					// UpdateStartEffect returns true only at its final step.
					if( UpdateStartEffect() )
					{
						m_step = ( m_tutorialMode > 0 ) ? STEP.START_TUTORIAL : STEP.START_MISIC;
					}
				}
				break;
				#endregion
				#region START_CALIBRATION
				case STEP.START_CALIBRATION:
				{
					// UpdateCalibration never returns true; calibration leaves by setting m_step
					// to GOTO_MENU itself.
					if( UpdateCalibration() )
					{
						m_step = STEP.GOTO_MENU;
					}
				}
				break;
				#endregion
				#region START_TUTORIAL
				case STEP.START_TUTORIAL:
				{
					// UpdateTutorial returns true once the scenario reaches FINISH, or at once
					// when there is no scenario controller.
					if( UpdateTutorial( ref dispPauseButton ) )
					{
						if( m_tutorialMode == 1 )
						{
							if( m_tutorialModeSub == 0 )
							{
								// 復習でないならメニューへ
								m_step = STEP.GOTO_MENU;
							}
							else
							{
								// 復習ならダイアログ
								List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>> list1 = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
								// Button 0 reloads practice and button 1 goes on to the real game.
								// OnClickTutorialDialog applies the choice.
								list1.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "練習する") );
								list1.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "本番に挑む!") );
								m_dialogCtrl.Open("リズム練習の復習","ミュージカルをプレイする前に\nもう一度リズム打ちと長押しの練習をしますか？\n\n※練習はいつでも中断することが出来ます", list1 , false, OnClickTutorialDialog );
								m_step = STEP.NEXT_CHECK_BY_TUTORIAL;
							}
						}
						else
						{
							m_step = STEP.START_MISIC;
						}
					}
				}
				break;
				#endregion
				#region NEXT_CHECK_BY_TUTORIAL
				// Idle until OnClickTutorialDialog sets GOTO_MENU.
				case STEP.NEXT_CHECK_BY_TUTORIAL:
				{
				}
				break;
				#endregion
				#region START_MISIC

				case STEP.START_MISIC:
				{
					// Clears any state left on the chips by tutorial or calibration play before
					// the real run.
					for( int i=0;i<m_chipDataList.Count;i++ )
					{
						m_chipDataList[i].Reset();
					}

					// The panel loop only starts on the next frame, after PLAYING is set.
					m_soundCtrl.PlayBgm( false );

					m_step = STEP.PLAYING;
				}
				break;
				#endregion
				#region PLAYING
				case STEP.PLAYING:
				{

					// The pause button is offered only during play; it is further gated on sound
					// readiness below.
					dispPauseButton = true;
					UpdatePlaying();
				}
				break;
				#endregion
		        #region PAUSE_WAIT
				case STEP.PAUSE_WAIT:
				{
				}
				break;
				#endregion
				#region MC_MODE 
				case STEP.MC_MODE_FINISH:
				case STEP.MC_MODE_BEGIN:
				{
					// The solo effect advances first, and the notes keep running under it.
					dispPauseButton = true;
					UpdateMcEffectEx();
					UpdatePlaying();
				}
				break;
				#endregion
				#region FAILED_EFFECT
				case STEP.FAILED_EFFECT:
				{
					// UpdateFailedEffect decides the next step itself: PLAYING after a continue,
					// or UPLOAD_RESULT.
					AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "jng_gameover01", false );
					ResetSkillEffect();
					StartCoroutine( UpdateFailedEffect() );
					m_step = STEP.FAILED_EFFECT_WAIT;
				}
				break;
				#endregion
				#region FAILED_EFFECT_WAIT
				case STEP.FAILED_EFFECT_WAIT:
				{
				}
				break;
				#endregion
				#region END_EFFECT
				case STEP.END_EFFECT:
				{
					// Entered from UpdatePlaying when the song finishes. It hides pause, blocks
					// input with the guard mask and restarts the shared effect counter.
					m_step = STEP.END_EFFECT_WAIT;
					m_guiCtrl.SetPauseDisp( false );
					m_tweenWatchGuardMask.SetActive( true );
					m_effStep = 0;
				}
				break;
				#endregion
				#region END_EFFECT_WAIT
				case STEP.END_EFFECT_WAIT:
				{
					if( UpdateEndEffect() )
					{
						m_step = STEP.UPLOAD_RESULT;
					}
				}
				break;
				#endregion
				#region UPLOAD_RESULT
				case STEP.UPLOAD_RESULT:
				{
					// A playMusicalId of 0 means play not tied to a server musical. A finished
					// non-debug run sends a zero-filled finish request and goes straight to the
					// result; debug goes back to the menu; a failed run shows tips.
					if( RhythmRamData.GetInstance().playMusicalId == 0 )
					{
						// リクエストなしでソロプレイされた場合はリクエストしない
						if( m_gameData.m_isFinish && !isDebugMode )
						{
							// Result textures are requested here but not waited for, unlike the
							// UploadResult path.
							RequestManager.GetInstance().RequestOrderFinishByMusical( 0, 0, 0, 0, 0, new List<int>(), 0, MusicalData.ComboStatus.NO, false, 0, 0, 0, true, true, false );
							m_guiCtrl.MakeDictionary( m_gameData, m_textureLoderWrapper );
							m_step = STEP.RESULT_BEGIN;
						}
						else if( isDebugMode )
						{
							m_step = STEP.GOTO_MENU;
						}
						else
						{
							// 失敗してたらそのままメニュー
							m_step = STEP.TIPS_START;
						}
					}
					else
					{
						// Sets isUploadFinish when done; the next state polls it.
						StartCoroutine( UploadResult( Singleton<UserStatus>.GetInstance().GetMusicalGameData( RhythmRamData.GetInstance().playMusicalId ) ) );
						m_step = STEP.UPLOAD_RESULT_WAIT;
					}
				}
				break;
				#endregion
				#region UPLOAD_RESULT_WAIT
				case STEP.UPLOAD_RESULT_WAIT:
				{
					// After upload, a cleared run shows results and a failed run skips to tips.
					if( isUploadFinish )
					{
						if( m_gameData.m_isFinish )
						{
							m_step = STEP.RESULT_BEGIN;
						}
						else
						{
							// ゲームオーバーならそのままメニュー
							m_step = STEP.TIPS_START;
						}
					}
				}
				break;
				#endregion
				#region RESULT_BEGIN
				case STEP.RESULT_BEGIN:
				{
					// Solid-colour clear on the background camera while the result GUI is shown.
					GameObject.Find("BgCamera").GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
					m_guiCtrl.StartResultEffect( m_gameData, this );
					m_step = STEP.RESULT_WAIT;
				}
				break;
				#endregion
				#region RESULT_WAIT
				case STEP.RESULT_WAIT:
				{
					// Once the result effect ends, stops music, hides the background and clears
					// the GUI before the stories.
					if( !m_guiCtrl.isPlayResultEffect() )
					{
						m_step = STEP.STORY_MAKE_LIST;
						AdxSoundManager.GetInstance(true).Stop(AdxSoundManager.CueSheetType.BGM);
						m_bgObject.gameObject.SetActive( false );
						m_guiCtrl.AllClear();
					}
				}
				break;
				#endregion
				#region STORY_MAKE_LIST
				case STEP.STORY_MAKE_LIST:
				{
					// 報酬リストからStoryタイプのリストを先頭から再生していきます。
					// 今回ストーリーリストに再生する所の作成。
					foreach( var reward in m_gameData.GetEnableRewardList( AssetData.TYPE.CARD ) )
					{
						// Card rewards the player did not yet own are queued for a story. Every
						// reward card is then added to the pictorial table.
						if( !Singleton<UserStatus>.GetInstance().IsAlreadyObtainedCard( reward.mstId ) )
						{
							CardData card = (CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[ reward.mstId ];
							m_dispStoryCardList.Add( card );
						}

						CardData addCard	= new CardData();
						addCard.mstId		= reward.mstId;
						Singleton<UserStatus>.GetInstance().AddCardPictorial( addCard );
					}

					// Offline runs always show one test story instead.
					if( RequestManager.GetInstance().isNoHost )
					{
						m_dispStoryCardList.Clear();
						m_dispStoryCardList.Add( CardData.getTestData( 0 ) );
					}
					m_currentStoryIndex		= -1;
					m_step					= STEP.STORY_START;
				}
				break;
				#endregion
				#region STORY_START
				case STEP.STORY_START:
				{
					// ストーリーリストから再生できるストーリーがないか確認します
					if( !RequestManager.GetInstance().GetIsRequesting() )
					{
						// Starts at -1, so the first pass shows entry 0. Waiting on in-flight
						// requests keeps a story from starting during network traffic.
						m_currentStoryIndex++;
						if ( m_dispStoryCardList.Count > m_currentStoryIndex )
						{
							m_isPlayingStory	= true;
							m_cardNewbieScene.Init( m_dispStoryCardList[ m_currentStoryIndex ] );
							m_cardNewbieScene.CallStartScene();
							m_step				= STEP.STORY_PLAY_WAIT;
						}
						else
						{
							m_step				= STEP.TIPS_START;
						}
					}
				}
				break;
				#endregion
				#region STORY_PLAY_WAIT
				// Loops back to STORY_START when the story-finish callback clears
				// m_isPlayingStory, until every queued card has been shown.
				case STEP.STORY_PLAY_WAIT:
				{
					// ストーリーを再生している
					if( !m_isPlayingStory )
					{
						// ストーリーが終わっている為、次のストーリーを作成する
						m_step	= STEP.STORY_START;
					}
				}
				break;
				#endregion
				#region TIPS_START
				case STEP.TIPS_START:
				{
					m_cardNewbieScene.gameObject.SetActive( false );
					// Tip set 1 for a finished run without a clear rank. Otherwise, during events,
					// a coin flip picks set 2 or 3 by event type. In every other case the
					// controller keeps its current set.
					if( m_gameData.m_isFinish && m_gameData.scoreClearType == MusicalData.ClearType.NO )
					{
						m_tipsController.m_useArrayIndex = 1;
					}
					else if( EventDataAccessor.Common.isEventEnable && UnityEngine.Random.Range( 0, 2 ) == 0 )
					{
						switch( EventDataAccessor.Common.configType )
						{
						case EventDataAccessor.ConfigType.SCORE:	m_tipsController.m_useArrayIndex = 2; break;
						case EventDataAccessor.ConfigType.DRAMA:	m_tipsController.m_useArrayIndex = 3; break;
						}
					}
					// TIPS_WAIT polls IsFinish on this controller.
					m_tipsController.gameObject.SetActive( true );
					m_step = STEP.TIPS_WAIT;
				}
				break;
				#endregion
				#region TIPS_WAIT
				case STEP.TIPS_WAIT:
				{
					if( m_tipsController.IsFinish() )
					{
						m_step = STEP.GOTO_MENU;
					}
				}
				break;
				#endregion
		        #region GOTO_MENU
				case STEP.GOTO_MENU:
				{
					// Stops music, restores the concurrency limit set in Awake and saves volumes
					// before leaving.
					AdxSoundManager.GetInstance(true).Stop(AdxSoundManager.CueSheetType.BGM);
					AdxSoundManager.GetInstance(true).limitConcurrentEnable = AdxSoundManager.limitConcurrentEnableDefault;
					AdxSoundManager.GetInstance(true).SaveVolume();

					m_soundCtrl.DisposeSound();
					// Chooses the next scene: options after calibration, the story after a first
					// practice, a reload of this scene for a review (the next mode comes from the
					// tutorialType set by the dialog), or the tutorial menu.
					if( m_calibrationMode != 0 )
					{
						Singleton<EtcMenuData>.GetInstance().currentModeType = EtcMenuMainController.MODE_TYPE.OPTION;
						MoveScene = "EtcMenu";
					}
					else if( m_tutorialMode == 1 )
					{
						if( m_tutorialModeSub == 0 )
						{
							RequestManager.GetInstance().RequestOrderUpdateTutorialMain( PlayerData.TutorialMainID.MAIN003, false, true, false );
							MoveScene = "TutorialStory2";
						}
						else
						{
							MoveScene = "Rhythm";
						}
					}
					else if( m_tutorialMode == 2 )
					{
						MoveScene = "TutorialMenu";
					}
					else
					{
						// Normal play records which musicals this run unlocked: it snapshots the
						// player now, subtracts the pre-game snapshot, and keeps the unlocked
						// musicals not yet played, for the selection scene to announce.
						Singleton<RhythmRamData>.GetInstance().isMusicalListUpdateSkip = true;

						Singleton<RhythmRamData>.GetInstance().openMusicalDataList.Clear();
						// The difference keeps entries whose mm_mstID is then looked up in the
						// current musical list.
						RhythmSnapGameData snapNow = new RhythmSnapGameData();
						snapNow.SnapParameter( Singleton<UserStatus>.GetInstance(), m_gameData.m_preGameData.m_leaderCharaId );
						snapNow.Sub( m_gameData.m_preGameData );
						foreach( RhythmSnapGameData.MusicalSnapData msd in snapNow.m_musicalSnapData )
						{
							var musical = Singleton<UserStatus>.GetInstance().musicalGameDataList.Find( item => item.mm_mstID == msd.mm_mstID );
							if( musical != null && musical.md_playStatus == MusicalData.PlayStatus.NO_PLAY  )
							{
								Singleton<RhythmRamData>.GetInstance().openMusicalDataList.Add( musical );
							}
						}
						// Identity table: sorting is by segment enum value ascending, and any
						// segment outside 0 to 4 would index past the array.
						int[] segmentRatio = new int[]{0,1,2,3,4};
						Singleton<RhythmRamData>.GetInstance().openMusicalDataList.Sort((a, b) =>
						{
							return segmentRatio[(int)a.mm_segment] - segmentRatio[(int)b.mm_segment];
						});

						// UpdTutMain_005の通信でmainQuestClearInfoListを上書きされるので退避させておく
						Singleton<RhythmRamData>.GetInstance().m_mainQuestClearInfoList = null;
						// The copy is a new List, so replacing or clearing the original leaves it
						// intact; the elements themselves are shared.
						if( Singleton<UserStatus>.GetInstance().mainQuestClearInfoList != null )
						{
							Singleton<RhythmRamData>.GetInstance().m_mainQuestClearInfoList = new List<PlayerData.MainQuestInfo>( Singleton<UserStatus>.GetInstance().mainQuestClearInfoList );
						}
					}

					m_fadeAnime.Play( "RhythmFadeShow" );
					m_step = STEP.GOTO_MENU_WAIT;
				}
				break;
				#endregion
				#region GOTO_MENU_WAIT
				case STEP.GOTO_MENU_WAIT:
				{
					// Loads only after the fade-out completes, then returns to NO.
					if( !m_fadeAnime.isPlaying )
					{
						Application.LoadLevel(MoveScene);
						m_step = STEP.NO;
					}
				}
				break;
				#endregion
			}

		    // Outside the tutorial, pause is offered only once the sound controller has finished
		    // preparing.
		    if( m_step != STEP.START_TUTORIAL )
		    {
		        dispPauseButton &= m_soundCtrl.IsPrepareFinish;
		    }

		    m_guiCtrl.SetPauseButtonEnable( dispPauseButton );

			// Debug end: E, Z or X, or the external flag, ends the song at once. Z or X first
			// overwrite the chip total, which changes how the result rates the run. In practice
			// mode it drops the scenario so the tutorial ends.
			if( Input.GetKeyDown( KeyCode.E ) || Input.GetKeyDown( KeyCode.Z ) || Input.GetKeyDown( KeyCode.X ) || change_end_play )
			{
				if( m_tutorialMode != 1 )
				{
					if( Input.GetKeyDown( KeyCode.Z ) )
					{
						m_gameData.m_maxChipNum = m_gameData.m_perfectNum;
					}
					else if( Input.GetKeyDown( KeyCode.X ) )
					{
						m_gameData.m_maxChipNum = m_gameData.m_maxCombo;
					}
					// Finishing the BGM makes isFinish true, so the next UpdatePlaying moves to
					// END_EFFECT.
					m_soundCtrl.FinishBgm();

					for( int i=0;i<m_panelCtrlList.Count;i++ )
					{
						m_panelCtrlList[i].ResetEffect(); 
					}
					
					Debug.Log( "Solo Clear ->" + ( m_gameData.m_isMcModeClear ? "OK":"NG" ) );
				}
				else
				{
					// With no scenario controller, UpdateTutorial returns true on its next call.
					m_scenarioController = null;
				}
			}
		    // Debug shortcut that skips the loader's automatic start, even before loading ends.
		    if( Input.GetKeyDown(KeyCode.S) && m_step == STEP.START_WAIT )
		    {
		        m_step = STEP.START_EFFECT;
		    }
			if( Input.GetKeyDown(KeyCode.P) )
			{
				m_soundCtrl.PauseBgm();
			}
			if( Input.GetKeyDown(KeyCode.O) )
			{
				m_soundCtrl.RestartBgm();
			}

			// Toggles autoplay on every panel; the external flag toggles it the same way.
			if( Input.GetKeyDown( KeyCode.A ) || change_auto_play )
			{
				for( int i=0;i<m_panelCtrlList.Count;i++ )
				{
					m_panelCtrlList[i].m_autoFlag = !m_panelCtrlList[i].m_autoFlag;
				}
			}

			// Debug preview of the skill cut-in, cycling through the tension look and panels 0 to
			// 6.
			if( Input.GetKeyDown( KeyCode.T ) )
			{
				RequestSkillEffect( count - 1 );
				count++;
				count%=8;
			}

			// External requests are one-shot and cleared each frame.
			change_auto_play = false;
			change_end_play = false;

			SetDispConnect();
		}

		/// <summary>
		/// Shows the connection indicator while a request is running, while uploading results, and
		/// while waiting to start; it touches the object only when its state changes.
		/// </summary>
		void SetDispConnect()
		{
			if( RequestManager.GetInstance().GetIsRequesting() || m_step == STEP.UPLOAD_RESULT_WAIT || m_step == STEP.START_WAIT )
			{
				if( !m_goConnect.activeSelf ) m_goConnect.SetActive( true );
			}
			else
			{
				if( m_goConnect.activeSelf ) m_goConnect.SetActive( false );
			}
		}
	    #endregion

		#region CreateScenecianSetup
		/// <summary>
		/// Sets the title and credit labels and places the four frame lines from panel vertex
		/// positions. isStartAnime also plays the line and title intro animations. Panels PEx0 to
		/// PEx6 must exist with at least four vertices each.
		/// </summary>
		void SetupLine( bool isStartAnime )
		{
			Transform tr 						= GameObject.Find("Panels").transform;
			MasterData.PerformMusicalGroup md	= m_gameData.m_groupMaster;
			
			baseLineTrns 						= GameObject.Find("Lines").transform;
			baseLineTrns2 						= GameObject.Find("PanelTitleLine").transform;

			string titleStr						= m_gameData.m_personal.mm_title;
			// Practice shows a fixed title and no credits.
			if( m_tutorialMode == 1 )
			{
				titleStr						= "\nミュージカル練習";
				md								= null;
			}
			baseLineTrns2.FindChild("tie_black_01/ContainerInfo/Label00").GetComponent<UILabel>().text = titleStr;

			if( md != null )
			{
				UILabel label = baseLineTrns2.FindChild("tie_black_01/ContainerInfo/Label01").GetComponent<UILabel>();
				label.text = "";
				// Writer is prefixed, the composer is added as is, and the full-width gap appears
				// only when both are present.
				if( md.writer != "" )
					label.text += "作詞："+md.writer;
				if( md.writer != "" && md.composer != "" )
					label.text += "　　";
				if( md.composer != "" )
					label.text += "" + md.composer;

				if( m_gameData.m_tutorialMode == 1 )
				{
					label.text = "";
				}
			}
			float z = -0.5F;
			Vector3[] position = new Vector3[2];
			Vector3 slope = tr.Find("PEx" + 0).GetComponent<RhythmPanelController>().verticesInfo[1].vert - tr.Find("PEx" + (0 + 4)).GetComponent<RhythmPanelController>().verticesInfo[3].vert;
			position[0] = SetVectorZ(tr.Find("PEx" + 0).GetComponent<RhythmPanelController>().verticesInfo[1].vert + (slope * 0.5F), z);
			position[1] = SetVectorZ(tr.Find("PEx" + (0 + 4)).GetComponent<RhythmPanelController>().verticesInfo[3].vert - (slope * 0.5F), z);
			SetupLineSub(0, position);

			position = new Vector3[2];
			slope = tr.Find("PEx" + 1).GetComponent<RhythmPanelController>().verticesInfo[1].vert - tr.Find("PEx" + (1 + 4)).GetComponent<RhythmPanelController>().verticesInfo[3].vert;
			position[0] = SetVectorZ(tr.Find("PEx" + 1).GetComponent<RhythmPanelController>().verticesInfo[1].vert + (slope * 0.5F), z);
			position[1] = SetVectorZ(tr.Find("PEx" + (1 + 4)).GetComponent<RhythmPanelController>().verticesInfo[3].vert - (slope * 0.5F), z);
			SetupLineSub(1, position);

			position = new Vector3[2];
			slope = tr.Find("PEx" + 2).GetComponent<RhythmPanelController>().verticesInfo[1].vert - tr.Find("PEx" + (2 + 4)).GetComponent<RhythmPanelController>().verticesInfo[3].vert;
			position[0] = SetVectorZ(tr.Find("PEx" + 2).GetComponent<RhythmPanelController>().verticesInfo[1].vert + (slope * 0.5F), z);
			position[1] = SetVectorZ(tr.Find("PEx" + (2 + 4)).GetComponent<RhythmPanelController>().verticesInfo[3].vert - (slope * 0.5F), z);
			SetupLineSub(2, position);

			z = -0.4F;
			position = new Vector3[2];
			slope = tr.Find("PEx" + 0).GetComponent<RhythmPanelController>().verticesInfo[2].vert - tr.Find("PEx" + (0 + 3)).GetComponent<RhythmPanelController>().verticesInfo[3].vert;
			position[0] = SetVectorZ(tr.Find("PEx" + 0).GetComponent<RhythmPanelController>().verticesInfo[2].vert + (slope * 0.5F), z);
			position[1] = SetVectorZ(tr.Find("PEx" + (0 + 3)).GetComponent<RhythmPanelController>().verticesInfo[3].vert - (slope * 0.5F), z);
			SetupLineSub(3, position);

			// Calibration calls this without the intro animations.
			if( isStartAnime )
			{
				baseLineTrns.GetComponent<Animation>().Play();
				baseLineTrns2.GetComponent<Animation>().Play("guiGameStartTitleAnime0");
			}
		}
		/// <summary>
		/// Writes both endpoints into the LineRenderer and its SimpleLineRenderer copy, and hides
		/// the copy. The start effect swaps them at its last step, and the end effect swaps them
		/// back.
		/// </summary>
		void SetupLineSub( int lineIndex, Vector3[] ele )
		{
			for( int lineSubType=0;lineSubType<ele.Length;lineSubType++ )
			{
				m_pt.frameLine[lineIndex].SetPosition( lineSubType, ele[lineSubType] );
				m_pt.frameLineSub[lineIndex].SetElement( lineSubType, ele[lineSubType] );
				m_pt.frameLineSub[lineIndex].gameObject.SetActive( false );
			}
		}
		#endregion

		#region Operate GameGUI Button
		/// <summary>
		/// Accepted only once, from START_WAIT after loading. Calibration silences the menu BGM and
		/// enters its own flow instead of the start effect.
		/// </summary>
		public void GameStart()
		{
			if( m_step == STEP.START_WAIT && m_isFinishLoad )
			{
				if( m_calibrationMode == 0 )
				{
					m_step = STEP.START_EFFECT;
				}
				else
				{
					AdxSoundManager.GetInstance(true).Stop(AdxSoundManager.CueSheetType.BGM);
					m_step = STEP.START_CALIBRATION;
				}
			}
		}
		/// <summary>
		/// Leaves immediately with no fade, saving or upload.
		/// </summary>
		public void GameExitForce()
		{
			Application.LoadLevel(MoveScene);
		}
		/// <summary>
		/// Opens the right pause flow for the mode. It is ignored once the song has finished,
		/// except in practice.
		/// </summary>
		public void PauseStart()
		{
			if( m_soundCtrl.isFinish() && m_tutorialMode != 1 )
			{
				return;
			}

			// Only states with live timing can be paused.
			if(	m_step == STEP.PLAYING || m_step == STEP.MC_MODE_BEGIN || m_step == STEP.MC_MODE_FINISH
			||	m_step == STEP.START_CALIBRATION || m_step == STEP.START_TUTORIAL )
			{
				// Practice opens a quit-or-continue dialog and leaves the step unchanged. Raising
				// the UI camera depth puts the dialog above the game.
				if( m_tutorialMode == 1 )
				{
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>> list1 = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					list1.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "練習を続ける") );
					list1.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "本番に挑む!") );
					m_dialogCtrl.Open("練習の中断", "練習を中断して本番に挑みますか？", list1 , false, OnClickTutorialDialog );
					m_guiCtrl.m_uiCamera.depth = 8;
					m_guiCtrl.m_buttomPanel.SetActive( false );
				}
				else if( m_gameData.IsScoreBattlePlay )
				{
					// In score battles, pausing freezes play and invalidates the battle.
					// OnClickDisableBattle resumes when the only button is pressed.
					if( m_step == STEP.PLAYING || m_step == STEP.MC_MODE_BEGIN || m_step == STEP.MC_MODE_FINISH )
					{
						for( int i=0;i<m_panelCtrlList.Count;i++ )
						{
							m_panelCtrlList[i].m_pauseFlag = true;
						}
						m_soundCtrl.PauseBgm();
						WaitSkillEffect( true );
						m_guiCtrl.m_uiCamera.depth = 8;
						// Saved so resume returns to the same play or MC state.
						m_stepTemporary = m_step;
						m_step = STEP.PAUSE_WAIT;
						m_gameData.m_spFlag_isDisableScoreBattle = true;
						List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>> list1 = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
						list1.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ") );
						m_dialogCtrl.Open("注意", "一時停止したため、\n対戦は無効になりました", list1 , false, OnClickDisableBattle );
					}
				}
				else
				{
					// Normal pause: freezes panels and music, opens the pause window, freezes
					// skill animations and waits in PauseObserver.
					m_soundCtrl.SetFadeAtPose( true );
					for( int i=0;i<m_panelCtrlList.Count;i++ )
					{
						m_panelCtrlList[i].m_pauseFlag = true;
					}
					m_soundCtrl.PauseBgm();
					m_guiCtrl.m_pauseMenuWindow.OpenWindow();
					WaitSkillEffect( true );
					m_guiCtrl.m_uiCamera.depth = 8;
					m_stepTemporary = m_step;
					m_step = STEP.PAUSE_WAIT;
					StartCoroutine( PauseObserver() );
				}
			}
		}
		/// <summary>
		/// Polls the pause window each frame until it returns a choice. Continue restores the saved
		/// step. Quit resets panel effects and jumps to UPLOAD_RESULT with the run unfinished,
		/// which leads to tips.
		/// </summary>
		IEnumerator PauseObserver()
		{
			// ポーズから抜ける合図を待つ
			bool isContinue = false;
			// GetResult returns true once a choice exists and writes it to isContinue.
			while( !m_guiCtrl.m_pauseMenuWindow.GetResult( ref isContinue ) )
			{
				yield return null;
			}

			// 再開
			m_soundCtrl.UpdateVolume();
			// Depth 3 puts the UI camera back below dialogs.
			m_guiCtrl.m_uiCamera.depth = 3;
			if( isContinue )
			{
				// Versioned charts reapply the segment fade before the music resumes.
				if( RhythmGameData.m_version > 0 )
				{
					m_soundCtrl.SetFadeAtPose( true );
					m_soundCtrl.SetFadeAtPart( m_gameData.m_personal.mm_segment, m_soundCtrl.IsRestart );
				}
				for( int i=0;i<m_panelCtrlList.Count;i++ )
				{
					m_panelCtrlList[i].m_pauseFlag = false;
				}
				m_soundCtrl.RestartBgm();
				WaitSkillEffect( false );
				m_step = m_stepTemporary;
			}
			else
			{
				for( int i=0;i<m_panelCtrlList.Count;i++ )
				{
					m_panelCtrlList[i].ResetEffect();
				}
				m_step = STEP.UPLOAD_RESULT;
			}
		}
		/// <summary>
		/// Resumes from the score-battle pause dialog exactly as the pause window's continue does.
		/// </summary>
		void OnClickDisableBattle( int idx )
		{
			m_soundCtrl.UpdateVolume();
			m_guiCtrl.m_uiCamera.depth = 3;
			for( int i=0;i<m_panelCtrlList.Count;i++ )
			{
				m_panelCtrlList[i].m_pauseFlag = false;
			}
			m_soundCtrl.RestartBgm();
			WaitSkillEffect( false );
			m_step = m_stepTemporary;
		}
		/// <summary>
		/// Set true by UploadResult after textures are ready or the wait times out.
		/// </summary>
		bool isUploadFinish	= false;
		/// <summary>
		/// Sends the finish request and waits for it, refreshes player data, and preloads result
		/// textures. Each request is awaited by polling GetIsRequesting, so they run one after
		/// another.
		/// </summary>
		private IEnumerator UploadResult( MusicalGameData playData )
		{
			isUploadFinish	= false;
			// Tutorial mode 2 reports its progress before the finish request, and mode 3 after it.
			if( m_tutorialMode == 2 )
			{
				RequestManager.GetInstance().RequestOrderUpdateTutorialMain( PlayerData.TutorialMainID.MAIN006, false, true, false );
				// リクエスト送信
				while ( RequestManager.GetInstance().GetIsRequesting() )
				{	// 通信中
					yield return null;
				}
			}

			// The per-rank count list sends a fixed 0 first, then counts for ranks 1 to 5. Friend
			// id and card id fall back to 0 without a friend.
			RequestManager.GetInstance().RequestOrderFinishByMusical( playData.mm_mstID,
				playData.md_playingLogId,
				m_gameData.m_score,
				(int)m_gameData.scoreClearType,
				m_gameData.m_maxCombo,
				new List<int>()
				{
					0,
					m_gameData.m_chipRankNum[ 1 ],
					m_gameData.m_chipRankNum[ 2 ],
					m_gameData.m_chipRankNum[ 3 ],
					m_gameData.m_chipRankNum[ 4 ],
					m_gameData.m_chipRankNum[ 5 ]
				} ,
				m_gameData.m_retryNum,
				m_gameData.comboStatus,
				m_gameData.m_isMcModeClear,
				m_gameData.specialFlag,
				(m_gameData.m_friendData == null) ? 0 : m_gameData.m_friendData.id,
				(m_gameData.m_friendData == null) ? 0 : m_gameData.m_friendData.leaderCardData.dataId,
				true, true, false );

			// リクエスト送信
			while ( RequestManager.GetInstance().GetIsRequesting() )
			{	// 通信中
				yield return null;
			}

			if( m_tutorialMode == 3 )
			{
				RequestManager.GetInstance().RequestOrderUpdateTutorialMain( PlayerData.TutorialMainID.MAIN009, false, true, false );
				// リクエスト送信
				while ( RequestManager.GetInstance().GetIsRequesting() )
				{	// 通信中
					yield return null;
				}
			}

			// Refreshes cards, items, currency and the rest before the result screen reads them.
			yield return StartCoroutine( UploadResultByFinishAfter( playData ) );

			// 結果画面で使うテクスチャ取得
			int timeout = 60*20;
			// Waits up to 1200 frames (20 seconds at 60 fps) for textures and then continues even
			// if some are still loading.
			m_guiCtrl.MakeDictionary( m_gameData, m_textureLoderWrapper );
			while( m_textureLoderWrapper.IsLoading && timeout > 0 )
			{
				timeout--;
				yield return null;
			}
			isUploadFinish	= true;
		}
		/// <summary>
		/// Static so other scenes can reuse it. It sends each refresh request only after the
		/// previous one has finished.
		/// </summary>
		public static IEnumerator UploadResultByFinishAfter( MusicalGameData playData )
		{
			// カード情報更新 アクティビティ
			RequestManager.GetInstance().RequestCardList( true, true, false );
			// リクエスト中
			while ( RequestManager.GetInstance().GetIsRequesting() )
			{
				yield return null;
			}

			// アイテム情報更新 アクティビティ
			RequestManager.GetInstance().RequestItemList( true, true, false );
			// リクエスト中
			while ( RequestManager.GetInstance().GetIsRequesting() )
			{
				yield return null;
			}

			// 所持Jewel/Starの更新
			RequestManager.GetInstance().RequestPlayerState( true, true, false, false );
			// リクエスト中
			while ( RequestManager.GetInstance().GetIsRequesting() )
			{
				yield return null;
			}

			// 贈り物アイテム更新
			RequestManager.GetInstance().RequestGiftItemList( true, true, false );
			// リクエスト中
			while ( RequestManager.GetInstance().GetIsRequesting() )
			{
				yield return null;
			}

			// キャラクター画像更新
			RequestManager.GetInstance().RequestCharacterDataList( true, true, false );
			// リクエスト中
			while ( RequestManager.GetInstance().GetIsRequesting() )
			{
				yield return null;
			}

			// プレイデータ更新
			RequestManager.GetInstance().RequestPlayerBasic( true, true, false );
			// リクエスト中
			while ( RequestManager.GetInstance().GetIsRequesting() )
			{
				yield return null;
			}

			RequestManager.GetInstance().RequestMusicalList( true, true, false );
			// リクエスト中
			while ( RequestManager.GetInstance().GetIsRequesting() )
			{
				yield return null;
			}

			RequestManager.GetInstance().RequestTheatreAvatar( true, true, false );
			// リクエスト中
			while ( RequestManager.GetInstance().GetIsRequesting() )
			{
				yield return null;
			}

			// Vote rankings are refreshed only for an event musical while the event and its voting
			// are enabled.
			if( EventDataAccessor.Common.isEventEnable
			&&  playData.mm_type == MusicalData.Type.EVENT
			&&	EventDataAccessor.Common.isEnableVoteRanking
			){
				// キャラクター投票ランキング更新
				RequestManager.GetInstance().RequestUserEventCharacterList( true, true, false );
				while ( RequestManager.GetInstance().GetIsRequesting() )
				{
					yield return null;
				}
			}
		}

		/// <summary>
		/// Going to background pauses normal play only; tutorial and calibration keep running.
		/// </summary>
		void OnApplicationPause(bool paused)
		{
			if( paused )
			{
				if( m_calibrationMode == 0 && m_tutorialMode == 0 )
				{
					PauseStart();
				}
			}
		}
		/// <summary>
		/// Losing focus triggers the same auto-pause as going to background.
		/// </summary>
		void OnApplicationFocus(bool focus)
		{
			if( !focus )
			{
				if( m_calibrationMode == 0 && m_tutorialMode == 0 )
				{
					PauseStart();
				}
			}
		}
		#endregion

		#region Calibration
		/// <summary>
		/// Calibration widgets. The return collider is enabled only while a calibration song plays,
		/// so its button can interrupt it.
		/// </summary>
		public BoxCollider m_calibRetrunCollision 	= null;
		public UILabel     m_calibNumLabel 			= null;
		public UIScrollBar m_calibScrollBar 		= null;
		Animation m_calibTapAnime 					= null;

		/// <summary>
		/// From RhythmRamData in Awake. Nonzero runs calibration instead of play. The chart
		/// conversion treats only value 1 as calibration and then ignores the saved offset.
		/// </summary>
		private int m_calibrationMode				= 0;
		/// <summary>
		/// Calibration sub-state. 0 to 3 set up and show the menu, 200 to 211 measure, test and
		/// save, 2030 waits for music to stop, 300 to 303 exit, and 400, 500 and 600 open the abort
		/// dialog, wait at +1, and resume at +2.
		/// </summary>
		private int m_stepByCalib					= 0;
		/// <summary>
		/// Tells step 208 where a test run returns: 2 means it followed a measurement and shows the
		/// summary, 1 means it came from the menu and goes back to it.
		/// </summary>
		private int m_stepByCalibSub				= 0;
		/// <summary>
		/// Offset in 10 ms units, kept between -50 and 50 by the clamps below. The slider shows it
		/// as value / 100 + 0.5, so -50 is 0, 0 is 0.5 and 50 is 1.
		/// </summary>
		private int m_calibResult					= 0;
		/// <summary>
		/// Playback time of the previous frame during the measuring preview, so each chip's tap
		/// animation fires once.
		/// </summary>
		private long m_oldTimeByCalibration			= 0;

		/// <summary>
		/// Copy of the chip list before tutorial or calibration changes. The list is new, but the
		/// RhythmChipData entries are shared, so rebuilding code creates new chips instead of
		/// editing these.
		/// </summary>
		List<RhythmChipData> musicDataTemporary;

		/// <summary>
		/// Required by the story interface; nothing is needed when a story starts.
		/// </summary>
		public void OnStorySceneStart()
		{
		}

		/// <summary>
		/// Lets STORY_PLAY_WAIT move on to the next story.
		/// </summary>
		public void OnStorySceneFinish()
		{
			m_isPlayingStory	= false;
		}

		/// <summary>
		/// Runs one calibration sub-state per frame. Buttons and dialogs move m_stepByCalib through
		/// callbacks, and the exit sets m_step directly.
		/// </summary>
		private bool UpdateCalibration()
		{
			switch( m_stepByCalib )
			{
				case 0:
				{
					// Shows the calibration GUI instead of the game GUI and turns the panels on
					// without the intro.
					SetupLine( false );
					m_guiCtrl.transform.FindChild( "GameGui" ).gameObject.SetActive( false );
					m_guiCtrl.transform.FindChild( "CalibrationGui" ).gameObject.SetActive( true );

					foreach( RhythmPanelController rpc in m_panelCtrlList )
					{
						rpc.gameObject.SetActive( true );
					}

					// Keeps the unshifted chart so every later run rebuilds from it.
					musicDataTemporary = new List<RhythmChipData>(m_chipDataList);
					m_calibResult = Singleton<OptionMenuData>.GetInstance().numRhythmTimingOffset;

					// Starts the slider and value at the saved option.
					m_calibScrollBar.value = m_calibResult/100F + 0.5F;
					
					// Tap hint animation inside the dialog's image, played on each chip during the
					// preview.
					m_calibTapAnime = m_dialogCtrl.transform.FindChild( "TextureImage0/TapAnime" ).GetComponent<Animation>();

					m_stepByCalib = 1;
				}
				break;
				case 1:
				{
					m_fadeAnime.Play( "RhythmFadeHide" );
					m_stepByCalib = 2;
				}
				break;
				case 2:
				{
					// Main menu: button 0 measures, button 1 runs a tap test and button 2 saves;
					// OnClickButtonCalibMenu maps them.
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>> list1	= new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					m_dialogCtrl.transform.FindChild( "ContainerCalibration" ).gameObject.SetActive( true );
					list1.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>( SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "自動調整" ) );
					list1.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>( SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "タップテスト" ) );
					list1.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>( SimpleDialogCtrl.BTN_TYPE.POSITIVE, "設定を保存" ) );
					m_dialogCtrl.Open( "タイミング手動調整", "[000000]メモリを動かしてタイミングを微調整できるよ。\n調整が終わったら[FF0000]【タップテスト】[000000]で確認してね。\n\n\n\n\n\nよくわからない人はとりあえず[FF0000]【自動調整】[000000]へGO！", list1 , true, OnClickButtonCalibMenu, Color.white, new Vector2(700,470) );
					m_stepByCalib = 3;
				}
				break;
				case 3:
				{
					// 選択待ち
				}
				break;
				// Interrupt: stops music and effects and asks to confirm. 400 came from measuring,
				// 500 from testing, 600 from the menu.
				case 400:
				case 500:
				case 600:
				{
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>> list1 = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					list1.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル") );
					list1.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ") );
					m_dialogCtrl.Open("調整中断", "タイミング調整を中断して\nメニュー画面へ戻りますか？\n\n中断した場合、\n設定しているタイミングはリセットされます。", list1, false, OnClickButtonCalibEnd, null, new Vector2(670,400) );

					m_soundCtrl.StopBgm();
					m_guiCtrl.m_uiCamera.depth = 4;
					foreach( RhythmPanelController rpc in m_panelCtrlList )
					{
						rpc.ResetEffect();
					}

					// Moves to the matching wait state until OnClickButtonCalibEnd answers.
					m_stepByCalib++;
				}
				break;
				case 401:
				case 501:
				case 601:
				{
				}
				break;
				// Cancel resumes: measuring restarts at 200, a test returns to its start dialog at
				// 205, the menu reopens at 2.
				case 402:
				case 502:
				case 602:
				{
					switch( m_stepByCalib )
					{
						case 402: m_stepByCalib = 200; break;
						case 502: m_stepByCalib = 205; break;
						case 602: m_stepByCalib = 2; break;
					}
					m_guiCtrl.m_uiCamera.depth = 3;
				}
				break;
				// Waits for the stopped preview music before replaying from the start for the real
				// measurement.
				case 2030:
				{
					// 停止してから次へ
					if( m_soundCtrl.isStop() )
					{
						m_soundCtrl.PlayBgm( false );
						m_stepByCalib = 203;
					}
				}
				break;
				#region 調整パート
				// 調整
				case 200:
				{
					// Shows the measuring instructions and plays the song as a preview while the
					// dialog is open. The start button advances to 202 through
					// OnClickButtonCalibStart.
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>> list1 = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					list1.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "スタート！") );
					m_dialogCtrl.transform.FindChild( "TextureImage0" ).gameObject.SetActive( true );
					m_dialogCtrl.Open("タイミング調整", "音が鳴るのに合わせて好きなキャストをタップしよう。\n音は４回鳴ります。\n\n\n\n\n\n", list1 , false, OnClickButtonCalibStart, null, new Vector2(670,470) );

					m_oldTimeByCalibration = 0;

					m_soundCtrl.PlayBgm( false );
					m_stepByCalib = 201;
				}
				break;
				case 201:
				{
					// Fires the tap hint for each chip whose hit time falls in (previous time,
					// now]. A chip at 2000 ms fires on the first frame at or past 2000.
					long calibPlayTimeMS = m_soundCtrl.getPlayTime();
					// タップアニメ
					for( int chipIndex=0;chipIndex<m_chipDataList.Count;chipIndex++ )
					{
						if( m_chipDataList[chipIndex].m_hitTime > m_oldTimeByCalibration && m_chipDataList[chipIndex].m_hitTime <= calibPlayTimeMS )
						{
							m_calibTapAnime.Stop();
							m_calibTapAnime.Play( "RhythmCalibTap" );
						}
					}

					m_oldTimeByCalibration = calibPlayTimeMS;
				}
				break;
				case 202:
				{
					// Restores unshifted chips so the measurement uses raw timing.
					for( int chipIndex=0;chipIndex<m_chipDataList.Count;chipIndex++ )
					{
						m_chipDataList[chipIndex] = new RhythmChipData( 
							musicDataTemporary[chipIndex].m_panelIndex,
							musicDataTemporary[chipIndex].m_hitTime,
							musicDataTemporary[chipIndex].m_includeTime,
							musicDataTemporary[chipIndex].m_holdTime,
							musicDataTemporary[chipIndex].m_isSync,
							musicDataTemporary[chipIndex].m_rowIndex,
							musicDataTemporary[chipIndex].m_isNextConnect,
							musicDataTemporary[chipIndex].m_isEndConnect,
							musicDataTemporary[chipIndex].m_segment
						);
					}
					// Sets every panel layer to Ignore Raycast, then puts only the Chara subtree
					// back on the panel's own layer, so only the character area receives raycasts
					// while measuring.
					m_calibRetrunCollision.enabled = true;
					m_tapEffectCtrl.m_calibrationFlag = true;

					string[] names = new string[]{"BackLayer","FrontLayer"};

					foreach( RhythmPanelController rpc in m_panelCtrlList )
					{
						int ignoreLayer = LayerMask.NameToLayer("Ignore Raycast");
						for( int i=0;i<names.Length;i++ )
						{
							RhythmPanelController.SetLayerByRecursive( rpc.transform.FindChild(names[i]).gameObject, ignoreLayer );
						}
					}
					foreach( RhythmPanelController rpc in m_panelCtrlList )
					{
						int calibLayer = rpc.GetLayer();
						RhythmPanelController.SetLayerByRecursive( rpc.transform.FindChild("BackLayer/Chara").gameObject, calibLayer );
						rpc.m_calibrationFlag = true;
					}
					// Waits at 2030 for the music to stop before play starts.
					m_stepByCalib = 2030;
				}
				break;
				case 203:
				{
					// Plays the chart through the normal loop until the song ends.
					UpdatePlaying();
					if( m_soundCtrl.isFinish() )
					{
						m_calibRetrunCollision.enabled = false;
						m_stepByCalib = 204;
					}
				}
				break;
				case 204:
				{
					// Averages the time lag of chips that received a result, clamps it to ±500 ms
					// and converts it to 10 ms units with truncation. Lags of 40, 60 and 50 give
					// 50 and a result of 5. An average of -47 gives -4.
					long noteTimeLag = 0;
					int noteCount = 0;
					for( int i=0;i<m_chipDataList.Count;i++ )
					{
						if( m_chipDataList[i].m_result != null )
						{
							noteTimeLag += m_chipDataList[i].m_result.result.timeLag;
							noteCount ++;
						}
					}

					noteTimeLag /= noteCount;
					m_calibResult = Mathf.Clamp( (int)noteTimeLag, -500, 500 );
					m_calibResult /= 10;
					m_calibScrollBar.value = m_calibResult/100F + 0.5F;
					m_calibNumLabel.text = m_calibResult.ToString();

					m_stepByCalib = 205;
					m_stepByCalibSub = 2;
				}
				break;
				case 205:
				{
					// Test run: the start button advances through 206 to 207.
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>> list1 	= new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					list1.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "スタート！") );
					m_dialogCtrl.Open("タイミング調整確認", "調整したタイミングが合っているのか\n実際に試しましょう。", list1 , false, OnClickButtonCalibStart, null, new Vector2(670,250) );

					m_stepByCalib = 206;
				}
				break;
				case 206:
				{
				}
				break;
				case 207:
				{
					// Rebuilds chips shifted by the chosen offset. A result of 5 moves each hit 50
					// ms later. Panel layers and flags return to normal play.
					for( int chipIndex=0;chipIndex<m_chipDataList.Count;chipIndex++ )
					{
						m_chipDataList[chipIndex] = new RhythmChipData( 
							musicDataTemporary[chipIndex].m_panelIndex,
							musicDataTemporary[chipIndex].m_hitTime + (m_calibResult * 10),
							musicDataTemporary[chipIndex].m_includeTime,
							musicDataTemporary[chipIndex].m_holdTime,
							musicDataTemporary[chipIndex].m_isSync,
							musicDataTemporary[chipIndex].m_rowIndex,
							musicDataTemporary[chipIndex].m_isNextConnect,
							musicDataTemporary[chipIndex].m_isEndConnect,
							musicDataTemporary[chipIndex].m_segment
						);
					}
					m_soundCtrl.PlayBgm( false );
					m_calibRetrunCollision.enabled = true;

					foreach( RhythmPanelController rpc in m_panelCtrlList )
					{
						rpc.ResetEffect();
					}
					m_tapEffectCtrl.m_calibrationFlag = false;
					string[] names = new string[]{"BackLayer","FrontLayer"};
					foreach( RhythmPanelController rpc in m_panelCtrlList )
					{
						int calibLayer = rpc.GetLayer();
						for( int i=0;i<names.Length;i++ )
						{
							RhythmPanelController.SetLayerByRecursive( rpc.transform.FindChild(names[i]).gameObject, calibLayer );
						}
						rpc.m_calibrationFlag = false;
					}
					m_stepByCalib = 208;
				}
				break;
				case 208:
				{
					// Plays the shifted chart; afterwards a test that followed a measurement shows
					// the summary, and one from the menu returns to the menu.
					UpdatePlaying();
					if( m_soundCtrl.isFinish() )
					{
						m_calibRetrunCollision.enabled = false;
						m_stepByCalib = (m_stepByCalibSub == 2) ? 209 : 2;
					}
				}
				break;
				case 209:
				{
					// Summary dialog; its button returns to the menu at 2.
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>> list1 	= new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					list1.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ") );
					m_dialogCtrl.Open("タイミング調整終了", "タップしてくれたタイミングから\n君にあうはずの数値を算出したよ。\n\n手動で数値を微調整することもできるから\n自分にあったタイミングを探してね。", list1 , false, OnClickButtonCalibFinish, null, new Vector2(670,400) );

					m_stepByCalib 				= 210;
				}
				break;
				case 210:
				{
				}
				break;
				case 211:
				{
					// Saves the offset in the option used by ConvertChipData (multiplied by 10
					// there) and starts the exit.
					Singleton<OptionMenuData>.GetInstance().numRhythmTimingOffset = m_calibResult;
					Singleton<OptionMenuData>.GetInstance().SaveData();
					m_stepByCalib 				= 300;
				}
				break;
				#endregion
				#region 終了パート
				case 300:
				{
					// Waits for any fade animation still playing, then requests the menu.
					m_stepByCalib = 301;
				}
				break;
				case 301:
				{
					if( !m_fadeAnime.isPlaying )
					{
						m_stepByCalib = 302;
					}
				}
				break;
				case 302:
				{
					m_step = STEP.GOTO_MENU;
					m_stepByCalib = 303;
				}
				break;
				#endregion
				default:
				break;
			}
			// The step machine exits by setting m_step, never through this value.
			return false;
		}
		/// <summary>
		/// Moves calibration to a given step after a delay.
		/// </summary>
		IEnumerator EffectWaitCalib( float wait, int toStep )
		{
			yield return new WaitForSeconds( wait );
			m_stepByCalib = toStep;
		}
		/// <summary>
		/// Hides both dialog images, stops the preview or previous music, and steps forward: 201 to
		/// 202, or 206 to 207.
		/// </summary>
		void OnClickButtonCalibStart(int idx)
		{
			m_dialogCtrl.transform.FindChild( "TextureImage0" ).gameObject.SetActive( false );
			m_dialogCtrl.transform.FindChild( "TextureImage1" ).gameObject.SetActive( false );
			m_soundCtrl.StopBgm();
			m_stepByCalib ++;
		}
		/// <summary>
		/// Summary confirmed; back to the menu.
		/// </summary>
		void OnClickButtonCalibFinish(int idx)
		{
			m_stepByCalib = 2;
		}
		/// <summary>
		/// Maps menu buttons 0, 1 and 2 to measuring, a menu-started test (sub 1) and saving. Any
		/// other index starts the leave confirmation at 600. The menu's extra container is hidden
		/// in every case.
		/// </summary>
		void OnClickButtonCalibMenu(int idx)
		{
			if( idx == 0 )
			{
				// 手動調整へ
				m_stepByCalib = 200;
			}
			else if( idx == 1 )
			{
				// チェックへ
				m_stepByCalib = 205;
				m_stepByCalibSub = 1;
			}
			else if( idx == 2 )
			{
				// おしまい
				m_stepByCalib = 211;
			}
			else
			{
				// メニュー離脱確認開始
				m_stepByCalib = 600;
			}
			m_dialogCtrl.transform.FindChild( "ContainerCalibration" ).gameObject.SetActive( false );
		}
		/// <summary>
		/// Index 0 cancels and resumes by stepping to the +2 state; index 1 leaves without saving.
		/// </summary>
		void OnClickButtonCalibEnd( int idx )
		{
			if( idx == 0 )
			{
				// やめる
				m_stepByCalib ++;
			}
			else if( idx == 1 )
			{
				m_stepByCalib = 300;
			}
		}
		/// <summary>
		/// 0203 is the decimal literal 203 (C# has no octal literals). Interrupting during
		/// measurement uses 400, and any other time uses 500.
		/// </summary>
		public void OnClickButtonCalibReturn()
		{
			m_calibRetrunCollision.enabled = false;
			m_stepByCalib = (m_stepByCalib == 0203) ? 0400 : 0500;
		}
		/// <summary>
		/// Converts the slider's 0 to 1 value to -50 to 50 with rounding. For example, 0.537 gives
		/// 3.7, which rounds to 4.
		/// </summary>
		public void OnValueChangeCalibNum()
		{
			m_calibResult = Mathf.RoundToInt( ( UIProgressBar.current.value-0.5F ) * 100F );
			m_calibNumLabel.text = m_calibResult.ToString();
		}
		/// <summary>
		/// The L button subtracts one and any other adds one, clamped to ±50, with the slider kept
		/// in sync.
		/// </summary>
		public void OnClickButtonCalibCursor()
		{
			m_calibResult += (( UIButtonCustom.current as UIButtonCustom ).name == "ButtonL" ) ? -1 : 1;
			m_calibResult = Mathf.Clamp( m_calibResult, -50, 50 );
			m_calibNumLabel.text = m_calibResult.ToString();
			m_calibScrollBar.value = m_calibResult/100F + 0.5F;
		}
		#endregion
		#region load

		#region load
		/// <summary>
		/// Loading order matters. loadRankBorder creates m_gameData, loadMusicData needs it for the
		/// file prefix and sound setup, and loadCardTexture needs the chips for the start masks.
		/// The UI camera is raised during loading and lowered before the automatic start.
		/// </summary>
		IEnumerator loadStreamingAssetData()
		{
			var cam = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
			cam.depth = 8F;

			yield return StartCoroutine( "loadRankBorder" );
			yield return StartCoroutine( "loadMusicData" );
			yield return StartCoroutine( "loadCardTexture" );

			m_guiCtrl.SetGameData( m_gameData, Singleton<OptionMenuData>.GetInstance().typeRhythmQuality );

			// Normal play reports the start to the server. It waits until the request ends and the
			// musical has a nonzero playing log id, which the finish upload sends back. There is
			// no timeout.
			if( m_gameData.m_tutorialMode != 1 && m_calibrationMode == 0 )
			{
				RequestManager.GetInstance().RequestOrderSpendByMusical(
					RhythmRamData.GetInstance().playMusicalId,
					Singleton<UserStatus>.GetInstance().playerDecks[RhythmRamData.GetInstance().selectDeckIndex].index,
					(ulong)(m_gameData.m_friendData != null ? (long)m_gameData.m_friendData.id : 0),
					(m_gameData.m_friendData != null) ? m_gameData.m_friendData.leaderCardData.mstId : 0,
					RhythmRamData.GetInstance().useTensionPoint,
					RhythmRamData.GetInstance().useEventItem,
					RhythmRamData.RhythmTutorialType2TutorialMainID(m_tutorialMode),
					true,
					true,
					true );
				MusicalGameData playData	= Singleton<UserStatus>.GetInstance().GetMusicalGameData( RhythmRamData.GetInstance().playMusicalId );
				if( playData != null )
				{
					while( RequestManager.GetInstance().GetIsRequesting() || playData.md_playingLogId == 0 )
					{
						yield return null;
					}
				}
			}

			// Skill setup needs the finished game data and chips.
			m_gameData.m_skillController.Init( m_gameData, RhythmRamData.GetInstance().useTensionPoint );

			cam.depth = 3;
			m_isFinishLoad = true;
			// The short delay lets the scene settle before GameStart begins the intro.
			yield return new WaitForSeconds(0.5F);
			GameStart();
		}

		/// <summary>
		/// Picks the chart prefix, loads audio, config, chart and messages, copies the converter's
		/// results into m_gameData, and applies debug overrides. ConvertConfig must finish before
		/// SetupBySoundSetting and Convert, since both read the version.
		/// </summary>
		IEnumerator loadMusicData()
		{
			// The sound manager must be ready before any cue sheet is bound.
			while( !AdxSoundManager.GetInstance(true).IsReady )
			{
				yield return null;
			}

			// Practice and calibration always use the tutorial chart.
			string path					= m_gameData.m_personal.GetFileNamePrefix();
			if( m_tutorialMode == 1 )
			{
				path = "m_900111";
			}
			else if( m_calibrationMode != 0 )
			{
				// キャリブレーションはチュートリアル曲を使う
				path = "m_900111";
			}

			// Debug takes the first eight characters of the chosen test file as the prefix.
			if( isDebugMode )
			{
				// 指定されたデバッグ譜面を読み込みます
				path					= RhythmTestData.GetInstance().playFileName.Substring(0,"m_100111".Length);
			}
			// for data
			if( RequestManager.GetInstance().isNoHost )
			{
				// Offline runs bind the download archive named from the four characters after
				// "m_". For "m_100111" the archive is "RhythmDL_1001_000".
				string fileNameCpk 		= "RhythmDL_" + path.Substring( "m_".Length, "1001".Length );
				AdxFileManager.GetInstance(true).BindCpkFile( fileNameCpk+"_000", 0 );
			}

			// 音源読み込み
			yield return StartCoroutine( m_soundCtrl.SetupByCpkBind( path, m_gameData ) );

			// config
			yield return StartCoroutine( m_musicDataConverter.ConvertConfig( this, path ) );

			// Stored statically on RhythmGameData, where pause and play code read it.
			RhythmGameData.m_version = m_musicDataConverter.m_version;
			m_soundCtrl.SetupBySoundSetting( path, RhythmGameData.m_version, m_gameData );

			// 譜面・台詞
			yield return StartCoroutine( m_musicDataConverter.Convert( this, path, isDebugMode, m_gameData.m_personal.mm_segment, m_calibrationMode == 1 ) );

			Hashtable jdata 			= m_musicDataConverter.m_musicData;

			CreateMassageScript( m_musicDataConverter.m_massageData, path );

			m_chipDataList = m_musicDataConverter.m_chipDataList;

			// MC times and part borders are copied after the offset was applied in
			// ConvertChipData.
			m_gameData.m_mcStartTime	= m_musicDataConverter.m_mcStartTime;
			m_gameData.m_mcEndTime		= m_musicDataConverter.m_mcEndTime;
			m_gameData.m_mcVoiceTime	= m_musicDataConverter.m_mcVoiceTime;

			m_gameData.m_partBorder[0]		= m_musicDataConverter.m_partBorder[0];
			m_gameData.m_partBorder[1]		= m_musicDataConverter.m_partBorder[1];

			m_gameData.m_partBorderInterval[0] = m_musicDataConverter.m_partBorderInterval[0];
			m_gameData.m_partBorderInterval[1] = m_musicDataConverter.m_partBorderInterval[1];

			m_gameData.m_mcChipNum = 0;
			// m_mcChipNum restarts at zero for this run.
			m_gameData.m_mcMaxChipNum	= m_musicDataConverter.m_maxMcChipNum;

			// 繋げ再生用
			long delayTime = 0;
			// Partial segments start the song part-way in. With a border at 60000 and a lead-in of
			// 2000, part B starts the BGM at 58000 ms.
			if( RhythmGameData.m_version > 0 )
			{
				MusicalData.Segment currentSegment = m_gameData.m_personal.mm_segment;
				if( currentSegment == MusicalData.Segment.PART_B )
				{
					delayTime += m_gameData.m_partBorder[0] - m_gameData.m_partBorderInterval[0];
				}
				else if( currentSegment == MusicalData.Segment.PART_C )
				{
					delayTime += m_gameData.m_partBorder[1] - m_gameData.m_partBorderInterval[1];
				}
			}

			if( isDebugMode )
			{
				// Debug start time is in seconds.
				delayTime += RhythmTestData.GetInstance().startTime*1000;
			}
			
			// override
			if( isDebugMode )
			{
				m_gameData.m_personal.mm_damageList		= RhythmTestData.GetInstance().damageList;
			}
			
			m_soundCtrl.SetStartBgmTime( delayTime );

			// A debug start past the solo start, or the noSolo option, disables the solo by
			// zeroing its start.
			if( isDebugMode && RhythmTestData.GetInstance().startTime*1000 > m_gameData.m_mcStartTime )
			{
				m_gameData.m_mcStartTime = 0;
			}
			if( isDebugMode && RhythmTestData.GetInstance().noSolo )
			{
				m_gameData.m_mcStartTime = 0;
			}

			// A nonzero debug seed reshuffles the note lanes, and the seed makes the shuffle
			// repeatable.
			if( isDebugMode && RhythmTestData.GetInstance().randomSeed != 0 )
			{
				UnityEngine.Random.seed		= RhythmTestData.GetInstance().randomSeed;
				CustomizeRandomEx();
			}

			// Count before debug trimming, for m_debugOffset.
			int preCount 				= m_chipDataList.Count;

			if( isDebugMode && RhythmTestData.GetInstance().startTime != 0 )
			{
				// Drops chips that would hit before the debug start time.
				m_chipDataList.RemoveAll( s => RhythmTestData.GetInstance().startTime*1000 > s.m_hitTime );
			}

			// The chip total used for results counts only chips that remain.
			m_gameData.m_maxChipNum 	= m_chipDataList.Count;
		
			// デバッグ用オフセット
			m_debugOffset = preCount - m_gameData.m_maxChipNum;
		
			Dorbetor.Log.w( m_chipDataList.Count );
		}

		/// <summary>
		/// Requests every texture the stage needs, waits for all of them, and then configures the
		/// panels, backgrounds, solo art and start-skill panel. SetupStartEffect runs last because
		/// it reads the loaded textures.
		/// </summary>
		IEnumerator loadCardTexture()
		{
			for( int panelNo=0;panelNo<RhythmGameData.PanelNum;panelNo++ )
			{
				// Practice and calibration use fixed per-panel textures instead of deck cards.
				if( m_gameData.m_tutorialMode == 1 || m_calibrationMode != 0 )
				{
					m_textureLoderWrapper.RequestLoad( TutorialFileName[ panelNo ] );
				}
				else
				{
					m_textureLoderWrapper.RequestLoad( m_gameData.GetCardDataByRhythmIndex( panelNo ).fileCutinByShowType );
				}
			}

			if( m_gameData.m_friendData != null )
			{
				m_textureLoderWrapper.RequestLoad( m_gameData.m_friendData.leaderCardData.fileCutin );
			}

			string charaNameTextureName = string.Empty;
			// Main-character leaders also need the name texture used in the solo effect.
			if( m_gameData.m_leaderCard.isMainCharacter )
			{
				CharacterData rd = Singleton<UserStatus>.GetInstance().characterList.Find( item => item.characterId == m_gameData.m_leaderCard.characterId );
				charaNameTextureName = rd.fileRhythmNameIcon;
				m_textureLoderWrapper.RequestLoad( charaNameTextureName );
			}

			m_textureLoderWrapper.RequestLoad( MakeBgName( m_gameData, true ) );
			m_textureLoderWrapper.RequestLoad( MakeBgName( m_gameData, false ) );
			m_textureLoderWrapper.RequestLoad( "card_c_tensionbonus" );

			while( m_textureLoderWrapper.IsLoading )
			{
				yield return null;
			}

		    // Rebuilt so panel order matches PEx numbering.
		    m_panelCtrlList.Clear();
			Transform panels           = GameObject.Find( "Panels" ).transform;
			for( int i=0;i<RhythmGameData.PanelNum;i++ )
			{
				GameObject go = panels.FindChild( "PEx" + i ).gameObject;
				RhythmPanelController rpc = go.GetComponent<RhythmPanelController>();

				Texture setTex = null;
				int loveLevel = 0;

				// Love level stays 0 when no character data is found or in practice.
				if( m_gameData.m_tutorialMode == 1 || m_calibrationMode != 0 )
				{
					setTex = m_textureLoderWrapper.GetTexture( TutorialFileName[i] );
				}
				else
				{
					CardData card = m_gameData.GetCardDataByRhythmIndex( i );
					CharacterData chara = Singleton<UserStatus>.GetInstance().GetCharaData( card.characterId );
					setTex = m_textureLoderWrapper.GetTexture( card.fileCutinByShowType );
					loveLevel = ( chara == null ) ? 0 : chara.lovelyLvNum;
				}
				rpc.Setup( ConfigData.GetInstance(), setTex, loveLevel, Singleton<OptionMenuData>.GetInstance().typeRhythmQuality );

				m_panelCtrlList.Add( rpc );
		    }

			Transform bgs = GameObject.Find( "BGs" ).transform;
			Texture2D tex = (Texture2D)m_textureLoderWrapper.GetTexture( MakeBgName( m_gameData, false ) );
			// The sprite rectangles are fixed, so the background textures must be at least
			// 1024×425 and 1024×585.
			bgs.FindChild( "bg/bg" ).GetComponent<SpriteRenderer>().sprite = Sprite.Create( tex, new Rect( 0, 0, 1024, 425 ), new Vector2( 0.5F, 0.5F ), 100.0F );
			tex = (Texture2D)m_textureLoderWrapper.GetTexture( MakeBgName( m_gameData, true ) );
			bgs.FindChild( "bg_mc" ).GetComponent<SpriteRenderer>().sprite = Sprite.Create( tex, new Rect( 0, 0, 1024, 585 ), new Vector2( 0.5F, 0.5F ), 88.581314F );

		    CardData _leaderCardData 	= m_gameData.GetCardDataByLeader();
			if( _leaderCardData != null )
			{
				// 特殊演出用の背景生成
				tex = (Texture2D)m_textureLoderWrapper.GetTexture( m_gameData.GetCardDataByLeader().fileCutinByShowType );
				// The special MC effect leaves the background character sprite empty; the solo
				// effect always receives the leader art.
				bgs.FindChild( "Chara/Chara/Spr" ).GetComponent<SpriteRenderer>().sprite = m_gameData.isSpecialMcEffect ? null : Sprite.Create( tex, new Rect( 0, 0, 566, 800 ), new Vector2( 0.5F, 0.5F ), 100.0F );

				m_pt.soloEffect.transform.FindChild("chara_01/chara_dummy").GetComponent<SpriteRenderer>().sprite	= Sprite.Create( tex, new Rect( 0, 0, 566, 800 ), new Vector2( 0.5F, 0.5F ), 100.0F );
			}

			// メインキャラの場合、レアリティに応じて演出
			if( m_gameData.m_leaderCard.isMainCharacter )
			{
				// キャラ名表示
				tex = (Texture2D)m_textureLoderWrapper.GetTexture( charaNameTextureName );
				m_pt.soloEffect.transform.FindChild("text_01").GetComponent<SpriteRenderer>().sprite	= Sprite.Create( tex, new Rect( 0, 0, 597, 86 ), new Vector2( 0.5F, 0.5F ), 100.0F );

				// The solo covers take the leader's profile colour.
				CharacterDataProfileTable.CharacterDataMainProfile _prof = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile( (CharacterData.ID)m_gameData.m_leaderCard.characterId );
				for(int i=0;i<8;i++ )
				{
					m_pt.soloEffect.transform.FindChild("cover"+i).GetComponent<SpriteRenderer>().color	= (Color)_prof.musical_base_color;
				}
			}

			tex = (Texture2D)m_textureLoderWrapper.GetTexture( "card_c_tensionbonus" );
			// Kept for the tension-skill look.
			m_tensionSkillSprite = Sprite.Create( tex, new Rect( 0, 0, 566, 800 ), new Vector2( 0.5F, 0.5F ), 100.0F );

			SetupStartEffect();
		}

		/// <summary>
		/// Loads the timing config (a local file in debug when present), creates ConfigData, and
		/// builds RhythmGameData from the selected musical or from dummy data.
		/// </summary>
		IEnumerator loadRankBorder()
		{
			string data			= string.Empty;

			if( RhythmTestData.GetInstance().isEnable )
			{
				string out_path	= Application.persistentDataPath + "/Config.json";
				if( System.IO.File.Exists( out_path ) )
				{
					data	= System.IO.File.ReadAllText( out_path );
				}
			}

			Hashtable jdata	= null;
			if( data == string.Empty )
			{
				JsonFileLoder jfl = new JsonFileLoder();
				yield return StartCoroutine( jfl.RequestLoadByStreamingAssets( "CriSound/Config.json", null, true ) );
				jdata = jfl.m_decodeData as Hashtable;
			}
			else
			{
				jdata = Dorbetor.NewJSON.JsonDecode( data ) as Hashtable;
			}

			ConfigData.Create( jdata );

			MusicalGameData musicalGameData = null;
			// Only normal play looks up a real musical; the others fall back to dummy data.
			if( m_calibrationMode == 0 && m_tutorialMode != 1 )
			{
				musicalGameData = Singleton<UserStatus>.GetInstance().GetMusicalGameData(RhythmRamData.GetInstance().playMusicalId);
			}

			m_gameData 					= new RhythmGameData( 
				(musicalGameData == null) ?
					SelectorMusicalData.GetDummyData( 0, 0, isDebugMode ).UnionData : musicalGameData,
				Singleton<UserStatus>.GetInstance(),
				RhythmRamData.GetInstance().selectDeckIndex,
				m_tutorialMode,
				m_tutorialModeSub,
				m_calibrationMode,
				isDebugMode
			);

			// Practice uses fixed life, performance and rank borders so results do not depend on
			// the deck.
			if( m_tutorialMode == 1 )
			{
				m_gameData.m_life 		= m_gameData.m_totalToughness = 500;
				m_gameData.m_totalPerformance = 500;
				m_gameData.m_personal.mm_rankBorderList = new int[]{ 1000, 2000, 3000, 4000 };

			}
		
			// Hit-result popups take their hide time from the config.
			m_tapEffectCtrl.hideTime = ConfigData.GetInstance().m_resultEffectHideTime;
		}
		/// <summary>
		/// Debug shuffle that reassigns every chip to a random lane while keeping timing. It avoids
		/// lanes still busy, puts sync pairs on opposite sides, keeps linked chains on one lane,
		/// and with seeds above 800 sometimes repeats a lane to create quick runs.
		/// </summary>
		void CustomizeRandomEx()
		{
			// Lane forced for the next chip by the run option, or -1.
			int nextIndex		= -1;
			int syncIndex		= -1;
			// Per-lane time until which the lane counts as busy.
			long[] checkList	= new long[]{ -1, -1, -1, -1, -1, -1, -1, -1 };
			// Per original lane, the new lane of a linked chain in progress, or -1.
			int[] slideList		= new int[]{ -1, -1, -1, -1, -1, -1, -1, -1 };

			// Seeds above 800 turn on the repeated-lane runs.
			bool isChangeRenda = RhythmTestData.GetInstance().randomSeed > 800;

			for( int chipIndex=0;chipIndex<m_chipDataList.Count;chipIndex++ )
		    {
				int newIndex	= 0;
		        bool isPutOk		= false;
				bool isInit			= false;

				// スライド処理中？
				if( m_chipDataList[chipIndex].m_isNextConnect || m_chipDataList[chipIndex].m_isEndConnect )
				{
					// A chip continuing a chain reuses the chain's lane. The end chip frees it and
					// still marks the lane busy.
					if( slideList[ m_chipDataList[chipIndex].m_panelIndex ] != -1 )
					{
						newIndex = slideList[ m_chipDataList[chipIndex].m_panelIndex ];
						// スライド終了？
						if( m_chipDataList[chipIndex].m_isEndConnect )
						{
							slideList[ m_chipDataList[chipIndex].m_panelIndex ] = -1;
							isPutOk = true;
						}
						goto _END_LOOP;
					}
				}

				// 指定された場所がある場合
				if( nextIndex != -1 )
				{
					newIndex = nextIndex;
					isInit = true;
					nextIndex = -1;
				}
				else
				{
		            // Draws lanes until one is free at this chip's start window (hit time minus
		            // include time) and, for the second of a sync pair, on the opposite side from
		            // the first. After 100 draws it logs and keeps the last draw.
		            int count	= 0;
		            for( ;; )
		            {
		                newIndex = UnityEngine.Random.Range( 0, 8 );
		                count ++;
		    
		                if( count > 100 )
		                {
			                Dorbetor.Log.w("Error:"+chipIndex);
		                }
						else
						{
							// 同じレーン判定
							if( checkList[ newIndex ] >= 0 && checkList[ newIndex ] >= ( m_chipDataList[chipIndex].m_hitTime - m_chipDataList[chipIndex].m_includeTime ) )
							{
								continue;
							}
							
							// 直前が同時押しかチェック
							if( m_chipDataList[chipIndex].m_isSync && syncIndex != -1 )
							{
								bool isLeft = IsLeftIndex( syncIndex );
								if( IsLeftIndex( newIndex ) == isLeft )
								{
									continue;
								}
							}
						}

			            break;
		            }
				}
                // A chip placed here always updates the busy table.
                isPutOk = true;
				
				// For single non-hold, non-linking chips there is a one-in-five chance the next
				// chip is forced onto this lane. The second of a sync pair, and a chip outside any
				// pair, qualify; the first of a pair does not.
				if( isChangeRenda
				&&	m_chipDataList[chipIndex].m_holdTime == 0
				&&	!m_chipDataList[chipIndex].m_isNextConnect )
				{
					// 単発
					if( !m_chipDataList[chipIndex].m_isSync || syncIndex != -1 )
					{
						if( UnityEngine.Random.Range( 0, 5 ) == 0 )
						{
							// 前後ツモリ通知
							nextIndex = newIndex;
						}
					}
				}

				// A linking chip starts a chain on its new lane, keyed by its original lane.
				if( m_chipDataList[chipIndex].m_isNextConnect )
				{
					slideList[ m_chipDataList[chipIndex].m_panelIndex ] = newIndex;
				}

				// Sync chips pair up: the first records its side and the second clears it.
				if( m_chipDataList[chipIndex].m_isSync )
				{
					
					if( syncIndex == -1 )
					{
						syncIndex = newIndex;
					}
					else
					{
						syncIndex = -1;
					}
				}

				_END_LOOP:

				// 終了時チェック判定
	            if( isPutOk )
	            {
					// A lane stays busy until the hit plus the hold time, or plus 100 ms for taps.
					// A hold also marks every lane on the same side busy until then.
					checkList[ newIndex ] = m_chipDataList[chipIndex].m_hitTime + ( ( m_chipDataList[chipIndex].m_holdTime <= 0 ) ? 100 : m_chipDataList[chipIndex].m_holdTime );
					if( m_chipDataList[chipIndex].m_holdTime > 0 )
					{
						bool isLeft = IsLeftIndex( newIndex );
						for( int i=0;i<checkList.Length;i++ )
						{
							if( isLeft == IsLeftIndex( i ) )
							{
								checkList[ i ] = checkList[ newIndex ];
							}
						}
					}
	            }
				
				// A forced repeat makes this chip link to the next one, and the forced chip
				// becomes a chain end unless it forces another, which keeps panel shutters out of
				// these runs.
				m_chipDataList[chipIndex] = new RhythmChipData(
					newIndex,
					m_chipDataList[chipIndex].m_hitTime,
					m_chipDataList[chipIndex].m_includeTime,
					m_chipDataList[chipIndex].m_holdTime,
					m_chipDataList[chipIndex].m_isSync,
					m_chipDataList[chipIndex].m_rowIndex,
					m_chipDataList[chipIndex].m_isNextConnect || (nextIndex != - 1),	// シャッター表示判定が出ないように次でつなぐものに変更します
					(m_chipDataList[chipIndex].m_isEndConnect || isInit) && nextIndex == - 1,
					m_chipDataList[chipIndex].m_segment
				);
				
			}
		}
		/// <summary>
		/// Simpler lane shuffle: no two consecutive chips on the same lane, sync pairs on opposite
		/// sides and not on the previous lane, and chains keep one lane.
		/// </summary>
		void CustomizeRandom()
		{
			int[] _panelSlideIndex = new int[]{ -1, -1, -1, -1, -1, -1, -1, -1 };
			int[] _panelSyncIndex = new int[]{ -1, -1, -1, -1, -1, -1, -1, -1 };
			int _lastSyncIndex = -1;
			int _lastIndex = -1;

			for( int i=0;i<m_chipDataList.Count;i++ )
			{
				int newIndex = 0;

				if( m_chipDataList[i].m_isNextConnect || m_chipDataList[i].m_isEndConnect )
				{
					// Continuing or ending chips reuse their chain's lane, and the end frees it.
					if( _panelSyncIndex[ m_chipDataList[i].m_panelIndex ] != -1 )
					{
						newIndex = _panelSyncIndex[ m_chipDataList[i].m_panelIndex ];
						if( m_chipDataList[i].m_isEndConnect )
						{
							_panelSyncIndex[ m_chipDataList[i].m_panelIndex ] = -1;
						}
						goto _END_LOOP;
					}
				}

				newIndex = UnityEngine.Random.Range( 0, 8 );
				if( m_chipDataList[i].m_isSync )
				{
					if( _lastSyncIndex != -1 )
					{
						bool isLeft = IsLeftIndex( _lastSyncIndex );
						// The second of a sync pair redraws until it lands on the other side from
						// the first and off the last lane.
						while( IsLeftIndex( newIndex ) == isLeft || newIndex == _lastIndex )
						{
							newIndex = UnityEngine.Random.Range( 0, 8 );
						}
						_lastSyncIndex = -1;
					}
					else
					{
						_lastSyncIndex = newIndex;
					}
				}
				else
				{
					while( newIndex == _lastIndex )
					{
						newIndex = UnityEngine.Random.Range( 0, 8 );
					}
				}

				if( m_chipDataList[i].m_isNextConnect || m_chipDataList[i].m_isEndConnect )
				{
					_panelSyncIndex[ m_chipDataList[i].m_panelIndex ] = newIndex;
				}

				// The last lane is updated only outside an open sync pair, so the pair's partner
				// does not count as "previous".
				_END_LOOP:

				if( _lastSyncIndex == -1 )
				{
					_lastIndex = newIndex;
				}

				m_chipDataList[i] = new RhythmChipData(
					newIndex,
					m_chipDataList[i].m_hitTime,
					m_chipDataList[i].m_includeTime,
					m_chipDataList[i].m_holdTime,
					m_chipDataList[i].m_isSync,
					m_chipDataList[i].m_rowIndex,
					m_chipDataList[i].m_isNextConnect,
					m_chipDataList[i].m_isEndConnect,
					m_chipDataList[i].m_segment
				);
            }
		}
		/// <summary>
		/// Chooses a background texture name. MC uses the leader's own background for the special
		/// effect, otherwise a fixed one. Partial segments outside practice use the practice
		/// background, debug uses a fixed one, and otherwise the musical decides, with dummy art
		/// when offline or requested.
		/// </summary>
		string MakeBgName( RhythmGameData rgd, bool isMc, string debugPrefix = "" )
        {
			if( isMc )
			{
				CardData leader = rgd.GetCardDataByLeader();
				if( rgd.isSpecialMcEffect )
				{
					return rgd.GetCardDataByLeader().fileIconBGByShowType;
				}
				else
				{
					return "rhythm_bg_mc";
				}
			}
			if( m_tutorialMode != 1 )
			{
				if( rgd.m_personal.mm_segment != MusicalData.Segment.FULL )
				{
					return "rhythm_bg_practice";
				}
			}
			if( isDebugMode )
			{
				return "rhythm_bg_1001";
			}

			return rgd.m_personal.GetBgFileName( RequestManager.GetInstance().isNoHost || RhythmTestData.GetInstance().isDummyJacketAndBg );
        }
		/// <summary>
		/// Fills the pre-game leader and friend panel: card art, names, skill icon and text, and
		/// the voice cues its animation plays. It does nothing when there is no leader card.
		/// </summary>
		void SetupStartEffect()
        {
			CardData leaderCard = m_gameData.GetCardDataByLeader();
			if( leaderCard != null )
			{
				Transform tr = GameObject.Find( "GameGui" ).transform.FindChild( "rhythm_start_skill" ).transform;

				string[] lrNames	= new string[]{ "rhythm_start_skill_l", "rhythm_start_skill_r" };
				// Index 0 is the player's leader and index 1 the friend's leader, or null without
				// a friend.
				CardData[] cards	= new CardData[]{ leaderCard, (m_gameData.m_friendData == null) ? null : m_gameData.m_friendData.leaderCardData };
				// Voice cue names indexed by characterId, with index 0 empty. Main-character ids
				// are expected to be 1 to 7.
				string[] voiceL		= { string.Empty,
					"sv_01008",
					"sv_02008",
					"sv_03005",
					"sv_04004",
					"sv_05306",
					"sv_06004",
					"sv_07005",
				};
				string[] voiceR		= { string.Empty,
					"sv_01006",
					"sv_02007",
					"sv_03301",
					"sv_04005",
					"sv_05102",
					"sv_06306",
					"sv_07007",
				};

				// The leader voice plays only for main or collaboration characters. Otherwise the
				// sound component is disabled.
				bool enableLeader = false;
				AdxSoundPlay[] labels = tr.FindChild( "rhythm_start_skill_l/base/cala" ).GetComponents<AdxSoundPlay>();
				if( cards[ 0 ].isMainCharacter )
				{
					enableLeader = true;
					labels[ 0 ].adxCueName 		= voiceL[ cards[ 0 ].characterId ];
					labels[ 0 ].adxCueSheet 	= AdxSoundManager.CueSheetType.VOICE;
				}
				else if( cards[ 0 ].isCollaboCharacter )
				{
					enableLeader = true;
					labels[ 0 ].adxCueName 		= "sv_" + cards[ 0 ].characterId + "006";
					labels[ 0 ].adxCueSheet 	= AdxSoundManager.CueSheetType.COLLABO_VOICE;
				}
				else
				{
					labels[ 0 ].enabled = false;
				}

				// The friend's voice is set only when the leader voice is set and the friend card
				// is a voiced character.
				AdxSoundPlay[] labels1 = tr.FindChild( "rhythm_start_skill_l/base/cala/cala_eff" ).GetComponents<AdxSoundPlay>();
				if( enableLeader && cards[ 1 ] != null && cards[ 1 ].isMainCharacter )
				{
					labels1[ 0 ].adxCueName = voiceR[ cards[ 1 ].characterId ];
					labels1[ 0 ].adxCueSheet= AdxSoundManager.CueSheetType.VOICE;
				}
				else if( enableLeader && cards[ 1 ] != null && cards[ 1 ].isCollaboCharacter )
				{
					labels1[ 0 ].adxCueName = "sv_" + cards[ 1 ].characterId + "006";
					labels1[ 0 ].adxCueSheet= AdxSoundManager.CueSheetType.COLLABO_VOICE;
				}
				else
				{
					labels1[ 0 ].enabled = false;
				}

				// The second sound component stays enabled when the leader is voiced, or when a
				// real friend's card is voiced.
				bool enableFriend =false;
				if( enableLeader )
				{
					enableFriend = true;
				}
				else if( m_gameData.m_friendData != null && m_gameData.m_friendData.friend && cards[ 1 ] != null )
				{
					if( cards[ 1 ].isMainCharacter || cards[ 1 ].isCollaboCharacter )
					{
						enableFriend = true;
					}
				}
				if( !enableFriend )
				{
					labels1[ 1 ].enabled = false;
				}

				// The friend side is hidden when there is no friend card.
				for( int lrNo=0;lrNo<lrNames.Length;lrNo++ )
				{
					Transform baseObj = tr.FindChild( lrNames[lrNo]+"/base" );

					if( lrNo == 1 )
					{
						if( cards[ lrNo ] != null )
						{
							UILabel fnl = baseObj.FindChild( "namebase/text" ).GetComponent<UILabel>();
							fnl.text = m_gameData.m_friendData.name;
						}
						else
						{
							baseObj.parent.gameObject.SetActive( false );
							continue;
						}
					}

					UITexture[] textTypes	= baseObj.FindChild("cala").GetComponentsInChildren<UITexture>(true);
					foreach( UITexture tt in textTypes )
					{
						tt.mainTexture = m_textureLoderWrapper.GetTexture( cards[ lrNo ].fileCutinByShowType );
					}

					UISprite skillStateIcon	= baseObj.FindChild("textbase/icon_skill").GetComponent<UISprite>();
					UILabel skillNameLabel	= baseObj.FindChild("textbase/text").GetComponent<UILabel>();
					UITexture skillCut		= baseObj.FindChild( "cala/cala_eff" ).GetComponent<UITexture>();

					// The icon follows the first leader skill's type. Skill types not listed keep
					// the prefab icon.
					if( cards[ lrNo ].isLeaderSkillEnable )
					{
						switch( cards[ lrNo ].leaderSkill[0].type )
						{
							case CardData.LeaderSkill.TYPE.TOUGHNESS_MOD_SINGLE:
							case CardData.LeaderSkill.TYPE.TOUGHNESS_MOD_ALL:
							case CardData.LeaderSkill.TYPE.TOUGHNESS_ADD_SINGLE:
							case CardData.LeaderSkill.TYPE.TOUGHNESS_ADD_ALL:
								skillStateIcon.spriteName = "icon_skill_toughup";
								break;
							case CardData.LeaderSkill.TYPE.PERFORMANCE_MOD_SINGLE:
							case CardData.LeaderSkill.TYPE.PERFORMANCE_MOD_ALL:
							case CardData.LeaderSkill.TYPE.PERFORMANCE_ADD_SINGLE:
							case CardData.LeaderSkill.TYPE.PERFORMANCE_ADD_ALL:
								skillStateIcon.spriteName = "icon_skill_performanceup";
								break;
							case CardData.LeaderSkill.TYPE.LOTTERY_UP_LOVELY_POINT:
							case CardData.LeaderSkill.TYPE.LOTTERY_UP_FRIEND_POINT:
							case CardData.LeaderSkill.TYPE.LOTTERY_UP_GACHA_POINT:
							case CardData.LeaderSkill.TYPE.LOTTERY_UP_RARE_ITEM:
							case CardData.LeaderSkill.TYPE.LOTTERY_UP_HIGH_RARE_ITEM:
								skillStateIcon.spriteName = "icon_skill_rewardup";
								break;
						}
						// A non-friend's leader skill is shown greyed out and its cut-in disabled,
						// since it does not apply.
						if( lrNo == 1 && !m_gameData.m_friendData.friend )
						{
							skillStateIcon.color = Color.gray;
							skillNameLabel.color = Color.gray;
							skillNameLabel.text = "フレンドではないため発動なし";

							skillCut.enabled = false;
						}
						else
						{
							skillNameLabel.text = cards[ lrNo ].leaderSkill[ 0 ].name;
						}
					}
					else
					{
						// No leader skill: grey "none" state.
						skillStateIcon.color = Color.gray;
						skillStateIcon.spriteName = "icon_skill_none";
						skillNameLabel.color = Color.gray;
						skillNameLabel.text = "なし";

						skillCut.enabled = false;
					}
				}
			}
		}
        /// <summary>
        /// Lanes 0, 1, 4 and 5 count as left. Every other value, including ones outside 0 to 7,
        /// counts as right.
        /// </summary>
        bool IsLeftIndex( int index )
        {
            switch( index )
            {
                case 0:
		        case 1:
                case 4:
				case 5:
		        
				return true;
				case 2:
		        case 3:
		        case 6:
		        case 7:
                default:
                break;
            }

            return false;
        }
		/// <summary>
		/// Rebuilds the solo message list: it filters message sets by the chart's rank digit or 0,
		/// picks one at random, and builds three messages from its startTime, msg, waitTime and
		/// type keys with suffixes 0 to 2.
		/// </summary>
		void CreateMassageScript( object data, string filePrefix )
		{
			m_msgScriptList.Clear();

			// Without message data the list stays empty and no balloons appear.
			if( data == null )
			{
				return;
			}

			// The rank is the seventh character of the prefix, so "m_100111" gives 1.
			int rank = int.Parse( filePrefix.Substring( "m_1001".Length, 1 ) );

			ArrayList scriptList = data as ArrayList;
			List<Hashtable> scriptTmp = new List<Hashtable>( (Hashtable[])scriptList.ToArray( typeof(Hashtable) ) );
			scriptTmp = scriptTmp.FindAll( item => ( (int)((double)item["rank"]) == rank || (int)((double)item["rank"]) == 0 ) );
			if( scriptTmp.Count > 0 )
			{
				Hashtable addMsgScript = scriptTmp[ UnityEngine.Random.Range( 0, scriptTmp.Count ) ];
				
				// Each chosen set must have all three numbered entries, or the lookups below fail.
				for( int i=0;i<3;i++ )
				{
					SoloMsgScript msg = new SoloMsgScript(
						m_gameData.m_leaderCard.characterId,
						(float)((double)addMsgScript["startTime"+i]),// 演出時間
						addMsgScript["msg"+i].ToString(),// メッセージ１
						m_gameData.m_groupMaster.rome_name,
						(float)((double)addMsgScript["waitTime"+i]),
						(int)((double)addMsgScript["type"+i])
					);
					m_msgScriptList.Add( msg );
				}
			}
		}
		#endregion

		#endregion

		#region startEffect

		#region tension
		/// <summary>
		/// Spins the tension roulette through lotteryEffect[4] down to [0], one tween per entry
		/// with a sound, and then shows the decided bonus text. The list needs at least five
		/// entries.
		/// </summary>
		IEnumerator EffectTensionRoulette()
		{
			m_pt.tensionBonusTween[0].gameObject.SetActive( true );
			UISprite itemSpr = m_pt.tensionBonusTween[0].gameObject.GetComponent<UISprite>();
			for( int i=0;i<5;i++ )
			{
				itemSpr.spriteName = MusicalGameUtill.TensionBonusType2SprName( m_gameData.m_personal.md_tensionBonusResult.lotteryEffect[ 4-i ] );
				AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_79", false );

				foreach( UITweener ut in m_pt.tensionBonusTween )
				{
					ut.ResetToBeginning();
					ut.PlayForward();
				}
			
				// Waits for the first tween to finish before showing the next icon.
				while( m_pt.tensionBonusTween[0].enabled )
				{
					yield return null;
				}
			}

			AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_80", false );
			m_pt.tensionBonusAnim[ 1 ].gameObject.SetActive( true );
			UILabel skillNameLabel = m_pt.tensionBonusAnim[ 1 ].gameObject.transform.FindChild("textbase/Label").GetComponent<UILabel>();
			skillNameLabel.text = m_gameData.m_personal.md_tensionBonusResult.currentEffectText;
			m_pt.tensionBonusAnim[ 1 ].Play( "tensionbonus_decision_in" );
		}
		#endregion

		/// <summary>
		/// Runs the opening sequence one step per call and returns true at the end. Steps 1, 4 and
		/// 8 are timed waits ended by EffectWait, so their branches are empty or absent.
		/// </summary>
		bool UpdateStartEffect()
		{
			// Once the title intro ends, it pauses the line animation, keeps its time, and waits
			// three seconds, with the roulette spinning if tension is on.
			if( m_effStep == 0 )
			{
				if( !baseLineTrns2.GetComponent<Animation>().isPlaying )
				{
					m_lineStopTime = baseLineTrns.GetComponent<Animation>()["lineAnimeAll"].time;
					baseLineTrns.GetComponent<Animation>().Stop();
					m_effStep = 1;
					StartCoroutine( "EffectWait", 3.0F );
					if( RhythmRamData.GetInstance().useTensionPoint )
					{
						StartCoroutine( "EffectTensionRoulette" );
					}
				}
			}
			else if( m_effStep == 1 )
			{
			}
			else if( m_effStep == 2 )
			{
				// Resumes the line animation where it paused and plays the title's second part.
				m_obsAnimation = baseLineTrns.GetComponent<Animation>();
				m_obsAnimation["lineAnimeAll"].time = m_lineStopTime;
				m_obsAnimation.Play();
				baseLineTrns2.GetComponent<Animation>().Play( "guiGameStartTitleAnime1" );
				m_effStep = 3;
			}
			else if( m_effStep == 3 )
			{
				// Once the lines finish, starts the GUI's begin effect and hides the tension
				// panels, then waits half a second.
				if( !m_obsAnimation.isPlaying )
				{
					m_effStep = 4;
					m_guiCtrl.StartBeginEffect();
					StartCoroutine( "EffectWait", 0.5F );

					if( RhythmRamData.GetInstance().useTensionPoint )
					{
						m_pt.tensionBonusAnim[ 0 ].Play( "tensionbonus_main_out" );
						m_pt.tensionBonusAnim[ 1 ].Play( "tensionbonus_decision_out" );
					}
				}
			}
			else if( m_effStep == 4 )
			{
			}
			else if( m_effStep == 5 )
			{
				// Shows the leader and friend skill panel outside practice. The loop leaves
				// m_obsAnimation on the left panel's animation for the next step. Practice skips
				// this, so the finished line animation lets the next step pass at once.
				if( m_tutorialMode != 1 )
				{
					Transform tr = GameObject.Find( "GameGui" ).transform.FindChild( "rhythm_start_skill" ).transform;
					tr.gameObject.SetActive( true );
					string[] lrNames	= new string[]{ "rhythm_start_skill_r", "rhythm_start_skill_l" };

					for( int lrNo=0;lrNo<lrNames.Length;lrNo++ )
					{
						Transform baseObj = tr.FindChild( lrNames[lrNo]+"/base" );

						m_obsAnimation = baseObj.GetComponent<Animation>();
					}
				}
				m_effStep = 6;
			}
			else if( m_effStep == 6 )
			{
				// After the skill panel, turns on every panel with its opening character animation
				// and hides the first note's cue.
				if( !m_obsAnimation.isPlaying )
				{
					Transform tr 		= GameObject.Find( "GameGui" ).transform.FindChild( "rhythm_start_skill" ).transform;
					tr.gameObject.SetActive( false );

					Transform panels           = GameObject.Find( "Panels" ).transform;
					int[] charaAnimeIndexFirst = {0,1,2,0,1,2,2,0};
					for( int i=0;i<RhythmGameData.PanelNum;i++ )
					{
						GameObject go = panels.FindChild( "PEx" + i ).gameObject;
						if( go )
						{
							go.SetActive( true );
	
							m_obsAnimation = go.transform.FindChild( "BackLayer" ).FindChild("Chara").GetComponent<Animation>();
							m_obsAnimation.Play( "charaAnime"+charaAnimeIndexFirst[ i ] );
							
							if( m_tutorialMode == 1 )
							{
								continue;
							}

							// Hides the active-panel cue on the first chip's panel, and on the
							// second chip's panel when it is also in row 1; UpdatePlaying re-shows
							// them. At least two chips are required.
							if( m_chipDataList[0].m_panelIndex == i || ( m_chipDataList[1].m_rowIndex == 1 && m_chipDataList[1].m_panelIndex == i ) )
							{
								GameObject YOKOKU = go.transform.FindChild( "BackLayer/YOKOKU/ActivePanel" ).gameObject;
								YOKOKU.SetActive( false );
								m_firstPanelMask.Add( YOKOKU );
							}

							// When the first chip is a sync pair, both panels show their shutter
							// right away.
							if( m_chipDataList[0].m_isSync )
							{
								m_panelCtrlList[ m_chipDataList[0].m_panelIndex ].SetDispShutter( true, 0 );
								m_panelCtrlList[ m_chipDataList[1].m_panelIndex ].SetDispShutter( true, 0 );
							}
						}
					}

					m_effStep = 7;
				}
			}
			else if( m_effStep == 7 )
			{
				// After the last panel's opening, hides the tension objects, waits one second, and
				// removes the RhythmPanel99 layer from the background camera.
				if( !m_obsAnimation.isPlaying )
				{
					m_pt.tensionBonusAnim[ 0 ].gameObject.SetActive( false );
					m_pt.tensionBonusAnim[ 1 ].gameObject.SetActive( false );
					m_effStep = 8;
					StartCoroutine( EffectWait( 1.0F ) );
					// The & 31 keeps the shift in 0 to 31. A missing layer gives -1, which becomes
					// layer 31.
					GameObject.Find("BgCamera").GetComponent<Camera>().cullingMask &= ~( 1 << ( LayerMask.NameToLayer("RhythmPanel99") & 31 ) );
				}
			}
			else if( m_effStep == 9 )
			{
				// Plays the closing character animation on every panel and waits on the last one.
				m_effStep = 10;

				Transform panels           = GameObject.Find( "Panels" ).transform;
				for( int panelNo=0;panelNo<RhythmGameData.PanelNum;panelNo++ )
				{
					GameObject go = panels.FindChild( "PEx" + panelNo ).gameObject;
					if( go )
					{
						m_obsAnimation = go.transform.FindChild( "BackLayer" ).FindChild("Chara").GetComponent<Animation>();
						m_obsAnimation.Play( "charaAnime7" );
					}
				}
			}
			else if( m_effStep == 10 )
			{
				// Hides love levels and the tension base, swaps the frame lines to their simple
				// copies, and hides the title line.
				if( !m_obsAnimation.isPlaying )
				{
					Transform panels           = GameObject.Find( "Panels" ).transform;
					for( int panelNo=0;panelNo<RhythmGameData.PanelNum;panelNo++ )
					{
						GameObject go = panels.FindChild( "PEx" + panelNo ).gameObject;
						if( go )
						{
							go.transform.FindChild( "BackLayer/Chara/LoveLv" ).gameObject.SetActive( false );
						}
					}

					m_pt.tensionEffectBase.gameObject.SetActive( false );

					for( int lineIndex=0;lineIndex<m_pt.frameLine.Length;lineIndex++ )
					{
						m_pt.frameLine[ lineIndex ].enabled = false;
						m_pt.frameLineSub[ lineIndex ].gameObject.SetActive( true );
					}
					baseLineTrns2.gameObject.SetActive( false );
					
					m_effStep = 99;
				}
			}
			else if( m_effStep == 99 )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Callback for bgAnim with its Animation argument ignored. It plays the solo voice for
		/// voiced leaders and keeps the handle so the MC finish can stop it.
		/// </summary>
		public void RequestSoloVoice( Animation anm )
		{
			//ソロVoice
			if( m_gameData.GetCardDataByLeader().isMainCharacter
			||	m_gameData.GetCardDataByLeader().isCollaboCharacter )
			{
				m_obsCriAtomExPlayback = m_soundCtrl.PlaySoloVoice();
			}
			else
			{
				m_obsCriAtomExPlayback = null;
			}
		}

		CriAtomExPlayback? m_obsCriAtomExPlayback = null;

		/// <summary>
		/// Picks the solo effect: the full version, main or non-main by leader type, when effect
		/// option 0 is on, or the minimal one when it is off.
		/// </summary>
		void UpdateMcEffectEx()
		{
			if( Singleton<OptionMenuData>.GetInstance().swRhythmEffect[0] )
			{
				if( m_gameData.m_leaderCard.isMainCharacter )
				{
					UpdateMcEffect01();
				}
				else
				{
					UpdateMcEffect00();
				}
			}
			else
			{
				UpdateMcEffect02();
			}
		}

		/// <summary>
		/// Solo effect for a leader who is not a main character. Steps 0 and 1 run the intro and
		/// then idle at 2 until MC finish sets 100. Steps 100 to 102 close and 999 returns to
		/// PLAYING.
		/// </summary>
		void UpdateMcEffect00()
		{
			if( m_effStep == 0 )
			{
				// Per-panel animation numbers; the table needs one entry per panel.
				int[] charaAnimeIndexMc = {3,3,4,4,3,3,4,4};
				for( int panelNo=0;panelNo<RhythmGameData.PanelNum;panelNo++ )
				{
					m_pt.panelCharaAnim[panelNo].Play( "charaAnime"+charaAnimeIndexMc[panelNo] );
				}
				// The solo voice starts from the background animation's callback.
				m_pt.bgAnim.PlayAnimation( "bgAnime0", RequestSoloVoice );
				m_pt.soloLineAnim[0].SetActive( true );

				for( int panelNo=0;panelNo<8;panelNo++ )
				{
					m_panelCtrlList[panelNo].activePanel.gameObject.SetActive(false);
				}
				
				m_effStep ++;
			}
			else if( m_effStep == 1 )
			{
				// Active panels are dimmed to 0.3 during the solo and set back to 0.5 when it
				// closes.
				RhythmPanelController.ActivePanelAlpha = 0.3f;

				if( !m_pt.bgAnim.m_animation.isPlaying )
				{
					m_pt.bgAnimSub.Play( "bgAnime2" );
					for( int panelNo=0;panelNo<8;panelNo++ )
					{
						m_panelCtrlList[panelNo].activePanel.gameObject.SetActive(true);
					}
					m_effStep ++;
				}
			}
			else if( m_effStep == 100 )
			{
				// Stops the solo voice early when MC finishes.
				if( m_obsCriAtomExPlayback != null )
				{
					m_obsCriAtomExPlayback.Value.Stop();
				}

				// m_isMcModeClear is set at solo start and cleared by UpdatePlaying's handling on
				// a miss. Only a clean solo gets the combo voice and the second line animation.
				if( m_gameData.m_isMcModeClear )
				{
					//コンボ
					if( m_gameData.m_leaderCard.isMainCharacter || m_gameData.m_leaderCard.isCollaboCharacter )
					{
						AdxSoundManager.GetInstance(true).PlayVoice( m_gameData.m_leaderCard.characterId, 309, "sv_" );
					}
					m_pt.soloLineAnim[1].SetActive( true );
				}

				m_pt.bgAnim.PlayAnimation( "bgAnime1", null );

				m_effStep = 101;
			}
			else if( m_effStep == 101 )
			{
				// The panels return to their normal animations once the closing background ends.
				if( !m_pt.bgAnim.m_animation.isPlaying )
				{
					RhythmPanelController.ActivePanelAlpha = 0.5f;

					int[] charaAnimeIndexMc = {5,5,0,0,5,5,0,0};
					for( int panelNo=0;panelNo<RhythmGameData.PanelNum;panelNo++ )
					{
						m_pt.panelCharaAnim[panelNo].Play( "charaAnime"+charaAnimeIndexMc[panelNo] );
					}
					m_effStep = 102;
				}
			}
			else if( m_effStep == 102 )
			{
				// Waits for the background, the second line object and panel 2's animation. This
				// relies on the second line object's animation finishing even when it was never
				// enabled.
				if( ( !m_pt.bgAnim.m_animation.isPlaying && !m_pt.soloLineAnim[1].animation.isPlaying && !m_pt.panelCharaAnim[2].isPlaying ) )
				{
					m_effStep = 999;
				}
			}
			else if( m_effStep == 999 )
			{
				// Keeps setting PLAYING until the state changes; UpdatePlaying keeps running
				// meanwhile.
				m_step = STEP.PLAYING;
			}
		}

		#region turning

		/// <summary>
		/// False only while the solo is at step 5 or 6. Any other step, including the finish steps
		/// from 100 up, tells the message coroutines to stop.
		/// </summary>
		private bool isSoloFinishStep
		{
			get
			{
				if( m_effStep == 5 )
				{
					return false;
				}
				if( m_effStep == 6 )
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Shows one solo message balloon: it colours it by character, sets texts, waits startTime
		/// seconds, then plays open, text and close. Each wait checks isSoloFinishStep and quits
		/// early if the solo has moved on.
		/// </summary>
		public IEnumerator SoloMsgAction( SoloMsgScript soloMsg )
		{
			// ActType must be 0 to 2.
			PerformanceTemporary.SolEffectMsg sem = m_pt.solEffectMsg[ soloMsg.ActType ];

			//色付け
			CharacterDataProfileTable.CharacterDataMainProfile _prof = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile( (CharacterData.ID)soloMsg.characterID );
			// The profile lookup uses the message's character id, which is the leader's.
			sem.frame.color = (Color)_prof.musical_base_color;
			sem.title.color = (Color)_prof.musical_base_color;

			UILabel label = sem.text[ 0 ];

			string strMsg = soloMsg.massage;
			// Both text labels get the same message.
			sem.text[ 1 ].text = strMsg;
			label.text = strMsg;

			sem.title.text  = soloMsg.titleMsg;
			
			yield return new WaitForSeconds( soloMsg.startTime );
			if( isSoloFinishStep )
			{
				yield break;
			}
			sem.baseObj.transform.parent.gameObject.SetActive( true );
			sem.baseObj.SetActive( true );
			sem.moveAnime.Play( "soloanime_rhythm_baseanim_open01" );
			while( sem.moveAnime.isPlaying )
			{
				if( isSoloFinishStep )
				{
					yield break;
				}
				yield return null;
			}
			// speedRate scales only the text animation.
			sem.moveAnime["soloanime_rhythm_textanim_01"].speed = soloMsg.speedRate;
			sem.moveAnime.Play("soloanime_rhythm_textanim_01");
			while( sem.moveAnime.isPlaying )
			{
				if( isSoloFinishStep )
				{
					yield break;
				}
				yield return null;
			}
			sem.moveAnime.Play( "soloanime_rhythm_baseanim_close01" );
			while( sem.moveAnime.isPlaying )
			{
				if( isSoloFinishStep )
				{
					yield break;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Solo effect for a main-character leader. It plays the solo intro with voice, waits three
		/// seconds, then switches to the background and starts the message balloons. It idles at 6
		/// until MC finish sets 100.
		/// </summary>
		void UpdateMcEffect01()
		{
			if( m_effStep == 0 )
			{
				m_mcEffectStep = 0;

				int[] charaAnimeIndexMc = {3,3,4,4,3,3,4,4};
				for( int panelNo=0;panelNo<RhythmGameData.PanelNum;panelNo++ )
				{
					m_pt.panelCharaAnim[panelNo].Play( "charaAnime"+charaAnimeIndexMc[panelNo] );
				}

				// Activating the solo object starts its intro, and step 1 waits on it.
				m_pt.soloEffect.SetActive( true );

				RequestSoloVoice( null );

				m_effStep ++;
			}
			else if( m_effStep == 1 )
			{
				RhythmPanelController.ActivePanelAlpha = 0.3f;

				// EffectWaitEx moves from 2 to 3 only if the step is still 2 after three seconds.
				// An early MC finish that set 100 is not disturbed.
				if( !m_pt.soloEffect.animation.isPlaying )
				{
					m_effStep = 2;
					StartCoroutine( EffectWaitEx( 3.0F ) );
				}
			}
			else if( m_effStep == 3 )
			{
				// Speed 100 makes bgAnime0 finish almost at once.
				m_pt.bgAnim.m_animation["bgAnime0"].speed = 100;
				m_pt.bgAnim.PlayAnimation( "bgAnime0", null );
				m_pt.soloEffect.animation.Play("soloanime_rhythm02");
				m_effStep = 4;

				// Marks that the second phase began, which picks the closing path at 100.
				m_mcEffectStep = 1;
			}
			else if( m_effStep == 4 )
			{
				if( !m_pt.bgAnim.m_animation.isPlaying )
				{
					m_effStep = 5;

					// Every message coroutine starts together and each waits its own startTime.
					for( int msgIdxByCherID=0;msgIdxByCherID<m_msgScriptList.Count;msgIdxByCherID++ )
					{
						StartCoroutine( SoloMsgAction( m_msgScriptList[ msgIdxByCherID ] ) );
					}

					m_pt.bgAnimSub.Play( "bgAnime2" );
				}
			}
			else if( m_effStep == 5 )
			{
				// Hides the solo object when its animation ends.
				if( !m_pt.soloEffect.animation.isPlaying )
				{
					m_effStep = 6;
					m_pt.soloEffect.SetActive( false );
				}
			}
			else if( m_effStep == 6 )
			{
			}
			else if( m_effStep == 100 )
			{
				if( m_obsCriAtomExPlayback != null )
				{
					m_obsCriAtomExPlayback.Value.Stop();
				}

				if( m_gameData.m_isMcModeClear )
				{
					//コンボ
					if( m_gameData.m_leaderCard.isMainCharacter || m_gameData.m_leaderCard.isCollaboCharacter )
					{
						AdxSoundManager.GetInstance(true).PlayVoice( m_gameData.m_leaderCard.characterId, 309, "sv_" );
					}
					m_pt.soloLineAnim[1].SetActive( true );
				}

				// Before the second phase, the close plays the solo's second animation and waits
				// on it. After, it fades every balloon, plays bgAnime1 and waits on that.
				if( m_mcEffectStep == 0 )
				{
					m_pt.soloEffect.animation.Play("soloanime_rhythm02");
					m_obsAnimation = m_pt.soloEffect.animation;
				}
				else
				{
					for( int msgIdxByCherID=0;msgIdxByCherID<m_pt.solEffectMsg.Length;msgIdxByCherID++ )
					{
						m_pt.solEffectMsg[ msgIdxByCherID ].baseAnime.Play( "soloanime_rhythm_baseanim_allfadeout" );
					}
					m_pt.bgAnim.PlayAnimation( "bgAnime1", null );
					m_obsAnimation = m_pt.bgAnim.m_animation;
				}

				m_effStep = 101;
			}
			else if( m_effStep == 101 )
			{
				if( !m_obsAnimation.isPlaying )
				{
					RhythmPanelController.ActivePanelAlpha = 0.5f;

					int[] charaAnimeIndexMc = {5,5,0,0,5,5,0,0};
					for( int panelNo=0;panelNo<RhythmGameData.PanelNum;panelNo++ )
					{
						m_pt.panelCharaAnim[panelNo].Play( "charaAnime"+charaAnimeIndexMc[panelNo] );
					}
					m_effStep = 102;
				}
			}
			else if( m_effStep == 102 )
			{
				if( ( !m_pt.bgAnim.m_animation.isPlaying && !m_pt.soloLineAnim[1].animation.isPlaying && !m_pt.panelCharaAnim[2].isPlaying ) )
				{
					m_effStep = 999;
				}
			}
			else if( m_effStep == 999 )
			{
				// Clears solo objects on the way back to normal play.
				m_pt.soloEffect.SetActive( false );
				m_pt.soloLineAnim[0].SetActive( false );
				m_pt.soloLineAnim[1].SetActive( false );

				m_step = STEP.PLAYING;
			}
		}
		#endregion

		#region small
		/// <summary>
		/// Minimal solo with effects off: only the line objects and the voice. Step 0 starts, 1
		/// idles until MC finish sets 100, 101 waits for the second line, 999 returns to PLAYING.
		/// </summary>
		void UpdateMcEffect02()
		{
			// Like the full versions, it stops the voice and plays the clear voice and line when
			// the solo stayed clean.
			if( m_effStep == 100 )
			{
				if( m_obsCriAtomExPlayback != null )
				{
					m_obsCriAtomExPlayback.Value.Stop();
				}

				if( m_gameData.m_isMcModeClear )
				{
					//コンボ
					if( m_gameData.m_leaderCard.isMainCharacter || m_gameData.m_leaderCard.isCollaboCharacter )
					{
						AdxSoundManager.GetInstance(true).PlayVoice( m_gameData.m_leaderCard.characterId, 309, "sv_" );
					}
					m_pt.soloLineAnim[1].SetActive( true );
				}

				m_effStep = 101;
			}
			else if( m_effStep == 101 )
			{
				if( !m_pt.soloLineAnim[1].animation.isPlaying )
				{
					m_effStep = 999;
				}
			}
			else
			{
				// Handles the remaining steps 0 and 999; other values wait.
				switch (m_effStep )
				{
					case 0:
					{
						m_pt.soloLineAnim[0].SetActive( true );
						RequestSoloVoice( null );
						m_effStep ++;
					}
					break;
					case 999:
					{
						m_pt.soloLineAnim[0].SetActive( false );
						m_pt.soloLineAnim[1].SetActive( false );
						m_step = STEP.PLAYING;
					}
					break;
				}
			}
		}
		#endregion
		#endregion
		#region endEffect
		/// <summary>
		/// Runs the clear sequence one step per call and returns true at the end. The steps are:
		/// two panels' finish animation, result and clear animations, an extra perfect or
		/// full-combo animation, a leader voice waited on twice, the second result animation, then
		/// the result BGM and full frame lines. A tap sets m_skipFlag, which speeds the tracked
		/// animations up to 100.
		/// </summary>
		bool ExecEndEffect()
		{
			if( m_effStep == 0 )
			{
				// Only panels PEx2 and PEx6 play the finish animation.
				int[] charaAnimeIndexGoal = { 2, 6 };
				m_currentAnimationList.Clear();
				Transform panels           = GameObject.Find( "Panels" ).transform;
				for( int goalIndex=0;goalIndex<charaAnimeIndexGoal.Length;goalIndex++ )
				{
					GameObject go = panels.FindChild( "PEx" + charaAnimeIndexGoal[goalIndex] ).gameObject;
					if( go )
					{
						go.SetActive( true );
						m_obsAnimation = go.transform.FindChild( "BackLayer" ).FindChild("Chara").GetComponent<Animation>();
						m_obsAnimation.Play( "charaAnime3" );
						m_currentAnimationList.Add( m_obsAnimation["charaAnime3"] );
					}
				}
				m_effStep ++;
			}
			else if( m_effStep == 1 )
			{
				// Each waiting step raises the speed of its tracked states while skipping.
				if( m_skipFlag )
				{
					foreach( AnimationState anim in m_currentAnimationList )
					{
						anim.speed = 100F;
					}
				}
				// Waits on the last panel animation started.
				if( !m_obsAnimation.isPlaying )
				{
					m_currentAnimationList.Clear();
					m_guiCtrl.ForceUpdateScore();

					m_obsAnimation = GameObject.Find( "UI Root" ).GetComponent<Animation>();
					m_obsAnimation.Play( "guiGameResultCharaAnime0" );
					m_currentAnimationList.Add( m_obsAnimation["guiGameResultCharaAnime0"] );

					GameObject backvew = GameObject.Find( "ClearEffect" );
					AnimationObserver ao = backvew.GetComponent<AnimationObserver>();
					m_obsAnimation = backvew.GetComponent<Animation>();
					ao.PlayAnimation("bgAnimeClear", null );
					m_currentAnimationList.Add( m_obsAnimation["bgAnimeClear"] );

					m_effStep = 101;
				}
			}
			else if( m_effStep == 101 )
			{
				if( m_skipFlag )
				{
					foreach( AnimationState anim in m_currentAnimationList )
					{
						anim.speed = 100F;
					}
				}
				if( !m_obsAnimation.isPlaying )
				{
					m_currentAnimationList.Clear();
					// Without perfect or full combo nothing new plays, and the finished clear
					// animation lets step 2 pass at once.
					if( m_gameData.isPerfectCombo )
					{
						GameObject backvew = GameObject.Find( "ClearEffect" );
						m_obsAnimation = backvew.GetComponent<Animation>();
						m_obsAnimation.Play("bgAnimeClear_perfect");
						m_currentAnimationList.Add( m_obsAnimation["bgAnimeClear_perfect"] );
					}
					else if( m_gameData.isFullCombo )
					{
						GameObject backvew = GameObject.Find( "ClearEffect" );
						m_obsAnimation = backvew.GetComponent<Animation>();
						m_obsAnimation.Play("bgAnimeClear_full");
						m_currentAnimationList.Add( m_obsAnimation["bgAnimeClear_full"] );
					}
					m_effStep = 2;
				}
			}
			else if( m_effStep == 2 )
			{
				// Skipping also stops the tap particle from playing when enabled again.
				if( m_skipFlag )
				{
					foreach( AnimationState anim in m_currentAnimationList )
					{
						anim.speed = 100F;
					}

					GameObject backvew = GameObject.Find( "ClearEffect" );
					backvew.transform.FindChild("tap").GetComponent<ParticleWrapper>().m_PlayOnEnable = false;
				}
				if( !m_obsAnimation.isPlaying )
				{
					// After a skip, stops pending sounds and plays one confirmation sound before
					// the voice.
					if( m_skipFlag )
					{
						AdxSoundManager.GetInstance(true).Stop(AdxSoundManager.CueSheetType.COMMON_SE);
						AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_36", false );
					}
					m_skipFlag = false;

					// Voice id chosen by combo result, played only for voiced leaders.
					int voiceId = 307;
					if( m_gameData.isPerfectCombo )
					{
						voiceId = 315;
					}
					else if( m_gameData.isFullCombo )
					{
						voiceId = 314;
					}
					if( m_gameData.m_leaderCard.isMainCharacter || m_gameData.m_leaderCard.isCollaboCharacter )
					{
						m_obsCriAtomExPlayback = AdxSoundManager.GetInstance(true).PlayVoice( m_gameData.m_leaderCard.characterId, voiceId, "sv_" );
					}
					else
					{
						m_obsCriAtomExPlayback = null;
					}
					m_effStep ++;
				}
			}
			else if( m_effStep == 3 )
			{
				// Steps 3 and 4 each wait for the voice to end, or go at once when skipping. A
				// null handle is presumably treated as not playing.
				if( m_skipFlag )
				{
					m_effStep ++;
				}
				else if( !AdxSoundManager.IsPlay( m_obsCriAtomExPlayback ) )
				{
					m_effStep ++;
				}
			}
			else if( m_effStep == 4 )
			{
				if( m_skipFlag )
				{
					m_effStep ++;
				}
				else if( !AdxSoundManager.IsPlay( m_obsCriAtomExPlayback ) )
				{
					m_effStep ++;
				}
			}
			else if( m_effStep == 5 )
			{
				// The second result animations; step 6 waits on the clear animation.
				m_currentAnimationList.Clear();

				m_obsAnimation = GameObject.Find( "UI Root" ).GetComponent<Animation>();
				m_obsAnimation.Play( "guiGameResultCharaAnime1" );
				m_currentAnimationList.Add( m_obsAnimation["guiGameResultCharaAnime1"] );

				GameObject backvew = GameObject.Find( "ClearEffect" );
				m_obsAnimation = backvew.GetComponent<Animation>();
				m_obsAnimation.Play("bgAnimeClear1");
				m_currentAnimationList.Add( m_obsAnimation["bgAnimeClear1"] );

				m_effStep ++;
			}
			else if( m_effStep == 6 )
			{
				if( m_skipFlag )
				{
					foreach( AnimationState anim in m_currentAnimationList )
					{
						anim.speed = 100F;
					}
				}
				// Restores the full frame lines and starts the result BGM.
				if( !m_obsAnimation.isPlaying )
				{
					AdxSoundManager.GetInstance(true).PlayBgm( "bgm_rhythm_result01", true );
					for( int lineIndex=0;lineIndex<m_pt.frameLine.Length;lineIndex++ )
					{
						m_pt.frameLine[ lineIndex ].enabled = true;
						m_pt.frameLineSub[ lineIndex ].gameObject.SetActive( false );
					}
					return true;
				}
			}

			return false;
		}
		/// <summary>
		/// Any mouse press during the end effect turns on skipping.
		/// </summary>
		bool UpdateEndEffect()
		{
			if( Input.GetMouseButtonDown(0) )
			{
				m_skipFlag		= true;
			}

			return ExecEndEffect();
		}

		/// <summary>
		/// Fades every active panel from its alpha to 0 over 51 steps of at least 10 ms each. Alpha
		/// is ActivePanelAlpha × count / 50, so 0.5 at the start, 0.25 halfway and 0 at the end.
		/// </summary>
		public IEnumerator EffectPanelFadeOut()
		{
			int count = 50;
			while( count >= 0 )
			{
				foreach( RhythmPanelController rpc in m_panelCtrlList )
				{
					rpc.activePanel.color  = new Color( 1.0F, 1.0F, 1.0F, RhythmPanelController.ActivePanelAlpha * ( (float)count/50.0F ) );
				}
				yield return new WaitForSeconds(0.01F);
				count --;
			}
		}
		#endregion

		#region failedEffect
		/// <summary>
		/// Plays the failure effect and offers a continue. A continue re-requests from the server,
		/// refills life, counts the retry, and restarts the music two seconds before the failure
		/// point. Otherwise it goes to the upload.
		/// </summary>
		IEnumerator UpdateFailedEffect()
		{
			// Rewind target, clamped at 0 when failing during the first two seconds.
			long restartTime = m_soundCtrl.getPlayTime()-2000;
			if( restartTime < 0 ) restartTime = 0;

			m_soundCtrl.StopBgm();

			// Notes on screen go back to waiting so they are spawned again after the rewind.
			// Resolved notes stay resolved.
			for( int i=0; i<m_chipDataList.Count;i++ )
			{
				if( m_chipDataList[i].m_state == RhythmChipData.State.ST_ACTIVE )
				{
					m_chipDataList[i].m_state = RhythmChipData.State.ST_STAY;
				}
			}

			for( int i=0;i<m_panelCtrlList.Count;i++ )
			{
				m_panelCtrlList[i].ResetEffect();
			}

			GameObject failedObj			= GameObject.Find("GameOverEffect").gameObject;
			Animation anmObs				= failedObj.GetComponent<Animation>();
			anmObs.Play();

			while( anmObs.isPlaying )
			{
				yield return null;
			}
			yield return new WaitForSeconds( 1.0F );

			//コンティニュー
			bool isContinue = false;
			// Failure voice for voiced leaders.
			if( m_gameData.m_leaderCard.isMainCharacter || m_gameData.m_leaderCard.isCollaboCharacter )
			{
				AdxSoundManager.GetInstance(true).PlayVoice( m_gameData.m_leaderCard.characterId, 308, "sv_" );
			}
			// The continue window is told whether this is a score battle.
			m_guiCtrl.m_continueWindow.OpenWindow( m_gameData.IsScoreBattlePlay );
			while( !m_guiCtrl.m_continueWindow.GetResult( ref isContinue ) )
			{
				yield return null;
			}

			// Declining uploads the unfinished run, which leads to tips.
			if( !isContinue )
			{
				m_step									= STEP.UPLOAD_RESULT;
			}
			else
			{
				// Waits for the retry request before restarting.
				RequestManager.GetInstance().RequestOrderRetryByMusical( m_gameData.m_personal.mm_mstID, true, true, false );
				while ( RequestManager.GetInstance().GetIsRequesting() )
				{
					yield return null;
				}

				// Continuing a score battle invalidates it, the same as pausing one.
				if( m_gameData.IsScoreBattlePlay )
				{
					m_gameData.m_spFlag_isDisableScoreBattle = true;
				}

				m_gameData.m_retryNum ++;
				m_gameData.m_life 						= m_gameData.m_totalToughness;
				
				m_guiCtrl.UpdateDataByTap( null, null );
				failedObj.transform.FindChild( "FadeMask" ).gameObject.SetActive( false );
				failedObj.transform.FindChild( "FailedSpr" ).gameObject.SetActive( false );
				
				// Music restarts from the rewind point, and play resumes once it is prepared.
				m_soundCtrl.SetStartBgmTime( restartTime );
				m_soundCtrl.PlayBgm( false );
				
				while( !m_soundCtrl.IsPrepareFinish )
				{
					yield return null;
				}
				m_step									= STEP.PLAYING;
			}
		}
		#endregion

		/// <summary>
		/// Advances m_effStep by one after the delay, whatever it is by then.
		/// </summary>
		IEnumerator EffectWait( float wait )
		{
			yield return new WaitForSeconds( wait );
			m_effStep ++;
		}
		/// <summary>
		/// Advances only if m_effStep is unchanged after the delay, so a skip or MC finish that
		/// moved it on is not pushed one step further.
		/// </summary>
		IEnumerator EffectWaitEx( float wait )
		{
			int tmp = m_effStep;
			yield return new WaitForSeconds( wait );
			// エフェクトがスキップされて次に行ってしまっていた場合は、昇格をキャンセルする
			if( tmp == m_effStep )
			{
				m_effStep ++;
			}
		}

		#region Skill

		/// <summary>
		/// Starts the skill cut-in when effect option 1 is on. A request while one is pending (step
		/// 1) is ignored. A request during playback (step 2) restarts it in the other slot.
		/// </summary>
		void RequestSkillEffect( int panelIndex )
		{
			if( Singleton<OptionMenuData>.GetInstance().swRhythmEffect[1] )
			{
				if( m_skillEffectStep != 1 )
				{
					m_skillEffectStep = 1;
					m_currentSkillEffectPanel = panelIndex;
					m_currentSkillEffectIndex ++;
					m_currentSkillEffectIndex %= 2;
				}
			}
		}

		/// <summary>
		/// Step 1 loads the card art into the chosen slot and plays its animation while hiding
		/// obstacle panels. Step 2 waits for the end, then restores lines, mask, panels and the
		/// tension background.
		/// </summary>
		void UpdateSkillEffect()
		{
			if( m_skillEffectStep == 1 )
			{
				Transform tr = base.transform.FindChild("SkillEffect/CharaSprite0"+m_currentSkillEffectIndex+"/base");

				Sprite spr;
				// A negative panel uses panel 2's art and shows the tension-skill background.
				if( m_currentSkillEffectPanel >= 0  )
				{
					SpriteRenderer sr 		= tr.FindChild( "CharaSpriteFront" ).GetComponent<SpriteRenderer>();
					spr						= m_panelCtrlList[ m_currentSkillEffectPanel ].GetCardTexture();
					tr.FindChild( "CharaSpriteBack" ).GetComponent<SpriteRenderer>().sprite = spr;
					sr.sprite				= spr;
				}
				else
				{
					SpriteRenderer sr 		= tr.FindChild( "CharaSpriteFront" ).GetComponent<SpriteRenderer>();
					spr						= m_panelCtrlList[ 2 ].GetCardTexture();
					tr.FindChild( "CharaSpriteBack" ).GetComponent<SpriteRenderer>().sprite = spr;
					sr.sprite				= spr;
		
					m_pt.tensionSkillEffect.SetActive( true );
				}
				// Rewinds before playing so a reused slot starts from the beginning.
				m_skillEffectObsAnime = tr.GetComponent<Animation>();
				m_skillEffectObsAnime["skillEffect"].time = 0;
				m_skillEffectObsAnime.Play( "skillEffect" );
				SetDispBySkillObstacle( false );
				base.transform.FindChild( "SkillEffect/mask" ).gameObject.SetActive( true );
				m_skillEffectStep = 2;
			}
			else if( m_skillEffectStep == 2 )
			{
				if( !m_skillEffectObsAnime.isPlaying )
				{
					base.transform.FindChild( "Lines/Line1" ).transform.localPosition = new Vector3( 0,0,0 );
					base.transform.FindChild( "Lines/Line3" ).transform.localPosition = new Vector3( 0,0,0 );
					base.transform.FindChild( "SkillEffect/mask" ).gameObject.SetActive( false );
					SetDispBySkillObstacle( true );

					m_pt.tensionSkillEffect.SetActive( false );

					m_skillEffectStep = 0;
				}
			}
		}

		/// <summary>
		/// Freezes (speed 0) or resumes (speed 1) both cut-in slots, for pausing.
		/// </summary>
		void WaitSkillEffect( bool isWait )
		{
			int add = 0;
			if( isWait )
			{
				add = 0;
			}
			else
			{
				add = 1;
			}
			base.transform.FindChild( "SkillEffect/CharaSprite00/base" ).GetComponent<Animation>()["skillEffect"].speed = add;
			base.transform.FindChild( "SkillEffect/CharaSprite01/base" ).GetComponent<Animation>()["skillEffect"].speed = add;
		}
		/// <summary>
		/// Cancels any cut-in: hides both slots' sprites, stops their animations and restores
		/// lines, mask, panels and the tension background. It runs before the solo, the failure
		/// effect and the end effect.
		/// </summary>
		void ResetSkillEffect()
		{
			m_skillEffectStep = 0;
			for( int i=0;i<2;i++ )
			{
				Transform tr = base.transform.FindChild("SkillEffect/CharaSprite0"+i+"/base");
				tr.FindChild( "CharaSpriteBack" ).GetComponent<SpriteRenderer>().enabled = false;
				tr.FindChild( "CharaSpriteFront" ).GetComponent<SpriteRenderer>().enabled = false;
				tr.GetComponent<Animation>().Stop();
			}
			base.transform.FindChild( "Lines/Line1" ).transform.localPosition = new Vector3( 0,0,0 );
			base.transform.FindChild( "Lines/Line3" ).transform.localPosition = new Vector3( 0,0,0 );
			base.transform.FindChild( "SkillEffect/mask" ).gameObject.SetActive( false );

			SetDispBySkillObstacle( true );

			m_pt.tensionSkillEffect.SetActive( false );
		}

		/// <summary>
		/// Only panels 1, 2, 5 and 6 are toggled, so the panel list needs at least seven entries.
		/// </summary>
		void SetDispBySkillObstacle( bool d )
		{
			m_panelCtrlList[ 1 ].SetDispBySkillObstacle( d );
			m_panelCtrlList[ 2 ].SetDispBySkillObstacle( d );

			m_panelCtrlList[ 5 ].SetDispBySkillObstacle( d );
			m_panelCtrlList[ 6 ].SetDispBySkillObstacle( d );
		}

		#endregion

		/// <summary>
		/// One frame of play. It reads the playback time, resolves panel input, works out the
		/// current part, starts or ends the solo, updates skills, spawns and resolves notes, checks
		/// the song end, then applies skills, the cut-in, the GUI and the tap sound.
		/// </summary>
		void UpdatePlaying()
		{
			long 	nowTime			= m_soundCtrl.getPlayTime();

			if( isDebugMode )
			{
				m_debugLabel[ 1 ].text		= "Time:";
				m_debugLabel[ 1 ].text		+= ( nowTime/1000 );
			}

			// Hit info is per frame; stale entries would repeat a hit.
			System.Array.Clear( m_panelHitInfo, 0, PANEL_HIT_INFO_NUM*RhythmGameData.PanelNum );

			// 判定チェック
			for( int i=0;i<m_panelCtrlList.Count;i++ )
			{
				// Each panel writes its hits into its own column.
				m_panelCtrlList[i].UpdatePanelBefore( nowTime, ref m_panelHitInfo );
			}

			// 判定アクション取得
			{
				// For each hit kind, the panel whose current note index is lowest wins; ties go to
				// the lower panel number because the test is strict.
				int[] hitActionIndex = new int[PANEL_HIT_INFO_NUM];
				for( int hitInfoIndex = 0; hitInfoIndex < PANEL_HIT_INFO_NUM; hitInfoIndex++ )
				{
					int temporaryPriority = INVALID_PRIORITY;
					hitActionIndex[ hitInfoIndex ] = -1;

					for( int panelStatusIndex = 0; panelStatusIndex < RhythmGameData.PanelNum; panelStatusIndex++ )
					{
						if( m_panelHitInfo[hitInfoIndex, panelStatusIndex] != HitInfo.NONE )
						{
							if( temporaryPriority > m_panelCtrlList[panelStatusIndex].GetCurrentNoteIndex() )
							{
								temporaryPriority = m_panelCtrlList[panelStatusIndex].GetCurrentNoteIndex();
								hitActionIndex[hitInfoIndex] = panelStatusIndex;
							}
						}
					}
				}

				// 判定したアクションを渡す
				bool isTouch = Input.touchCount > 0 || Input.GetMouseButton(0);
				// Each panel gets exactly one UpdatePanelAfter call: the first hit kind it won, or
				// else its entry in the last row. For example, if panels 0 and 3 both report a
				// touch with note indices 15 and 12, panel 3 receives the touch and panel 0
				// receives only its last-row value.
				for( int panelStatusIndex = 0; panelStatusIndex < m_panelCtrlList.Count; panelStatusIndex++ )
				{
					for( int hitInfoIndex = 0; hitInfoIndex < PANEL_HIT_INFO_NUM; hitInfoIndex++ )
					{
						if( hitActionIndex[hitInfoIndex] == panelStatusIndex
						||	hitInfoIndex == PANEL_HIT_INFO_NUM - 1 /*地点で最後。どこも無ければNONEが入る*/ )
						{
							m_panelCtrlList[panelStatusIndex].UpdatePanelAfter( m_panelHitInfo[hitInfoIndex, panelStatusIndex], isTouch );
							break;
						}
					}
				}
			}


			// For full play the part is derived from time against the borders, with the same
			// ranges as chip tagging.
			MusicalData.Segment nowPart = m_gameData.m_personal.mm_segment;
			if( nowPart == MusicalData.Segment.FULL )
			{
				if( nowTime < m_gameData.m_partBorder[0] )
				{
					nowPart = MusicalData.Segment.PART_A;
				}
				else if( nowTime < m_gameData.m_partBorder[1] )
				{
					nowPart = MusicalData.Segment.PART_B;
				}
				else
				{
					nowPart = MusicalData.Segment.PART_C;
				}
			}

			//ソロ！
			if( m_gameData.m_mcStartTime != 0 )
			{
				// The solo starts when playback crosses mcStartTime. A zero start disables it. G
				// and B are debug starts that also override the leader rarity.
				if( ( nowTime >= m_gameData.m_mcStartTime && oldTime < m_gameData.m_mcStartTime )
				||	Input.GetKeyDown( KeyCode.G )
				||	Input.GetKeyDown( KeyCode.B )
				){
					m_effStep = 0;
					m_step	= STEP.MC_MODE_BEGIN;

					ResetSkillEffect();

					m_gameData.m_isMcModeClear = true;

					if( Input.GetKeyDown( KeyCode.B ) )
					{
						m_gameData.m_leaderMasterData.rarity = 3;
					}
					else if( Input.GetKeyDown( KeyCode.G ) )
					{
						m_gameData.m_leaderMasterData.rarity = 1;
					}
				}
				else if (   m_step == STEP.MC_MODE_BEGIN &&
							nowTime >= m_gameData.m_mcEndTime &&
							oldTime <  m_gameData.m_mcEndTime ||
							Input.GetKeyDown(KeyCode.J))
				{
					// Because && binds tighter than ||, this is (in MC_MODE_BEGIN and crossing
					// mcEndTime) or the J key, so J forces the finish from any state.
					m_effStep = 100;
					m_step	= STEP.MC_MODE_FINISH;
				}
			}

			// For versioned part B or C play, skills get time relative to the segment's start.
			// With a border at 60000 and a lead-in of 2000, playback 58500 becomes 500.
			if( RhythmGameData.m_version > 0 )
			{
				if( m_gameData.m_personal.mm_segment != MusicalData.Segment.FULL && m_gameData.m_personal.mm_segment != MusicalData.Segment.PART_A )
				{
					long _nowTime = nowTime;
					if( m_gameData.m_personal.mm_segment == MusicalData.Segment.PART_B )
					{
						_nowTime = nowTime - (m_gameData.m_partBorder[0] - m_gameData.m_partBorderInterval[0]);
					}
					else if( m_gameData.m_personal.mm_segment == MusicalData.Segment.PART_C )
					{
						_nowTime = nowTime - (m_gameData.m_partBorder[1] - m_gameData.m_partBorderInterval[1]);
					}
					m_gameData.m_skillController.UpdateActiveSkillFirst( _nowTime, m_gameData, nowPart, isMcMode );
				}
				else
				{
					m_gameData.m_skillController.UpdateActiveSkillFirst( nowTime, m_gameData, nowPart, isMcMode );
				}
			}
			else
			{
				m_gameData.m_skillController.UpdateActiveSkillFirst( nowTime, m_gameData, nowPart, isMcMode );
			}

			// Notes are spawned this many milliseconds before their start time.
			int dispOffset = ConfigData.GetInstance().m_dispOffsetTime;

			// ノートチェック
			for( int i=0;i<m_chipDataList.Count;i++ )
		    {
				// Waiting chips are spawned once within the display offset. Skills are rolled and
				// attached first, so the panel receives them with the chip.
				if( m_chipDataList[i].m_state == RhythmChipData.State.ST_STAY && m_chipDataList[i].m_startTime <= ( nowTime + dispOffset ) )
				{
					RhythmPanelController rpc = m_panelCtrlList[ m_chipDataList[i].m_panelIndex ];
					UpdateSkill( i );
					m_chipDataList[i].m_result = rpc.PutBar( 
						new PutChipData( 
							i,
							m_chipDataList[i].m_startTime,
							m_chipDataList[i].m_includeTime,
							m_chipDataList[i].m_holdTime,
							m_chipDataList[i].m_isSync,
							m_chipDataList[i].m_isNextConnect,
							m_chipDataList[i].m_isEndConnect,
							m_chipDataList[i].m_tapSkill
						)
					);
					// From here the chip is tracked through its result object until the panel
					// finishes it.
					m_chipDataList[i].m_state = RhythmChipData.State.ST_ACTIVE;
				}
				else if( m_chipDataList[i].m_state == RhythmChipData.State.ST_ACTIVE )
				{
					if( m_chipDataList[i].m_result.result.state == ChipResultState.CRS_FINISH )
					{
						// Re-enables the start cue hidden for the opening row-1 chips, indexed by
						// chip index.
						if( ( m_chipDataList[i].m_rowIndex == 1 ) && ( i < m_firstPanelMask.Count ))
						{
							m_firstPanelMask[i].SetActive( true );
						}

						// Scores the finished note; life may drop here.
						DecideActiveNoteAction( false, i, nowTime );

						// At zero life, outside debug no-death mode, the run fails. The loop stops
						// with this chip still active; UpdateFailedEffect later returns it to
						// waiting.
						if( m_gameData.m_life <= 0 && ( !isDebugMode || !RhythmTestData.GetInstance().noDead ) )
						{
							m_soundCtrl.SetFadeAtPose( true );
							m_chipDataList[i].m_oldChipState = m_chipDataList[i].m_result.result.state;
							m_step = STEP.FAILED_EFFECT;
							break;
						}

						// Counted and resolved only when the run continues.
						m_finishChipNum ++;
						m_chipDataList[i].m_state = RhythmChipData.State.ST_RESOLVED;
					}
					else if( m_chipDataList[i].m_oldChipState != m_chipDataList[i].m_result.result.state && m_chipDataList[i].m_result.result.state == ChipResultState.CRS_HOLD )
					{
					    // A hold's start is scored when its state first changes to CRS_HOLD.
					    DecideActiveNoteAction( true, i, nowTime );
					}

					// Previews the next row 220 ms before a hit in a new row; the edge test fires
					// once per crossing.
					if( currentRow != m_chipDataList[i].m_rowIndex && nowTime >= ( m_chipDataList[i].m_hitTime - 220 ) && oldTime < ( m_chipDataList[i].m_hitTime - 220 ) )
					{
						UpdateYokoku( i, nowTime );
						currentRow = m_chipDataList[i].m_rowIndex;
					}

					// Any result that cleared the solo flag ends the solo early.
					if( !m_gameData.m_isMcModeClear && m_step == STEP.MC_MODE_BEGIN )
					{
						m_effStep = 100;
						m_step = STEP.MC_MODE_FINISH;
					}

					// Kept for the hold-start edge test on the next frame.
					m_chipDataList[i].m_oldChipState = m_chipDataList[i].m_result.result.state;
				}
		    }

			// The sound controller decides when notes end and when the fade ends; the first stops
			// the music and the second finishes it.
			if( m_soundCtrl.isFinishNotes( m_gameData ) )
			{
				m_soundCtrl.StopBgm();
			}

			if( m_soundCtrl.isFinishFade( m_gameData ) )
			{
				m_soundCtrl.FinishBgm();
			}

			// Normal play ends when the song finishes. Debug also writes each resolved chip's hit
			// time, state and lag to result.txt.
			if( ( m_soundCtrl.isFinish() && m_tutorialMode != 1 ) && m_calibrationMode == 0 )
			{
			    if( isDebugMode )
			    {
					string resultStr = string.Empty;
					for( int i=0; i<m_chipDataList.Count;i++ )
					{
						if( m_chipDataList[i].m_result != null )
						{
							resultStr += m_chipDataList[i].m_hitTime+" : "+m_chipDataList[i].m_result.result.state+" : "+m_chipDataList[i].m_result.result.timeLag+"\n";
						}
					}
						
					string tempFileName	= Application.persistentDataPath + "/result.txt";
					System.IO.File.WriteAllText( tempFileName, resultStr );
			    }

				ResetSkillEffect();
				m_gameData.m_isFinish = true;
				m_step = STEP.END_EFFECT;
			}

			// With a null result holder, skills that only change a PlaySkillResult have no effect
			// here but are still used up by UseSkill. Life and score skills apply.
			PlaySkillResult prs = null;
			PlaySkill( ref prs );

			UpdateSkillEffect();

			// The GUI is told whether the solo is running.
			m_guiCtrl.UpdateDataByTime( nowTime, nowPart, ( m_step == STEP.MC_MODE_BEGIN ) );
			
			// Must run after every threshold check above, which compare against the previous
			// frame's time.
			oldTime = nowTime;

			m_soundCtrl.PlayTapSE();
		}

		/// <summary>
		/// Scores one note, or the start of a hold when isHoldStart is set. It applies active
		/// skills before and after the tap so skills triggered by this very tap can still change
		/// the result, then sends the result to scoring, effects and GUI.
		/// </summary>
		void DecideActiveNoteAction( bool isHoldStart, int noteIndex, long nowTime )
		{
			// Lets the skill controller activate skills that trigger before a tap.
			m_gameData.m_skillController.UpdateActiveSkillTapBefore( noteIndex, nowTime );

			PlaySkillResult prs = new PlaySkillResult();
			PlaySkill( ref prs );

			MusicalData.NoteResult baseResult	= m_chipDataList[ noteIndex ].m_result.result.noteResult;
			long timeLagByBaseResult			= m_chipDataList[ noteIndex ].m_result.result.timeLag;
			// First result: the panel's raw judgement lifted by skills already active.
			MusicalData.NoteResult noteResult	= DecideNoteResult( baseResult, prs, timeLagByBaseResult );
			// Skills triggered by this tap's result activate here. The hold's earlier result is
			// passed only when the hold ends.
			m_gameData.m_skillController.UpdateActiveSkillTapAfter(
				isHoldStart,
				m_gameData,
				noteResult,
				isHoldStart ? MusicalData.NoteResult.NO : m_chipDataList[noteIndex].m_holdNoteResult,
				m_chipDataList[noteIndex].m_panelIndex,
				m_gameData.m_chipRankNum[ (int)noteResult ],
				m_gameData.m_combo,
				nowTime,
				isMcMode,
				m_chipDataList[noteIndex].m_tapSkill
			);

			// Adds newly activated skills to the same prs.
			PlaySkill( ref prs );

			// Recomputes only if the first pass did not already upgrade, using prs with both
			// passes merged.
			if( baseResult == noteResult )
			{
				noteResult = DecideNoteResult( m_chipDataList[noteIndex].m_result.result.noteResult, prs, timeLagByBaseResult );
			}

			RhythmGameData.PutHitTriggerResult putHitResult = new RhythmGameData.PutHitTriggerResult();
			// A hold start only records its result for the hold's end. A finished note is scored
			// with the skill modifiers.
			if( isHoldStart )
			{
				m_chipDataList[ noteIndex ].m_holdNoteResult = noteResult;
			}
			else
			{
				putHitResult = m_gameData.PutHitResult( m_chipDataList[ noteIndex ], noteResult, prs, isMcMode );
			}
			EffectWrapper ew = m_tapEffectCtrl.ResuestEffect( m_chipDataList[noteIndex].m_panelIndex, SetVectorZ( m_panelCtrlList[ m_chipDataList[noteIndex].m_panelIndex ].getCorePos(), -6 ), noteResult, m_gameData.m_skillController.stockSkillList, isMcMode, ref putHitResult );

			if( isHoldStart )
			{
				// A hold start judged comboable continues the hold; otherwise the panel ends it as
				// failed.
				if( RhythmGameData.ChipResultState2ComboEnable( noteResult ) )
				{
					// 次へ継続
					m_panelCtrlList[ m_chipDataList[noteIndex].m_panelIndex ].SetHoldAction( true );
				}
				else
				{
					// 最後までホールドできなかった(タイミング判定ミス)
					m_panelCtrlList[ m_chipDataList[noteIndex].m_panelIndex ].SetHoldAction( false );
				}
			}
			else
			{
				// Taps and hold ends refresh score, life and combo on the GUI.
				m_guiCtrl.UpdateDataByTap( putHitResult, ew );
			}


			// Debug shows the chip number (including trimmed chips); the info option shows the raw
			// timing lag of non-BOO hits.
			if( isDebugMode )
			{
				m_debugLabel[ 0 ].text		= "Chip:";
				m_debugLabel[ 0 ].text		+= ( noteIndex + m_debugOffset );
			}
			else if( RhythmTestData.GetInstance().dispInfo && baseResult != MusicalData.NoteResult.BOO )
			{
	 			m_debugLabel[ 1 ].text		= "Tap:"+(timeLagByBaseResult);
			}
		}

		/// <summary>
		/// Applies judgement-widening skills. If any border-up bits are set, each bit lifts its
		/// rank one step: bit 2 BAD to SAFE, bit 4 SAFE to GREAT, bit 8 GREAT to BRAVO. Otherwise a
		/// millisecond bonus is removed from the timing lag before the rank is looked up again.
		/// </summary>
		MusicalData.NoteResult DecideNoteResult( MusicalData.NoteResult baseResult, PlaySkillResult prs, long lag )
		{
			// Early and late hits are treated alike.
			long lagR			= System.Math.Abs( lag );
			MusicalData.NoteResult noteResult = baseResult;

			// The bit mask wins, and the millisecond bonus is ignored when both are present.
			if( prs.borderUpMask > 0 )
			{
				switch( noteResult )
				{
					case MusicalData.NoteResult.BOO:
					{
						if( (prs.borderUpMask & 1) != 0 )
						{
							noteResult = MusicalData.NoteResult.BOO;// Bad
						}
						break;
					}
					case MusicalData.NoteResult.BAD:
					{
						if( (prs.borderUpMask & 2) != 0 )
						{
							noteResult = MusicalData.NoteResult.SAFE;
						}
						break;
					}
					case MusicalData.NoteResult.SAFE:
					{
						if( (prs.borderUpMask & 4) != 0 )
						{
							noteResult = MusicalData.NoteResult.GREAT;
						}
						break;
					}
					case MusicalData.NoteResult.GREAT:
					{
						if( (prs.borderUpMask & 8) != 0 )
						{
							noteResult = MusicalData.NoteResult.BRAVO;
						}
						break;
					}
					default:break;
				}
			}
			else if( prs.borderUpValue > 0 )
			{
				// 暫定処理
				long _borderTime = lagR - prs.borderUpValue;
				// For example, a lag of -45 with a 20 ms bonus is looked up as 25 ms; a bonus
				// larger than the lag looks up 0.
				if( _borderTime < 0 )
				{
					_borderTime = 0;
				}
				noteResult = ConfigData.GetInstance().lag2result( _borderTime );
				// The bonus never makes a result worse than the raw judgement.
				if( noteResult < baseResult )
				{
					noteResult = baseResult;
				}
			}

			return noteResult;
		}

		//先行予告
		public void UpdateYokoku( int index, long nowTime )
		{
			// Clears every shutter, then shows shutters for chips in the row after chip index,
			// timed to start minus half the include time but never before now. A chip starting at
			// 5000 with include 400 gets 4800.
			for( int panelNo=0;panelNo<m_panelCtrlList.Count;panelNo++ )
			{
				m_panelCtrlList[panelNo].SetDispShutter( false, 0 );
			}

			// Chips are ordered by row, so the scan stops once a chip is more than one row ahead.
			for( int i=index+1;i<m_chipDataList.Count;i++ )
			{
				if( m_chipDataList[index].m_rowIndex + 1 == m_chipDataList[i].m_rowIndex )
				{
					long hitTime = m_chipDataList[i].m_startTime - ( m_chipDataList[i].m_includeTime / 2 );
					if( hitTime < nowTime )
					{
						hitTime = nowTime;
					}

					m_panelCtrlList[m_chipDataList[i].m_panelIndex].SetDispShutter( m_chipDataList[i].m_isSync, hitTime );
				}
				if( m_chipDataList[index].m_rowIndex + 1 < m_chipDataList[i].m_rowIndex )
				{
					break;
				}
			}
		}


		/// <summary>
		/// Applies every active skill not yet used this turn. A reserve skill's first pass only
		/// queues it in reserveSkillList for UpdateSkill to attach to the next spawned note. The
		/// next pass applies its effect. Life and score changes go straight to the game data, and
		/// the rest accumulate in psr when one is given.
		/// </summary>
		private void PlaySkill( ref PlaySkillResult psr )
		{
			for( int i=0;i<m_gameData.m_skillController.stockSkillList.Count;i++ )
			{
				RhythmSkillController.SkillData skillData = m_gameData.m_skillController.stockSkillList[i];
				if( skillData.isActive && !skillData.m_useByTurn )
				{
					bool isSkillEffect = false;
					// m_reserveOffFlag marks a reserved skill as already queued, so its next pass
					// applies it and clears the flag.
					if( skillData.m_isReserve && !skillData.m_reserveOffFlag )
					{
						skillData.m_reserveOffFlag = true;
						m_gameData.m_skillController.reserveSkillList.Add( skillData );
					}
					else
					{
						isSkillEffect = true;
						skillData.m_reserveOffFlag = false;
						switch (skillData.m_effectType)
						{
							case SkillEffectType.SET_01:
							{
								m_gameData.AddLife( skillData.m_effectValue );
								break;
							}
							case SkillEffectType.SET_02:						// 判定幅スキル
							{
								// Bits from several skills merge with OR.
								if( psr != null ) psr.borderUpMask |= skillData.m_effectValue;
								break;
							}
							case SkillEffectType.SET_03:						// 得点加点スキル
							{
								m_gameData.AddScore( skillData.m_effectValue );
								break;
							}
							case SkillEffectType.SET_06:						// 被ダメージ短縮スキル
							{
								if( psr != null )
								{
									// Reductions compound: 100 with 20 and then 10 gives 80 and
									// then 72. The floor keeps it at or above 0.
									psr.damageRatio = psr.damageRatio * ( 100 - skillData.m_effectValue ) / 100;
									psr.damageRatio = Mathf.Max( psr.damageRatio, 0 );
								}
								break;
							}
							case SkillEffectType.SET_08:						// コンボ継続スキル
							{
								if( psr != null ) psr.comboConnectMask |= skillData.m_effectValue;
								break;
							}
							case SkillEffectType.SET_10:						// 判定幅スキル固定値
							{
								if( psr != null ) psr.borderUpValue += skillData.m_effectValue;
								break;
							}
							case SkillEffectType.SET_11:						// 体力回復スキル
							{
								// Heals the effect value times the chart's second damage entry.
								m_gameData.AddLife( skillData.m_effectValue*m_gameData.m_personal.mm_damageList[1] );
								break;
							}
							default:break;
						}
					}

					// Marks the skill used this turn even when it was only queued.
					UseSkill( skillData, isSkillEffect );
				}
			}
		}

		/// <summary>
		/// Plays a skill voice when none is playing, outside the solo, for panel-bound skills. A
		/// card with a special voice uses it; otherwise the voice follows the effect type. Outside
		/// the solo, an applied skill also requests the cut-in, with -1 for skills without a panel.
		/// </summary>
		private void UseSkill( RhythmSkillController.SkillData sd, bool isSkillEffect )
		{
			if( isSkillEffect && !AdxSoundManager.IsPlay( m_skillVoiceCAEP ) && !AdxSoundManager.IsPlay( m_obsCriAtomExPlayback ) && !isMcMode && sd.m_panelIndex.Count > 0 )
			{
				// Voices follow the first panel listed for the skill.
				if( m_soundCtrl.isExistSpecialVoice( m_gameData.GetDeckIndex( sd.m_panelIndex[ 0 ] ) ) )
				{
					m_skillVoiceCAEP = m_soundCtrl.PlaySpecialSkillVoice( m_gameData.GetDeckIndex( sd.m_panelIndex[ 0 ] ) );
				}
				else
				{
					int voiceID				= RhythmSkillController.EffectType2VoiceId( sd.m_effectType );
					m_skillVoiceCAEP 		= AdxSoundManager.GetInstance(true).PlayVoice( m_gameData.GetCardDataByRhythmIndex( sd.m_panelIndex[ 0 ] ).characterId, voiceID, "sv_" );
				}
			}

			if( !isMcMode )
			{
				if( isSkillEffect )
				{
					if( sd.m_panelIndex.Count > 0 )
					{
						//スキル演出
						RequestSkillEffect( sd.m_panelIndex[0] );
					}
					else
					{
						//スキル演出
						RequestSkillEffect( -1 );
					}
				}
			}
			// m_useByTurn keeps PlaySkill from applying the skill again until it is cleared.
			sd.m_useCount ++;
			sd.m_useByTurn = true;
		}

		/**
		 * 
		 * タップ時にスキルアクションを決定する
		 * スキルの抽選抽選して受け渡し予約を行う
		 * 
		 * */
		public void UpdateSkill( int noteIndex )
		{
			// Rolls chance-based skills for a note about to spawn and attaches winners plus every
			// queued reserve skill to it. SPT_102 rolls on every note. SPT_013 rolls on every
			// value-th note counted from 1; a value of 4 rolls on note indices 3, 7, 11, and a
			// value of 0 divides by zero.
			for( int i=0;i<m_gameData.m_skillController.stockSkillList.Count;i++ )
			{
				RhythmSkillController.SkillData skillData = m_gameData.m_skillController.stockSkillList[i];
				for( int procIndex=0;procIndex<skillData.m_proc.Count;procIndex++ )
				{
					SkillProcTerms skillProc = skillData.m_proc[procIndex];
					switch( skillProc.type )
					{
						case SkillProcType.SPT_102:
						{
							// isActiveCount is raised only around the isActive check, so its value
							// is the same afterwards.
							skillData.isActiveCount ++;
							if( skillData.isActive && UnityEngine.Random.Range( 0, 100 ) < skillData.lotteryValue )
							{
								m_chipDataList[noteIndex].m_tapSkill.Add( skillData );
							}
							skillData.isActiveCount --;
						}
						break;
						case SkillProcType.SPT_013:				// n回おき判定
						{
							if( ( noteIndex + 1 ) != 0 && ( noteIndex + 1 ) % skillProc.value == 0 )
							{
								skillData.isActiveCount ++;
								if( skillData.isActive && UnityEngine.Random.Range( 0, 100 ) < skillData.lotteryValue )
								{
									m_chipDataList[noteIndex].m_tapSkill.Add( skillData );
								}
								skillData.isActiveCount --;
							}
						}
						break;
						default:
						break;
					}
				}
			}

			// Reserved skills all go to this one note and the queue is emptied.
			for( int i=0;i<m_gameData.m_skillController.reserveSkillList.Count;i++ )
			{
				RhythmSkillController.SkillData skillData = m_gameData.m_skillController.reserveSkillList[i];
				m_chipDataList[noteIndex].m_tapSkill.Add( skillData );
			}
			m_gameData.m_skillController.reserveSkillList.Clear();
		}
		#region キャラメッセージ
		/// <summary>
		/// Tutorial GUI references, found once by SetupTutorial.
		/// </summary>
		CharaMsgWndCtrl m_charaMsgWndCtrl		= null;
		TweenPosition[] m_fingerTween			= new TweenPosition[2];
		UISprite[] m_emphasisSprite				= new UISprite[4];
		ParticleWrapper m_tutorialParticle		= null;
		MeshRenderer m_emphasisMesh				= null;
		GameObject m_successEffect				= null;
		UISprite m_charaMsgWndCursor			= null;
		Animation m_demoPlayBoard				= null;
		GameObject m_imageBoard					= null;
		UITexture m_imageBoardTexture			= null;
		ScenarioController m_scenarioController	= null;
		/// <summary>
		/// Start time of the pulsing tap-frame highlight.
		/// </summary>
		float m_emphasisStartTime				= 0;
		#endregion

		/// <summary>
		/// Finds the tutorial GUI objects on the first call and creates the scenario for the type.
		/// Types above 2 outside tutorial mode 2 get no scenario, so UpdateTutorial finishes at
		/// once.
		/// </summary>
		public void SetupTutorial( int type )
		{
			if( m_charaMsgWndCtrl == null )
			{
				Transform tutGui				= GameObject.Find( "TutorialGui" ).transform;
				m_charaMsgWndCtrl				= tutGui.FindChild( "CharacterMessageWindow" ).GetComponent<CharaMsgWndCtrl>();
				m_charaMsgWndCtrl.SetDispFinishCallback( OnDispFinishedText );
				m_charaMsgWndCursor				= m_charaMsgWndCtrl.transform.FindChild( "CommonMessageWindow/Cursor" ).GetComponent<UISprite>();

				// The tween with group 0 is finger 0; any other group goes to slot 1.
				TweenPosition[] tps = tutGui.FindChild( "ContainerFinger/SpriteFinger" ).GetComponents<TweenPosition>();
				foreach( TweenPosition tp in tps )
				{
					if( tp.tweenGroup == 0 )
					{
						m_fingerTween[0] = tp;
					}
					else
					{
						m_fingerTween[1] = tp;
					}
				}
				m_emphasisSprite[0]				= tutGui.FindChild( "SpriteEmphasis" ).GetComponent<UISprite>();
				m_emphasisSprite[1]				= tutGui.FindChild( "SpriteEmphasis2" ).GetComponent<UISprite>();
				m_emphasisSprite[2]				= tutGui.FindChild( "SpriteEmphasis3" ).GetComponent<UISprite>();
				m_emphasisSprite[3]				= tutGui.FindChild( "SpriteEmphasis4" ).GetComponent<UISprite>();

				m_successEffect					= tutGui.FindChild( "Success" ).gameObject;
				m_emphasisMesh					= tutGui.FindChild( "SpriteEmphasis4/panel/panel1" ).GetComponent<MeshRenderer>();

				m_demoPlayBoard					= tutGui.FindChild( "PanelDemoPlay" ).GetComponent<Animation>();

				m_imageBoard					= tutGui.FindChild( "PanelImage" ).gameObject;
				m_imageBoardTexture				= m_imageBoard.transform.FindChild( "Base/Texture" ).GetComponent<UITexture>();
			}

			m_scenarioController = new ScenarioController(type);

			if( type > 2 && m_tutorialMode != 2 )
			{
				m_scenarioController = null;
			}
		}
		/// <summary>
		/// Set by a tap on the text panel and consumed by the next UpdateTutorial call, so each tap
		/// advances text at most once.
		/// </summary>
		private bool m_isTapByTutorialTextPanel			= false;
		public void OnClickTutorialPanel()
		{
			m_isTapByTutorialTextPanel					= true;
		}

		/// <summary>
		/// True while a PLAY_RHYTHM step is running, so the real play loop runs under the scenario.
		/// </summary>
		private bool m_isEnablePlayingByTutorial		= false;
		/// <summary>
		/// Interprets the current scenario entry once per frame and returns true at FINISH. Instant
		/// entries act and call advanceParam in the same frame. Waiting entries use m_mainStep,
		/// where 1 means waiting and 2, set by a coroutine or dialog callback, means continue.
		/// isPauseEnable is raised only for text entries.
		/// </summary>
		public bool UpdateTutorial( ref bool isPauseEnable )
		{
			if( m_scenarioController == null )
			{
				return true;
			}

			// Read and cleared first so a tap never carries over to a later frame.
			bool isStepToNextTrigger		= m_isTapByTutorialTextPanel;
			m_isTapByTutorialTextPanel		= false;

			// Notes keep being played and judged while text or checks are shown.
			if( m_scenarioController.isPlaying && m_isEnablePlayingByTutorial)
			{
				UpdatePlaying();
			}

			ScenarioParam param = m_scenarioController.currentParam;

			switch( param.type )
			{
				case ScenarioType.INIT:
				{
					// Also saves the unmodified chart for CUSTOM_RHYTHM to rebuild from.
					m_charaMsgWndCtrl.gameObject.SetActive( true );
					m_scenarioController.advanceParam();

					musicDataTemporary 					= new List<RhythmChipData>(m_chipDataList);
				}
				break;
				case ScenarioType.WAIT:
				{
					// The scenario's Wait coroutine moves m_mainStep from 1 to 2.
					switch( m_scenarioController.m_mainStep )
					{
						case 0:
							StartCoroutine( m_scenarioController.Wait( param.val[0] ) );
							m_scenarioController.m_mainStep = 1;
						break;
						case 1:
						break;
						case 2:
							m_scenarioController.advanceParam();
						break;
					}
				}
				break;
				case ScenarioType.TEXT:
				{
					// Pause stays available while text is on screen.
					isPauseEnable				= true;
					switch( m_scenarioController.m_mainStep )
					{
						case 0:
						{
							if( m_tutorialMode == 1 )
							{
								AdxSoundManager.GetInstance(true).PlayBgm( "bgm_drama_basic01", true );
							}
							// val lists message ids, and m_subStep walks them one per open.
							m_charaMsgWndCtrl.Open( ScenarioController.GetMassage( param.val[ m_scenarioController.m_subStep ] )	);
							m_scenarioController.m_mainStep ++;
							m_scenarioController.m_subStep ++;
						}
						break;
						case 1:
						{
							// The first tap completes a message still typing, and the next opens
							// the following message or leaves the entry after the last one.
							if( isStepToNextTrigger )
							{
								if( !m_charaMsgWndCtrl.isAct )
								{
									AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_01", false );
								}

								if( !m_charaMsgWndCtrl.IsDispFinished() )
								{
									m_charaMsgWndCtrl.SetDispAllMes();
								}
								else
								{
									if( m_scenarioController.m_subStep >= param.val.Length )
									{
										m_scenarioController.advanceParam();
									}
									else
									{
										m_scenarioController.m_mainStep = 0;
									}
								}
							}
						}
						break;
					}
				}
				break;
				case ScenarioType.TEXT_CLOSE:
				{
					m_charaMsgWndCtrl.Close();
					m_scenarioController.advanceParam();
				}
				break;
				case ScenarioType.PLAY_BGM:
				{
					AdxSoundManager.GetInstance(true).PlayBgm( "bgm_drama_basic01", true );
					m_scenarioController.advanceParam();
				}
				break;
				case ScenarioType.PLAY_RHYTHM:
				case ScenarioType.PLAY_RHYTHM_AUTO:
				{
					// The auto variant turns on autoplay for every panel; the normal variant turns
					// it off.
					m_isEnablePlayingByTutorial = true;

					for( int i=0;i<m_panelCtrlList.Count;i++ )
					{
						m_panelCtrlList[i].m_autoFlag = ( param.type == ScenarioType.PLAY_RHYTHM_AUTO );
					}

					// Each run starts from fresh chip states.
					for( int i=0;i<m_chipDataList.Count;i++ )
					{
						m_chipDataList[i].Reset();
					}

					// A player run stops the drama BGM and restores volume. An auto demo with
					// val[0] 0 does the same; otherwise it mutes the song.
					if( param.type == ScenarioType.PLAY_RHYTHM )
					{
						AdxSoundManager.GetInstance(true).Stop(AdxSoundManager.CueSheetType.BGM);
						m_soundCtrl.UpdateVolume();
					}
					else
					{
						if( param.val[0] == 0 )
						{
							m_soundCtrl.UpdateVolume();
							AdxSoundManager.GetInstance(true).Stop(AdxSoundManager.CueSheetType.BGM);
						}
						else
						{
							m_soundCtrl.MuteVolumeForce();
						}
					}

					if( param.val != null )
					{
						// val[0] 0 starts a new exercise and resets the miss count; val[1] is a
						// start time in milliseconds.
						if( param.val[0] == 0 )
						{
							m_scenarioController.m_missNum = 0;
						}

						if( param.val.Length > 1 )
						{
							m_soundCtrl.SetStartBgmTime( param.val[1] );
						}
					}

					// Plays the song for the tutorial.
					m_soundCtrl.PlayBgm( true );


					m_scenarioController.advanceParam();
				}
				break;
				case ScenarioType.STOP_RHYTHM:
				{
					for( int i=0;i<m_panelCtrlList.Count;i++ )
					{
						m_panelCtrlList[i].ResetEffect();
					}
					m_isEnablePlayingByTutorial = false;
					
					// val[0] 0 also stops the music, and the GUI is reset to time 0.
					if( param.val[0] == 0 )
					{
						m_soundCtrl.StopBgm();
					}

					m_guiCtrl.UpdateDataByTime( 0, MusicalData.Segment.PART_A, false );
					m_scenarioController.advanceParam();
				}
				break;
				case ScenarioType.PAUSE_RHYTHM:
				{
					m_soundCtrl.PauseBgm();
					m_scenarioController.advanceParam();
				}
				break;
				case ScenarioType.RESTART_RHYTHM:
				{
					m_soundCtrl.RestartBgm();
					m_scenarioController.advanceParam();
				}
				break;
				case ScenarioType.FINGER_ACTION:
				{
					// val[0] 0 or 1 shows that finger tween, and finger 0 gets fixed from and to
					// positions. Values of 2 or more hide finger 0.
					if( param.val[0] < 2 )
					{
						if( param.val[0] == 0 )
						{
                            m_fingerTween[param.val[0]].from = new Vector3( -260, -85, 0 );
							switch( param.val[1] )
							{
								case 0:
								case 1:
								case 2:
									m_fingerTween[param.val[0]].to = new Vector3( -225, -50, 0 );
								break;
							}
						}
		                m_fingerTween[param.val[0]].gameObject.SetActive( true );
		                m_fingerTween[param.val[0]].ResetToBeginning();
                        m_fingerTween[param.val[0]].PlayForward();
					}
					else
					{
		                m_fingerTween[0].gameObject.SetActive( false );
					}
					m_scenarioController.advanceParam();
				}
				break;
				case ScenarioType.PLAYING_JUDGE_PROCESS:
				{
					// タップ直後判定時間
					long judgeTime			= m_chipDataList[param.val[0]].m_hitTime + param.val[1];
					// Waits until playback passes chip val[0]'s hit time plus val[1], plus its
					// hold time when a third value exists. A hit at 3000 with 500 and a 1000 hold
					// waits until 4500.
					if( param.val.Length == 3 )
					{
						judgeTime			+= m_chipDataList[param.val[0]].m_holdTime;
					}
					if( judgeTime < m_soundCtrl.getPlayTime() )
					{
						m_scenarioController.advanceParam();
					}
				}
				break;
				case ScenarioType.PLAYING_JUDGE_RESULT:
				{
					// Checks the first val[0] chips. The first finished one rated below SAFE stops
					// play and branches: 3 for an early miss, 5 for an early miss whose hold was
					// also missed, 4 for a late miss. When all of them finished at SAFE or better
					// it branches 1; otherwise it waits.
					int chipMaxIndex	= param.val[0];
					int finishNum		= 0;
					for( int i=0; i<chipMaxIndex;i++ )
					{
						bool isMiss			= false;
						bool isGreatMiss	= false;
						if( m_chipDataList[i].m_result != null && m_chipDataList[i].m_result.result.state == ChipResultState.CRS_FINISH )
						{
							// A hold counts as a great miss only when its start was judged and
							// below SAFE.
							if( m_chipDataList[i].m_result.result.noteResult < MusicalData.NoteResult.SAFE )
							{
								isMiss = true;
								if( m_chipDataList[i].m_holdNoteResult != MusicalData.NoteResult.NO && m_chipDataList[i].m_holdNoteResult < MusicalData.NoteResult.SAFE )
								{
									isGreatMiss = true;
								}
							}
							else
							{
								finishNum ++;
							}
						}

						if( isMiss )
						{
							for( int rpcIndex=0;rpcIndex<m_panelCtrlList.Count;rpcIndex++ )
							{
								m_panelCtrlList[rpcIndex].ResetEffect();
							}

							m_isEnablePlayingByTutorial = false;
							m_soundCtrl.StopBgm();
							m_scenarioController.m_missNum ++;

							// A negative lag means the tap came early.
							if( m_chipDataList[i].m_result.result.timeLag < 0 )
							{
								// Fast miss
								m_scenarioController.advanceParam( isGreatMiss ? 5 : 3 );
							}
							else
							{
								m_scenarioController.advanceParam( 4 );
							}
							break;
						}
					}
					if( finishNum == chipMaxIndex )
					{
						for( int rpcIndex=0;rpcIndex<m_panelCtrlList.Count;rpcIndex++ )
						{
							m_panelCtrlList[rpcIndex].ResetEffect();
						}

						m_scenarioController.advanceParam( 1 );
					}
				}
				break;
				case ScenarioType.FOCUS_SCORE:
				{
					m_emphasisSprite[ 0 ].gameObject.SetActive( true );
					
					m_scenarioController.advanceParam();
				}
				break;
				case ScenarioType.FOCUS_TAP_FRAME:
				{
					m_emphasisSprite[ 3 ].gameObject.SetActive( true );
					// Alpha starts at 0 and the pulse below animates it.
					m_emphasisMesh.material.color	= new Color32( 252, 244, 23, 0 );
					m_emphasisMesh.gameObject.SetActive( true );
					// Real time, so the pulse continues while music or game time is paused.
					m_emphasisStartTime				= Time.realtimeSinceStartup;
					
					
					m_scenarioController.advanceParam();
				}
				break;
				case ScenarioType.FOCUS_TAP_RESULT:
				{
					switch( m_scenarioController.m_mainStep )
					{
						case 0:
						{
							// Plays a fake BRAVO result on panel 1 and freezes it after the
							// scenario wait, so the result can be explained.
							RhythmGameData.PutHitTriggerResult	prht		= new RhythmGameData.PutHitTriggerResult();
							m_tapEffectCtrl.m_tutorialFlag					= true;
							m_tutorialParticle								= m_tapEffectCtrl.ResuestEffect(
								1,
								SetVectorZ( m_panelCtrlList[1].getCorePos(), -6 ),
								MusicalData.NoteResult.BRAVO,
								new List<RhythmSkillController.SkillData>(),
								false,
								ref prht
							) as ParticleWrapper;
							m_soundCtrl.PlayTapSE();
							
							StartCoroutine( m_scenarioController.Wait( 18 ) );
							m_scenarioController.m_mainStep					= 1;
						}
						break;
						case 1:
						break;
						case 2:
						{
							m_emphasisSprite[ 1 ].gameObject.SetActive( true );

							// The particle may not be a ParticleWrapper, in which case only the
							// highlight shows.
							if( m_tutorialParticle != null )
							{
								m_tutorialParticle.ParticleData.Pause();
								m_tutorialParticle.transform.parent.FindChild("text").GetComponent<Animation>().Stop();
							}
							
							m_scenarioController.advanceParam();
						}
						break;
					}
				}
				break;
				case ScenarioType.FOCUS_LIFE:
				{
					m_emphasisSprite[ 2 ].gameObject.SetActive( true );
					
					m_scenarioController.advanceParam();
				}
				break;
				case ScenarioType.FOCUS_HIDE:
				{
					m_tapEffectCtrl.m_tutorialFlag					= false;
					m_emphasisSprite[ 0 ].gameObject.SetActive( false );
					m_emphasisSprite[ 1 ].gameObject.SetActive( false );
					m_emphasisSprite[ 2 ].gameObject.SetActive( false );
					m_emphasisSprite[ 3 ].gameObject.SetActive( false );
					m_emphasisMesh.gameObject.SetActive( false );
					
					m_scenarioController.advanceParam();
				}
				break;
				case ScenarioType.CUSTOM_RHYTHM:
				{
					switch( m_scenarioController.m_mainStep )
					{
						case 0:
						{
							// Types 0 and 1 rebuild the chips at once. Types 2 and 3 start a new
							// chart conversion, and the swap waits for it to finish.
							CustomMusicalData( param.val[ 0 ], ref m_chipDataList );
							m_scenarioController.m_mainStep = 1;
						}
						break;
						case 1:
						{
							// For types 0 and 1 the flag is still true from loading, so this
							// passes on the next frame.
							if( m_musicDataConverter.m_lsConvertFinish )
							{
								// Only the converted charts replace the list; the hand-made ones
								// are already in place.
								switch( param.val[ 0 ] )
								{
									case 2:
									case 3:
										m_chipDataList = m_musicDataConverter.m_chipDataList;
									break;
									default:
									break;
								}
								
								m_scenarioController.advanceParam();
							}
						}
						break;
					}
				}
				break;
				case ScenarioType.JUDGE_BY_MODE_SUB:
				{
					// Branches on the review flag.
					m_scenarioController.advanceParam( m_tutorialModeSub );
				}
				break;
				case ScenarioType.JUDGE_BY_MISS_COUNT:
				{
					// Branch 0 when no misses were counted, 1 otherwise.
					m_scenarioController.advanceParam( ( m_scenarioController.m_missNum < 1 ) ? 0 : 1 );
				}
				break;
				case ScenarioType.FINISH:
				{
					switch( m_scenarioController.m_mainStep )
					{
						case 0:
						{
							// Hides the text window once and stays at FINISH, so every later call
							// returns true.
							m_charaMsgWndCtrl.gameObject.SetActive( false );
							m_scenarioController.m_mainStep = 1;
						}
						break;
						case 1:
						break;
					}
				}
				break;
				case ScenarioType.OPEN_RETRY_DIALOGUE:
				{
					switch( m_scenarioController.m_mainStep )
					{
						case 0:
						{
							// Waits in step 1 for OnClickRetryDialog, which records the choice in
							// m_subStep and sets step 2.
							m_scenarioController.m_mainStep = 1;
							List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>> list2	= new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
							string msg															= string.Empty;
							list2.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "練習する") );
							list2.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "先に進む") );
							m_guiCtrl.m_uiCamera.depth = 8;
							m_guiCtrl.m_buttomPanel.SetActive( false );

							// val[0] chooses the exercise named in the question.
							switch( param.val[ 0 ] )
							{
								case 0: msg = "もう一度タップ練習を行いますか？"; break;
								case 1: msg = "もう一度長押し練習を行いますか？"; break;
								case 2: msg = "もう一度連続押し練習を行いますか？"; break;
							}
							m_dialogCtrl.Open("確認", msg + "\n\n※タイミングが合わない場合、\nチュートリアル終了後、\nオプションから調整することが出来ます" , list2, false, OnClickRetryDialog );
						}
						break;
						case 1:
						{
							
						}
						break;
						case 2:
						{
							// Button 0 (practice again) branches 1, the other button branches 2.
							m_scenarioController.advanceParam( ( m_scenarioController.m_subStep == 0 ) ? 1 : 2 );
						}
						break;
					}
				}
				break;
				case ScenarioType.PLAY_EFFECT:
				{
					int type = param.val[ 0 ];
					switch( type )
					{
						case 0:
						{
							AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_80", false );
							
							// Toggling off and on restarts the success effect.
							m_successEffect.SetActive( false );
							m_successEffect.SetActive( true );
						}
						break;
					}
					m_scenarioController.advanceParam();
				}
				break;
				case ScenarioType.DEMO_PLAY_BOARD_ACTION:
				{
					m_demoPlayBoard.gameObject.SetActive( true );
					// Nonzero val[0] slides the board in and zero slides it out.
					m_demoPlayBoard.Play( param.val[ 0 ] != 0 ? "DemoTopIn" : "DemoTopOut" );
					m_scenarioController.advanceParam();
				}
				break;
				case ScenarioType.IMAGE_BOARD_SET:
				{
					// Loads image "tutorial_image0<n>". Image 2 uses the opaque shader and the
					// rest the transparent one.
					new TextureAssetCallBack( ref m_imageBoardTexture, "tutorial_image0"+param.val[ 0 ], null );
					m_imageBoardTexture.shader	= param.val[ 0 ] == 2 ? Shader.Find( "Unlit/ChromaPack Opaque" ) : Shader.Find( "Unlit/ChromaPack Transparent 18bpp" );
					m_scenarioController.advanceParam();
				}
				break;
				case ScenarioType.IMAGE_BOARD_ACTION:
				{
					// The board takes the loaded texture's size, so the image must have loaded by
					// this step.
					m_imageBoardTexture.width	= m_imageBoardTexture.mainTexture.width;
					m_imageBoardTexture.height	= m_imageBoardTexture.mainTexture.height;
					m_imageBoard.gameObject.SetActive( param.val[ 0 ] == 0 ? false : true );
					m_scenarioController.advanceParam();
				}
				break;
			}

			// The cursor shows only while a text entry is active.
			m_charaMsgWndCursor.enabled = param.type == ScenarioType.TEXT;
			if( m_emphasisMesh.gameObject.activeSelf )
			{
				// Pulses the highlight once per second. Centiseconds mod 100 map to alpha 20 to
				// 39; at 0.55 s, alpha is 11 + 20 = 31.
				int time	= (int)( ( Time.realtimeSinceStartup - m_emphasisStartTime ) * 100.0F );
				time		= time%100;
				int alpha	= (int)( 20.0F * ( time/100.0F ) ) + 20;
				m_emphasisMesh.material.color	= new Color32( 252, 244, 23, (byte)alpha );
			}

			// Still true on every call after FINISH.
			return param.type == ScenarioType.FINISH;
		}


		/// <summary>
		/// Registered as the text-finished callback; nothing needs to happen there.
		/// </summary>
		public void OnDispFinishedText()
		{
		}

		/// <summary>
		/// Set at the end of loading. GameStart ignores calls until then.
		/// </summary>
		bool m_isFinishLoad						= false;
		/// <summary>
		/// Rebuilds the tutorial chart in place. Type 0 moves the first three saved chips to panels
		/// 1, 2 and 3 with their timing. Type 1 makes one sync pair on panels 1 and 2 at 2500 ms
		/// with shutters. Types 2 and 3 start converting another chart asynchronously.
		/// </summary>
		public void CustomMusicalData( int type, ref List<RhythmChipData> listData )
		{
			// listData is m_chipDataList by reference, so for types 2 and 3 it stays empty until
			// CUSTOM_RHYTHM swaps in the converted list.
			listData.Clear();

			switch( type )
			{
				// musicDataTemporary needs at least three chips for this case.
				case 0:
				{
					RhythmChipData chipData		= new RhythmChipData(
						1,
						musicDataTemporary[ 0 ].m_hitTime,
						musicDataTemporary[ 0 ].m_includeTime,
						musicDataTemporary[ 0 ].m_holdTime,
						musicDataTemporary[ 0 ].m_isSync,
						musicDataTemporary[ 0 ].m_rowIndex,
						musicDataTemporary[ 0 ].m_isNextConnect,
						musicDataTemporary[ 0 ].m_isEndConnect,
						musicDataTemporary[ 0 ].m_segment
					);
					listData.Add( chipData );

					chipData					= new RhythmChipData(
						2,
						musicDataTemporary[ 1 ].m_hitTime,
						musicDataTemporary[ 1 ].m_includeTime,
						musicDataTemporary[ 1 ].m_holdTime,
						musicDataTemporary[ 1 ].m_isSync,
						musicDataTemporary[ 1 ].m_rowIndex,
						musicDataTemporary[ 1 ].m_isNextConnect,
						musicDataTemporary[ 1 ].m_isEndConnect,
						musicDataTemporary[ 1 ].m_segment
					);
					listData.Add( chipData );

					chipData					= new RhythmChipData(
						3,
						musicDataTemporary[ 2 ].m_hitTime,
						musicDataTemporary[ 2 ].m_includeTime,
						musicDataTemporary[ 2 ].m_holdTime,
						musicDataTemporary[ 2 ].m_isSync,
						musicDataTemporary[ 2 ].m_rowIndex,
						musicDataTemporary[ 2 ].m_isNextConnect,
						musicDataTemporary[ 2 ].m_isEndConnect,
						musicDataTemporary[ 2 ].m_segment
					);
					listData.Add( chipData );
				}
				break;
				case 1:
				{
					RhythmChipData chipData		= new RhythmChipData(
						1,
						2500,
						musicDataTemporary[0].m_includeTime,
						musicDataTemporary[0].m_holdTime,
						true,
						0,
						musicDataTemporary[ 0 ].m_isNextConnect,
						musicDataTemporary[ 0 ].m_isEndConnect,
						musicDataTemporary[ 0 ].m_segment
					);
					listData.Add( chipData );

					chipData					= new RhythmChipData(
						2,
						2500,
						musicDataTemporary[0].m_includeTime,
						musicDataTemporary[0].m_holdTime,
						true,
						0,
						musicDataTemporary[ 0 ].m_isNextConnect,
						musicDataTemporary[ 0 ].m_isEndConnect,
						musicDataTemporary[ 0 ].m_segment
					);
					listData.Add( chipData );

					// The pair's shutters are shown at once because there is no earlier row to
					// preview them.
					m_panelCtrlList[ listData[ 0 ].m_panelIndex ].SetDispShutter( true, 0 );
					m_panelCtrlList[ listData[ 1 ].m_panelIndex ].SetDispShutter( true, 0 );
				}
				break;
				case 2:
				{
					// Only the chart prefix is given: no debug, full segment, not calibration.
					StartCoroutine( m_musicDataConverter.Convert( this, "m_900121", false ) );
				}
				break;
				case 3:
				{
					StartCoroutine( m_musicDataConverter.Convert( this, "m_900131", false ) );
				}
				break;
			}
		}

		/// <summary>
		/// Handles both practice dialogs. During START_TUTORIAL, as the pause dialog, any button
		/// but 1 just resumes. Otherwise the choice is stored for the next load (4 repeats practice
		/// as a review, 2 moves on) and the scene exits through GOTO_MENU.
		/// </summary>
		public void OnClickTutorialDialog( int index )
		{
			m_guiCtrl.m_uiCamera.depth = 3;
			m_guiCtrl.m_buttomPanel.SetActive( true );

			// In the pause dialog, button 1 means going on to the real game.
			if( m_step == STEP.START_TUTORIAL && index != 1 )
			{
				return;
			}

			RhythmRamData.GetInstance().tutorialType = ( index != 0 ) ? 2 : 4;
			m_step = STEP.GOTO_MENU;
		}
		/// <summary>
		/// Records the retry choice and releases OPEN_RETRY_DIALOGUE, which branches on it.
		/// </summary>
		public void OnClickRetryDialog( int index )
		{
			//タップ練習再開
			m_guiCtrl.m_uiCamera.depth = 3;
			m_guiCtrl.m_buttomPanel.SetActive( true );
			m_scenarioController.m_mainStep = 2;
			m_scenarioController.m_subStep = index;
		}
	}
}
