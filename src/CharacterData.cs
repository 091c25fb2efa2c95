/*
 * Holds one character's profile, bond level values, event standing and theatre talk lines. Id2Name
 * looks up a display name from the UserStatus singleton's character list.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterData {
	/// <summary>
	/// NONE is 0, so MAIN_0 to MAIN_6 are 1 to 7, which matches CardData.IsMainCharacterID. NUM is
	/// 7, the count of main characters.
	/// </summary>
	public enum ID {
		NONE,
		MAIN_0, //天崎ヒビキ
		MAIN_1, //在原イオリ
		MAIN_2, //星川ソウセイ
		MAIN_3, //一ノ瀬ヒナタ
		MAIN_4, //藤咲タクロウ
		MAIN_5, //新名アマネ
		MAIN_6, //光宮スバル
		MAX,
		NUM		= MAX - 1,
		HIBIKI = MAIN_0,
		IORI   = MAIN_1,
		SOUSEI = MAIN_2,
		HINATA = MAIN_3,
		TAKURO = MAIN_4,
		AMANE  = MAIN_5,
		SUBARU = MAIN_6,
	}
	
	public int characterId;
	public string name;
	public string flavorText;
	public string illustratorName;
	public string cvName;
	
	public int lovelyExp;
	public int lovelyExpMax;
	public int lovelyExpTotal;
	public int lovelyLvNum;
	public int lovelyLvMax;
	
	public int presentNum; // プレゼントもらった数
	
	public int eventPoint;
	public int eventRank;
	
	public class TheatreTalkInfo{
		public string talkText;
		public string voice;
		public int faceType;
	}
	public List<TheatreTalkInfo> theatreTalk;
	
	
	
	public CharacterData(){
	}
	
	public CharacterData( int characterId_, string name_, string flavorText_, string illustratorName_, string cvName_, int lovelyExp_, int lovelyLvNum_, int lovelyLvMax_, List<TheatreTalkInfo> theatreTalk_ ){
		characterId = characterId_;
		name = name_;
		flavorText = flavorText_;
		illustratorName = illustratorName_;
		cvName = cvName_;
		
		lovelyExp      = lovelyExp_;
		lovelyLvMax    = lovelyLvMax_;
		lovelyLvNum    = lovelyLvNum_;
		
		theatreTalk = theatreTalk_;
	}


	/// <summary>
	/// The id is appended after a fixed "0", so id 3 gives "pchara_s_03".
	/// </summary>
	public string fileIconS{ get { return "pchara_s_0" + characterId; } }
	public string fileRhythmNameIcon { get { return "pchara_name_0" + characterId; } }

	/// <summary>
	/// Returns "？？？？" when the character list is null or has no entry with that id.
	/// </summary>
	public static string Id2Name(int id) {
		if (Singleton<UserStatus>.GetInstance().characterList != null) {
			CharacterData chara = Singleton<UserStatus>.GetInstance().characterList.Find(item => item.characterId == id);
			if (chara != null) {
				return Singleton<UserStatus>.GetInstance().characterList.Find(item => item.characterId == id).name;
			}
		}
		return "？？？？";
	}
}
