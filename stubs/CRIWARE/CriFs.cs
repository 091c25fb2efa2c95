// Stand-in for CRIWARE's file system (CriWare paths, CriWareInitializer, CriFsBinder, CriFs requests, CriFsUtility): binds (a CPK that is a zip serves its entries), loads from disk, installs over HTTP.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public static class CriWare
{
	public static string streamingAssetsPath { get { return Application.streamingAssetsPath; } }
	public static string installTargetPath
	{
		get { string p = Application.persistentDataPath; Directory.CreateDirectory(p); return p; }
	}
}

[Serializable]
public class CriFsConfig
{
	public int numberOfLoaders = 16;
	public int numberOfBinders = 8;
	public int numberOfInstallers = 2;
	public int installBufferSize = 1024 * 1024;
	public int maxPath = 256;
	public string userAgentString = "";
}

/// <summary>
/// Nothing is set up here, as the class has no Awake. CRIWARE's initializer starts the file system,
/// Atom and Mana libraries from these fields when it wakes, unless dontInitializeOnAwake is set.
/// </summary>
public class CriWareInitializer : MonoBehaviour
{
	public bool initializesFileSystem = true;
	public CriFsConfig fileSystemConfig = new CriFsConfig();
	public bool initializesAtom = true;
	public bool initializesMana = true;
	public bool dontInitializeOnAwake = false;
	public bool dontDestroyOnLoad = false;
}

public class CriFsBinder : IDisposable
{
	internal enum Kind { Cpk, Directory, File }
	internal class Bind { public uint id; public CriFsBinder binder; public Kind kind; public string path; public int priority; public long order; }

	internal static readonly Dictionary<uint, Bind> sBinds = new Dictionary<uint, Bind>();
	static uint sLastId;
	static long sOrder;
	bool disposed;

	internal static string FullPath(string path)
	{
		return Path.IsPathRooted(path) || path.Contains("://") ? path : Path.Combine(CriWare.streamingAssetsPath, path);
	}

	internal uint Add(Kind kind, string path)
	{
		var b = new Bind { id = ++sLastId, binder = this, kind = kind, path = path, order = ++sOrder };
		sBinds[b.id] = b;
		return b.id;
	}

	public static void Unbind(uint bindId) { sBinds.Remove(bindId); }

	public static void SetPriority(uint bindId, int priority)
	{
		Bind b;
		if (sBinds.TryGetValue(bindId, out b)) b.priority = priority;
	}

	// Where a name is served from: a real file (dir/file bind), "" for an opaque CPK, null if nowhere.
	// Without a binder, a name is a file path (relative to streamingAssetsPath).
	internal static string Locate(CriFsBinder binder, string name)
	{
		if (binder == null) { string f = FullPath(name); return File.Exists(f) ? f : null; }
		var list = new List<Bind>();
		foreach (var b in sBinds.Values) if (b.binder == binder) list.Add(b);
		list.Sort((a, b) => a.priority != b.priority ? b.priority.CompareTo(a.priority) : a.order.CompareTo(b.order));
		bool opaque = false;
		foreach (var b in list)
		{
			if (b.kind == Kind.Directory) { string f = Path.Combine(b.path, name); if (File.Exists(f)) return f; }
			else if (b.kind == Kind.File) { if (Path.GetFileName(b.path) == name || b.path == name) return b.path; }
			else
			{
				// A CPK that is a zip archive serves its entries by name (others fall through); any other CPK is opaque:
				// its content is unknown, so it answers (with no content) only a name that no bind holds.
				string e = CpkEntry(b.path, name);
				if (e == null) opaque = true;
				else if (e.Length > 0) return e;
			}
		}
		return opaque ? "" : null;
	}

	const string kEntry = "\0cpk\0";
	static string CpkEntry(string cpk, string name)
	{
		try
		{
			using (var z = System.IO.Compression.ZipFile.OpenRead(cpk))
				return z.GetEntry(name.TrimStart('/').Replace('\\', '/')) != null ? cpk + kEntry + name.TrimStart('/').Replace('\\', '/') : "";
		}
		catch (InvalidDataException) { return null; }
	}
	// The bytes of a located name (a file or a CPK entry; "" is an opaque CPK's empty answer).
	internal static byte[] Read(string loc)
	{
		if (loc.Length == 0) return new byte[0];
		int i = loc.IndexOf(kEntry, StringComparison.Ordinal);
		if (i < 0) return File.ReadAllBytes(loc);
		using (var z = System.IO.Compression.ZipFile.OpenRead(loc.Substring(0, i)))
		using (var st = z.GetEntry(loc.Substring(i + kEntry.Length)).Open())
		using (var m = new MemoryStream()) { st.CopyTo(m); return m.ToArray(); }
	}
	internal static long Size(string loc)
	{
		if (loc.Length == 0) return 0;
		int i = loc.IndexOf(kEntry, StringComparison.Ordinal);
		if (i < 0) return new FileInfo(loc).Length;
		using (var z = System.IO.Compression.ZipFile.OpenRead(loc.Substring(0, i))) return z.GetEntry(loc.Substring(i + kEntry.Length)).Length;
	}

