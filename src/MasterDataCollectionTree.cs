/// <summary>
/// アセット帳マスター構造体
/// </summary>

public partial class MasterData
{

	/// <summary>
	/// コレクションのマスターデータ構造体
	/// </summary>
	public class CollectionTreeMst
	{
		/***
		 * 1: name = "collection_tree_mst_id"		,type = "int8"	,key = "1"		,null_enable = "2"	,description = "シーケンス型のため自動採番";
		 * 2: name = "tree_index"					,type = "int4"	,key = "2"		,null_enable = "2"	,description = "ツリーのページ";
		 * 3: name = "line_child_up"				,type = "int4"	,key = ""		,null_enable = "2"	,description = "線が子アセットとの上につながっているか";
		 * 4: name = "line_child_right"				,type = "int4"	,key = ""		,null_enable = "2"	,description = "線が子アセットとの右につながっているか";
		 * 5: name = "line_child_down"				,type = "int4"	,key = ""		,null_enable = "2"	,description = "線が子アセットとの下につながっているか";
		 * 6: name = "line_parent_up"				,type = "int4"	,key = ""		,null_enable = "2"	,description = "線が親アセットの上につながっているか";
		 * 7: name = "line_parent_left"				,type = "int4"	,key = ""		,null_enable = "2"	,description = "線が親アセットの左につながっているか";
		 * 8: name = "line_parent_down"				,type = "int4"	,key = ""		,null_enable = "2"	,description = "線が親アセットの下につながっているか";
		 * 9: name = "parent_up"					,type = "int4"	,key = ""		,null_enable = "2"	,description = "分岐しているか";
		 * 10: name = "parent_left"					,type = "int8"	,key = ""		,null_enable = "2"	,description = "分岐が上にあるか";
		 * 11: name = "parent_down"					,type = "int8"	,key = ""		,null_enable = "2"	,description = "分岐が下にあるか";
		 * 12: name = "group_id"					,type = "int8"	,key = ""		,null_enable = "2"	,description = "グループID";
		 * 13: name = "group_id_index"				,type = "int8"	,key = ""		,null_enable = "2"	,description = "グループ表示順";
		 * 14: name = "disp_type"					,type = "int4"	,key = ""		,null_enable = "2"	,description = "表示タイプ";
		 * 15: name = "main_lock_type"				,type = "int4"	,key = ""		,null_enable = "2"	,description = "メインストーリー解放タイプ";
		 * 16: name = "main_lock_value"				,type = "char(10)",key = ""		,null_enable = "2"	,description = "メインストーリー解放パラメータ";
		 * 17: name = "drama_lock_type"				,type = "int4"	,key = ""		,null_enable = "2"	,description = "ドラマ解放タイプ";
		 * 18: name = "drama_lock_charactor_id"		,type = "int8"	,key = ""		,null_enable = "2"	,description = "キャラクターID";
		 * 19: name = "drama_lock_num"				,type = "int8"	,key = ""		,null_enable = "2"	,description = "ドラマ解放パラメータ";
		 * 20: name = "key_lock_type_id_1"			,type = "int8"	,key = ""		,null_enable = "2"	,description = "難易度タイプ等（解放条件1）";
		 * 21: name = "key_lock_id_1"				,type = "int8"	,key = ""		,null_enable = "2"	,description = "ストーリー等（解放条件1）";
		 * 22: name = "key_lock_num_1"				,type = "int4"	,key = ""		,null_enable = "2"	,description = "条件を満たす鍵の数（解放条件1）。";
		 * 23: name = "key_lock_type_id_1_2"		,type = "int8"	,key = ""		,null_enable = "2"	,description = "難易度タイプ等（解放条件1'）。";
		 * 24: name = "key_lock_id_1_2	"			,type = "int8"	,key = ""		,null_enable = "2"	,description = "ストーリー等（解放条件1'）。";
		 * 25: name = "key_lock_num_1_2"			,type = "int4"	,key = ""		,null_enable = "2"	,description = "条件を満たす鍵の数（解放条件1'）。";
		 * 26: name = "key_lock_type_id_2"			,type = "int8"	,key = ""		,null_enable = "2"	,description = "難易度タイプ等（解放条件2）";
		 * 27: name = "key_lock_id_2"				,type = "int8"	,key = ""		,null_enable = "2"	,description = "ストーリー等（解放条件2）";
		 * 28: name = "key_lock_num_2"				,type = "int4"	,key = ""		,null_enable = "2"	,description = "条件を満たす鍵の数（解放条件2）。";
		 * 29: name = "key_lock_type_id_2_2"		,type = "int8"	,key = ""		,null_enable = "2"	,description = "難易度タイプ等（解放条件2'）";
		 * 30: name = "key_lock_id_2_2"				,type = "int8"	,key = ""		,null_enable = "2"	,description = "ストーリー等（解放条件2'）。";
		 * 31: name = "key_lock_num_2_2"			,type = "int4"	,key = ""		,null_enable = "2"	,description = "条件を満たす鍵の数（解放条件2'）。";
		 * 32: name = "collection_asset_mst_id"		,type = "int8"	,key = "21"		,null_enable = "2"	,description = "アセットMST";
		 * */

