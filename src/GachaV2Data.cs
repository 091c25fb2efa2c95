/// <summary>
/// ガチャ2データ.
/// </summary>
public class GachaV2Data {

	public GachaV2Data()
	{
	}


}
