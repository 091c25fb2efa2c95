// Stand-in for Unity's Component, Behaviour and MonoBehaviour (UnityEngine): forwards to the GameObject, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;
		internal bool mAwoken;
		// A stand-in component on a placeholder fills here what a scene always sets on it (e.g. a sprite's atlas).
		internal virtual void FillPlaceholder() { }
		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject?.transform; } }
		public override string name { get { return mGameObject != null ? mGameObject.name : base.name; } set { if (mGameObject != null) mGameObject.name = value; else base.name = value; } }
		public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }
		public bool CompareTag(string t) { return mGameObject.CompareTag(t); }

		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return mGameObject.GetComponent(type); }
		public Component[] GetComponents(Type type) { return mGameObject.GetComponents(type); }
		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
		public Component GetComponentInChildren(Type t) { return mGameObject.GetComponentInChildren(t); }
		public Component GetComponentInChildren(Type t, bool includeInactive) { return mGameObject.GetComponentInChildren(t, includeInactive); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type t) { return mGameObject.GetComponentsInChildren(t); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return mGameObject.GetComponentsInChildren(t, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { mGameObject.GetComponentsInChildren(includeInactive, results); }
		public Component GetComponentInParent(Type t) { return mGameObject.GetComponentInParent(t); }
		public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }

		public void SendMessage(string m) { mGameObject.SendMessage(m); }
		public void SendMessage(string m, object v) { mGameObject.SendMessage(m, v); }
		public void SendMessage(string m, SendMessageOptions o) { mGameObject.SendMessage(m, o); }
		public void SendMessage(string m, object v, SendMessageOptions o) { mGameObject.SendMessage(m, v, o); }
		public void SendMessageUpwards(string m) { mGameObject.SendMessageUpwards(m); }
		public void SendMessageUpwards(string m, object v) { mGameObject.SendMessageUpwards(m, v); }
		public void SendMessageUpwards(string m, SendMessageOptions o) { mGameObject.SendMessageUpwards(m, o); }
		public void SendMessageUpwards(string m, object v, SendMessageOptions o) { mGameObject.SendMessageUpwards(m, v, o); }
		public void BroadcastMessage(string m) { mGameObject.BroadcastMessage(m); }
		public void BroadcastMessage(string m, object v) { mGameObject.BroadcastMessage(m, v); }
		public void BroadcastMessage(string m, SendMessageOptions o) { mGameObject.BroadcastMessage(m, o); }
		public void BroadcastMessage(string m, object v, SendMessageOptions o) { mGameObject.BroadcastMessage(m, v, o); }

		public Renderer renderer { get { return mGameObject.renderer; } }
		public Collider collider { get { return mGameObject.collider; } }
		public Animation animation { get { return mGameObject.animation; } }
		public Camera camera { get { return mGameObject.camera; } }
		public ParticleSystem particleSystem { get { return mGameObject.particleSystem; } }
		public GUITexture guiTexture { get { return mGameObject.guiTexture; } }
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;
		internal bool mOnEnableCalled;
		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				if (mGameObject != null && mAwoken && mGameObject.activeInHierarchy) EngineHost.EnabledChanged(this, value);
			}
		}
		public bool isActiveAndEnabled { get { return mEnabled && mGameObject != null && mGameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mStarted, mStartQueued;
		internal List<Coroutine> mRoutines;
		public bool useGUILayout { get; set; } = true;
		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object r = EngineHost.CallByName(this, methodName, value, out bool found);
			if (!found) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return r is IEnumerator e ? EngineHost.StartCoroutine(this, e, methodName) : null;
		}
		public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutines(this, c => c.mRoot == routine); }
		public void StopCoroutine(Coroutine routine) { EngineHost.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, c => c.mMethodName == methodName); }
		public void StopAllCoroutines() { EngineHost.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { EngineHost.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return EngineHost.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return EngineHost.IsInvoking(this, methodName); }
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal IEnumerator mRoot;
		internal string mMethodName;
		internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal object mWait;
		internal float mWaitUntil;
		internal bool mDone;
		internal int mLastFrame = -1;
		internal List<Coroutine> mWaiters;
	}
	public sealed class WaitForSeconds : YieldInstruction { internal float mSeconds; public WaitForSeconds(float seconds) { mSeconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
}
