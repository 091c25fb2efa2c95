/// <summary>
/// Keeps test display strings: names, song titles, three comment sets and theatre messages.
/// GetIdolComment picks one comment by set and index. GetTheaterIdolMessage gathers the
/// event-specific theatre messages, followed by the common ones, into one list.
/// </summary>
public class TestStringAsset : Singleton<TestStringAsset>
{
	/// <summary>
	/// Index 0 is a self entry, and indices 1 to 7 hold the seven character names.
	/// </summary>
	public string[] IdolName =
	{
		"自分？",
		"一色 響",
		"藤村 伊織",
		"皇 蒼晴",
		"如月 日向",
		"神堂 タクト",
		"水無瀬 天音",
		"城ケ崎 昴",
	};
	
	public string[] MusicName =
	{
		"ふわふわ時間",
		"Cagayake!GIRLS",
		"GO! GO! MANIAC",
	};
	
	public string[] IdolComment_0 =
	{
		"俺だ！\n貰えるもんはなんでも貰うぜ。",
		"なんだよ。\nなんだって良いんだぜ？",
		"渡したいものがあるって？\n気が利くぜ！"
	};
	
	public string[] IdolComment_1 =
	{
		"今日の練習すっげー疲れた……\nなんか甘いモン、食いたいんだけど。",
		"おいおい、どっか行くの？\nもしかして買ってきてくれんの？",
		"買ってきた？\nまぁ入んなよ。"
	};
	
	public string[] IdolComment_2 =
	{
		"俺だが？\n時計なら貰ってやってもいいが？",
		"また会いにきてくれよ。\n待ってるからさ。",
		"ありがとう。来てくれて嬉しいよ。\nそれで時計は？"
	};

	//劇場立ち絵の画面上端　お手紙メッセージ

	//全クラス共通
	public string[] TheaterIdolMessage_0_Cmn =
	{
		"来てくれてありがとう！\n明日も来てくれるかな？",
		"今日は絶好調なんだ\n目を離すなよ？",
		"髪形を変えてみたんだ\n恰好良いだろう？",
		"たまには楽屋にも\n会いにこいよ",
		"最近出番が少ないな\n気のせいか？",
	};

	//篠原 響　アバター性格レア入手
	public string[] TheaterIdolMessage_0_Avator =
	{
		"そこのスタンドライト\n俺がデザインしたんだ",
	};
	
	//篠原 響　楽曲Ｓランク取得
	public string[] TheaterIdolMessage_0_SRank =
	{
		"最高のステージだった\nそう思うだろ？",
	};
	
	//篠原 響　楽曲フルコンボ取得
	public string[] TheaterIdolMessage_0_FullCombo =
	{
		"今回のステージは\nリズムを掴めたぜ",
	};
	
	//篠原 響　楽曲Ｗパーフェクト取得
	public string[] TheaterIdolMessage_0_Perfect =
	{
		"完璧だったな\n最高の気分だ・・・",
	};
	
	//篠原 響　劇場ランクアップ
	public string[] TheaterIdolMessage_0_TRankUp =
	{
		"お客が増えてきたな\nこの調子でいこうぜ",
	};
	
	//篠原 響　主人公好感度アップ
	public string[] TheaterIdolMessage_0_LoveUp =
	{
		"恥ずかしいな・・・\nお前に見られてると",
	};
	
	//篠原 響　ＳＲカード入手
	public string[] TheaterIdolMessage_0_SRGet =
	{
		"良いメンバーが\n入ったんじゃないか？",
	};
	
	//篠原 響　未読の「公演情報」
	public string[] TheaterIdolMessage_0_Info =
	{
		"新しいお知らせが\n入ってるみたいだぜ？",
	};
	
	//篠原 響　フレンド申請が来ている時
	public string[] TheaterIdolMessage_0_Friend =
	{
		"お前と友達に\nなりたいヤツが来てるぜ",
	};
	
	/// <summary>
	/// Sets 0 to 2 map to the three IdolComment arrays and any other set id returns null. A comment
	/// index outside 0 to 2 throws IndexOutOfRangeException.
	/// </summary>
	public string GetIdolComment(int idolId_,int cmtId_)
	{
		switch(idolId_)
		{
		case 0:
			return IdolComment_0[cmtId_];
		case 1:
			return IdolComment_1[cmtId_];
		case 2:
			return IdolComment_2[cmtId_];
		default:
			return null;
		}
	}

	/// <summary>
	/// The result always holds fourteen strings: first the nine event messages in fixed order, each
	/// from index 0 of its one-element array, then all five common ones. Being an ArrayList, it
	/// returns items as object, so they need a cast.
	/// </summary>
	public System.Collections.ArrayList GetTheaterIdolMessage(int idolNo_)
	{
		System.Collections.ArrayList list = new System.Collections.ArrayList();
		list.Add(TheaterIdolMessage_0_Avator[0]);
		list.Add(TheaterIdolMessage_0_SRank[0]);
		list.Add(TheaterIdolMessage_0_FullCombo[0]);
		list.Add(TheaterIdolMessage_0_Perfect[0]);
		list.Add(TheaterIdolMessage_0_TRankUp[0]);
		list.Add(TheaterIdolMessage_0_LoveUp[0]);
		list.Add(TheaterIdolMessage_0_SRGet[0]);
		list.Add(TheaterIdolMessage_0_Info[0]);
		list.Add(TheaterIdolMessage_0_Friend[0]);
		// The bound 5 matches the length of TheaterIdolMessage_0_Cmn; shortening that array would
		// make this loop throw.
		for(int i=0; i<5; i++)
		{
			list.Add(TheaterIdolMessage_0_Cmn[i]);
		}
		return list;
	}
}
