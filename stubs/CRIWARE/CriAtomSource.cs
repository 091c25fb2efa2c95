// Stand-in for CRIWARE ADX2's CriAtomSource: a component that plays cues of a registered cue sheet through its own player.
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
	public enum Status { Stop = 0, Prep, Playing, PlayEnd, Error }

	[SerializeField] string _cueName = "";
	[SerializeField] string _cueSheet = "";
	[SerializeField] bool _playOnStart = false;
	[SerializeField] float _volume = 1f;
	[SerializeField] float _pitch = 0f;
	[SerializeField] bool _loop = false;
	[SerializeField] bool _use3dPositioning = true;
	CriAtomExPlayer mPlayer;

	public CriAtomExPlayer player { get { if (mPlayer == null) mPlayer = new CriAtomExPlayer(); return mPlayer; } }

	public string cueName { get { return _cueName; } set { _cueName = value; } }
	public string cueSheet { get { return _cueSheet; } set { _cueSheet = value; } }
	public bool playOnStart { get { return _playOnStart; } set { _playOnStart = value; } }
	public bool loop { get { return _loop; } set { _loop = value; } }
	public bool use3dPositioning { get { return _use3dPositioning; } set { _use3dPositioning = value; } }
	public float pitch { get { return _pitch; } set { _pitch = value; } }
	public float volume
	{
		get { return _volume; }
		set { _volume = value; player.SetVolume(value); player.UpdateAll(); }
	}

	public Status status { get { return (Status)(int)player.GetStatus(); } }

	void Start()
	{
		if (_playOnStart) Play();
	}

	void OnDestroy()
	{
		if (mPlayer != null) mPlayer.Dispose();
	}

	public CriAtomExPlayback Play() { return Play(_cueName); }

	/// <summary>
	/// Only cue, volume and loop reach the player; pitch and use3dPositioning are never applied.
	/// CRIWARE's source also sets its player's pitch and 3D positioning from them.
	/// </summary>
	public CriAtomExPlayback Play(string cueName)
	{
		player.SetCueInSheet(_cueSheet, cueName);
		player.SetVolume(_volume);
		player.Loop(_loop);
		return player.Start();
	}

	public void Stop() { player.Stop(); }
	public void Pause(bool sw) { player.Pause(sw); }
	public bool IsPaused() { return player.IsPaused(); }

	public void AttachToAnalyzer(CriAtomExPlayerOutputAnalyzer analyzer)
	{
		if (analyzer != null) analyzer.AttachExPlayer(player);
	}

	public void DetachFromAnalyzer(CriAtomExPlayerOutputAnalyzer analyzer)
	{
		if (analyzer != null) analyzer.DetachExPlayer();
	}
}