	internal static bool CanServe(CriFsBinder binder, string name) { return Locate(binder, name) != null; }

	// -1 when no bind serves the name, 0 for a name in an opaque CPK.
	public long GetFileSize(string path)
	{
		string f = Locate(this, path);
		if (f == null) return -1;
		return Size(f);
	}

	public void Dispose()
	{
		if (disposed) return;
		disposed = true;
		var ids = new List<uint>();
		foreach (var b in sBinds.Values) if (b.binder == this) ids.Add(b.id);
		foreach (var id in ids) sBinds.Remove(id);
	}
}

public class CriFsRequest : IDisposable
{
	volatile bool mDone;
	volatile string mError;
	public bool isDone { get { return mDone; } protected set { mDone = value; } }
	public string error { get { return mError; } protected set { mError = value; } }
	public bool isDisposed { get; private set; }

	public Coroutine WaitForDone(MonoBehaviour mb) { return mb.StartCoroutine(CheckDone()); }

	IEnumerator CheckDone()
	{
		while (!isDone) yield return null;
	}

	public virtual void Stop() { }
	public virtual void Update() { }
	public virtual void Dispose() { isDisposed = true; }
}

public class CriFsBindRequest : CriFsRequest
{
	public enum BindType { Cpk, Directory, File }
	public string path { get; private set; }
	public uint bindId { get; private set; }
	public BindType type { get; private set; }

	/// <summary>
	/// The bind is made, and isDone set, before the constructor returns. In CRIWARE a bind request
	/// completes later, over following frames, and isDone turns true then.
	/// </summary>
	internal CriFsBindRequest(CriFsBinder binder, BindType type, string path)
	{
		this.path = path;
		this.type = type;
		string full = CriFsBinder.FullPath(path);
		bool ok = type == BindType.Directory ? Directory.Exists(full) : File.Exists(full);
		if (binder == null) error = "binder is null";
		else if (!ok) error = "not found: " + path;
		else bindId = binder.Add(type == BindType.Cpk ? CriFsBinder.Kind.Cpk : type == BindType.Directory ? CriFsBinder.Kind.Directory : CriFsBinder.Kind.File, full);
		isDone = true;
	}
}

public class CriFsLoadFileRequest : CriFsRequest
{
	public string path { get; private set; }
	public byte[] bytes { get; private set; }

	/// <summary>
	/// The whole file is read at once and the request is done on return, and the readUnitSize given
	/// to CriFsUtility.LoadFile goes unused. CRIWARE loads asynchronously in units of that size.
	/// </summary>
	internal CriFsLoadFileRequest(CriFsBinder binder, string path)
	{
		this.path = path;
		string f = CriFsBinder.Locate(binder, path);
		if (f == null) error = "not found: " + path;
		else
		{
			try { bytes = CriFsBinder.Read(f); }
			catch (Exception e) { error = e.Message; }
		}
		isDone = true;
	}

	public override void Dispose() { bytes = null; base.Dispose(); }
}

public class CriFsLoadAssetBundleRequest : CriFsRequest
{
	public string path { get; private set; }
	public AssetBundle assetBundle { get; private set; }

	internal CriFsLoadAssetBundleRequest(CriFsBinder binder, string path)
	{
		this.path = path;
		var load = new CriFsLoadFileRequest(binder, path);
		if (load.error != null) error = load.error;
		else assetBundle = AssetBundle.CreateFromMemoryImmediate(load.bytes);
		isDone = true;
	}
}

// Copies a file to the install target; a http(s) source is downloaded on a background task.
public class CriFsInstallRequest : CriFsRequest
{
	static readonly HttpClient sHttp = new HttpClient();
	readonly CancellationTokenSource cts = new CancellationTokenSource();
	volatile float mProgress;

	public string sourcePath { get; private set; }
	public string destinationPath { get; private set; }
	public float progress { get { return mProgress; } }

