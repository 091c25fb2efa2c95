/*
 * Turns Hashtables of decoded item-catalog JSON into typed purchase-item objects. Each constructor
 * reads only the keys that are present, so absent fields keep their defaults of 0 or null. Numbers
 * are parsed from ToString, so a present but non-numeric value throws. PurchaseItemTypeData builds
 * one PurchaseDiscountTypeData for each entry of its discount_assets list.
 */
using UnityEngine;
using System.Collections;

/**
*	PurchaseDiscountTypeData
* 各アセットのディスカウント個数データ
*/
public class PurchaseDiscountTypeData {
	public int			asset_type_id;
	public int 			asset_id;
	public int			asset_count;
	
	
	/**
	*	コンストラクタ.
	*/
	public PurchaseDiscountTypeData(Hashtable hash)
	{
		// The hash must be non-null. Missing keys leave the field at 0.
		if (hash.ContainsKey("asset_type_id")) asset_type_id	= int.Parse(hash["asset_type_id"].ToString());
		if (hash.ContainsKey("asset_id")) asset_id		= int.Parse(hash["asset_id"].ToString());
		if (hash.ContainsKey("asset_count")) asset_count	= int.Parse(hash["asset_count"].ToString());
	}
}

/**
* PurchaseItemTypeData 
* 各アセットの個数データ
*/
public class PurchaseItemTypeData {
	public int			purchase_item_data_id;
	public string		name;
	public string		unityasset;
	public float		price;
	public string 		item_identifier;

	public int			asset_type_id;
	public int 			asset_id;
	public int			asset_count;

	public string		effective_from;
	public string		effective_to;
	
	/// <summary>
	/// Stays null when the key is absent, and is an empty array when the list is empty.
	/// </summary>
	public PurchaseDiscountTypeData[] discount_assets;
	
	public int			purchase_campain_id;
    public int			purchase_campain_sale_count;
    public int			purchase_campain_user_sale_count;

	/**
	*	コンストラクタ.
	*/
	public PurchaseItemTypeData(Hashtable hash)
	{
		if (hash.ContainsKey("purchase_item_data_id")) purchase_item_data_id	= int.Parse(hash["purchase_item_data_id"].ToString());
		if (hash.ContainsKey("name")) name	= hash["name"].ToString();
		if (hash.ContainsKey("unityasset")) unityasset	= hash["unityasset"].ToString();
		
		if (hash.ContainsKey("price")) price = float.Parse(hash["price"].ToString());		
		if (hash.ContainsKey("item_identifier")) item_identifier = hash["item_identifier"].ToString();
		
		if (hash.ContainsKey("asset_type_id")) asset_type_id = int.Parse(hash["asset_type_id"].ToString());
		if (hash.ContainsKey("asset_id")) asset_id = int.Parse(hash["asset_id"].ToString());
		if (hash.ContainsKey("asset_count")) asset_count = int.Parse(hash["asset_count"].ToString());
		
		if (hash.ContainsKey("effective_from")) effective_from = hash["effective_from"].ToString();
		if (hash.ContainsKey("effective_to")) effective_to = hash["effective_to"].ToString();
		
		//discount_assets
		ArrayList	discountList = null;
		// The value must be an ArrayList, or the cast throws InvalidCastException.
		if (hash.ContainsKey("discount_assets")) discountList = (ArrayList)hash["discount_assets"];
		
		if(discountList != null){
			// The array is sized to the list, so two entries give length 2. Each element must cast
			// to Hashtable.
			discount_assets = new PurchaseDiscountTypeData[discountList.Count];
			for(int idx = 0; idx < discountList.Count; idx++)
			{
				this.discount_assets[idx] 	= new PurchaseDiscountTypeData((Hashtable)discountList[idx]);
			}
		}
		
		//campain_assets
		if (hash.ContainsKey("purchase_campain_id")) purchase_campain_id = int.Parse(hash["purchase_campain_id"].ToString());
		// Sale counts are read only for a positive campaign id. If the id is 0 or absent, both
		// counts stay 0 even when their keys exist.
		if (purchase_campain_id > 0) {
			if (hash.ContainsKey("purchase_campain_sale_count")) purchase_campain_sale_count = int.Parse(hash["purchase_campain_sale_count"].ToString());
			if (hash.ContainsKey("purchase_campain_user_sale_count")) purchase_campain_user_sale_count = int.Parse(hash["purchase_campain_user_sale_count"].ToString());
		}
	}
	
}
