// Stand-in for the Live2D sample framework (namespace live2d.framework): L2DBaseModel, L2DModelMatrix, L2DMotionManager, L2DExpressionMotion, L2DEyeBlink, L2DPose, L2DPhysics.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace live2d.framework
{
	public class L2DMatrix44
	{
		protected float[] tr = new float[16];

		public L2DMatrix44() { identity(); }
		public void identity() { for (int i = 0; i < 16; i++) tr[i] = (i % 5) == 0 ? 1f : 0f; }
		public float[] getArray() { return tr; }
		public float getScaleX() { return tr[0]; }
		public float getScaleY() { return tr[5]; }
		public float getTranslateX() { return tr[12]; }
		public float getTranslateY() { return tr[13]; }
		public void setMatrix(float[] m) { Array.Copy(m, tr, 16); }
		public float transformX(float src) { return tr[0] * src + tr[12]; }
		public float transformY(float src) { return tr[5] * src + tr[13]; }
		public void translate(float x, float y) { tr[12] = x; tr[13] = y; }
		public void translateX(float x) { tr[12] = x; }
		public void translateY(float y) { tr[13] = y; }
		public void scale(float x, float y) { tr[0] = x; tr[5] = y; }
		public void multTranslate(float x, float y) { tr[12] += x; tr[13] += y; }
		public void multScale(float x, float y) { multScale(x, y, 1f); }
		public void multScale(float x, float y, float z)
		{
			for (int c = 0; c < 4; c++) { tr[c * 4] *= x; tr[c * 4 + 1] *= y; tr[c * 4 + 2] *= z; }
		}
	}

	// Places a canvas of width x height in model space: the scale maps canvas units to model units.
	public class L2DModelMatrix : L2DMatrix44
	{
		readonly float width, height;

		public L2DModelMatrix(float w, float h) { width = w; height = h; }

		public void setWidth(float w) { float s = w / width; scale(s, -s); }
		public void setHeight(float h) { float s = h / height; scale(s, -s); }
		public void setPosition(float x, float y) { translate(x, y); }
		public void setCenterPosition(float x, float y)
		{
			float w = width * getScaleX(), h = height * getScaleY();
			translate(x - w / 2, y - h / 2);
		}
		public void setX(float x) { translateX(x); }
		public void setY(float y) { translateY(y); }
		public void left(float x) { setX(x); }
		public void right(float x) { translateX(x - width * getScaleX()); }
		public void centerX(float x) { translateX(x - width * getScaleX() / 2); }
		public void top(float y) { setY(y); }
		public void bottom(float y) { translateY(y - height * getScaleY()); }
		public void centerY(float y) { translateY(y - height * getScaleY() / 2); }
	}

	public class L2DMotionManager : MotionQueueManager
	{
		int currentPriority, reservePriority;

		public int getCurrentPriority() { return currentPriority; }
		public int getReservePriority() { return reservePriority; }
		public void setReservePriority(int p) { reservePriority = p; }

		public bool reserveMotion(int priority)
		{
			if (priority <= reservePriority || priority <= currentPriority) return false;
			reservePriority = priority;
			return true;
		}

		public int startMotionPrio(AMotion motion, int priority)
		{
			if (priority == reservePriority) reservePriority = 0;
			currentPriority = priority;
			return startMotion(motion, false);
		}

		public new bool updateParam(ALive2DModel model)
		{
			bool updated = base.updateParam(model);
			if (isFinished()) currentPriority = 0;
			return updated;
		}
	}

	internal static class L2DJson
	{
		public static JsonElement Parse(byte[] bytes) { return Parse(bytes == null ? "" : Encoding.UTF8.GetString(bytes)); }
		public static JsonElement Parse(string text)
		{
			text = (text ?? "").Trim().TrimStart('\uFEFF');
			if (text.Length == 0) text = "{}";
			using (var doc = JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
				return doc.RootElement.Clone();
		}
		public static JsonElement Get(JsonElement e, string name)
		{
			JsonElement v;
			return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out v) ? v : default(JsonElement);
		}
		public static string Str(JsonElement e, string name)
		{
			var v = Get(e, name);
			return v.ValueKind == JsonValueKind.String ? v.GetString() : null;
		}
		public static float Num(JsonElement e, string name, float def)
		{
			var v = Get(e, name);
			if (v.ValueKind == JsonValueKind.Number) return v.GetSingle();
			float f;
			if (v.ValueKind == JsonValueKind.String && float.TryParse(v.GetString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f)) return f;
			return def;
		}
		public static IEnumerable<JsonElement> Items(JsonElement e)
		{
			if (e.ValueKind == JsonValueKind.Array) foreach (var x in e.EnumerateArray()) yield return x;
		}
	}

	// An .exp.json expression: each param is set, added (relative to def) or multiplied; it holds until replaced.
	public class L2DExpressionMotion : AMotion
	{
		class Param { public string id; public float value; public int calc; }
		readonly List<Param> paramList = new List<Param>();

		public static L2DExpressionMotion loadJson(byte[] bytes)
		{
			var root = L2DJson.Parse(bytes);
			var ret = new L2DExpressionMotion();
			ret.setFadeIn((int)L2DJson.Num(root, "fade_in", 1000));
			ret.setFadeOut((int)L2DJson.Num(root, "fade_out", 1000));
			foreach (var p in L2DJson.Items(L2DJson.Get(root, "params")))
			{
				string id = L2DJson.Str(p, "id");
				if (id == null) continue;
				string calc = L2DJson.Str(p, "calc") ?? "add";
				float val = L2DJson.Num(p, "val", 0), def = L2DJson.Num(p, "def", calc == "mult" ? 1 : 0);
				var e = new Param { id = id };
				if (calc == "mult") { e.calc = 2; e.value = def == 0 ? val : val / def; }
				else if (calc == "set") { e.calc = 0; e.value = val; }
				else { e.calc = 1; e.value = val - def; }
				ret.paramList.Add(e);
			}
			return ret;
		}

		public override void updateParamExe(ALive2DModel model, long timeMSec, float weight)
		{
			foreach (var p in paramList)
			{
				if (p.calc == 1) model.addToParamFloat(p.id, p.value, weight);
				else if (p.calc == 2) model.multParamFloat(p.id, p.value, weight);
				else model.setParamFloat(p.id, p.value, weight);
			}
		}
	}

	// Blinks both eyes: open for a random interval, then close (100 ms), stay closed (50 ms), open again (150 ms).
	public class L2DEyeBlink
	{
		enum State { First, Interval, Closing, Closed, Opening }
		State state = State.First;
		long nextBlink, stateStart;
		readonly System.Random rand = new System.Random();
		public int blinkIntervalMsec = 4000, closingMotionMsec = 100, closedMotionMsec = 50, openingMotionMsec = 150;
		public string eyeID_L = "PARAM_EYE_L_OPEN", eyeID_R = "PARAM_EYE_R_OPEN";

		long NextBlinkTime() { return UtSystem.getUserTimeMSec() + (long)(rand.NextDouble() * (2 * blinkIntervalMsec - 1)); }
		public void setInterval(int msec) { blinkIntervalMsec = msec; }

		public void updateParam(ALive2DModel model)
		{
			long now = UtSystem.getUserTimeMSec();
			float v = 1f, t;
			switch (state)
			{
			case State.First: state = State.Interval; nextBlink = NextBlinkTime(); break;
			case State.Interval:
				if (now >= nextBlink) { state = State.Closing; stateStart = now; }
				break;
			case State.Closing:
				t = (now - stateStart) / (float)closingMotionMsec;
				if (t >= 1) { t = 1; state = State.Closed; stateStart = now; }
				v = 1 - t;
				break;
			case State.Closed:
				t = (now - stateStart) / (float)closedMotionMsec;
				if (t >= 1) { state = State.Opening; stateStart = now; }
				v = 0;
				break;
			case State.Opening:
				t = (now - stateStart) / (float)openingMotionMsec;
				if (t >= 1) { t = 1; state = State.Interval; nextBlink = NextBlinkTime(); }
				v = t;
				break;
			}
			model.setParamFloat(eyeID_L, v);
			model.setParamFloat(eyeID_R, v);
		}
	}

	// A pose.json: in each group one part is shown (the first whose "VISIBLE:" parameter is set, else the first), the others hidden; links follow.
	public class L2DPose
	{
		class Part { public string id; public List<string> link = new List<string>(); }
		readonly List<List<Part>> groups = new List<List<Part>>();

		public static L2DPose load(byte[] bytes)
		{
			var root = L2DJson.Parse(bytes);
			var ret = new L2DPose();
			foreach (var g in L2DJson.Items(L2DJson.Get(root, "parts_visible")))
			{
				var group = new List<Part>();
				foreach (var p in L2DJson.Items(L2DJson.Get(g, "group")))
				{
					var part = new Part { id = L2DJson.Str(p, "id") };
					if (part.id == null) continue;
					foreach (var l in L2DJson.Items(L2DJson.Get(p, "link"))) if (l.ValueKind == JsonValueKind.String) part.link.Add(l.GetString());
					group.Add(part);
				}
				if (group.Count > 0) ret.groups.Add(group);
			}
			return ret;
		}

		public void updateParam(ALive2DModel model)
		{
			foreach (var g in groups)
			{
				int shown = g.FindIndex(p => model.getParamFloat("VISIBLE:" + p.id) != 0);
				if (shown < 0) shown = 0;
				for (int i = 0; i < g.Count; i++)
				{
					// This stub switches opacity to 1 or 0 at once, while the Live2D framework's
					// pose fades the newly shown part in, and the others out, over a short time.
					float o = i == shown ? 1f : 0f;
					model.setPartsOpacity(g[i].id, o);
					foreach (var l in g[i].link) model.setPartsOpacity(l, o);
				}
			}
		}
	}

	// A physics.json is read (its hair setups are kept) but not simulated: nothing is drawn, so no parameter is moved.
	public class L2DPhysics
	{
		public int setupCount { get; private set; }

		public static L2DPhysics load(byte[] bytes)
		{
			var root = L2DJson.Parse(bytes);
			var ret = new L2DPhysics();
			foreach (var s in L2DJson.Items(L2DJson.Get(root, "physics_hair"))) ret.setupCount++;
			return ret;
		}

		public void updateParam(ALive2DModel model) { }
	}

	// The base of a model component: its model, matrix, motion managers, loaded motions/expressions and drag/accel/lip-sync state.
	public class L2DBaseModel : MonoBehaviour
	{
		public enum PRIORITY { PRIORITY_NONE = 0, PRIORITY_IDLE = 1, PRIORITY_NORMAL = 2, PRIORITY_FORCE = 3 }

		protected ALive2DModel live2DModel;
		protected L2DModelMatrix modelMatrix;
		protected Dictionary<string, AMotion> expressions = new Dictionary<string, AMotion>();
		protected Dictionary<string, AMotion> motions = new Dictionary<string, AMotion>();
		protected L2DMotionManager mainMotionManager = new L2DMotionManager();
		protected L2DMotionManager expressionManager = new L2DMotionManager();
		protected L2DEyeBlink eyeBlink;
		protected L2DPhysics physics;
		protected L2DPose pose;
		protected bool initialized, updating;
		protected float alpha = 1f;
		protected float dragX, dragY, accelX, accelY, accelZ;
		protected bool lipSync;
		protected float lipSyncValue;
		protected long startTimeMSec = UtSystem.getUserTimeMSec();

		public ALive2DModel getLive2DModel() { return live2DModel; }
		public L2DModelMatrix getModelMatrix() { return modelMatrix; }
		public L2DMotionManager getMainMotionManager() { return mainMotionManager; }
		public L2DMotionManager getExpressionManager() { return expressionManager; }
		public bool isInitialized() { return initialized; }
		public void setInitialized(bool v) { initialized = v; }
		public bool isUpdating() { return updating; }
		public void setUpdating(bool v) { updating = v; }
		public void setLipSync(bool v) { lipSync = v; }
		public void setLipSyncValue(float v) { lipSyncValue = v; }
		public void setDrag(float x, float y) { dragX = x; dragY = y; }
		public void setAccel(float x, float y, float z) { accelX = x; accelY = y; accelZ = z; }
		public float getAlpha() { return alpha; }
		public void setAlpha(float a) { alpha = a; }
	}
}