	internal CriFsInstallRequest(CriFsBinder srcBinder, string srcPath, string dstPath)
	{
		sourcePath = srcPath;
		destinationPath = dstPath;
		if (srcPath.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || srcPath.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
		{
			Task.Run(() => Download(srcPath, dstPath, cts.Token));
			return;
		}
		try
		{
			string f = CriFsBinder.Locate(srcBinder, srcPath);
			if (f == null) error = "not found: " + srcPath;
			else
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(dstPath)));
				File.WriteAllBytes(dstPath, CriFsBinder.Read(f));
				mProgress = 1f;
			}
		}
		catch (Exception e) { error = e.Message; }
		isDone = true;
	}

	async Task Download(string url, string dst, CancellationToken ct)
	{
		string tmp = dst + ".part";
		try
		{
			using (var resp = await sHttp.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, ct))
			{
				if (!resp.IsSuccessStatusCode) { error = "HTTP " + (int)resp.StatusCode + " " + url; return; }
				long total = resp.Content.Headers.ContentLength ?? -1;
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(dst)));
				using (var src = await resp.Content.ReadAsStreamAsync(ct))
				using (var fs = File.Create(tmp))
				{
					var buf = new byte[64 * 1024];
					long got = 0;
					int n;
					while ((n = await src.ReadAsync(buf, 0, buf.Length, ct)) > 0)
					{
						await fs.WriteAsync(buf, 0, n, ct);
						got += n;
						if (total > 0) mProgress = Math.Min(1f, (float)got / total);
					}
				}
				File.Move(tmp, dst, true);
				mProgress = 1f;
			}
		}
		catch (OperationCanceledException) { error = "stopped"; }
		catch (Exception e) { error = e.Message; }
		finally
		{
			if (File.Exists(tmp)) { try { File.Delete(tmp); } catch { } }
			isDone = true;
		}
	}

	public override void Stop() { cts.Cancel(); }
}

public static class CriFsUtility
{
	public const int DefaultReadUnitSize = 1024 * 1024;

	public static CriFsBindRequest BindCpk(CriFsBinder targetBinder, string srcPath) { return BindCpk(targetBinder, null, srcPath); }
	/// <summary>
	/// The source binder is dropped here, as in the directory and file binds below, so the path is
	/// taken as rooted, a URL or relative to streamingAssetsPath. CRIWARE locates it through
	/// srcBinder when one is given.
	/// </summary>
	public static CriFsBindRequest BindCpk(CriFsBinder targetBinder, CriFsBinder srcBinder, string srcPath)
	{ return new CriFsBindRequest(targetBinder, CriFsBindRequest.BindType.Cpk, srcPath); }

	public static CriFsBindRequest BindDirectory(CriFsBinder targetBinder, string srcPath) { return BindDirectory(targetBinder, null, srcPath); }
	public static CriFsBindRequest BindDirectory(CriFsBinder targetBinder, CriFsBinder srcBinder, string srcPath)
	{ return new CriFsBindRequest(targetBinder, CriFsBindRequest.BindType.Directory, srcPath); }

	public static CriFsBindRequest BindFile(CriFsBinder targetBinder, string srcPath) { return BindFile(targetBinder, null, srcPath); }
	public static CriFsBindRequest BindFile(CriFsBinder targetBinder, CriFsBinder srcBinder, string srcPath)
	{ return new CriFsBindRequest(targetBinder, CriFsBindRequest.BindType.File, srcPath); }

	public static CriFsLoadFileRequest LoadFile(string path, int readUnitSize = DefaultReadUnitSize) { return new CriFsLoadFileRequest(null, path); }
	public static CriFsLoadFileRequest LoadFile(CriFsBinder binder, string path, int readUnitSize = DefaultReadUnitSize) { return new CriFsLoadFileRequest(binder, path); }

	public static CriFsLoadAssetBundleRequest LoadAssetBundle(string path, int readUnitSize = DefaultReadUnitSize) { return new CriFsLoadAssetBundleRequest(null, path); }
	public static CriFsLoadAssetBundleRequest LoadAssetBundle(CriFsBinder binder, string path, int readUnitSize = DefaultReadUnitSize) { return new CriFsLoadAssetBundleRequest(binder, path); }

	public static CriFsInstallRequest Install(string srcPath, string dstPath) { return new CriFsInstallRequest(null, srcPath, dstPath); }
	public static CriFsInstallRequest Install(CriFsBinder srcBinder, string srcPath, string dstPath) { return new CriFsInstallRequest(srcBinder, srcPath, dstPath); }
}
