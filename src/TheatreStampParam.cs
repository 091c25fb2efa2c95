/*
 * Holds one cheer stamp's master data and builds a HashGeneric keyed by master id from a
 * CheerStampAssetData list. Prefab and icon asset names are derived from assetName, and
 * GetTestList gives a one-entry hash.
 */
using System.Collections.Generic;

/// <summary>
/// 劇中使用するキャラスタンプのパラメータ.
/// </summary>
public class TheatreStampParam {
  #region field
  public int mstId;
  public string name;
  public string assetName;
  public string seName;
  #endregion

  public string PrefabName {
    // For example, "stamp_heart" gives "stamp_heart_prefab", the asset loaded when a stamp is
    // placed.
    get { return assetName + "_prefab"; }
  }

  #region static method

  public static HashGeneric CreateHash(List<CheerStampAssetData> list_) {
    HashGeneric stampHash = new HashGeneric();

    foreach (CheerStampAssetData data in list_) {
      TheatreStampParam param = new TheatreStampParam();
      param.mstId = data.mst_id;
      param.name = data.name;
      param.assetName = data.asset_name;
      param.seName = data.se_name;
      stampHash.Add(param.mstId, param);
    }

    return stampHash;
  }

  public string IconName {
    // For example, "stamp_heart" gives "icon_stamp_heart", the texture shown in the selection row.
    get { return "icon_" + assetName; }
  }
  #endregion

  #region for test
  /// <summary>
  /// Builds a hash holding one stamp, id 1, with no name set.
  /// </summary>
  public static HashGeneric GetTestList() {
    HashGeneric stampHash = new HashGeneric();

    // ハート
    TheatreStampParam param = new TheatreStampParam();
    param.mstId = 1;
    param.assetName = "stamp_heart";
    param.seName = "yt_01";
    stampHash.Add(param.mstId, param);

    return stampHash;
  }
  #endregion
}
