/*
 * Holds one quest group as received data: its texts, the completion reward, and the list of
 * quests, each with a scene, a clear flag and a reward-claimed flag.
 */
using System.Collections.Generic;

public class RewardQuestData {

	public enum SCENE_ID{
		INVALID = 0,
		THEATRE = 1,
		BACKSTAGE,
		MUSICAL,
		STORY,
		CAST,
		GACHA,
		SHOP,
		MAX,
	}

	public class RewardQuestStatus{
		
		public int mst_id;					// クエストID
		public string title;				// タイトル
		public string target;				// ターゲットラベル
		public int scene_id;				// シーンID
		public bool is_clear;				// クリア状態
		public bool is_get;					// 報酬状態
		public AssetData.Asset reward;		// 報酬アセット

		/// <summary>
		/// Casts the raw int without checking, so an unlisted number yields an unnamed SCENE_ID
		/// value; THEATRE is 1, and the rest count up to SHOP 7 and MAX 8.
		/// </summary>
		public SCENE_ID SceneId{
			get{ return (SCENE_ID)scene_id; }
		}
	}

	public int manager_mst_id;					// マネージャーID
	public string name;							// クエスト群名
	public string sub_name;						// クエスト群サブネーム
	public string flavor_text;					// クエスト群説明文
	public bool is_next_quest;					// 次のクエストフラグ
	public string next_flavor_text;				// 次のクエスト開放文
	public AssetData.Asset complete_reward;		// クエスト群コンプ報酬
	public List<RewardQuestStatus> status_list;	// クエスト一覧
}
