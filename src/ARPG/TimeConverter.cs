//============================================================
//	ARPibt用時刻コンバータ
//	ARPG関連の時刻処理を集約（へっぽこエンジニア対策）
//============================================================
using System;

namespace ARPG
{
	
	public class TimeConverter
	{
		
		// UNIX時刻での起点
		const long UNIX_BASE = 1262304000L;

		/// <summary>
		/// ARPG time is a count of seconds measured from UNIX_BASE when converting to Unix time,
		/// and from DATI_BASE (in ticks) when converting to DateTime.
		/// </summary>
		const long DATI_BASE = 633979008000000000L;
		
		// ARPG時刻からUNIX時刻へ
		public static long arpg2unix(int arpg_time)
		{
			return arpg_time + UNIX_BASE;
		}
		
		// UNIX時刻からARPG時刻へ
		public static int unix2arpg(long unix_time)
		{
			// The cast to int keeps only the low 32 bits when the difference falls outside the int
			// range.
			return (int)(unix_time - UNIX_BASE);
		}

		// ARPG時刻からDateTimeへ
		public static DateTime arpg2datetime(int arpg_time)
		{
			// An int multiplied by a long is computed in long, so this does not overflow int; the
			// resulting DateTime has Kind Unspecified.
			return new DateTime((arpg_time * TimeSpan.TicksPerSecond) + DATI_BASE);
		}

		public static int datetime2arpg(DateTime datetime)
		{
			// Integer division truncates toward zero, so 15,000,000 ticks (1.5 s) past DATI_BASE
			// gives 1.
			return (int)((datetime.Ticks - DATI_BASE) / TimeSpan.TicksPerSecond);
		}

		
	}
}
