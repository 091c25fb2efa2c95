/*
 * Stores a theatre layout as item ids for the stage, wall, floor, chair and a set of interior
 * slots, and converts those ids into positions within the matching lists kept on the UserStatus
 * singleton. The own-list and friend-list properties read different lists but share one rule. A
 * null list gives 0 (or -1 for every interior slot), and an id that is not found gives -1. Setting
 * resets an object to empty values, while the constructor, Clone and Copy each allocate a fresh
 * interior array so two decks never share one.
 */
using System;
using System.Collections.Generic;


public class TheatreDeckData {
	public int stageId;
	public int wallId;
	public int floorId;
	public int chairId;
	public int[] interiorId;
	
	public class SkillBonus {
		public float[] skill;
		public float[] series;
	}

	public TheatreDeckData() {

	}

	/// <summary>
	/// interiorId_ is copied element by element, so later changes to the caller's array do not
	/// affect this deck; a null array throws when Length is read.
	/// </summary>
	public TheatreDeckData(Int32 stageId_, Int32 wallId_, Int32 floorId_, Int32 chairId_, Int32[] interiorId_) { 
		this.stageId = stageId_;
		this.wallId = wallId_;
		this.floorId = floorId_;
		this.chairId = chairId_;
		this.interiorId = new Int32[interiorId_.Length];
		for (int i = 0; i < interiorId_.Length; ++i) {
			this.interiorId[i] = interiorId_[i];
		}
	}

	// ステージIDからリスト内位置を返す
	public Int32 stageIdx{
		// Linear search by id; e.g. stageList ids [10, 20, 30] with stageId 20 return 1. A null
		// list returns 0, which looks the same as a match at the first position.
		get{
			List<AvatarData> stageAvatar = Singleton<UserStatus>.GetInstance().stageList;
			if(stageAvatar == null)
				return 0;
			foreach (AvatarData v in stageAvatar) { 
				if (v.id == this.stageId) {
					return stageAvatar.IndexOf(v);
				}
			}
			return -1;
		}
	}

	// 壁IDからリスト内位置を返す
	public Int32 wallIdx{
		get{
			List<AvatarData> wallAvatar = Singleton<UserStatus>.GetInstance().wallList;
			if(wallAvatar == null)
				return 0;
			foreach (AvatarData v in wallAvatar) {
				if (v.id == this.wallId) {
					return wallAvatar.IndexOf(v);
				}
			}
			return -1;
		}
	}

	// 床IDからリスト内位置を返す
	public Int32 floorIdx{
		get{
			List<AvatarData> floorAvatar = Singleton<UserStatus>.GetInstance().floorList;
			if(floorAvatar == null)
				return 0;
			foreach (AvatarData v in floorAvatar) {
				if (v.id == this.floorId) {
					return floorAvatar.IndexOf(v);
				}
			}
			return -1;
		}
	}

	// 椅子IDからリスト内位置を返す
	public Int32 chairIdx{
		get{
			List<AvatarData> chairAvatar = Singleton<UserStatus>.GetInstance().chairList;
			if(chairAvatar == null)
				return 0;
			foreach (AvatarData v in chairAvatar) {
				if (v.id == this.chairId) {
					return chairAvatar.IndexOf(v);
				}
			}
			return -1;
		}
	}

	// インテリアIDからリスト内位置を返す
	public Int32[] interiorIdx{
		get{
			List<AvatarData> interiorAvatar = Singleton<UserStatus>.GetInstance().interiorList;
			// Entries with id 0 or not found in the list are -1; an id with no match keeps
			// the default -1.
			Int32[] intOut = new Int32[this.interiorId.Length];
			for(int i = 0; i < intOut.Length; i++) {
				intOut[i] = -1;
			}
			// Unlike the single-id properties, a null list gives -1 for every slot rather than 0.
			if(interiorAvatar == null) {
				for(int i = 0; i < this.interiorId.Length; i++) {
					intOut[i] = -1;
				}
				return intOut;
			}
			for(int i = 0;i < this.interiorId.Length;i++) {
				if(this.interiorId[i] == 0) {
					intOut[i] = -1;
					continue;
				}
				foreach(AvatarData v in interiorAvatar) {
					if(v.id == this.interiorId[i]) {
						// Worked example: interiorId [0, 40, 99] against list ids [40, 50] gives
						// [-1, 0, -1].
						intOut[i] = interiorAvatar.IndexOf(v);
						break;
					}
				}
			}
			return intOut;
		}
	}

