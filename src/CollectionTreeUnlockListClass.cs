/*
 * Holds a list of collection asset master IDs.
 */
using System.Collections.Generic;
public class CollectionTreeUnlockListClass {
	public List<long> collection_asset_mst_id;
	public CollectionTreeUnlockListClass()
	{
	}
}
