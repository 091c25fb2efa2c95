// Stand-in for Unity's GameObject (UnityEngine): hierarchy, components, active state, tags, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal bool mActive = true;
		internal bool mDontDestroy;
		internal bool mPlaceholder;
		internal bool mAsset;
		internal bool mIsRoot, mInRootList;
		internal int mPhDepth;
		internal bool mHadChild;
		Transform mTransform;
		public int layer { get; set; }
		string mTag = "Untagged";
		/// <summary>
		/// Any string is accepted and null becomes Untagged, whereas Unity throws for a tag that is
		/// not defined in the project.
		/// </summary>
		public string tag { get { return mTag; } set { mTag = value ?? "Untagged"; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false, false) { }
		public GameObject(string name, params Type[] components) : this(name, false, false)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset, bool placeholder)
		{
			this.name = name; mAsset = asset; mPlaceholder = placeholder;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			if (!asset) EngineHost.AddRoot(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return mTransform; } }
		public bool activeSelf { get { return mActive; } }
		public bool activeInHierarchy
		{
			get
			{
				Transform t = mTransform;
				for (; ; t = t.mParent) { if (!t.mGameObject.mActive) return false; if (t.mParent == null) break; }
				return !t.mGameObject.mAsset && !mDestroyed;
			}
		}
		public void SetActive(bool value)
		{
			if (mActive == value || mDestroyed) return;
			bool was = activeInHierarchy;
			mActive = value;
			bool now = activeInHierarchy;
			if (was != now) EngineHost.ActiveChanged(this, now);
		}
		/// <summary>
		/// A plain string comparison, whereas Unity logs an error when the tag is not defined.
		/// </summary>
		public bool CompareTag(string t) { return mTag == t; }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static GameObject Find(string name) { return EngineHost.FindActive(name) ?? EngineHost.FindScenePlaceholder(name, System.Reflection.Assembly.GetCallingAssembly()); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return EngineHost.AddComponent(this, type); }
		public Component AddComponent(string className)
		{
			Type t = EngineHost.FindType(className);
			return t == null ? null : AddComponent(t);
		}

		internal Component Lookup(Type type)
		{
			foreach (Component c in mComponents) if (!c.mDestroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(Type type)
		{
			if (type == null) return null;
			Component c = Lookup(type);
			if (c == null && mPlaceholder) { Type plain = EngineHost.PlainForm(type); if (plain != null) c = EngineHost.AddOnAsk(this, plain); }
			return c;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in mComponents) if (!c.mDestroyed && c.GetType().Name == type) return c;
			Type t = mPlaceholder ? EngineHost.FindType(type) : null;
			return t != null ? GetComponent(t) : null;
		}
		public Component[] GetComponents(Type type)
		{
			var l = new List<Component>();
			foreach (Component c in mComponents) if (!c.mDestroyed && type.IsInstanceOfType(c)) l.Add(c);
			return l.ToArray();
		}
		public T[] GetComponents<T>()
		{
			var l = new List<T>();
			foreach (Component c in mComponents) if (!c.mDestroyed && c is T x) l.Add(x);
			return l.ToArray();
		}
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			Component c = InChildren(type, includeInactive);
			if (c == null && mPlaceholder && (includeInactive || activeInHierarchy)) { Type plain = EngineHost.PlainForm(type); if (plain != null) c = EngineHost.AddOnAsk(this, plain); }
			return c;
		}
		Component InChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			Component c = Lookup(type);
			if (c != null) return c;
			foreach (Transform ch in mTransform.mChildren)
			{
				c = ch.mGameObject.InChildren(type, includeInactive);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		internal void CollectInChildren<T>(List<T> l, bool includeInactive, Type type)
		{
			if (!includeInactive && !mActive) return;
			foreach (Component c in mComponents) if (!c.mDestroyed && c is T x && (type == null || type.IsInstanceOfType(c))) l.Add(x);
			foreach (Transform ch in mTransform.mChildren) ch.mGameObject.CollectInChildren(l, includeInactive, type);
		}
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var l = new List<Component>();
			if (includeInactive || activeInHierarchy) CollectInChildren(l, includeInactive, type);
			return l.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var l = new List<T>();
			if (includeInactive || activeInHierarchy) CollectInChildren(l, includeInactive, null);
			return l.ToArray();
		}
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = mTransform; t != null; t = t.mParent)
			{
				Component c = t.mGameObject.Lookup(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!EngineHost.Send(this, methodName, value, true) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			for (Transform t = mTransform; t != null; t = t.mParent) any |= EngineHost.Send(t.mGameObject, methodName, value, true);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Broadcast(string m, object p)
		{
			if (!activeInHierarchy) return false;
			bool any = EngineHost.Send(this, m, p, true);
			foreach (Transform c in new List<Transform>(mTransform.mChildren)) any |= c.mGameObject.Broadcast(m, p);
			return any;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
	}
}
