// Stand-in for Unity's Instantiate (UnityEngine): copies a GameObject tree, remapping references inside the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool setPos, Vector3 pos, Quaternion rot)
		{
			if ((object)original == null || original.mDestroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object a = original.CloneAsset();
				a.name = original.name + "(Clone)";
				return a;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyTree(src, null, map, pairs);
			copy.name = src.name + "(Clone)";
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			Transform t = copy.transform;
			if (setPos) { t.localPosition = pos; t.localRotation = rot; }
			if (parent != null)
			{
				t.SetParent(parent, setPos);
				copy.mAsset = false;
			}
			else
			{
				copy.mAsset = false;
				EngineHost.AddRoot(copy);
				if (copy.activeInHierarchy) EngineHost.ActiveChanged(copy, true);
			}
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.name, true, src.mPlaceholder);
			go.mActive = src.mActive; go.mPhDepth = src.mPhDepth; go.mHadChild = src.mHadChild; go.layer = src.layer; go.tag = src.tag; go.hideFlags = src.hideFlags;
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			map[st] = t;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			if (parent != null) { go.mAsset = false; t.mParent = parent; parent.mChildren.Add(t); }
			foreach (Component c in src.mComponents)
			{
				if (c.mDestroyed || c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				EngineHost.Attach(go, n);
				n.hideFlags = c.hideFlags;
				if (c is Behaviour b) ((Behaviour)n).mEnabled = b.mEnabled;
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform ch in st.mChildren) if (!ch.mDestroyed) CopyTree(ch.mGameObject, t, map, pairs);
			return go;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in EngineHost.SerializedFields(src.GetType(), true))
			{
				if (Copy(f.GetValue(src), map, 0, out object v)) f.SetValue(dst, v);
			}
		}

		static bool Copy(object v, Dictionary<object, object> map, int depth, out object r)
		{
			r = v;
			if (v == null || v is string) return true;
			if (v is Object o) { if (map.TryGetValue(o, out object m)) r = m; return true; }
			Type t = v.GetType();
			if (t.IsValueType) return true;
			if (v is Delegate) return false;
			// Past this depth the copy keeps the source's object; Unity stops serializing nested
			// plain classes at its depth limit of 10.
			if (depth > 7) return true;
			if (v is Array a && a.Rank == 1)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { if (Copy(a.GetValue(i), map, depth + 1, out object e)) n.SetValue(e, i); }
				r = n; return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) { Copy(x, map, depth + 1, out object e); n.Add(e); }
				r = n; return true;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && t.Namespace != "System" && t.Assembly != typeof(object).Assembly)
			{
				// Shared instances stay shared in the copy here; Unity copies plain serializable
				// classes by value, so each field gets its own instance.
				if (map.TryGetValue(v, out object done)) { r = done; return true; }
				object n;
				try { n = Activator.CreateInstance(t, true); } catch { n = RuntimeHelpers.GetUninitializedObject(t); }
				map[v] = n;
				CopyFields(v, n, map);
				r = n; return true;
			}
			return t.Namespace == "UnityEngine" && t.Assembly == typeof(Object).Assembly;
		}
	}
}
