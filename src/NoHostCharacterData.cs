/// <summary>
/// Supplies seven fixed character records and a shared set of fourteen theatre talk lines.
/// GetDataTableList walks the character table and attaches to each entry a talk list built by
/// GetTalkList. Every character therefore gets the same lines, with the same voice and face values.
/// </summary>
public class NoHostCharacterData : Singleton<NoHostCharacterData>
{
	private static CharacterData[] DataTable =
	{
		new CharacterData(1, "一色　響", string.Empty, string.Empty, string.Empty, 0, 1, 100, null),
		new CharacterData(2, "藤村　伊織", string.Empty, string.Empty, string.Empty, 0, 1, 100, null),
		new CharacterData(3, "皇　蒼晴", string.Empty, string.Empty, string.Empty, 0, 1, 100, null),
		new CharacterData(4, "如月　日向", string.Empty, string.Empty, string.Empty, 0, 1, 100, null),
		new CharacterData(5, "神堂　タクト", string.Empty, string.Empty, string.Empty, 0, 1, 100, null),
		new CharacterData(6, "水無瀬　天音", string.Empty, string.Empty, string.Empty, 0, 1, 100, null),
		new CharacterData(7, "城ヶ崎　昴", string.Empty, string.Empty, string.Empty, 0, 1, 100, null),
	};

	/// <summary>
	/// The doubled escape stores a backslash followed by n in each string, not a real line break.
	/// </summary>
	private static string[] TalkSet =
	{
		"模様替えしたの？\\nすごくいいね！",
		"このステージ\\n素敵だね！",
		"楽曲Ｓランク\\nおめでとう！",
		"楽曲フルコンボ\\nおめでとう！",
		"さっきの公演、\\n最高の出来だったよ！",
		"劇場Rankアップ\\nおめでとう！",
		"超レアカード\\nGETおめでとう！",
		"新着のNEWSがあるよ。\\n確認しよう！",
		"フレンド申請が来てるよ\\nチェックしよう！",
		"おはようございます。",
		"こんにちは！",
		"こんばんは！",
		"おやすみなさい。",
		"今日も会いに来てくれて\\nありがとう！",
	};

	public System.Collections.Generic.List<CharacterData> GetDataTableList()
	{
		var list = new System.Collections.Generic.List<CharacterData>();
		for (int i=0; i<DataTable.Length; i++)
		{
			CharacterData data = DataTable[i];
			// GetTalkList runs once per character, so each entry receives its own new list of
			// fourteen items rather than one shared list.
			data.theatreTalk = this.GetTalkList();
			list.Add(data);
		}
		return list;
	}

	public System.Collections.Generic.List<CharacterData.TheatreTalkInfo> GetTalkList()
	{
		var list = new System.Collections.Generic.List<CharacterData.TheatreTalkInfo>();

		for (int i=0; i<TalkSet.Length; i++)
		{
			CharacterData.TheatreTalkInfo info = new CharacterData.TheatreTalkInfo();
			info.talkText = TalkSet[i];
			info.voice = "sv_01101";
			info.faceType = 1;
			list.Add(info);
		}
		return list;
	}
}
