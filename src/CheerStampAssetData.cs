/*
 * Plain data holder for a stamp master ID and three name strings.
 */
using UnityEngine;

public class CheerStampAssetData {

	public int mst_id;
	public string name;
	public string asset_name;
	public string se_name;

	public CheerStampAssetData()
	{
	}
}
