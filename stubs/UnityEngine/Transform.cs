// Stand-in for Unity's Transform (UnityEngine): parent/children, paths, local and world position, rotation, scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();
		[SerializeField] Vector3 mLocalPosition;
		[SerializeField] Quaternion mLocalRotation = Quaternion.identity;
		[SerializeField] Vector3 mLocalScale = Vector3.one;
		public bool hasChanged { get; set; } = true;
		internal Transform() { }

		public Transform parent { get { return mParent; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == mParent) return;
			for (Transform t = p; t != null; t = t.mParent) if (t == this) return;
			Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
			GameObject go = mGameObject;
			bool was = go.activeInHierarchy;
			if (mParent != null) mParent.mChildren.Remove(this); else EngineHost.RemoveRoot(go);
			mParent = p;
			if (p != null) { p.mChildren.Add(this); p.mGameObject.mHadChild = true; } else if (!go.mAsset) EngineHost.AddRoot(go);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				mLocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			hasChanged = true;
			bool now = go.activeInHierarchy;
			if (was != now) EngineHost.ActiveChanged(go, now);
			EngineHost.Send(go, "OnTransformParentChanged", null, false);
		}
		static float Div(float a, float b) { return b == 0f ? a : a / b; }
		public Transform root { get { Transform t = this; while (t.mParent != null) t = t.mParent; return t; } }
		public int childCount
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { if (WantsChild()) MakeChild(System.Reflection.Assembly.GetCallingAssembly()); return mChildren.Count; }
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Transform GetChild(int index) { if (WantsChild()) MakeChild(System.Reflection.Assembly.GetCallingAssembly()); return mChildren[index]; }
		// A placeholder that never held a child stands in for scene content with one: the game's first look at its children
		// (childCount, GetChild, foreach) makes that child. The host's and stand-ins' own looks don't.
		bool WantsChild() { GameObject g = mGameObject; return mChildren.Count == 0 && g.mPlaceholder && !g.mHadChild && g.mPhDepth < EngineHost.kFillDepth; }
		void MakeChild(System.Reflection.Assembly caller) { if (EngineHost.IsGame(caller)) EngineHost.NewPlaceholder("Child", this); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public IEnumerator GetEnumerator()
		{
			if (WantsChild()) MakeChild(System.Reflection.Assembly.GetCallingAssembly());
			return new List<Transform>(mChildren).GetEnumerator();
		}
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.mParent) if (t == p) return true; return false; }
		public void DetachChildren() { foreach (Transform c in new List<Transform>(mChildren)) c.SetParent(null, true); }
		public int GetSiblingIndex() { return mParent != null ? mParent.mChildren.IndexOf(this) : EngineHost.RootIndex(mGameObject); }
		public void SetSiblingIndex(int index)
		{
			// A root object keeps its place here, unlike Unity, which also reorders root objects
			// among the scene's roots.
			if (mParent == null) return;
			List<Transform> l = mParent.mChildren;
			l.Remove(this);
			l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Transform Find(string name) { return Find(name, EngineHost.IsGame(System.Reflection.Assembly.GetCallingAssembly())); }
		// A game's Find on a placeholder makes the missing children, but not a "!Name" (the code checks its presence).
		Transform Find(string name, bool game)
		{
			if (name == null) return null;
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.mChildren) if (!c.mDestroyed && c.mGameObject.name == part) { next = c; break; }
				if (next == null)
				{
					if (!t.mGameObject.mPlaceholder || game && EngineHost.IsRefused(part)) return null;
					next = EngineHost.NewPlaceholder(part, t).transform;
				}
				t = next;
			}
			return t;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public Transform FindChild(string name) { return Find(name, EngineHost.IsGame(System.Reflection.Assembly.GetCallingAssembly())); }

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; hasChanged = true; } }
		public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; hasChanged = true; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; hasChanged = true; } }
		public Vector3 localEulerAngles { get { return mLocalRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 position
		{
			get { return mParent != null ? mParent.TransformPoint(mLocalPosition) : mLocalPosition; }
			set { localPosition = mParent != null ? mParent.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation
		{
			get { return mParent != null ? mParent.rotation * mLocalRotation : mLocalRotation; }
			set { localRotation = mParent != null ? Quaternion.Inverse(mParent.rotation) * value : value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return mParent != null ? Vector3.Scale(mParent.lossyScale, mLocalScale) : mLocalScale; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Matrix4x4 localToWorldMatrix
		{
			get { Matrix4x4 m = Matrix4x4.TRS(mLocalPosition, mLocalRotation, mLocalScale); return mParent != null ? mParent.localToWorldMatrix * m : m; }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, p);
			return mParent != null ? mParent.TransformPoint(v) : v;
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = mParent != null ? mParent.InverseTransformPoint(p) : p;
			v = Quaternion.Inverse(mLocalRotation) * (v - mLocalPosition);
			return new Vector3(Div(v.x, mLocalScale.x), Div(v.y, mLocalScale.y), Div(v.z, mLocalScale.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Translate(Vector3 t) { Translate(t, Space.Self); }
		public void Translate(Vector3 t, Space relativeTo) { position += relativeTo == Space.World ? t : TransformDirection(t); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
		public void Translate(Vector3 t, Transform relativeTo) { position += relativeTo != null ? relativeTo.TransformDirection(t) : t; }
		public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
		public void Rotate(Vector3 euler, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (relativeTo == Space.Self) localRotation = mLocalRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) localRotation = mLocalRotation * q; else rotation = q * rotation;
		}
		public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { if (target != null) LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}
}
