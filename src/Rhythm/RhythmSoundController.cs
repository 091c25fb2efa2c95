/*
 * Plays a rhythm-game song from an HCA file through one CriAtomExPlayer, plus tap sounds, a solo
 * voice and per-panel special-skill voices on three child CriAtomSources. Setup takes two steps in
 * order: SetupByCpkBind binds the song and voice CPKs and records the voice cue-sheet names, then
 * SetupBySoundSetting builds the player and registers those sheets. PlayBgm prepares and starts
 * playback in a coroutine. Pause, restart and stop share m_startTime, m_pauseTime and
 * m_isPrepareFinish, which getPlayTime and the finish queries read. For segmented songs the fade
 * times come from the part-border intervals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リズムゲーム音楽管理クラス
/// </summary>
namespace Rhythm
{
	public class RhythmSoundController : MonoBehaviour
	{
		/// <summary>
		/// 音量自動調整を行うためのフェード時間（ms）
		/// </summary>
		private const int	silentTime				= 1000;
		/// <summary>
		/// Start position handed to SetStartTime on the next play, in the same units as
		/// getPlayTime; RestartBgm copies the pause position here and StopBgm resets it to 0.
		/// </summary>
		public long			m_startTime				= 0;		// 再生する曲の始まる時間(ポーズから再開するとNGカットインなどを止める)
		private bool		m_isAttachFade			= false;		// フェード

		private CriAtomExPlayer					atom_player;
		/// <summary>
		/// Handle of the current playback; null until the first PlayBgm, after which isStop,
		/// isFinish and getPlayTime read its status and time.
		/// </summary>
		private System.Nullable<CriAtomExPlayback>	playbackObs;		// 再生ハンドル
		/// <summary>
		/// Set once the prepared playback has started, and also by FinishBgm; PlayBgm and StopBgm
		/// clear it, and isFinish and isFinishFade test it in opposite senses.
		/// </summary>
		private bool							m_isPrepareFinish		= false; // プリパレートが終わったかどうか
		/// <summary>
		/// False until the first PlaySound, so only the first start of a segmented song applies the
		/// fade-in of its part; every play sets it to true.
		/// </summary>
		private bool							m_isRestart				= false; // 再スタートしたかどうか

		private CriAtomSource						m_tapAtomSource;				// タップSE用AtomSorce
		private CriAtomSource						m_soloVoiceAtomSource;				// ソロボイス用AtomSorce
		private CriAtomSource						m_specialSkillVoiceAtomSource;		// センタースキル時のボイス用AtomSrouce
		/// <summary>
		/// One cue name per non-centre panel, filled by SettingSound; an empty entry means that
		/// panel has no special-skill voice.
		/// </summary>
		private string[]							m_specialSkillVoiceName;			// スキルボイス名（登録されているパネル分だけ）

		private RhythmController	m_rhythmCtrl	= null;
		/// <summary>
		/// Non-zero while paused: holds the play time captured by PauseBgm, which getPlayTime
		/// returns instead of the live time. PlaySound and StopBgm reset it to 0.
		/// </summary>
		private long				m_pauseTime		= 0;

		/// <summary>
		/// MuteSoundPanelによって実質、ボリュームを0にするフラグ
		/// </summary>
		private bool isMuteInternal = false;

		/// <summary>
		/// Index into RhythmPanelController.TapSeName of the tap sound waiting for the next
		/// PlayTapSE, or -1 when none is pending.
		/// </summary>
		private int				m_tapSeIndex	= -1;

		private int soundType;

		/// <summary>
		/// Every CPK bound by BindCpk, song and voices alike, kept so UnbindCpk can release the
		/// same set.
		/// </summary>
		private List<MasterData.CpkVersion>		m_currentCpkList;		// 現在ロードしているCPKをしまう
		/// <summary>
		/// Both cue-sheet names are "SoloVoice" plus an ID, so they can be equal; in that case only
		/// one sheet is added and removed.
		/// </summary>
		private string							m_currentSoloVoiceCueName		= string.Empty;
		private string							m_currentSpecialSkillVoiceCueName	= string.Empty;


		/// <summary>
		/// 読み込みが終わってるかどうか？
		/// </summary>
		/// <returns><c>true</c>, if prepare finish was ised, <c>false</c> otherwise.</returns>
		public bool IsPrepareFinish{ get{ return m_isPrepareFinish; } }
		public bool IsRestart{ get{ return m_isRestart; } set{ m_isRestart = value; } }

		/// <summary>
		/// Keeps the highest-indexed tap sound requested since the last PlayTapSE, so several
		/// requests produce a single sound; a name not in the table gives IndexOf -1 and changes
		/// nothing.
		/// </summary>
		public void RequestTapSE(string name)
		{
			int idx = System.Array.IndexOf(RhythmPanelController.TapSeName, name);
			if (m_tapSeIndex < idx){
				m_tapSeIndex = idx;
			}
		}

		/// <summary>
		/// Plays the pending tap sound, if any, and clears the request so it is not played again.
		/// </summary>
		public void PlayTapSE()
		{
			if (m_tapSeIndex >= 0){
				m_tapAtomSource.Play(RhythmPanelController.TapSeName[m_tapSeIndex]);
				m_tapSeIndex = -1;
			}
		}

		/// <summary>
		/// ソロボイス再生
		/// </summary>
		/// <returns>再生ハンドル</returns>
		public System.Nullable<CriAtomExPlayback> PlaySoloVoice()
		{
			// Plays whatever cue SettingSound assigned; in tutorial or calibration mode
			// SettingSound sets no cue sheet or cue name on this source.
			return m_soloVoiceAtomSource.Play();
		}
		/// <summary>
		/// センタースキルボイス再生
		/// </summary>
		/// <returns>再生ハンドル</returns>
		public System.Nullable<CriAtomExPlayback> PlaySpecialSkillVoice(int _index)
		{
			// 再生したいキューに入れ替え
			m_specialSkillVoiceAtomSource.cueName = m_specialSkillVoiceName[_index];
			// 入れ替えたボイスを再生
			return m_specialSkillVoiceAtomSource.Play();
		}


		/// <summary>
		/// Coroutine started by PlayBgm. It sets pause-style fades, then part-border fades for
		/// segmented songs, applies the volume, prepares the player at m_startTime, waits for the
		/// Playing status and resumes. m_isPrepareFinish and m_pauseTime change only after the
		/// resume, so getPlayTime keeps returning the pause position while preparing.
		/// </summary>
		private IEnumerator PlaySound( bool isAttachFade )
		{
			AdxSoundManager _asm = AdxSoundManager.GetInstance(true);
			SetFadeAtPose( isAttachFade );
			if( RhythmGameData.m_version > 0 )
			{
				// The IsRestart value passed here is the one from before this play, so only the
				// first play of the song gets the part fade-in.
				SetFadeAtPart( m_rhythmCtrl.GetRhythmData().m_personal.mm_segment, IsRestart );
			}
			IsRestart = true;

			m_isAttachFade = isAttachFade;
			// Volume is 0 when BGM is muted in the sound manager or MuteVolumeForce was called
			// since the last UpdateVolume.
			atom_player.SetVolume( _asm.m_muteBGM || isMuteInternal ? 0.0f : _asm.m_volumeBGM );
			atom_player.SetStartTime( m_startTime );
			// The loop below polls this handle's status once per frame with no time limit.
			playbackObs = atom_player.Prepare();
			// プリパレートが完了になるまで待つ
			while(playbackObs.Value.GetStatus() != CriAtomExPlayback.Status.Playing)
			{
				yield return null;
			}
			Debug.Log("Prepare Finish");
			playbackObs.Value.Resume( CriAtomEx.ResumeMode.PreparedPlayback );
			// Only now does the song count as started: IsPrepareFinish becomes true and
			// getPlayTime switches from the pause position to the live playback time.
			m_isPrepareFinish = true;
			m_pauseTime = 0;
		}

		/// <summary>
		/// 曲のさしかわり情報設定（フェードアウト時間に考慮する）
		/// </summary>
		public void SetFadeAtPart( MusicalData.Segment _segment, bool _isRestart = false )
		{
			// パートさしかわり時間取得
			int _fadeTimeA = (int)m_rhythmCtrl.GetRhythmData().m_partBorderInterval[0];
			// パートさしかわり時間取得
			int _fadeTimeB = (int)m_rhythmCtrl.GetRhythmData().m_partBorderInterval[1];
			// Each fade lasts the part-border interval minus silentTime. With m_partBorderInterval
			// {3000, 4000}, PART_A fades out over 2000, PART_B fades in over 2000 and out over
			// 3000, and PART_C fades in over 3000. Fade-ins are skipped on restart; other segments
			// leave the fades as they were.
			switch( _segment )
			{
				case MusicalData.Segment.PART_A:
				{ atom_player.SetFadeOutTime( _fadeTimeA - silentTime ); }
				break;
				case MusicalData.Segment.PART_B:
				{
					if( !_isRestart ){
						atom_player.SetFadeInTime( _fadeTimeA - silentTime );
					}
					atom_player.SetFadeOutTime( _fadeTimeB - silentTime );
				}
				break;
				case MusicalData.Segment.PART_C:
				{
					if( !_isRestart ){
						atom_player.SetFadeInTime( _fadeTimeB - silentTime );
					}
				}
				break;
			}
		}

		/// <summary>
		/// ポーズ復帰、ポーズ用のフェードインアウトセット
		/// </summary>
		public void SetFadeAtPose( bool _isAttachFade )
		{
			// With a fade attached the sound fades out over 500 ms and in over silentTime (1000
			// ms); otherwise the short 200/100 ms fades apply. PlaySound may overwrite these
			// through SetFadeAtPart right afterwards.
			if( _isAttachFade ){
       			atom_player.SetFadeOutTime( 500 );
				atom_player.SetFadeInTime( silentTime );
			}else{
				atom_player.SetFadeOutTime( 200 );
				atom_player.SetFadeInTime( 100 );
				
			}
		}

		//--------------------------------------------------------------
		// Public
		//--------------------------------------------------------------

		/// <summary>
		/// 再生する
		/// </summary>
		public void PlayBgm( bool isAttachFade = false )
		{
			// Cleared before the coroutine starts so IsPrepareFinish reads false until the new
			// playback has actually begun.
			m_isPrepareFinish = false;
			StartCoroutine( PlaySound( isAttachFade ) );
		}

		/// <summary>
		/// MusicalDataのゴールに到達した時に呼ぶ時のBGM再生終了
		/// </summary>
		public void FinishBgm()
		{
			// Marking the song as prepared after the stop lets isFinish turn true once the
			// playback is removed, provided it was not paused.
			atom_player.Stop();
			m_isPrepareFinish = true;
		}

		/// <summary>
		/// リトライやMusicalDataのチャレンジ失敗時に呼ぶ時の再生終了
		/// </summary>
		public void StopBgm()
		{
			// Acts only after a prepared playback exists, and clears the flag, so a second call
			// does nothing; the reset positions make the next PlayBgm start at 0.
			if( atom_player != null && m_isPrepareFinish )
			{
				m_pauseTime = 0;
				m_startTime = 0;
				m_isPrepareFinish = false;
				atom_player.Stop();
			}
		}


		/// <summary>
		/// 一時再生停止
		/// </summary>
		public void PauseBgm()
		{
			// The position is captured before stopping and getPlayTime then returns this frozen
			// value. A pause at position 0 leaves m_pauseTime at 0, which reads as not paused.
			m_pauseTime = getPlayTime();
			atom_player.Stop();
		}

		/// <summary>
		/// ポーズメニューから再開する時に呼ばれる用のBGM再生
		/// on/offボタンでの再開
		/// </summary>
		public void RestartBgm()
		{
			// Resumes from the captured position without the attached fade; PlaySound clears
			// m_pauseTime once the new playback has started.
			m_startTime = m_pauseTime;
			PlayBgm();
		}

		/// <summary>
		/// bgm再生するアクション
		/// </summary>
		/// <param name="st">St.再生開始時間</param>
		public void SetStartBgmTime( long st )
		{
			m_startTime = st;
		}

		/// <summary>
		/// ストップしてるかどうか
		/// </summary>
		/// <returns><c>true</c>, if stop was ised, <c>false</c> otherwise.</returns>
		public bool isStop()
		{
			// True before any playback exists or once the playback status is Removed.
			return playbackObs == null || playbackObs.Value.GetStatus() == CriAtomExPlayback.Status.Removed;
		}

		/// <summary>
		/// 再生が完全に終了したか.FinishBgm()が呼ばれた後ならfalse
		/// </summary>
		/// <returns><c>true</c>, if finish was ised, <c>false</c> otherwise.</returns>
		public bool isFinish()
		{
			// Needs a removed playback, m_isPrepareFinish set and no pause; StopBgm clears the
			// flag, so a song stopped that way does not count as finished.
			return playbackObs != null && playbackObs.Value.GetStatus() == CriAtomExPlayback.Status.Removed && m_isPrepareFinish && m_pauseTime == 0;
		}

		/// <summary>
		/// 再生終了しているか。.PART_A 終了、PART_B 終了
		/// </summary>
		/// <returns></returns>
		public bool isFinishNotes(RhythmGameData _rhyhmData)
		{
			// PART_Cはリズムの最後なのでFinishBgmしてるからまた別
			if( RhythmGameData.m_version > 0 )
			{
				// PART_A and PART_B are done once playback reaches m_partBorder for that part
				// while prepared and not paused; PART_C and songs with m_version 0 or less give
				// false.
				switch( _rhyhmData.m_personal.mm_segment )
				{
					// フェードを始める時間を取得
					case MusicalData.Segment.PART_A:	return getPlayTime() >= (_rhyhmData.m_partBorder[0]) && m_isPrepareFinish && m_pauseTime == 0;
					case MusicalData.Segment.PART_B:	return getPlayTime() >= (_rhyhmData.m_partBorder[1]) && m_isPrepareFinish && m_pauseTime == 0;
				}
			}
			return false;
		}

		/// <summary>
		/// 再生終了しているか。.PART_A 終了  PART_B 終了
		/// </summary>
		/// <returns><c>true</c>, if finish was ised, <c>false</c> otherwise.</returns>
		public bool isFinishFade(RhythmGameData _rhyhmData)
		{
			if( RhythmGameData.m_version > 0 )
			{
				// True from silentTime before the end of the border interval: with m_partBorder[0]
				// = 60000 and m_partBorderInterval[0] = 3000, PART_A is true from 62000. It also
				// needs m_isPrepareFinish false and no pause.
				switch( _rhyhmData.m_personal.mm_segment )
				{
					// フェードを始める時間を取得
					case MusicalData.Segment.PART_A:	return getPlayTime() >= (_rhyhmData.m_partBorder[0] + (_rhyhmData.m_partBorderInterval[0]) - silentTime) && !m_isPrepareFinish && m_pauseTime == 0;
					case MusicalData.Segment.PART_B:	return getPlayTime() >= ( _rhyhmData.m_partBorder[1] + _rhyhmData.m_partBorderInterval[1] - silentTime ) && !m_isPrepareFinish && m_pauseTime == 0;
				}
			}
			return false;
		}

		/// <summary>
		/// 曲の再生時間取得
		/// </summary>
		/// <returns>再生時間</returns>
		public long getPlayTime()
		{
			// While paused the stored position wins; otherwise the live time of the current
			// playback, or 0 before the first play.
			if( m_pauseTime != 0 )
			{
				return m_pauseTime;
			}
			return playbackObs == null ? 0 : playbackObs.Value.GetTime();
		}


		/// <summary>
		/// 音量設定
		/// </summary>
		public void UpdateVolume()
		{
			// Clears any MuteVolumeForce so the sound manager's own mute and volume apply again.
			isMuteInternal = false;	// 以前の状態は忘れる
			// Only a player with a current playback is changed; Update pushes the new volume to
			// that playback.
			if( atom_player != null && playbackObs != null )
			{
				AdxSoundManager _asm = AdxSoundManager.GetInstance(true);
				atom_player.SetVolume( _asm.m_muteBGM ? 0.0f : _asm.m_volumeBGM );
				atom_player.Update(playbackObs.Value);
			}
		}

		/// <summary>
		/// Mute the volume force.
		/// </summary>
		public void MuteVolumeForce()
		{
			// Takes effect at the next PlaySound, which reads this flag; UpdateVolume clears it.
			isMuteInternal = true;
		}

		//--------------------------------------------------------------
		// Unity
		//--------------------------------------------------------------
		private void Awake()
		{
			// Requires children TapSE, SoloVoice and SpecialSkillVoice with CriAtomSource
			// components and a scene object named RhythmController.
			m_tapAtomSource				= transform.FindChild("TapSE").GetComponent<CriAtomSource>();
			m_soloVoiceAtomSource		= transform.FindChild("SoloVoice").GetComponent<CriAtomSource>();
			m_rhythmCtrl				= GameObject.Find("RhythmController").GetComponent<RhythmController>();
			m_specialSkillVoiceAtomSource	= transform.FindChild("SpecialSkillVoice").GetComponent<CriAtomSource>();
			// センターは含めないためパネル数-1
			m_specialSkillVoiceName	= new string[( RhythmGameData.PanelNum - 1 )];
		}

		private void Start()
		{

		}

		/// <summary>
		/// サウンド関連のファイル名を作成する
		/// </summary>
		public static void MakeSoundFileName(string prefix, float version,ref string cpkName,ref string hcaName,ref string msgScript)
		{
			MakeCpkFileName(prefix,ref cpkName);

			//コードの対応取れなかったので強引に
			string hcaInput = prefix;
			// The prefix needs at least eight characters. Prefix m_100100 with version 0 gives
			// hca/m_100100_hca.hca; a non-zero version replaces the last character with 1, giving
			// hca/m_100101_hca.hca.
			if( version != 0f )
			{
				hcaInput = hcaInput.Substring( 0, ( hcaInput.Length - 1 ) ) + "1";
			}
			hcaName = "hca/" + hcaInput.Substring( 0, "m_1001".Length ) + "0" + hcaInput.Substring("m_10010".Length, 1 ) + "_hca.hca";

			MakeMsgScriptFileName(prefix,ref msgScript);
		}

		public static void MakeCpkFileName(string prefix, ref string cpkName)
		{
			// Takes the four characters after "m_": prefix m_100100 gives RhythmDL_1001. Substring
			// throws for prefixes shorter than six characters.
			cpkName = "RhythmDL_" + prefix.Substring( "m_".Length, ("1001".Length) );
		}

		public static void MakeMsgScriptFileName(string prefix, ref string msgScript)
		{
			// Same four characters as the CPK name: prefix m_100100 gives 1001_massage.
			msgScript = prefix.Substring( "m_".Length, ("1001".Length) ) + "_massage";
		}

		/// <summary>
		/// 初期化を行ったか？
		/// </summary>
		public bool IsSetup()
		{
			// True once SettingSound has created the player; DisposeSound and OnDisable make it
			// false again.
			return atom_player != null;
		}


		/// <summary>
		/// CPKパスを作成＆-criatomexplayer作成→サウンド関連の初期化
		/// </summary>
		public IEnumerator SetupByCpkBind(string fileName, RhythmGameData rgd)
		{
			// Disposes any previous player before rebinding, so SetupBySoundSetting must run
			// afterwards to build a new one.
			if( atom_player != null ){
				atom_player.Dispose();
				atom_player = null;
			}
			string cpkName			= string.Empty;
			MakeCpkFileName( fileName, ref cpkName );
			// hcaに対応するcpkをバインド
			yield return StartCoroutine( BindCpk( cpkName, rgd ) );
		}

		/// <summary>
		/// Second setup step: builds the player from the HCA inside the CPKs bound by
		/// SetupByCpkBind and registers the cue sheets whose names that step recorded.
		/// </summary>
		public void SetupBySoundSetting(string fileName,float cpkFormatVersion, RhythmGameData rgd)
		{
			if( atom_player != null ){
				atom_player.Dispose();
				atom_player = null;
			}

			string _cpkName			= string.Empty;
			string _hcaName			= string.Empty;
			string _msgScriptName	= string.Empty;
			// ファイル名作成
			MakeSoundFileName( fileName, cpkFormatVersion ,ref _cpkName ,ref _hcaName ,ref _msgScriptName );
			// bind済み前提で初期化
			SettingSound( _hcaName, rgd );
		}
		/// <summary>
		/// Releases the player but leaves the CPKs and cue sheets bound; DisposeSound releases
		/// both.
		/// </summary>
		private void OnDisable()
		{
			if( atom_player != null ){
				atom_player.Dispose();
				atom_player = null;
			}
		}
		public void DisposeSound()
		{
			if( atom_player != null ){
				atom_player.Dispose();
				atom_player = null;
			}
			UnbindCpk();
		}

		/// <summary>
		/// 指定したCriAtomExPlayerに対して、cpkを割り当てる
		/// </summary>
		/// <param name="cpkName">名称</param>
		private IEnumerator BindCpk( string cpkName, RhythmGameData rgd )
		{
			// すでに割り当てているものがあったら解除しておく
			UnbindCpk();

			// Passed with each prefix so MasterStatus can choose which CPK versions to bind.
			int			_loadTime		= Singleton<UserStatus>.GetInstance().playerBasic.now();
			// バインドするcpkの一覧
			m_currentCpkList = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixName( cpkName, _loadTime );
			// サウンドのCueの一群
			m_currentSoloVoiceCueName		= "SoloVoice" + rgd.GetSoloVoideID();
			m_currentSpecialSkillVoiceCueName	= "SoloVoice" + rgd.GetSpecialSkillSeriesID();

			// ソロボイスのcpkは音楽用とは別なので開放の時のためにメンバ変数に加えておく
			m_currentCpkList.AddRange( Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixName( m_currentSoloVoiceCueName, _loadTime ) );

			// When both voices use the same ID their CPKs are added once, which SettingSound and
			// UnbindCpk mirror.
			if( m_currentSoloVoiceCueName != m_currentSpecialSkillVoiceCueName ){
				m_currentCpkList.AddRange( Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixName( m_currentSpecialSkillVoiceCueName, _loadTime ) );
			}

			foreach (MasterData.CpkVersion cpk in m_currentCpkList)
			{
				// All bind requests are issued first; the loop below then waits a frame at a time
				// until every bind has completed.
				AdxFileManager.GetInstance(true).BindCpkFile( cpk.cpk_file_name, cpk.priority );
			}
			while( !AdxFileManager.GetInstance(true).IsBindCpkFileAll() ){
				// バインド完了まで待つ
				yield return null;
			}
			Debug.Log("bind complete");
		}

		/// <summary>
		/// 指定したCriAtomExPlayerに対して、cpkだけでなく音楽含めた初期化処理
		/// </summary>
		/// <param name="hcaName">Hca name.</param>
		/// <param name="rgd">Rgd.</param>
		private void SettingSound( string hcaName, RhythmGameData rgd )
		{
			atom_player = new CriAtomExPlayer( 256, 4 );
			// Reads the HCA through the binder that BindCpk filled, so binding must be complete
			// before this call.
			atom_player.SetFile( AdxFileManager.GetInstance(true).GetBinder(), hcaName);	// バインダと同じ名形式でhcaを指定
			atom_player.SetFormat(CriAtomEx.Format.HCA);								// format指定。
			atom_player.AttachFader();													// フェードの設定。
			// リズムゲームチュートリアルではキャラクターの声を出す必要がないのでCueを追加/設定しない。
			if( rgd.m_tutorialMode != 1 && rgd.m_calibrationMode == 0 )
			{
				CriAtom.AddCueSheet ( m_currentSoloVoiceCueName, m_currentSoloVoiceCueName + ".acb", m_currentSoloVoiceCueName + ".awb", AdxFileManager.GetInstance(true).GetBinder() );
				m_soloVoiceAtomSource.cueSheet = m_currentSoloVoiceCueName;
				m_soloVoiceAtomSource.cueName = AdxSoundManager.GetVoiceCueName( rgd.m_leaderCard.characterId, rgd.GetSoloVoideID() , "sv_");
			}
			if( rgd.m_tutorialMode != 1 && rgd.m_calibrationMode == 0 )
			{
				// Added only when it differs from the solo-voice sheet registered just above.
				if( m_currentSoloVoiceCueName != m_currentSpecialSkillVoiceCueName ){
					CriAtom.AddCueSheet ( m_currentSpecialSkillVoiceCueName, m_currentSpecialSkillVoiceCueName + ".acb", m_currentSpecialSkillVoiceCueName + ".awb", AdxFileManager.GetInstance(true).GetBinder() );
				}
				m_specialSkillVoiceAtomSource.cueSheet = m_currentSpecialSkillVoiceCueName;
				// センタースキルで呼ぶキャラクタースキル用CueのCue一覧
				for( int i = 0; i < RhythmGameData.PanelNum - 1 /*センターリーダー */; i++ )
				{
					// Each panel first gets its cue name ending in 1 when the sheet contains it,
					// otherwise an empty name.
					string _voiceCueName = AdxSoundManager.GetVoiceCueName( rgd.GetCharacterID( i ), rgd.GetSpecialSkillVoideID( i ), "sv_" ) + "1";
					CriAtomCueSheet cueSheet = CriAtom.GetCueSheet( m_currentSpecialSkillVoiceCueName );
					if (cueSheet != null && cueSheet.acb != null && cueSheet.acb.Exists(_voiceCueName))
					{
						m_specialSkillVoiceName[i] = _voiceCueName;
					}
					else
					{
						m_specialSkillVoiceName[i] = string.Empty;
					}

					string _awakeVoiceCueName = AdxSoundManager.GetVoiceCueName( rgd.GetCharacterID( i ), rgd.GetSpecialSkillVoideID( i ), "sv_" ) + "2";
					// Awakened characters switch to the cue ending in 2 when it exists; without it
					// the result of the first check stays.
					if( rgd.isAwakeCharacter(i) ){
						//　覚醒してるキャラの場合は、覚醒中用のボイスをCueの中に持ってて切り替えて再生先を変える
						//　覚醒用のボイスがなかったら通常置き換えで
						if (cueSheet != null && cueSheet.acb != null && cueSheet.acb.Exists(_awakeVoiceCueName))
						{
							m_specialSkillVoiceName[i] = _awakeVoiceCueName;
						}
					}
				}
			}
			else
			{
				// センター以外
				for( int i = 0; i < RhythmGameData.PanelNum - 1 /*センターリーダー */; i++ )
				{
					// Tutorial and calibration play get no special-skill voices, so
					// isExistSpecialVoice is false for every panel.
					m_specialSkillVoiceName[i] = string.Empty;
				}
			}
			Debug.Log("SettingSound complete");
		}

		/// <summary>
		/// 現在このオブジェクトが所属している譜面にセンタースキルCueがあるか.センター以外での対応に。
		/// </summary>
		/// <returns><c>true</c> if this instance is exist special voice the specified _index; otherwise, <c>false</c>.</returns>
		public bool isExistSpecialVoice(int _index)
		{
			// True when SettingSound stored a cue name for this non-centre panel index, 0 to
			// PanelNum - 2.
			return m_specialSkillVoiceName[_index] != string.Empty;
		}

		/// <summary>
		/// 現在のCPKをアンロードする
		/// </summary>
		private void UnbindCpk()
		{
			// Runs only while a list is bound; it sets the list to null, so a second call finds
			// nothing to release. The cue-sheet names are kept.
			if( m_currentCpkList != null && AdxFileManager.GetInstance(false) != null )
			{
				foreach (MasterData.CpkVersion cpk in m_currentCpkList)
				{
					AdxFileManager.GetInstance(true).UnblindCpk( cpk.cpk_file_name );
				}
				m_currentCpkList = null;

				if( m_currentSoloVoiceCueName != string.Empty )
				{
					CriAtom.RemoveCueSheet( m_currentSoloVoiceCueName );
				}
				// Removed only when it is a separate sheet, matching how SettingSound added it.
				if( m_currentSpecialSkillVoiceCueName != string.Empty && m_currentSoloVoiceCueName != m_currentSpecialSkillVoiceCueName )
				{
					CriAtom.RemoveCueSheet( m_currentSpecialSkillVoiceCueName );
				}
			}
		}
	}

}
