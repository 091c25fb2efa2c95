public partial class MasterData {

    /// <summary>
    /// One asset definition row with plain public fields and no behavior. It derives from nothing,
    /// so it has no GetMasterKey.
    /// </summary>
    public class AssetMst {
        /**
         * 1: asset_id;
        */
        public int asset_id;
        public int type;
        public int count_group;
        public string name;
        public string internal_name;
        public string description;
        public string image;
        public int value;
        public int max_count;
        public string unit;
        public int priority;
        public bool list_used_flg;
    }
}
