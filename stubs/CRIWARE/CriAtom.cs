// Stand-in for CRIWARE ADX2's CriAtom (cue sheets, category volumes, bus analyzer), CriAtomCueSheet, CriAtomExAcb and CriAtomEx.
using System.Collections.Generic;
using UnityEngine;

public class CriAtom : MonoBehaviour
{
	public string acfFile = "";
	public string dspBusSetting = "";
	public bool dontDestroyOnLoad = false;

	internal static readonly List<CriAtomCueSheet> sCueSheets = new List<CriAtomCueSheet>();
	internal static readonly Dictionary<string, float> sCategoryVolumes = new Dictionary<string, float>();
	internal static bool busAnalyzerEnabled;

	// The sheet is registered with its acb, read through the binder (an opaque acb knows no cue table).
	public static CriAtomCueSheet AddCueSheet(string name, string acbFile, string awbFile, CriFsBinder binder = null)
	{
		var cs = new CriAtomCueSheet();
		cs.name = name;
		cs.acbFile = acbFile;
		cs.awbFile = awbFile;
		cs.acb = new CriAtomExAcb(acbFile, awbFile, binder);
		sCueSheets.Add(cs);
		return cs;
	}

	// A sheet added again under its name (its CPK bound since) answers in place of the earlier one.
	public static CriAtomCueSheet GetCueSheet(string name)
	{
		for (int i = sCueSheets.Count - 1; i >= 0; i--) if (sCueSheets[i].name == name) return sCueSheets[i];
		return null;
	}

	public static void RemoveCueSheet(string name)
	{
		sCueSheets.RemoveAll(cs => {
			if (cs.name != name) return false;
			if (cs.acb != null) cs.acb.Dispose();
			return true;
		});
	}

	public static CriAtomExAcb GetAcb(string cueSheetName)
	{
		var cs = GetCueSheet(cueSheetName);
		return cs == null ? null : cs.acb;
	}

	public static void SetCategoryVolume(string name, float volume) { sCategoryVolumes[name] = volume; }
	public static float GetCategoryVolume(string name) { float v; return sCategoryVolumes.TryGetValue(name, out v) ? v : 1f; }

	public static void SetBusAnalyzer(bool sw) { busAnalyzerEnabled = sw; }
}

public class CriAtomCueSheet
{
	public string name = "";
	public string acbFile = "";
	public string awbFile = "";
	public CriAtomExAcb acb;
	public bool IsLoading { get { return false; } }
}

public class CriAtomExAcb : System.IDisposable
{
	bool disposed;
	readonly List<string> cues = new List<string>();

	// An acb that is a zip archive (as a CPK may be) holds its cues, an entry "<cue name>.hca" each; any other acb is opaque.
	internal CriAtomExAcb(string acbPath, string awbPath, CriFsBinder binder)
	{
		string loc = CriFsBinder.Locate(binder, acbPath);
		if (string.IsNullOrEmpty(loc)) return;
		try
		{
			using (var z = new System.IO.Compression.ZipArchive(new System.IO.MemoryStream(CriFsBinder.Read(loc))))
				foreach (var e in z.Entries) cues.Add(System.IO.Path.GetFileNameWithoutExtension(e.FullName));
		}
		catch (System.IO.InvalidDataException) { }
	}

	// Every name is taken as present (an opaque acb knows no cue by name).
	public bool Exists(string cueName) { return !disposed && !string.IsNullOrEmpty(cueName); }

	public CriAtomEx.CueInfo[] GetCueInfoList()
	{
		var list = new CriAtomEx.CueInfo[cues.Count];
		for (int i = 0; i < list.Length; i++) list[i] = new CriAtomEx.CueInfo { id = i, name = cues[i], length = CriWareHost.GetLengthMs(cues[i]) };
		return list;
	}

	public bool GetCueInfo(string cueName, out CriAtomEx.CueInfo info)
	{
		info = new CriAtomEx.CueInfo();
		if (!Exists(cueName)) return false;
		info.name = cueName;
		info.length = CriWareHost.GetLengthMs(cueName);
		return true;
	}

	public void Dispose() { disposed = true; }
}

public static class CriAtomEx
{
	public enum Format : uint { ADX = 0x00000001, HCA = 0x00000003, HCA_MX = 0x00000004, WAVE = 0x00000005 }
	public enum ResumeMode { AllPlayback = 0, PausedPlayback = 1, PreparedPlayback = 2 }

	public struct CueInfo
	{
		public int id;
		public string name;
		public long length;
	}
}
