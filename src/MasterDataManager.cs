using UnityEngine;

public partial class MasterData {
	/// <summary>
	/// One entry of the version list. IsNotUpdate is not part of the row layout described in the
	/// other master comments and is set separately.
	/// </summary>
	public class VersionMaster {
		public int id;
		public string name;
		public int revision;
		public bool IsNotUpdate;

		//取得時にセットするフィールドは増やして良いけど、loader下手に触んないで！！
		
	}

	/// <summary>
	/// The type column holds TYPE values as a plain int.
	/// </summary>
	public class NgWord {
		public enum TYPE {
			NONE = 0,

			NAME = 1,

		}

		public int id;
		public string word;
		public int type;
	}

	/// <summary>
	/// show_priority gives the display order, and theatre_skill_mst_id links to the avatar skill.
	/// </summary>
	public class SeriesMst {

		/**
		 * 1: name="SERIES_MST_ID"			type="int4"    key="1"  null_enable="2" description="シリーズID"
		 * 2: name="NAME"					type="char"    key="2"  null_enable="2" description="作品名";
		 * 3: name="BONUS_POSITION"			type="int4"    key="4"  null_enable="2" description="ボーナス加算対象位置";
		 * 4: name="THEATRE_SKILL_MST_ID"	type="int4"    key="""  null_enable="2" description="アバタースキルID";
		 * 5: name="SHOW_PRIORITY"			type="int4"    key="3"  null_enable="2" description="順番";
		 */
		public int series_mst_id;
		public string name;
		public int bonus_position;
		public int theatre_skill_mst_id;
		public int show_priority;
	}
}