		public long collection_tree_mst_id;
		public int tree_index;
		public int line_child_up;
		public int line_child_right;
		public int line_child_down;
		public int line_parent_up;
		public int line_parent_left;
		public int line_parent_down;
		public int parent_up;
		public int parent_left;
		public int parent_down;
		public int group_id;
		public int group_id_index;
		public int disp_type;
		public int main_lock_type;
		/// <summary>
		/// Stored as an int even though the column is char(10), so only numeric values load.
		/// </summary>
		public int main_lock_value;
		public int drama_lock_type;
		public int drama_lock_charactor_id;
		public int drama_lock_num;
		/// <summary>
		/// Three key-lock conditions, each a (type, id, count) triple.
		/// </summary>
		public int key_lock_type_id_1;
		public int key_lock_id_1;
		public int key_lock_num_1;
        public int key_lock_type_id_2;
        public int key_lock_id_2;
        public int key_lock_num_2;
        public int key_lock_type_id_3;
        public int key_lock_id_3;
        public int key_lock_num_3;
        /// <summary>
        /// Links to CollectionTreeAssetMst.collection_asset_mst_id, which is a long.
        /// </summary>
        public int collection_asset_mst_id;
    }

	/// <summary>
	/// コレクションアセットのマスターデータ構造体
	/// </summary>
	public class CollectionTreeAssetMst
	{
		/***
		 * 24: name = "collection_asset_mst_id"	,type = "int8"	,key = "1"	,null_enable = "2"	,description = "シーケンス型のため自動採番";
		 * 25: name = "type"					,type = "int4"	,key = ""	,null_enable = "2"	,description = "アセットの種類。コレクションのマスターの表示タイプに対応";
		 * 26: name = "title"					,type = "char"	,key = ""	,null_enable = "2"	,description = "タイトル";
		 * 27: name = "contents1"				,type = "char"	,key = ""	,null_enable = "2"	,description = "負の効果のリスト";
		 * 28: name = "contents2"				,type = "char"	,key = ""	,null_enable = "2"	,description = "正の効果のリスト";
		 * 29: name = "asset_name"				,type = "char"	,key = ""	,null_enable = "2"	,description = "アセット名";
		 * */

		public long collection_asset_mst_id;
		public int type;
		public string title;
		public string contents1;
		public string contents2;
		public string asset_name;

        public CollectionTreeAssetMst(){}
        /// <summary>
        /// Field-by-field copy. The strings are shared, which is harmless because strings are
        /// immutable; a null src throws.
        /// </summary>
        public CollectionTreeAssetMst(MasterData.CollectionTreeAssetMst src)
        {
            collection_asset_mst_id = src.collection_asset_mst_id;
            type = src.type;
            title = src.title;
            contents1 = src.contents1;
            contents2 = src.contents2;
            asset_name = src.asset_name;
        }
	}
}
