/// <summary>
/// One goods-shop entry: ID, price, trade count, asset, date strings and image.
/// </summary>
public class GoodsShopData {
    public int id;
    public int price;
    public int tradeNum;
    public AssetData.Asset asset;
    public string startDate;
    public string endDate;

    public string img;
}
