/*
 * Plays a looping track chosen by file name, using a state machine in Update that advances one
 * step per frame. Other code writes m_requestFileName. When that differs from the loaded name, the
 * machine stops any current track, unbinds its CPK archives, binds the archives for the new name,
 * prepares and starts playback, then returns to polling. The archive list is static. If an earlier
 * instance is destroyed with archives still bound, the next instance's first step unbinds them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Rhythm
{
	public class SelRhythmSoundContoroller : MonoBehaviour
	{
		private enum STEP
		{
			NONE,
			INIT,
			REQUEST_POLLING,
			SETUP_BIND,
			SETUP_BIND_POLLING,
			SETUP_SOUND_FILE,
			SETUP_SOUND_FILE_POLLING,
			START_SOUND,
			STOP_SOUND,
			STOP_SOUND_POLLING,
			SETUP_UNBIND,
			SETUP_UNBIND_POLLING
		}

		private STEP m_step = STEP.INIT;

		public string m_requestFileName = string.Empty;

		private string m_currentFileName = string.Empty;

		private CriAtomExPlayer m_atom_player;

		private CriAtomExPlayback m_playback;

		private STEP m_oldStep;

		/// <summary>
		/// Static and shared by every instance; DisposeSound does not clear it, which is why INIT
		/// checks it.
		/// </summary>
		private static List<MasterData.CpkVersion> m_currentCpkList;

		private bool m_isPlaySound;

		private bool m_isPlaySoundFirst;

		/// <summary>
		/// Set on the first start and never reset in this class.
		/// </summary>
		public bool isPlaySoundFirst
		{
			get
			{
				return m_isPlaySoundFirst;
			}
		}

		/// <summary>
		/// True only while idle and waiting for a new request.
		/// </summary>
		public bool isRequestPolling
		{
			get
			{
				return m_step == STEP.REQUEST_POLLING;
			}
		}

		private void OnDestroy()
		{
			DisposeSound();
		}

		public void DisposeSound()
		{
			if (m_atom_player != null)
			{
				m_atom_player.Dispose();
				m_atom_player = null;
			}
		}

		private void Update()
		{
			if (m_oldStep != m_step)
			{
				m_oldStep = m_step;
			}
			switch (m_step)
			{
			case STEP.INIT:
			{
				// The attached fader gets fade-out 500 and fade-in 1000. A muted BGM setting gives
				// volume 0 instead of the stored BGM volume.
				m_atom_player = new CriAtomExPlayer(256, 4);
				m_atom_player.Loop(true);
				m_atom_player.AttachFader();
				m_atom_player.SetFadeOutTime(500);
				m_atom_player.SetFadeInTime(1000);
				AdxSoundManager instance2 = AdxSoundManager.GetInstance();
				m_atom_player.SetVolume((!instance2.m_muteBGM) ? instance2.m_volumeBGM : 0f);
				m_atom_player.UpdateAll();
				if (m_currentCpkList != null && m_currentCpkList.Count > 0)
				{
					m_step = STEP.SETUP_UNBIND;
				}
				else
				{
					m_step = STEP.REQUEST_POLLING;
				}
				break;
			}
			case STEP.REQUEST_POLLING:
				// Example: A is playing and the request becomes B. The machine stops, waits for
				// Stop status, unbinds and clears the name, and the next poll compares empty with
				// B, copies B and binds. An empty request while idle just clears the name and
				// stays here.
				if (m_currentFileName != m_requestFileName)
				{
					if (m_isPlaySound)
					{
						m_step = STEP.STOP_SOUND;
					}
					else
					{
						m_currentFileName = m_requestFileName;
						m_step = ((!(m_currentFileName == string.Empty)) ? STEP.SETUP_BIND : STEP.REQUEST_POLLING);
					}
				}
				break;
			case STEP.SETUP_BIND:
			{
				string prefixCpkName = string.Empty;
				RhythmSoundController.MakeCpkFileName(m_currentFileName, ref prefixCpkName);
				// The current server time decides which archive versions apply; with no host the
				// base time is 0.
				int baseTime = Singleton<UserStatus>.GetInstance().playerBasic.now();
				if (MonoSingleton<RequestManager>.GetInstance().isNoHost)
				{
					baseTime = 0;
				}
				m_currentCpkList = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixName(prefixCpkName, baseTime);
				using (List<MasterData.CpkVersion>.Enumerator enumerator = m_currentCpkList.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						MasterData.CpkVersion current = enumerator.Current;
						AdxFileManager.GetInstance().BindCpkFile(current.cpk_file_name, current.priority);
					}
				}
				m_step = STEP.SETUP_BIND_POLLING;
				break;
			}
			case STEP.SETUP_BIND_POLLING:
				// Waits until every bind issued in SETUP_BIND has completed before the binder is
				// used for the file.
				if (AdxFileManager.GetInstance().IsBindCpkFileAll())
				{
					m_step = STEP.SETUP_SOUND_FILE;
				}
				break;
			case STEP.SETUP_SOUND_FILE:
			{
				string cueName = string.Empty;
				string musicFileName = string.Empty;
				string boostFileName = string.Empty;
				// Only the music file name is used; the cue and boost names are discarded.
				RhythmSoundController.MakeSoundFileName(m_currentFileName, 0f, ref cueName, ref musicFileName, ref boostFileName);
				m_atom_player.SetFile(AdxFileManager.GetInstance().GetBinder(), musicFileName);
				m_atom_player.SetFormat(CriAtomEx.Format.HCA);
				m_playback = m_atom_player.Prepare();
				m_step = STEP.SETUP_SOUND_FILE_POLLING;
				break;
			}
			case STEP.SETUP_SOUND_FILE_POLLING:
				// Leaving the Prep status is the sign that Prepare has finished.
				if (m_playback.GetStatus() != CriAtomExPlayback.Status.Prep)
				{
					m_step = STEP.START_SOUND;
				}
				break;
			case STEP.START_SOUND:
				// If the request changed while loading, the prepared track is dropped by unbinding
				// instead of being started.
				if (m_currentFileName != m_requestFileName)
				{
					m_step = STEP.SETUP_UNBIND;
				}
				else
				{
					// Stops the sound manager's BGM cue sheet before this player starts.
					if (!m_isPlaySound)
					{
						AdxSoundManager.GetInstance().Stop(AdxSoundManager.CueSheetType.BGM);
					}
					m_isPlaySound = true;
					m_isPlaySoundFirst = true;
					m_atom_player.Start();
					m_step = STEP.REQUEST_POLLING;
				}
				break;
			case STEP.STOP_SOUND:
				m_atom_player.Stop();
				m_step = STEP.STOP_SOUND_POLLING;
				break;
			case STEP.STOP_SOUND_POLLING:
				if (m_atom_player.GetStatus() == CriAtomExPlayer.Status.Stop)
				{
					m_isPlaySound = false;
					m_step = STEP.SETUP_UNBIND;
				}
				break;
			case STEP.SETUP_UNBIND:
				using (List<MasterData.CpkVersion>.Enumerator enumerator = m_currentCpkList.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						MasterData.CpkVersion current2 = enumerator.Current;
						AdxFileManager.GetInstance().UnblindCpk(current2.cpk_file_name);
					}
				}
				// Clearing the name makes REQUEST_POLLING treat any non-empty request as new, even
				// one for the same name.
				m_currentCpkList.Clear();
				m_currentFileName = string.Empty;
				m_step = STEP.REQUEST_POLLING;
				break;
			}
		}
	}
}
