/*
 * One item-shop product: sale, buy and trade kinds, price, trade count, bundled assets, texts,
 * date strings and image.
 */
using System.Collections.Generic;

public class ItemShopData {
    
    public enum SALE_TYPE{
        NONE = 0,
        SALE,
    }

    public enum BUY_TYPE{
        FREE = 0,
        PREMIERE,
    }

    public enum TRADE_TYPE {
        NO_RIMIT = 0,
        MONTH,          //1ヶ月
        PERIOD,
    }

    public int id;
    /// <summary>
    /// sale_type, buy_type and trade_type are plain ints; compare them against the enums above by
    /// casting.
    /// </summary>
    public int sale_type;
    public int buy_type;
    public int price;
	public int trade_type;
	public int tradeNum;
    public List<AssetData.Asset> asset;
    public string lineup_text;
    public string detail_text;
    public string startDate;
    public string endDate;
    public string img;
}
