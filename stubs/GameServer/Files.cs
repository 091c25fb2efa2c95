// Stand-in for the game server: downloaded files. The "drama" CPK is a zip of one story script per story master row; others are blank.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace GameServer
{
	static class Files
	{
		static readonly string[] charaKey = { "ore", "kyo", "iori", "sosei", "hinata", "kaito", "jin", "subaru" };

		public static byte[] Get(string path)
		{
			if (path.EndsWith("/drama.cpk", StringComparison.Ordinal)) return DramaCpk();
			return Array.Empty<byte>();
		}

		// Script names as DramaData.GetScriptFileName makes them (table -> prefix, width).
		static byte[] DramaCpk()
		{
			var ms = new MemoryStream();
			using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			{
				foreach (var (table, prefixes) in new[] { (80100, new[] { "md_0000", "cm_000000" }), (80102, new[] { "sd_000000" }), (80105, new[] { "ed_00000000" }), (80103, new[] { "ld_00000" }), (80101, new[] { "gd_00000" }) })
					foreach (var r in Master.Table(table))
						foreach (var pre in prefixes)
						{
							int u = pre.IndexOf('_') + 1;
							var e = zip.CreateEntry("drama/story/" + pre.Substring(0, u) + r.I("story_mst_id").ToString(pre.Substring(u)) + ".txt");
							byte[] b = Encoding.Unicode.GetPreamble().Concat(Encoding.Unicode.GetBytes(Script(r))).ToArray();
							using (var s = e.Open()) s.Write(b, 0, b.Length);
						}
			}
			return ms.ToArray();
		}

		// Two scenes: the background and the story's character (if any) saying its title, then its flavor text.
		static string Script(Row r)
		{
			int ch = r.I("character_mst_id");
			string key = ch > 0 && ch < charaKey.Length ? charaKey[ch] : "";
			var c = ch > 0 ? Master.Find(Master.CHARA, "character_mst_id", ch) : null;
			var sb = new StringBuilder();
			sb.Append("0\r\nbg\tbg_" + r.S("unityasset") + "\tC\r\n");
			if (key.Length > 0) sb.Append("chara\t" + key + "\tC\r\n");
			sb.Append("text\t" + key + "\t" + (c == null ? "" : c.S("name")) + "\t" + r.S("title") + "\r\n");
			if (key.Length > 0) sb.Append("vo\t" + key + "\ttext\t0.5\r\n");
			sb.Append("1\r\ntext\t\t\t" + r.S("flavor_text"));
			return sb.ToString();
		}
	}
}
