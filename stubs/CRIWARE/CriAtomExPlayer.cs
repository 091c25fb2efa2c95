// Stand-in for CRIWARE ADX2's CriAtomExPlayer (cue/file player with fader) and CriAtomExPlayerOutputAnalyzer.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pointer is ignored here; in CRIWARE it sets the player's path size.
/// </summary>
public class CriAtomExPlayer : System.IDisposable
{
	public enum Status { Stop = 0, Prep, Playing, PlayEnd, Error }

	string cueSheet, cueName, file;
	CriFsBinder fileBinder;
	bool error, loop, hasFader, disposed;
	float volume = 1f;
	long startTimeMs;
	int fadeInMs, fadeOutMs;
	CriAtomEx.Format format = CriAtomEx.Format.ADX;
	readonly List<CriPlaybackState> playbacks = new List<CriPlaybackState>();
	bool everPlayed, stoppedByCall;

	public CriAtomExPlayer() { }
	public CriAtomExPlayer(int maxPath, int maxPathStrings) { }

	/// <summary>
	/// Only a null acb is an error here, and the cue is not looked up. In CRIWARE, a name the acb
	/// lacks makes Start fail and the player report Error.
	/// </summary>
	public void SetCue(CriAtomExAcb acb, string name) { cueSheet = null; cueName = name; file = null; error = acb == null; }
	internal void SetCueInSheet(string sheet, string name)
	{
		cueSheet = sheet; cueName = name; file = null;
		var cs = string.IsNullOrEmpty(sheet) ? null : CriAtom.GetCueSheet(sheet);
		error = cs == null || cs.acb == null || !cs.acb.Exists(name);
	}
	public void SetFile(CriFsBinder binder, string path) { fileBinder = binder; file = path; cueSheet = cueName = null; error = false; }
	/// <summary>
	/// The format is stored but never read. In CRIWARE it tells the player how to decode the file
	/// it plays.
	/// </summary>
	public void SetFormat(CriAtomEx.Format format) { this.format = format; }
	public void SetVolume(float volume) { this.volume = volume; }
	public void SetStartTime(long startTimeMs) { this.startTimeMs = startTimeMs; }
	public void Loop(bool sw) { loop = sw; }
	public void AttachFader() { hasFader = true; }
	public void DetachFader() { hasFader = false; }
	public void SetFadeInTime(int ms) { fadeInMs = ms; }
	public void SetFadeOutTime(int ms) { fadeOutMs = ms; }

	public CriAtomExPlayback Start() { return Begin(false); }
	public CriAtomExPlayback Prepare() { return Begin(true); }

	CriAtomExPlayback Begin(bool paused)
	{
		if (disposed) return new CriAtomExPlayback(CriAtomExPlayback.invalidId);
		if (file != null) error = !CriFsBinder.CanServe(fileBinder, file);
		if (error || (file == null && cueName == null)) { error = true; return new CriAtomExPlayback(CriAtomExPlayback.invalidId); }
		long len = loop ? -1 : (file != null ? HcaLengthMs(CriFsBinder.Locate(fileBinder, file)) : -1) is long h && h >= 0 ? h : CriWareHost.GetLengthMs(file ?? cueName);
		var s = CriPlaybackState.Create(cueSheet, cueName, file, len, startTimeMs, paused, volume);
		s.fadeOutMs = hasFader ? fadeOutMs : 0;
		playbacks.Add(s);
		everPlayed = true;
		stoppedByCall = false;
		return new CriAtomExPlayback(s.id);
	}

	// An HCA file's length from its header: "HCA\0", u16 version, u16 header size, then the "fmt\0" chunk (u8 channels, u24 sampling
	// rate, u32 block count; 1024 samples a block). Chunk names may have the high bit set. -1 when the bytes are not an HCA header.
	static long HcaLengthMs(string located)
	{
		if (located == null) return -1;
		byte[] b;
		try { b = CriFsBinder.Read(located); } catch (System.Exception) { return -1; }
		bool Name(int at, string n) { for (int k = 0; k < 4; k++) if ((b[at + k] & 0x7F) != (k < n.Length ? n[k] : 0)) return false; return true; }
		if (b.Length < 20 || !Name(0, "HCA")) return -1;
		int end = System.Math.Min(b.Length - 12, (b[6] << 8) | b[7]);
		for (int i = 8; i <= end; i++)
		{
			if (!Name(i, "fmt")) continue;
			long rate = (b[i + 5] << 16) | (b[i + 6] << 8) | b[i + 7];
			long blocks = ((long)b[i + 8] << 24) | ((long)b[i + 9] << 16) | ((long)b[i + 10] << 8) | b[i + 11];
			return rate > 0 ? blocks * 1024L * 1000L / rate : -1;
		}
		return -1;
	}

	public void Stop() { StopAll(false); }
	public void Stop(bool ignoresReleaseTime) { StopAll(ignoresReleaseTime); }
	public void StopWithoutReleaseTime() { StopAll(true); }
	void StopAll(bool immediate)
	{
		foreach (var s in playbacks) s.Stop(immediate);
		stoppedByCall = true;
	}

	public void Pause() { foreach (var s in playbacks) s.Pause(true); }
	public void Pause(bool sw) { foreach (var s in playbacks) s.Pause(sw); }
	public void Resume(CriAtomEx.ResumeMode mode) { foreach (var s in playbacks) new CriAtomExPlayback(s.id).Resume(mode); }
	public bool IsPaused() { foreach (var s in playbacks) if (!s.removed && s.paused) return true; return false; }

	// Applies the current parameters to a playing sound (or to all of them).
	public void Update(CriAtomExPlayback playback)
	{
		foreach (var s in playbacks) if (s.id == playback.id) Apply(s);
	}
	public void UpdateAll() { foreach (var s in playbacks) Apply(s); }
	void Apply(CriPlaybackState s) { s.volume = volume; s.fadeOutMs = hasFader ? fadeOutMs : 0; }

	public Status GetStatus()
	{
		if (error) return Status.Error;
		bool prep = false, playing = false;
		playbacks.RemoveAll(s => s.GetStatus() == CriAtomExPlayback.Status.Removed && !IsLast(s));
		foreach (var s in playbacks)
		{
			var st = s.GetStatus();
			if (st == CriAtomExPlayback.Status.Prep) prep = true;
			else if (st == CriAtomExPlayback.Status.Playing) playing = true;
		}
		if (prep) return Status.Prep;
		if (playing) return Status.Playing;
		if (!everPlayed || stoppedByCall) return Status.Stop;
		return Status.PlayEnd;
	}

	bool IsLast(CriPlaybackState s) { return playbacks.Count > 0 && playbacks[playbacks.Count - 1] == s; }

	public void Dispose()
	{
		StopAll(true);
		playbacks.Clear();
		disposed = true;
	}
}

public class CriAtomExPlayerOutputAnalyzer : System.IDisposable
{
	public enum Type { LevelMeter = 0, SpectrumAnalyzer = 1, PcmCapture = 2 }

	CriAtomExPlayer player;

	/// <summary>
	/// The analysis types are ignored and nothing is measured. CRIWARE's analyzer runs the analyses
	/// these types name.
	/// </summary>
	public CriAtomExPlayerOutputAnalyzer(Type[] types) { }

	public bool AttachExPlayer(CriAtomExPlayer player) { this.player = player; return true; }
	public void DetachExPlayer() { player = null; }

	// No sound is decoded, so the measured output is silence.
	public float GetRms(int channel) { return 0f; }

	public void Dispose() { player = null; }
}
