// Stand-in for the Live2D Cubism 2 runtime (namespace live2d): Live2D, UtSystem, models that keep parameters and part opacities, .mtn motions and the motion queue. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace live2d
{
	public static class Live2D
	{
		static bool sInit;
		/// <summary>
		/// This stub only raises a flag, while the real Live2D.init sets up the runtime that models
		/// depend on.
		/// </summary>
		public static void init() { sInit = true; }
		public static void dispose() { sInit = false; }
		public static bool isInitialized() { return sInit; }
	}

	// The runtime's clock, read from the Unity stand-in's frame clock (unscaled, as Live2D runs on wall time, not timeScale).
	public static class UtSystem
	{
		static long sUserTime = -1;
		public static long getTimeMSec() { return (long)(Time.unscaledTime * 1000.0); }
		public static long getUserTimeMSec() { return sUserTime < 0 ? getTimeMSec() : sUserTime; }
		public static void setUserTimeMSec(long t) { sUserTime = t; }
		public static long updateUserTimeMSec() { return sUserTime = getTimeMSec(); }
	}

	public class DrawParam
	{
		public float baseAlpha = 1f, baseRed = 1f, baseGreen = 1f, baseBlue = 1f;
		public void setBaseColor(float alpha, float red, float green, float blue) { baseAlpha = alpha; baseRed = red; baseGreen = green; baseBlue = blue; }
	}

	// Parameters are made on first use with value 0 (the .moc that would give their ranges is opaque here).
	public abstract class ALive2DModel
	{
		protected Dictionary<string, float> param = new Dictionary<string, float>();
		Dictionary<string, float> saved = new Dictionary<string, float>();
		protected Dictionary<string, float> partsOpacity = new Dictionary<string, float>();
		protected DrawParam drawParam = new DrawParam();
		protected float canvasWidth, canvasHeight;

		public float getParamFloat(string id) { float v; return param.TryGetValue(id, out v) ? v : 0f; }
		public void setParamFloat(string id, float value) { setParamFloat(id, value, 1f); }
		public void setParamFloat(string id, float value, float weight) { param[id] = getParamFloat(id) * (1f - weight) + value * weight; }
		public void addToParamFloat(string id, float value) { addToParamFloat(id, value, 1f); }
		public void addToParamFloat(string id, float value, float weight) { param[id] = getParamFloat(id) + value * weight; }
		public void multParamFloat(string id, float mult) { multParamFloat(id, mult, 1f); }
		public void multParamFloat(string id, float mult, float weight) { param[id] = getParamFloat(id) * (1f + (mult - 1f) * weight); }

		public void setPartsOpacity(string id, float opacity) { partsOpacity[id] = opacity; }
		public float getPartsOpacity(string id) { float v; return partsOpacity.TryGetValue(id, out v) ? v : 1f; }

		public void saveParam() { saved = new Dictionary<string, float>(param); }
		public void loadParam() { param = new Dictionary<string, float>(saved); }

		public float getCanvasWidth() { return canvasWidth; }
		public float getCanvasHeight() { return canvasHeight; }
		public DrawParam getDrawParam() { return drawParam; }

		public int updateCount { get; private set; }
		public virtual void update() { updateCount++; }
		public virtual void draw() { }
	}

	public class Live2DModelUnity : ALive2DModel
	{
		// The .moc data are not parsed: the canvas has this stand-in's fixed size.
		public const float CanvasSize = 1024f;
		readonly Dictionary<int, Texture2D> textures = new Dictionary<int, Texture2D>();
		int layer, renderMode;
		Matrix4x4 matrix = Matrix4x4.identity;
		public byte[] mocData { get; private set; }
		public bool released { get; private set; }

		public static Live2DModelUnity loadModel(byte[] bytes)
		{
			var m = new Live2DModelUnity();
			m.mocData = bytes;
			m.canvasWidth = m.canvasHeight = CanvasSize;
			return m;
		}

		public void setTexture(int no, Texture2D texture) { textures[no] = texture; }
		public Texture2D getTexture(int no) { Texture2D t; return textures.TryGetValue(no, out t) ? t : null; }
		public void releaseModelTextureNo(int no) { textures.Remove(no); }
		public void releaseModel() { textures.Clear(); param.Clear(); partsOpacity.Clear(); released = true; }
		public void setLayer(int layer) { this.layer = layer; }
		public int getLayer() { return layer; }
		public void setMatrix(Matrix4x4 m) { matrix = m; }
		public Matrix4x4 getMatrix() { return matrix; }
		public void setRenderMode(int mode) { renderMode = mode; }
		public int getRenderMode() { return renderMode; }
	}

	public abstract class AMotion
	{
		protected int fadeInMsec = 1000, fadeOutMsec = 1000;
		protected bool loop;

		public void setFadeIn(int msec) { fadeInMsec = msec; }
		public void setFadeOut(int msec) { fadeOutMsec = msec; }
		public int getFadeIn() { return fadeInMsec; }
		public int getFadeOut() { return fadeOutMsec; }
		public void setLoop(bool loop) { this.loop = loop; }
		public bool isLoop() { return loop; }

		// -1: runs until replaced.
		public virtual int getDurationMSec() { return -1; }

		// Applies the motion at timeMSec after its start, blended with weight.
		public abstract void updateParamExe(ALive2DModel model, long timeMSec, float weight);
	}

	// A motion in the .mtn text format: "$fps=30", "$fadein=..", "$fadeout=..", "PARAM_ID=v0,v1,..." (one value a frame).
	public class Live2DMotion : AMotion
	{
		float fps = 30f;
		int maxFrames;
		readonly List<KeyValuePair<string, float[]>> curves = new List<KeyValuePair<string, float[]>>();

		public static Live2DMotion loadMotion(byte[] bytes)
		{
			var mo = new Live2DMotion();
			string text = bytes == null ? "" : Encoding.UTF8.GetString(bytes);
			foreach (var raw in text.Split('\n'))
			{
				string line = raw.Trim().TrimStart('\uFEFF');
				if (line.Length == 0 || line[0] == '#') continue;
				int eq = line.IndexOf('=');
				if (eq <= 0) continue;
				string key = line.Substring(0, eq).Trim(), val = line.Substring(eq + 1).Trim();
				if (key[0] == '$')
				{
					float f;
					if (!float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) continue;
					if (key == "$fps") mo.fps = f;
					else if (key == "$fadein") mo.fadeInMsec = (int)f;
					else if (key == "$fadeout") mo.fadeOutMsec = (int)f;
					continue;
				}
				var parts = val.Split(',');
				var vals = new List<float>();
				foreach (var p in parts)
				{
					float f;
					if (float.TryParse(p.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f)) vals.Add(f);
				}
				if (vals.Count == 0) continue;
				mo.curves.Add(new KeyValuePair<string, float[]>(key, vals.ToArray()));
				if (vals.Count > mo.maxFrames) mo.maxFrames = vals.Count;
			}
			return mo;
		}

		public override int getDurationMSec() { return loop ? -1 : (int)(maxFrames * 1000f / fps); }

		public override void updateParamExe(ALive2DModel model, long timeMSec, float weight)
		{
			if (maxFrames == 0) return;
			float frame = timeMSec * fps / 1000f;
			if (loop) frame %= maxFrames;
			foreach (var c in curves)
			{
				float[] v = c.Value;
				int i = (int)frame;
				float value = i >= v.Length - 1 ? v[v.Length - 1] : v[i] + (v[i + 1] - v[i]) * (frame - i);
				if (c.Key.StartsWith("VISIBLE:", StringComparison.Ordinal)) model.setParamFloat(c.Key, value);
				else if (c.Key.StartsWith("LAYOUT:", StringComparison.Ordinal)) continue;
				else model.setParamFloat(c.Key, value, weight);
			}
		}
	}

	// Runs motions: a new one fades the running ones out; each is weighted by its fade-in/out.
	public class MotionQueueManager
	{
		protected class Entry
		{
			public AMotion motion;
			public long start = -1, fadeOutStart = -1;
			public bool finished;
		}
		protected readonly List<Entry> entries = new List<Entry>();

		public int startMotion(AMotion motion, bool autoDelete)
		{
			if (motion == null) return -1;
			long now = UtSystem.getUserTimeMSec();
			foreach (var e in entries) if (e.fadeOutStart < 0) e.fadeOutStart = now;
			entries.Add(new Entry { motion = motion });
			return entries.Count - 1;
		}

		public bool updateParam(ALive2DModel model)
		{
			long now = UtSystem.getUserTimeMSec();
			bool updated = false;
			foreach (var e in entries)
			{
				if (e.start < 0) e.start = now;
				int dur = e.motion.getDurationMSec();
				long end = dur >= 0 ? e.start + dur : long.MaxValue;
				if (e.fadeOutStart >= 0) end = Math.Min(end, e.fadeOutStart + e.motion.getFadeOut());
				if (now >= end) { e.finished = true; continue; }
				float w = 1f;
				int fin = e.motion.getFadeIn(), fout = e.motion.getFadeOut();
				// The fade-in and fade-out weights here ramp linearly, while Live2D's own motions
				// ease their fades along a sine curve.
				if (fin > 0) w *= Math.Min(1f, (now - e.start) / (float)fin);
				if (fout > 0 && end != long.MaxValue) w *= Math.Min(1f, (end - now) / (float)fout);
				e.motion.updateParamExe(model, now - e.start, w);
				updated = true;
			}
			entries.RemoveAll(e => e.finished);
			return updated;
		}

		public bool isFinished()
		{
			long now = UtSystem.getUserTimeMSec();
			foreach (var e in entries)
			{
				if (e.finished) continue;
				if (e.start < 0) return false;
				int dur = e.motion.getDurationMSec();
				long end = dur >= 0 ? e.start + dur : long.MaxValue;
				if (e.fadeOutStart >= 0) end = Math.Min(end, e.fadeOutStart + e.motion.getFadeOut());
				if (now < end) return false;
			}
			return true;
		}

		public void stopAllMotions() { entries.Clear(); }
	}
}
