// Stand-in for CRIWARE ADX2's playback handle (CriAtomExPlayback) and the host knobs of this stand-in: playbacks run on Unity's unscaled clock.
using System.Collections.Generic;
using UnityEngine;

// Host side of the stand-in (not CRIWARE API): cue lengths, what plays, and a reset for tests.
public static class CriWareHost
{
	// Opaque .acb/.hca data has no length information: a sound plays this long unless LengthMs names it (by cue name or file path).
	public static int DefaultLengthMs = 2000;
	public static readonly Dictionary<string, int> LengthMs = new Dictionary<string, int>();

	public static int GetLengthMs(string name)
	{
		int ms;
		return name != null && LengthMs.TryGetValue(name, out ms) ? ms : DefaultLengthMs;
	}

	// What plays now, in the order it started (the player's show lists it): each sound's cue sheet and cue ("SHEET/CUE"), or its file.
	public static List<string> Playing()
	{
		var l = new List<string>();
		foreach (var s in CriAtomExPlayback.sStates.Values)
			if (!s.paused && s.GetStatus() != CriAtomExPlayback.Status.Removed) l.Add(s.file ?? s.cueSheet + "/" + s.cueName);
		return l;
	}

	public static void Reset()
	{
		foreach (var p in CriAtomExPlayback.sStates.Values) p.Stop(true);
		CriAtomExPlayback.sStates.Clear();
		CriAtom.sCueSheets.Clear();
		CriAtom.sCategoryVolumes.Clear();
		CriAtom.busAnalyzerEnabled = false;
		CriFsBinder.sBinds.Clear();
		LengthMs.Clear();
		DefaultLengthMs = 2000;
	}
}

// The state of one playing sound; time is read from Time.unscaledTime (sound ignores timeScale).
internal class CriPlaybackState
{
	public uint id;
	public string cueSheet, cueName, file;
	public long lengthMs;		// < 0: loops until stopped
	public long startOffsetMs;
	public float createdAt, runSince, removeAt = -1f;
	public long accumulatedMs;
	public bool paused, prepared, removed;
	public float volume = 1f;
	public int fadeOutMs;		// set while the player has a fader attached

	static float Now { get { return Time.unscaledTime; } }

	public long Elapsed()
	{
		long ms = accumulatedMs;
		if (!paused) ms += (long)((Now - runSince) * 1000f + 0.5f);
		return ms;
	}

	public CriAtomExPlayback.Status GetStatus()
	{
		if (!removed && removeAt >= 0f && Now >= removeAt) removed = true;
		if (!removed && lengthMs >= 0 && startOffsetMs + Elapsed() >= lengthMs) removed = true;
		if (removed) return CriAtomExPlayback.Status.Removed;
		return Now <= createdAt ? CriAtomExPlayback.Status.Prep : CriAtomExPlayback.Status.Playing;
	}

	public void Pause(bool sw)
	{
		if (sw == paused) return;
		if (sw) { accumulatedMs = Elapsed(); paused = true; }
		else { runSince = Now; paused = false; prepared = false; }
	}

	// A fade-out keeps the sound until it has run.
	public void Stop(bool immediate)
	{
		if (removed) return;
		if (immediate || fadeOutMs <= 0) removed = true;
		else if (removeAt < 0f) removeAt = Now + fadeOutMs / 1000f;
	}

	public static CriPlaybackState Create(string sheet, string cue, string file, long lengthMs, long startOffsetMs, bool paused, float volume)
	{
		var s = new CriPlaybackState();
		s.id = ++CriAtomExPlayback.sLastId;
		s.cueSheet = sheet; s.cueName = cue; s.file = file;
		s.lengthMs = lengthMs; s.startOffsetMs = startOffsetMs < 0 ? 0 : startOffsetMs;
		s.createdAt = s.runSince = Now;
		s.paused = s.prepared = paused;
		s.volume = volume;
		CriAtomExPlayback.sStates[s.id] = s;
		return s;
	}
}

public struct CriAtomExPlayback
{
	public enum Status { Prep = 0, Playing = 1, Removed = 2 }

	public const uint invalidId = 0xFFFFFFFF;

	internal static uint sLastId;
	internal static readonly Dictionary<uint, CriPlaybackState> sStates = new Dictionary<uint, CriPlaybackState>();

	public CriAtomExPlayback(uint id) : this() { this.id = id; }

	public uint id { get; private set; }

	CriPlaybackState State { get { CriPlaybackState s; return sStates.TryGetValue(id, out s) ? s : null; } }

	public Status status { get { return GetStatus(); } }

	public Status GetStatus()
	{
		var s = State;
		return s == null ? Status.Removed : s.GetStatus();
	}

	// Position in the sound in ms (start offset included); -1 once the playback is gone.
	public long GetTime()
	{
		var s = State;
		if (s == null || s.GetStatus() == Status.Removed) return -1;
		return s.startOffsetMs + s.Elapsed();
	}

	public void Stop() { var s = State; if (s != null) s.Stop(false); }
	public void Stop(bool ignoresReleaseTime) { var s = State; if (s != null) s.Stop(ignoresReleaseTime); }
	public void Pause() { var s = State; if (s != null) s.Pause(true); }
	public void Resume(CriAtomEx.ResumeMode mode)
	{
		var s = State;
		if (s == null || !s.paused) return;
		if (mode == CriAtomEx.ResumeMode.AllPlayback || (mode == CriAtomEx.ResumeMode.PreparedPlayback) == s.prepared) s.Pause(false);
	}
	public bool IsPaused() { var s = State; return s != null && s.paused; }
}
