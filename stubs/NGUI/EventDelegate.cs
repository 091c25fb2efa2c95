// Stand-in for NGUI's EventDelegate: a callback or a (target, method name) pair with parameters, run by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;
		[NonSerialized] public Type expectedType = typeof(void);
		[NonSerialized] object mValue;
		/// <summary>
		/// Nothing in this stub sets or reads cached, so value repeats its property and field
		/// lookup on every read, whereas NGUI's Parameter caches that lookup after the first read.
		/// </summary>
		[NonSerialized] public bool cached;
		public Parameter() { }
		public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }
		public Parameter(object val) { mValue = val; }

		public object value
		{
			get
			{
				if (mValue != null) return mValue;
				if (obj == null) return null;
				if (string.IsNullOrEmpty(this.field)) return obj;
				Type t = obj.GetType();
				const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				PropertyInfo p = t.GetProperty(this.field, f);
				if (p != null) return p.GetValue(obj, null);
				FieldInfo fi = t.GetField(this.field, f);
				return fi != null ? fi.GetValue(obj) : null;
			}
			set { mValue = value; }
		}

		public Type type
		{
			get
			{
				if (mValue != null) return mValue.GetType();
				if (obj == null) return typeof(void);
				return obj.GetType();
			}
		}
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	public bool oneShot = false;

	[NonSerialized] Callback mCachedCallback;
	[NonSerialized] MethodInfo mMethod;
	[NonSerialized] object[] mArgs;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target { get { return mTarget; } set { mTarget = value; mCachedCallback = null; mMethod = null; mParameters = null; } }
	public string methodName { get { return mMethodName; } set { mMethodName = value; mCachedCallback = null; mMethod = null; mParameters = null; } }

	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null) Cache();
			return mParameters;
		}
	}

	public bool isValid
	{
		get
		{
			if (mCachedCallback != null) return mCachedCallback.Target == null || !(mCachedCallback.Target is UnityEngine.Object o) || o != null;
			return mTarget != null && !string.IsNullOrEmpty(mMethodName);
		}
	}

	public bool isEnabled
	{
		get
		{
			if (!isValid) return false;
			MonoBehaviour mb = (mCachedCallback != null ? mCachedCallback.Target : mTarget) as MonoBehaviour;
			return mb == null || mb.enabled;
		}
	}

	public void Clear() { mTarget = null; mMethodName = null; mCachedCallback = null; mParameters = null; mMethod = null; }

	public void Set(Callback call)
	{
		Clear();
		if (call == null) return;
		mCachedCallback = call;
		mTarget = call.Target as MonoBehaviour;
		mMethodName = call.Method.Name;
		mParameters = new Parameter[0];
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		Clear();
		mTarget = target;
		mMethodName = methodName;
	}

	void Cache()
	{
		if (mParameters != null && mMethod != null) return;
		if (mCachedCallback != null) { if (mParameters == null) mParameters = new Parameter[0]; return; }
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) { if (mParameters == null) mParameters = new Parameter[0]; return; }
		for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == mMethodName) { mMethod = m; break; }
		}
		if (mMethod == null) { Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType()); if (mParameters == null) mParameters = new Parameter[0]; return; }
		ParameterInfo[] info = mMethod.GetParameters();
		if (mParameters == null || mParameters.Length != info.Length)
		{
			Parameter[] old = mParameters;
			mParameters = new Parameter[info.Length];
			for (int i = 0; i < info.Length; ++i) mParameters[i] = (old != null && i < old.Length && old[i] != null) ? old[i] : new Parameter();
		}
		for (int i = 0; i < info.Length; ++i) mParameters[i].expectedType = info[i].ParameterType;
	}

	public bool Execute()
	{
		if (mCachedCallback != null)
		{
			if (!isValid) return false;
			mCachedCallback();
			return true;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		Cache();
		if (mMethod == null) return false;
		if (mArgs == null || mArgs.Length != mParameters.Length) mArgs = new object[mParameters.Length];
		for (int i = 0; i < mParameters.Length; ++i)
		{
			object v = mParameters[i].value;
			Type et = mParameters[i].expectedType;
			if (v == null && et != null && et.IsValueType && et != typeof(void)) v = Activator.CreateInstance(et);
			mArgs[i] = v;
		}
		try { mMethod.Invoke(mTarget, mArgs); }
		catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		catch (ArgumentException e) { Debug.LogError("Failed to call " + this + " with its parameters: " + e.Message); }
		for (int i = 0; i < mArgs.Length; ++i) mArgs[i] = null;
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj == null) return !isValid;
		if (obj is Callback cb)
		{
			if (mCachedCallback != null) return mCachedCallback.Equals(cb);
			return cb.Target as MonoBehaviour == mTarget && cb.Method.Name == mMethodName && mTarget != null;
		}
		if (obj is EventDelegate d)
		{
			if (ReferenceEquals(d, this)) return true;
			if (mCachedCallback != null && d.mCachedCallback != null) return mCachedCallback.Equals(d.mCachedCallback);
			return mTarget == d.mTarget && mMethodName == d.mMethodName && mTarget != null;
		}
		return false;
	}

	public override int GetHashCode() { return mMethodName != null ? mMethodName.GetHashCode() : 0; }

	public override string ToString()
	{
		if (mTarget != null) return mTarget.GetType().Name + "/" + mMethodName;
		return mMethodName;
	}

	static public void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot) { list.RemoveAt(i); continue; }
			}
			++i;
		}
	}

	static public bool IsValid(List<EventDelegate> list)
	{
		if (list == null) return false;
		foreach (EventDelegate d in list) if (d != null && d.isValid) return true;
		return false;
	}

	static public EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	static public void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	static public EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	static public EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.Equals(callback)) return d;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	static public void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

	static public void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		foreach (EventDelegate d in list) if (d != null && d.Equals(ev)) return;
		if (ev.mCachedCallback != null) { EventDelegate copy = new EventDelegate(ev.mCachedCallback); copy.oneShot = oneShot; list.Add(copy); return; }
		EventDelegate del = new EventDelegate(ev.target, ev.methodName);
		del.oneShot = oneShot;
		if (ev.mParameters != null && ev.mParameters.Length > 0)
		{
			del.mParameters = new Parameter[ev.mParameters.Length];
			for (int i = 0; i < ev.mParameters.Length; ++i) del.mParameters[i] = ev.mParameters[i];
		}
		list.Add(del);
	}

	static public bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
		return false;
	}

	static public bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null && list[i].Equals(ev)) { list.RemoveAt(i); return true; }
		return false;
	}
}
