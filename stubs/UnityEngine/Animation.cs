// Stand-in for Unity's legacy Animation (UnityEngine): clips play for their length on the frame clock and fire their events; AnimationCurve evaluates.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{

	public sealed class AnimationEvent
	{
		public string functionName { get; set; } = "";
		public int intParameter { get; set; }
		public float time { get; set; }
	}

	public sealed class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> mEvents = new List<AnimationEvent>();
		public AnimationClip() { name = ""; }
		public float length { get; set; }
		public void AddEvent(AnimationEvent evt) { if (evt != null) mEvents.Add(evt); }
		public AnimationEvent[] events { get { return mEvents.ToArray(); } }
	}

	public sealed class AnimationState
	{
		internal bool mFirstTick;
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		static readonly List<Animation> sPlaying = new List<Animation>();
		[SerializeField] AnimationClip mClip;
		[SerializeField] List<AnimationClip> mClips = new List<AnimationClip>();
		[SerializeField] List<string> mClipNames = new List<string>();
		[NonSerialized] Dictionary<string, AnimationState> mStates;

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (mStates == null)
				{
					mStates = new Dictionary<string, AnimationState>();
					for (int i = 0; i < mClips.Count; i++) if (mClips[i] != null) mStates[mClipNames[i]] = new AnimationState { clip = mClips[i], name = mClipNames[i] };
				}
				return mStates;
			}
		}
		// On a placeholder, a clip asked for by name is made empty (length 0) on first ask.
		AnimationState Find(string n)
		{
			if (n == null) return null;
			if (States.TryGetValue(n, out AnimationState s)) return s;
			if (gameObject != null && gameObject.mPlaceholder) { AddClip(new AnimationClip { name = n }, n); return mStates[n]; }
			return null;
		}
		public AnimationClip clip
		{
			get { if (mClip == null && gameObject != null && gameObject.mPlaceholder) { mClip = new AnimationClip { name = "placeholder" }; AddClip(mClip, mClip.name); } return mClip; }
			set { mClip = value; if (value != null && !States.ContainsKey(value.name)) AddClip(value, value.name); }
		}
		public AnimationState this[string name] { get { return Find(name); } }
		public IEnumerator GetEnumerator() { return new List<AnimationState>(States.Values).GetEnumerator(); }
		internal void AddClip(AnimationClip c, string newName)
		{
			var states = States;
			int i = mClipNames.IndexOf(newName);
			if (i >= 0) mClips[i] = c; else { mClips.Add(c); mClipNames.Add(newName); }
			states[newName] = new AnimationState { clip = c, name = newName };
		}

		public bool isPlaying { get { foreach (AnimationState s in States.Values) if (s.enabled) return true; return false; } }
		public bool Play() { AnimationClip c = clip; return c != null && Play(NameOf(c)); }
		string NameOf(AnimationClip c) { if (States.ContainsKey(c.name) && mStates[c.name].clip == c) return c.name; foreach (var kv in States) if (kv.Value.clip == c) return kv.Key; return c.name; }
		// Plays the clip once from its current time, stopping the others; it ends after its length on the frame clock.
		public bool Play(string animation)
		{
			AnimationState s = Find(animation);
			if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState o in States.Values) if (o != s) { o.enabled = false; o.time = 0f; }
			if (!s.enabled) s.mFirstTick = true;
			s.enabled = true;
			if (!sPlaying.Contains(this)) sPlaying.Add(this);
			return true;
		}
		public void Stop() { foreach (AnimationState s in States.Values) { s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { AnimationState s = Find(name); if (s != null) { s.enabled = false; s.time = 0f; } }

		internal static void TickAll()
		{
			if (sPlaying.Count == 0) return;
			foreach (Animation a in sPlaying.ToArray())
			{
				if (a.mDestroyed || a.mGameObject == null) { sPlaying.Remove(a); continue; }
				if (!a.mEnabled || !a.mGameObject.activeInHierarchy) continue;
				bool any = false;
				foreach (AnimationState s in new List<AnimationState>(a.States.Values)) if (s.enabled) { a.Tick(s); any |= s.enabled; }
				if (!any) sPlaying.Remove(a);
			}
		}
		void Tick(AnimationState s)
		{
			float len = s.length, prev = s.time, next = prev + Time.deltaTime * s.speed;
			bool first = s.mFirstTick; s.mFirstTick = false;
			if (s.speed >= 0f)
			{
				// This stub has no wrap mode, so every clip stops at its end and its time returns
				// to 0; in Unity, clips set to loop keep playing.
				if (next >= len) { Fire(s, prev, len, first, true); s.enabled = false; s.time = 0f; }
				else { Fire(s, prev, next, first, true); s.time = next; }
			}
			else if (next <= 0f) { Fire(s, 0f, prev, true, false); s.enabled = false; s.time = 0f; }
			else { Fire(s, next, prev, true, false); s.time = next; }
		}
		void Fire(AnimationState s, float from, float to, bool inclusive, bool forward)
		{
			if (s.clip == null || s.clip.mEvents.Count == 0) return;
			foreach (AnimationEvent e in s.clip.mEvents.ToArray())
				if (forward ? (inclusive ? e.time >= from : e.time > from) && e.time <= to : e.time >= from && e.time < to)
					EngineHost.SendAnimationEvent(gameObject, e);
		}
	}

	[Serializable] public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[Serializable] public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];
		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time)); }
		public int length { get { return keys.Length; } }
		public Keyframe this[int index] { get { return keys[index]; } }
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0f;
			if (keys.Length == 1 || t <= keys[0].time) return keys[0].value;
			Keyframe last = keys[keys.Length - 1];
			if (t >= last.time) return last.value;
			for (int i = 0; i < keys.Length - 1; i++)
			{
				Keyframe a = keys[i], b = keys[i + 1];
				if (t > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0f) return b.value;
				float u = (t - a.time) / dt, u2 = u * u, u3 = u2 * u;
				float m0 = a.outTangent * dt, m1 = b.inTangent * dt;
				if (float.IsInfinity(m0) || float.IsInfinity(m1)) return a.value;
				return (2f * u3 - 3f * u2 + 1f) * a.value + (u3 - 2f * u2 + u) * m0 + (-2f * u3 + 3f * u2) * b.value + (u3 - u2) * m1;
			}
			return last.value;
		}
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}
	}
}
