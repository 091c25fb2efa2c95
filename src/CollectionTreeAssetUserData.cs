/// <summary>
/// User-side record carrying a collection asset master ID.
/// </summary>
public class CollectionTreeAssetUserData
{
	public long collection_asset_mst_id;
	public CollectionTreeAssetUserData()
	{
	}

}
