// Stand-in for the game server: downloaded files. The "drama" CPK is a zip of one story script per story master row, the gift
// reactions, a placeholder Live2D model per character and the help pages; the system voice CPK holds its cue sheet (a zip of its
// cues); an asset bundle is a small PNG unless the server's "prefab_bundles" table names it a prefab; others are blank.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	static class Files
	{
		static readonly string[] charaKey = { "ore", "kyo", "iori", "sosei", "hinata", "kaito", "jin", "subaru" };

		public static byte[] Get(string path)
		{
			if (path.EndsWith("/drama.cpk", StringComparison.Ordinal)) return DramaCpk();
			string file = Path.GetFileNameWithoutExtension(path);
			// A musical group's CPK, whole (RhythmDL_<group>) or as its first split part (RhythmDL_<group>_000).
			if (file.EndsWith("_000", StringComparison.Ordinal)) file = file.Substring(0, file.Length - 4);
			if (path.EndsWith(".cpk", StringComparison.Ordinal) && file.StartsWith("RhythmDL_", StringComparison.Ordinal) && int.TryParse(file.Substring(9), out int group)) return RhythmCpk(group);
			if (path.EndsWith("/SystemVoice000.cpk", StringComparison.Ordinal)) return VoiceCpk();
			if (path.Contains("/AssetBundles/") && path.EndsWith(".unity3d", StringComparison.Ordinal))
			{
				string name = Path.GetFileNameWithoutExtension(path);
				if (!Prefab(name)) return Png(name);
			}
			return Array.Empty<byte>();
		}

		// Prefab bundles: names holding one of the table's parts, and the avatars of the table's types (chairs).
		static bool Prefab(string name)
		{
			var r = Master.Rows("prefab_bundles").FirstOrDefault();
			if (r == null) return true;
			if ((r.N("name_parts") as JsonArray).Any(x => name.Contains(x.ToString()))) return true;
			var types = (r.N("avatar_types") as JsonArray).Select(x => (int)x).ToList();
			return Master.Table(30000).Any(a => types.Contains(a.I("type")) && a.S("unityasset") == name);
		}

		// A 4x4 RGB image of one colour taken from the name.
		static byte[] Png(string name)
		{
			int h = 17; foreach (char ch in name) h = h * 31 + ch;
			var raw = new MemoryStream();
			for (int y = 0; y < 4; y++) { raw.WriteByte(0); for (int x = 0; x < 4; x++) { raw.WriteByte((byte)h); raw.WriteByte((byte)(h >> 8)); raw.WriteByte((byte)(h >> 16)); } }
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", new byte[] { 0, 0, 0, 4, 0, 0, 0, 4, 8, 2, 0, 0, 0 });
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] t = Encoding.ASCII.GetBytes(type);
			Be(s, (uint)data.Length); s.Write(t); s.Write(data);
			uint c = 0xFFFFFFFF;
			foreach (byte b in t.Concat(data)) { c ^= b; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; }
			Be(s, ~c);
		}

		static void Be(Stream s, uint v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }); }

		// Script names as DramaData.GetScriptFileName makes them (table -> prefix, width).
		static byte[] DramaCpk()
		{
			var ms = new MemoryStream();
			using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			{
				foreach (var (table, prefixes) in new[] { (80100, new[] { "md_0000" }), (80102, new[] { "sd_000000" }), (80105, new[] { "ed_00000000" }), (80103, new[] { "ld_00000" }), (80101, new[] { "gd_00000" }) })
					foreach (var r in Master.Table(table))
						foreach (var pre in prefixes)
						{
							int u = pre.IndexOf('_') + 1;
							var e = zip.CreateEntry("drama/story/" + pre.Substring(0, u) + r.I("story_mst_id").ToString(pre.Substring(u)) + ".txt");
							byte[] b = Encoding.Unicode.GetPreamble().Concat(Encoding.Unicode.GetBytes(Script(r))).ToArray();
							using (var s = e.Open()) s.Write(b, 0, b.Length);
						}
				// A gift's reaction (GiftData.result_script_file_name: pd_<character * 1000 + result + 1>): the character says its talk line.
				foreach (var ch in Master.Rows(Master.CHARA))
					for (int res = 1; res <= 4; res++)
					{
						int id = ch.I("character_mst_id");
						string key = id < charaKey.Length ? charaKey[id] : "", line = ch.Rows("talk").Select(t => t.S("text")).FirstOrDefault() ?? "";
						string text = "0\r\nchara\t" + key + "\tC\r\ntext\t" + key + "\t" + ch.S("name") + "\t" + line + "\r\n";
						Entry(zip, "drama/gift/pd_" + (id * 1000 + res).ToString("000000000") + ".txt", Encoding.Unicode.GetPreamble().Concat(Encoding.Unicode.GetBytes(text)).ToArray());
					}
				// Each character's Live2D model (LAppModelTheatre.SetModel: drama/<name>/model.json, names as the client's): a placeholder with no
				// art, its model.json naming its model file, which the Live2D stand-in keeps unread (empty), and one motion of 60 frames at
				// 30 fps (2 s, as long as a line) for the groups the client plays: its idle and the profile's (charasel_a), whose line is the
				// character's cue pr_<character> in the profile lines' cue sheet (drama/voice/DramaVoice000.acb: a zip of HCAs of 2 s).
				var prof = new MemoryStream();
				using (var acb = new ZipArchive(prof, ZipArchiveMode.Create, true))
					foreach (var ch in Master.Rows(Master.CHARA))
					{
						int id = ch.I("character_mst_id");
						if (id <= 0 || id >= charaKey.Length) continue;
						string key = charaKey[id];
						var motion = new[] { new { file = key + ".mtn" } };
						Entry(zip, "drama/" + key + "/model.json", Encoding.UTF8.GetBytes(System.Text.Json.JsonSerializer.Serialize(new { name = key, model = key + ".moc", motions = new { idle = motion, charasel_a = motion } })));
						Entry(zip, "drama/" + key + "/" + key + ".moc", Array.Empty<byte>());
						Entry(zip, "drama/" + key + "/" + key + ".mtn", Encoding.UTF8.GetBytes("$fps=30\nPARAM_ANGLE_X=" + string.Join(",", Enumerable.Repeat("0", 60)) + "\n"));
						Entry(acb, "pr_" + id.ToString("000") + ".hca", Hca(2000));
					}
				Entry(zip, "drama/voice/DramaVoice000.acb", prof.ToArray());
				// The help pages the app ships (StreamingAssets/help), served as help/<file>.
				string help = Path.Combine(Server.Dir, "StreamingAssets", "help");
				if (Directory.Exists(help)) foreach (var f in Directory.GetFiles(help)) Entry(zip, "help/" + Path.GetFileName(f), File.ReadAllBytes(f));
			}
			return ms.ToArray();
		}

		// A musical group's CPK: per perform row of the group a chart music/m_<unityasset>.json of note_max notes (3 s on, 0.4 s
		// apart, panels in an order shuffled by the perform id), and massage/<group>_massage.json with no solo lines.
		static byte[] RhythmCpk(int group)
		{
			var ms = new MemoryStream();
			using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			{
				var songMs = new System.Collections.Generic.SortedDictionary<string, int>();
				foreach (var r in Master.Table(60000).Where(x => x.I("perform_publicly_mst_id") / 100 == group))
				{
					// Each eight notes visit the eight panels once, in an order shuffled by the perform id: a panel shows at most three
					// notes at a time (RhythmPanelController's chips), so no lane holds more notes than it can show.
					var rnd = new Random(r.I("perform_publicly_mst_id"));
					int[] lanes = Enumerable.Range(0, 8).OrderBy(_ => rnd.Next()).ToArray();
					var notes = Enumerable.Range(0, r.I("note_max", 200)).Select(n => new { panelIndex = lanes[n % 8], hitTime = 3000 + n * 400, includeTime = 1500, holdTime = 0, isSync = 0, rowIndex = n + 1 }).ToList();
					string pre = "m_" + r.S("unityasset");
					Entry(zip, "music/" + pre + ".json", Encoding.UTF8.GetBytes(System.Text.Json.JsonSerializer.Serialize(new { musicData = notes })));
					// The song (RhythmSoundController.MakeSoundFileName, version 0): one a group and segment, playing 2 s past its last note.
					string hca = "hca/" + pre.Substring(0, 6) + "0" + pre.Substring(7, 1) + "_hca.hca";
					int len = notes.Count == 0 ? 2000 : notes[notes.Count - 1].hitTime + notes[notes.Count - 1].holdTime + 2000;
					songMs[hca] = Math.Max(len, songMs.TryGetValue(hca, out int had) ? had : 0);
				}
				// The rhythm tutorial's group (its CPK is a tutorial download): the charts RhythmController's scenario plays, three
				// taps 1 s apart (m_900111), three holds of 1 s, 2 s apart (m_900121), a run of six on one panel 0.4 s apart (m_900131).
				if (group == 9001)
					foreach (var (asset, count, gap, hold) in new[] { ("900111", 3, 1000, 0), ("900121", 3, 2000, 1000), ("900131", 6, 400, 0) })
					{
						var notes = Enumerable.Range(0, count).Select(n => new { panelIndex = asset == "900131" ? 1 : n + 1, hitTime = 3000 + n * gap, includeTime = 1500, holdTime = hold, isSync = 0, rowIndex = n + 1 }).ToList();
						Entry(zip, "music/m_" + asset + ".json", Encoding.UTF8.GetBytes(System.Text.Json.JsonSerializer.Serialize(new { musicData = notes })));
						songMs["hca/m_900101_hca.hca"] = Math.Max(notes[count - 1].hitTime + hold + 2000, songMs.TryGetValue("hca/m_900101_hca.hca", out int had) ? had : 0);
					}
				foreach (var kv in songMs) Entry(zip, kv.Key, Hca(kv.Value));
				Entry(zip, "massage/" + group + "_massage.json", Encoding.UTF8.GetBytes("[]"));
			}
			return ms.ToArray();
		}

		// The system voice CPK: its cue sheet SystemVoice000.acb, a zip of the characters' talk voices as the game plays them
		// (sv_<character><voice>), an HCA of 2 s each.
		static byte[] VoiceCpk()
		{
			var acb = new MemoryStream();
			using (var zip = new ZipArchive(acb, ZipArchiveMode.Create, true))
				foreach (var v in Master.Rows(Master.CHARA).SelectMany(ch => ch.Rows("talk")).Select(t => t.S("voice")).Where(v => v.Length > 0).Distinct())
					Entry(zip, v + ".hca", Hca(2000));
			var ms = new MemoryStream();
			using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true)) Entry(zip, "SystemVoice000.acb", acb.ToArray());
			return ms.ToArray();
		}

		// An HCA header only (no audio): stereo 44.1 kHz, the block count (1024 samples a block) giving the song's length.
		static byte[] Hca(int lengthMs)
		{
			uint blocks = (uint)Math.Ceiling(lengthMs * 44100.0 / 1000 / 1024);
			var s = new MemoryStream();
			s.Write(Encoding.ASCII.GetBytes("HCA\0")); s.Write(new byte[] { 2, 0, 0, 24 });
			s.Write(Encoding.ASCII.GetBytes("fmt\0")); s.Write(new byte[] { 2, 0, 0xAC, 0x44 }); Be(s, blocks); s.Write(new byte[4]);
			return s.ToArray();
		}

		static void Entry(ZipArchive zip, string name, byte[] b) { using (var s = zip.CreateEntry(name).Open()) s.Write(b, 0, b.Length); }

		// Two scenes: the background and the story's character (if any, its Live2D model in its idle pose and normal face, centred)
		// saying its title, then its flavor text.
		static string Script(Row r)
		{
			int ch = r.I("character_mst_id");
			string key = ch > 0 && ch < charaKey.Length ? charaKey[ch] : "";
			var c = ch > 0 ? Master.Find(Master.CHARA, "character_mst_id", ch) : null;
			var sb = new StringBuilder();
			sb.Append("0\r\nbg\tbg_" + r.S("unityasset") + "\tC\r\n");
			if (key.Length > 0) sb.Append("charaL2D\t" + key + "\tidle\tnormal\tC\r\n");
			sb.Append("text\t" + key + "\t" + (c == null ? "" : c.S("name")) + "\t" + r.S("title") + "\r\n");
			if (key.Length > 0) sb.Append("vo\t" + key + "\ttext\t0.5\r\n");
			sb.Append("1\r\ntext\t\t\t" + r.S("flavor_text"));
			return sb.ToString();
		}
	}
}
