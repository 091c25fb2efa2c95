// Stand-in for Unity's physics (UnityEngine): colliders with bounds; raycasts hit a collider only when its bounds are crossed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Collider mCollider;
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get { return mCollider; } }
		public Transform transform { get { return mCollider != null ? mCollider.transform : null; } }
	}
	public struct RaycastHit2D
	{
		internal Collider2D mCollider;
		public Vector2 point { get; set; }
		public float distance { get; set; }
		public Collider2D collider { get { return mCollider; } }
		public Transform transform { get { return mCollider != null ? mCollider.transform : null; } }
		public static implicit operator bool(RaycastHit2D h) { return h.mCollider != null; }
	}

	public class Collider : Component
	{
		internal static readonly List<Collider> sAll = new List<Collider>();
		public Collider() { sAll.Add(this); }
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Any collider type without an override (every one here but BoxCollider) has zero-size
		/// bounds. Hits are tested against the world-axis-aligned box around the transformed
		/// corners, so a rotated BoxCollider is hit over a larger area than the box Unity would
		/// test.
		/// </summary>
		internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.zero); } }
		public Bounds bounds
		{
			get
			{
				Bounds l = LocalBounds;
				var b = new Bounds(transform.TransformPoint(l.center), Vector3.zero);
				Vector3 e = l.extents;
				for (int i = 0; i < 8; i++) b.Encapsulate(transform.TransformPoint(l.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
		internal bool Live { get { return !mDestroyed && mGameObject != null && enabled && mGameObject.activeInHierarchy; } }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!Live || !Physics.Hits(bounds, ray, maxDistance, out float d)) return false;
			hitInfo = new RaycastHit { mCollider = this, distance = d, point = ray.GetPoint(d) };
			return true;
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds LocalBounds { get { return new Bounds(center, size); } }
	}

	public class Collider2D : Behaviour
	{
		internal static readonly List<Collider2D> sAll = new List<Collider2D>();
		public Collider2D() { sAll.Add(this); }
		internal virtual Vector2 LocalSize { get { return Vector2.zero; } }
		internal virtual Vector2 LocalOffset { get { return Vector2.zero; } }
		public Bounds bounds
		{
			get
			{
				Vector2 s = LocalSize; Vector3 ls = transform.lossyScale;
				return new Bounds(transform.TransformPoint(LocalOffset), new Vector3(Math.Abs(s.x * ls.x), Math.Abs(s.y * ls.y), 0f));
			}
		}
		internal bool Live { get { return !mDestroyed && mGameObject != null && mEnabled && mGameObject.activeInHierarchy; } }
		internal bool Contains(Vector2 p) { Bounds b = bounds; return Live && p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y; }
	}
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		public Vector2 center { get; set; }
		internal override Vector2 LocalSize { get { return size; } }
		internal override Vector2 LocalOffset { get { return center; } }
	}

	public static class Physics
	{
		const int kDefaultLayers = -5;
		// Slab test of a ray against an axis-aligned box; dist is where it enters.
		internal static bool Hits(Bounds b, Ray r, float maxDistance, out float dist)
		{
			dist = 0f;
			// tmin starts at 0, so a ray whose origin lies inside the box hits it at distance 0;
			// Unity's Physics.Raycast does not report colliders the ray starts inside.
			float tmin = 0f, tmax = maxDistance;
			Vector3 o = r.origin, d = r.direction, mn = b.min, mx = b.max;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < mn[i] || o[i] > mx[i]) return false; continue; }
				float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			dist = tmin; return true;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			Collider.sAll.RemoveAll(c => c.mDestroyed);
			foreach (Collider c in Collider.sAll.ToArray())
				if (c.Live && (kDefaultLayers & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out RaycastHit h, maxDistance) && (!any || h.distance < hitInfo.distance)) { hitInfo = h; any = true; }
			return any;
		}
	}

	public static class Physics2D
	{
		const int kDefaultLayers = -5;
		static List<Collider2D> Live()
		{
			Collider2D.sAll.RemoveAll(c => c.mDestroyed);
			var l = new List<Collider2D>();
			foreach (Collider2D c in Collider2D.sAll) if (c.Live && (kDefaultLayers & (1 << c.gameObject.layer)) != 0) l.Add(c);
			return l;
		}
		public static Collider2D OverlapPoint(Vector2 point) { foreach (Collider2D c in Live()) if (c.Contains(point)) return c; return null; }
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
		{
			var l = new List<RaycastHit2D>();
			var ray = new Ray(new Vector3(origin.x, origin.y, 0f), new Vector3(direction.x, direction.y, 0f));
			foreach (Collider2D c in Live())
			{
				Bounds b = c.bounds; b.Expand(new Vector3(0f, 0f, 0.002f));
				if (Physics.Hits(b, ray, distance, out float d)) l.Add(new RaycastHit2D { mCollider = c, distance = d, point = ray.GetPoint(d) });
			}
			l.Sort((a, b) => a.distance.CompareTo(b.distance));
			return l.ToArray();
		}
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			RaycastHit2D[] a = RaycastAll(origin, direction, float.PositiveInfinity);
			return a.Length > 0 ? a[0] : new RaycastHit2D();
		}
	}
}
