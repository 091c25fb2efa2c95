/// <summary>
/// Builds three login bonus records in a fixed order: a continuous bonus, a beginner campaign bonus
/// and a birthday bonus. Each record copies one of the private reward arrays into a new item list
/// and pairs it with a completion reward, except the birthday record, which gets none. Two of the
/// records draw their character id at random on each call, so results can differ between calls.
/// </summary>
public class NoHostLoginBonusData : Singleton<NoHostLoginBonusData>
{
	private AssetData.Asset[] continuousBonusList =
	{
		new AssetData.Asset(0, AssetData.TYPE.MONEY, 0, 1, "夢石"),
		new AssetData.Asset(0, AssetData.TYPE.LOVELY, 0, 10, "恋愛pt"),
		new AssetData.Asset(0, AssetData.TYPE.EMOTIONAL, 0, 200, "EP"),
		new AssetData.Asset(0, AssetData.TYPE.GACHA, 0, 500, "ガチャpt"),
		new AssetData.Asset(0, AssetData.TYPE.MONEY, 0, 1, "夢石"),
		new AssetData.Asset(0, AssetData.TYPE.EMOTIONAL, 0, 500, "EP"),
		new AssetData.Asset(0, AssetData.TYPE.GACHA, 0, 1000, "ガチャpt"),
	};

	private AssetData.Asset continuousCompleteBonus =
		new AssetData.Asset(0, AssetData.TYPE.CARD, 29004, 1, string.Empty);

	private AssetData.Asset[] eventBonusList =
	{
		new AssetData.Asset(0, AssetData.TYPE.MONEY, 0, 1, "夢石"),
		new AssetData.Asset(0, AssetData.TYPE.EMOTIONAL, 0, 500, "EP"),
		new AssetData.Asset(0, AssetData.TYPE.MONEY, 0, 1, "夢石"),
		new AssetData.Asset(0, AssetData.TYPE.LOVELY, 0, 10, "恋愛pt"),
		new AssetData.Asset(0, AssetData.TYPE.MONEY, 0, 1, "夢石"),
		new AssetData.Asset(0, AssetData.TYPE.EMOTIONAL, 0, 1000, "EP"),
		new AssetData.Asset(0, AssetData.TYPE.MONEY, 0, 1, "夢石"),
	};

	private AssetData.Asset eventCompleteBonus =
		new AssetData.Asset(0, AssetData.TYPE.CARD, 39004, 1, string.Empty);

	/// <summary>
	/// It has only two entries, so the birthday item list is shorter than the seven-item lists of
	/// the other records.
	/// </summary>
	private AssetData.Asset[] birthdayBonusList =
	{
		new AssetData.Asset(0, AssetData.TYPE.LOVELY, 0, 100, "恋愛pt"),
		new AssetData.Asset(0, AssetData.TYPE.CARD, 39004, 1, "UR鈴木喪歩男"),
	};

	public System.Collections.Generic.List<PlayerData.LoginBonusInfo> GetData()
	{
		var list = new System.Collections.Generic.List<PlayerData.LoginBonusInfo>();
		
		PlayerData.LoginBonusInfo info = new PlayerData.LoginBonusInfo();
		info.bonusType = PlayerData.LOGIN_BONUS_TYPE.CONTINUOUS;
		// With int arguments, UnityEngine.Random.Range excludes the upper bound, so the id is 1 to
		// 7.
		info.charaId = UnityEngine.Random.Range(1,8);
		info.getIdx = 1;
		info.text = "[000000]今日のログインボーナスは[FF0000]恋愛度10pt[000000]だったな。\nえーっと、次のログインボーナスは[FF0000]EP10pt[000000]らしいぜ。";
		info.itemList = new System.Collections.Generic.List<AssetData.Asset>();
		// The element-by-element copy gives this record its own list, so changes to itemList do
		// not resize or reorder continuousBonusList.
		for(int i=0; i < continuousBonusList.Length; i++)
		{
			info.itemList.Add(continuousBonusList[i]);
		}
		info.completeBonus = continuousCompleteBonus;
		list.Add(info);
		
		PlayerData.LoginBonusInfo info2 = new PlayerData.LoginBonusInfo();
		info2.bonusType = PlayerData.LOGIN_BONUS_TYPE.BEGINER;
		// This is zero, unlike the random 1 to 7 of the other two records.
		info2.charaId = 0;
		info2.getIdx = 1;
		info2.text = "初心者応援ログインキャンペーンの終了まであと[FF0000]30[FFFFFF]日。\n次は[FF0000]夢石1個[FFFFFF]がもらえるよ！";
		info2.itemList = new System.Collections.Generic.List<AssetData.Asset>();
		for(int i=0; i < eventBonusList.Length; i++)
		{
			info2.itemList.Add(eventBonusList[i]);
		}
		info2.completeBonus = eventCompleteBonus;
		list.Add(info2);

		PlayerData.LoginBonusInfo info3 = new PlayerData.LoginBonusInfo();
		info3.bonusType = PlayerData.LOGIN_BONUS_TYPE.BIRTHDAY;
		info3.charaId = UnityEngine.Random.Range(1,8);
		// The birthday record starts at index 0, while the other two use 1.
		info3.getIdx = 0;
		info3.text = "今日は鈴木喪歩男くんの誕生日です！お祝いとして本日ログインしてくれた\nあなたに[FF0000]恋愛度10pt[FFFFFF]と[FF0000]UR鈴木喪歩男[FFFFFF]をプレゼントいたします！";
		info3.itemList = new System.Collections.Generic.List<AssetData.Asset>();
		for(int i=0; i < birthdayBonusList.Length; i++)
		{
			info3.itemList.Add(birthdayBonusList[i]);
		}
		// There is no completion reward, so anything reading completeBonus on this record gets
		// null.
		info3.completeBonus = null;
		list.Add(info3);

		return list;
	}
}
