// Stand-in for the Live2D sample app's ModelSetting / ModelSettingJson (model.json reader), LAppDefine and LAppLive2DManager.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;
using live2d.framework;

/// <summary>
/// ModelSettingJson reads a model.json through L2DJson lookups, and At and Motion return an empty
/// element when an array is missing or the index is out of range. LAppLive2DManager is a singleton
/// that is found in the scene or created on first use, and its ChangeModel only advances modelIndex
/// modulo modelCount without loading anything.
/// </summary>
public interface ModelSetting
{
	string GetModelName();
	string GetModelFile();
	int GetTextureNum();
	string GetTextureFile(int n);
	int GetMotionNum(string name);
	string GetMotionFile(string name, int n);
	string GetMotionSound(string name, int n);
	int GetMotionFadeIn(string name, int n);
	int GetMotionFadeOut(string name, int n);
	int GetExpressionNum();
	string GetExpressionName(int n);
	string GetExpressionFile(int n);
	string GetPhysicsFile();
	string GetPoseFile();
	bool GetLayout(Dictionary<string, float> layout);
	int GetInitParamNum();
	string GetInitParamID(int n);
	float GetInitParamValue(int n);
}

// Reads a Live2D model.json. Absent entries give null / 0; motion fades default to 1000 ms.
public class ModelSettingJson : ModelSetting
{
	readonly JsonElement root;

	public ModelSettingJson(string json) { root = L2DJson.Parse(json); }

	JsonElement At(string key, int n)
	{
		var a = L2DJson.Get(root, key);
		return a.ValueKind == JsonValueKind.Array && n >= 0 && n < a.GetArrayLength() ? a[n] : default(JsonElement);
	}
	int Count(JsonElement a) { return a.ValueKind == JsonValueKind.Array ? a.GetArrayLength() : 0; }
	JsonElement Motion(string name, int n)
	{
		var a = L2DJson.Get(L2DJson.Get(root, "motions"), name);
		return a.ValueKind == JsonValueKind.Array && n >= 0 && n < a.GetArrayLength() ? a[n] : default(JsonElement);
	}

	public string GetModelName() { return L2DJson.Str(root, "name"); }
	public string GetModelFile() { return L2DJson.Str(root, "model"); }
	public int GetTextureNum() { return Count(L2DJson.Get(root, "textures")); }
	public string GetTextureFile(int n) { var e = At("textures", n); return e.ValueKind == JsonValueKind.String ? e.GetString() : null; }
	public int GetMotionNum(string name) { return Count(L2DJson.Get(L2DJson.Get(root, "motions"), name)); }
	public string GetMotionFile(string name, int n) { return L2DJson.Str(Motion(name, n), "file"); }
	public string GetMotionSound(string name, int n) { return L2DJson.Str(Motion(name, n), "sound"); }
	public int GetMotionFadeIn(string name, int n) { return (int)L2DJson.Num(Motion(name, n), "fade_in", 1000); }
	public int GetMotionFadeOut(string name, int n) { return (int)L2DJson.Num(Motion(name, n), "fade_out", 1000); }
	public int GetExpressionNum() { return Count(L2DJson.Get(root, "expressions")); }
	public string GetExpressionName(int n) { return L2DJson.Str(At("expressions", n), "name"); }
	public string GetExpressionFile(int n) { return L2DJson.Str(At("expressions", n), "file"); }
	public string GetPhysicsFile() { return L2DJson.Str(root, "physics"); }
	public string GetPoseFile() { return L2DJson.Str(root, "pose"); }

	public bool GetLayout(Dictionary<string, float> layout)
	{
		var l = L2DJson.Get(root, "layout");
		if (l.ValueKind != JsonValueKind.Object) return false;
		foreach (var p in l.EnumerateObject()) layout[p.Name] = L2DJson.Num(l, p.Name, 0);
		return true;
	}

	public int GetInitParamNum() { return Count(L2DJson.Get(root, "init_param")); }
	public string GetInitParamID(int n) { return L2DJson.Str(At("init_param", n), "id"); }
	public float GetInitParamValue(int n) { return L2DJson.Num(At("init_param", n), "value", 0); }
}

public static class LAppDefine
{
	public const bool DEBUG_LOG = false;
}

// The sample's scene manager: ChangeModel steps to the next model of its list.
public class LAppLive2DManager : MonoBehaviour
{
	static LAppLive2DManager sInstance;
	public int modelIndex;
	public int modelCount = 1;

	public static LAppLive2DManager Instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = (LAppLive2DManager)Object.FindObjectOfType(typeof(LAppLive2DManager));
				if (sInstance == null) sInstance = new GameObject("LAppLive2DManager").AddComponent<LAppLive2DManager>();
			}
			return sInstance;
		}
	}

	public void ChangeModel()
	{
		modelIndex = modelCount > 0 ? (modelIndex + 1) % modelCount : 0;
	}
}
