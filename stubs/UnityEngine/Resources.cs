// Stand-in for Unity's Resources, TextAsset and AssetBundle (UnityEngine): files under EngineHost.ResourcesPath, else placeholder assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] mBytes;
		internal TextAsset(string name, byte[] bytes) { this.name = name; mBytes = bytes; }
		public string text { get { return Encoding.UTF8.GetString(mBytes); } }
		public byte[] bytes { get { return mBytes; } }
	}


	public class ResourceRequest : AsyncOperation
	{
		internal Object mAsset;
		public Object asset { get { return mAsset; } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();
		internal static void ClearCache() { sCache.Clear(); }
		static readonly string[] sTextExt = { ".txt", ".bytes", ".json", ".xml", ".csv", ".html", ".htm", ".yaml" };
		static readonly string[] sImageExt = { ".png", ".jpg", ".jpeg" };

		internal static string FindFile(string root, string path)
		{
			if (root == null || path == null) return null;
			string full = Path.Combine(root, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir))
				if (Path.GetFileNameWithoutExtension(f) == file && !f.EndsWith(".meta")) return f;
			return null;
		}
		internal static Object FromFile(string f, string name, Type type)
		{
			string ext = Path.GetExtension(f).ToLowerInvariant();
			byte[] data = File.ReadAllBytes(f);
			bool image = Array.IndexOf(sImageExt, ext) >= 0;
			if (image && (type == null || type == typeof(Object) || typeof(Texture).IsAssignableFrom(type) || type == typeof(Sprite)))
			{
				var t = new Texture2D(2, 2) { name = name };
				t.LoadImage(data);
				if (type == typeof(Sprite)) return Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
				return t;
			}
			if (type == null || type == typeof(Object) || type == typeof(TextAsset)) return new TextAsset(name, data);
			return null;
		}
		internal static Object Placeholder(string name, Type type)
		{
			if (type == null || type == typeof(Object) || type == typeof(GameObject)) return new GameObject(name, true, true);
			if (typeof(Component).IsAssignableFrom(type))
			{
				var g = new GameObject(name, true, true);
				return type.IsAbstract ? null : g.GetComponent(type);
			}
			if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(2, 2) { name = name };
			if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
			if (type == typeof(AudioClip)) return new AudioClip { name = name };
			if (type == typeof(AnimationClip)) return new AnimationClip { name = name };
			if (type == typeof(Material)) return new Material((Shader)null) { name = name };
			if (type == typeof(Shader)) return Shader.Find(name);
			if (type == typeof(Mesh)) return new Mesh { name = name };
			return null;
		}
		internal static Object LoadFrom(string root, string path, Type type, Dictionary<string, Object> cache)
		{
			if (path == null) return null;
			string key = path + "|" + (type != null ? type.FullName : "");
			if (cache != null && cache.TryGetValue(path, out Object c0) && c0 && (type == null || type.IsInstanceOfType(c0))) return c0;
			if (cache != null && cache.TryGetValue(key, out Object c) && c) return c;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			string f = FindFile(root, path);
			Object r = f != null ? FromFile(f, name, type) : null;
			// A missing file gives a placeholder of the asked type (except TextAsset), so Load
			// returns an object where Unity's Resources.Load would return null.
			if (r == null && type != typeof(TextAsset)) r = Placeholder(name, type);
			if (r != null && type != null && !type.IsInstanceOfType(r)) r = null;
			if (r != null && cache != null) { cache[key] = r; if (!cache.ContainsKey(path)) cache[path] = r; }
			return r;
		}
		public static Object Load(string path) { return LoadFrom(EngineHost.ResourcesPath, path, null, sCache); }
		public static Object Load(string path, Type systemTypeInstance) { return LoadFrom(EngineHost.ResourcesPath, path, systemTypeInstance, sCache); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		/// <summary>
		/// The load runs at once and the request is already done, while Unity loads in the
		/// background and finishes on a later frame.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { mAsset = Load(path, type == typeof(Object) ? null : type), mDone = true, mProgress = 1f }; }
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { mDone = true, mProgress = 1f }; }
	}


	public sealed class AssetBundle : Object
	{
		readonly Dictionary<string, Object> mCache = new Dictionary<string, Object>();
		Object mMain;
		public AssetBundle() { name = ""; }
		internal AssetBundle(string name) { this.name = name ?? ""; }
		// This stand-in's bundle format: bytes that are an image (PNG/JPEG) are a bundle whose main asset is that texture.
		internal AssetBundle(string name, byte[] bytes) : this(name)
		{
			if (bytes != null && bytes.Length > 3 && (bytes[0] == 0x89 && bytes[1] == (byte)'P' && bytes[2] == (byte)'N' && bytes[3] == (byte)'G' || bytes[0] == 0xFF && bytes[1] == 0xD8 && bytes[2] == 0xFF))
			{
				var t = new Texture2D(2, 2) { name = this.name };
				if (t.LoadImage(bytes)) mMain = t;
			}
		}
		public Object mainAsset { get { if (mDestroyed) return null; return mMain ??= Resources.Placeholder(name, null); } }
		/// <summary>
		/// Always true here; Unity's Contains is true only for assets in the bundle.
		/// </summary>
		public bool Contains(string name) { return true; }
		public Object Load(string name) { return LoadAsset(name, null); }
		public Object Load(string name, Type type) { return LoadAsset(name, type); }
		public Object LoadAsset(string name) { return LoadAsset(name, null); }
		public Object LoadAsset(string name, Type type)
		{
			if (mDestroyed || name == null) return null;
			string key = name + "|" + type;
			if (mCache.TryGetValue(key, out Object o) && o) return o;
			return mCache[key] = Resources.Placeholder(name.Substring(name.LastIndexOf('/') + 1), type == typeof(Object) ? null : type);
		}
		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (Object o in mCache.Values) if (o is GameObject g && g.mAsset) EngineHost.DestroyNow(g);
			mCache.Clear(); mMain = null; mDestroyed = true;
		}
		public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return new AssetBundle("bundle", binary); }
		public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle("bundle", binary); }
	}
}
