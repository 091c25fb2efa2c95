/// <summary>
/// Holds seven greeting gifts, one per character id, built through a nested subclass whose
/// constructor fills the inherited characterId, message and voice fields. GetDataList returns only
/// the first three.
/// </summary>
public class NoHostGiftCharData : Singleton<NoHostGiftCharData>
{
	public class GiftCharData : GiftData.GiftChar
	{
		public GiftCharData(int characterId_,string message_,string voice_)
		{
			characterId = characterId_;
			message = message_;
			voice = voice_;
		}
	}
	
	/// <summary>
	/// Each message starts with a bracketed face tag and contains a literal backslash-n, and every
	/// voice is empty.
	/// </summary>
	private static GiftCharData[] DataList =
	{
		new GiftCharData(1, "[face:1]一色　響です。\\nよろしく。",string.Empty),
		new GiftCharData(2, "[face:2]藤村　伊織です。\\nよろしく。",string.Empty),
		new GiftCharData(3, "[face:3]皇　蒼晴です。\\nよろしく。",string.Empty),
		new GiftCharData(4, "[face:4]如月　日向です。\\nよろしく。",string.Empty),
		new GiftCharData(5, "[face:5]神堂　タクトです。\\nよろしく。",string.Empty),
		new GiftCharData(6, "[face:1]水無瀬　天音です。\\nよろしく。",string.Empty),
		new GiftCharData(7, "[face:2]城ヶ崎　昴です。\\nよろしく。",string.Empty),
	};

	public System.Collections.Generic.List<GiftData.GiftChar> GetDataList()
	{
		var list = new System.Collections.Generic.List<GiftData.GiftChar>();
		list.Add(DataList[0]);
		list.Add(DataList[1]);
		list.Add(DataList[2]);
		return list;
	}
}
