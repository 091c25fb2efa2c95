/// <summary>
/// Serves a fixed two-entry banner table as a fresh list on each call.
/// </summary>
public class NoHostBannerData : Singleton<NoHostBannerData>
{
	private static PlayerData.BannerInfo[] DataTable =
	{
		new PlayerData.BannerInfo("my_dummy_banner", 1),
		new PlayerData.BannerInfo("my_dummy_banner", 3),
	};

	public System.Collections.Generic.List<PlayerData.BannerInfo> GetDataTableList()
	{
		// Each call gets a new list, so adding to or removing from it leaves DataTable untouched.
		var list = new System.Collections.Generic.List<PlayerData.BannerInfo>();
		for (int i=0; i<DataTable.Length; i++)
		{
			list.Add(DataTable[i]);
		}
		return list;
	}
}
