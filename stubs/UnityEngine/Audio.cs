// Stand-in for Unity's audio and particles (UnityEngine): clips hold a length; particle systems are timed holders (a system with no duration ends at once).
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object { public float length { get; set; } }
	public class AudioSource : Behaviour { }

	public class ParticleSystem : Component
	{
		float mStart = -1f, mPausedAt = -1f;
		public float duration { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		float Elapsed { get { return (mPausedAt >= 0f ? mPausedAt : Time.time) - mStart; } }
		public bool isPaused { get { return mPausedAt >= 0f; } }
		public bool isPlaying { get { return mStart >= 0f && mPausedAt < 0f && (loop || Elapsed < duration); } }
		ParticleSystem[] Family(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in Family(withChildren))
			{
				if (p.mPausedAt >= 0f) { p.mStart += Time.time - p.mPausedAt; p.mPausedAt = -1f; }
				else if (!p.isPlaying) p.mStart = Time.time;
			}
		}
		public void Stop() { Stop(true); }
		/// <summary>
		/// This stub makes a stopped system dead at once; in Unity, Stop only stops emitting, and
		/// IsAlive stays true until the live particles die.
		/// </summary>
		public void Stop(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) { p.mStart = -1f; p.mPausedAt = -1f; } }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) if (p.isPlaying) p.mPausedAt = Time.time; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) if (p.isPlaying || p.isPaused) return true; return false; }
		internal void OnAwakeInternal() { if (playOnAwake) mStart = Time.time; }
	}
	public class ParticleSystemRenderer : Renderer { }
}