	// フレンドステージIDからリスト内位置を返す
	public Int32 friendStageIdx{
		// Same search as stageIdx, but against friendStageList, still using this deck's stageId.
		get{
			List<AvatarData> stageAvatar = Singleton<UserStatus>.GetInstance().friendStageList;
			if(stageAvatar == null)
				return 0;
			foreach (AvatarData v in stageAvatar) { 
				if (v.id == this.stageId) {
					return stageAvatar.IndexOf(v);
				}
			}
			return -1;
		}
	}

	// フレンド壁IDからリスト内位置を返す
	public Int32 friendWallIdx{
		get{
			List<AvatarData> wallAvatar = Singleton<UserStatus>.GetInstance().friendWallList;
			if(wallAvatar == null)
				return 0;
			foreach (AvatarData v in wallAvatar) {
				if (v.id == this.wallId) {
					return wallAvatar.IndexOf(v);
				}
			}
			return -1;
		}
	}

	// フレンド床IDからリスト内位置を返す
	public Int32 friendFloorIdx{
		get{
			List<AvatarData> floorAvatar = Singleton<UserStatus>.GetInstance().friendFloorList;
			if(floorAvatar == null)
				return 0;
			foreach (AvatarData v in floorAvatar) {
				if (v.id == this.floorId) {
					return floorAvatar.IndexOf(v);
				}
			}
			return -1;
		}
	}

	// フレンド椅子IDからリスト内位置を返す
	public Int32 friendChairIdx{
		get{
			List<AvatarData> chairAvatar = Singleton<UserStatus>.GetInstance().friendChairList;
			if(chairAvatar == null)
				return 0;
			foreach (AvatarData v in chairAvatar) {
				if (v.id == this.chairId) {
					return chairAvatar.IndexOf(v);
				}
			}
			return -1;
		}
	}

	// フレンドインテリアIDからリスト内位置を返す
	public Int32[] friendInteriorIdx{
		get{
			// Mirrors interiorIdx against friendInteriorList: a slot with id 0, an id not found
			// and a null list all give -1.
			List<AvatarData> interiorAvatar = Singleton<UserStatus>.GetInstance().friendInteriorList;
			Int32[] intOut = new Int32[this.interiorId.Length];
			for(int i = 0; i < intOut.Length; i++) {
				intOut[i] = -1;
			}
			if(interiorAvatar == null) {
				for(int i = 0; i < this.interiorId.Length; i++) {
					intOut[i] = -1;
				}
				return intOut;
			}
			for(int i = 0;i < this.interiorId.Length;i++) {
				if(this.interiorId[i] == 0) {
					intOut[i] = -1;
					continue;
				}
				foreach(AvatarData v in interiorAvatar) {
					if(v.id == this.interiorId[i]) {
						intOut[i] = interiorAvatar.IndexOf(v);
						break;
					}
				}
			}
			return intOut;
		}
	}

	// 初期化していないTheatreDeckデータを初期化する
	public void Setting() {
		// The scalar ids reset to 0 while all 12 interior slots become -1; those slots then come
		// out of interiorIdx as -1 unless the list holds an entry with id -1.
		this.stageId = 0;
		this.wallId = 0;
		this.floorId = 0;
		this.chairId = 0;
		this.interiorId = new Int32[12];
		for(int i = 0;i < this.interiorId.Length;i++) {
			this.interiorId[i] = -1;
		}
	}

	// TheatreDeckDataをCloneして返す
	public TheatreDeckData Clone() {
		// Deep-copies the interior array, which requires interiorId to be non-null.
		TheatreDeckData clone = new TheatreDeckData();
		clone.stageId = this.stageId;
		clone.wallId = this.wallId;
		clone.floorId = this.floorId;
		clone.chairId = this.chairId;
		clone.interiorId = new Int32[this.interiorId.Length];
		for(int i = 0; i < this.interiorId.Length;i++) {
			clone.interiorId[i] = this.interiorId[i];
		}
		return clone;
	}

	// 指定されたTheatreDeckDataをこのTheatreDataにコピーする
	public void Copy(TheatreDeckData data_) {
		// Overwrites every field from data_ and allocates a new interior array of data_'s length,
		// so its size may differ from the previous array.
		this.stageId = data_.stageId;
		this.wallId = data_.wallId;
		this.floorId = data_.floorId;
		this.chairId = data_.chairId;
		this.interiorId = new int[data_.interiorId.Length];
		for(int i = 0; i < data_.interiorId.Length;i++) {
			this.interiorId[i] = data_.interiorId[i];
		}
	}
}
