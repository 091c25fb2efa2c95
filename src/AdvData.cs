/*
 * Holds one step of a scripted adventure scene. ReceiveData keeps the fields as strings, as they
 * arrive, and GetData turns them into a typed Data record. The enum members have fixed numbers, so
 * the integers in the received text map onto TYPE and CMD by a plain cast.
 */
using UnityEngine;

public class AdvData {
	public enum TYPE {
		NO = 0,

		BEFORE_DUNGEON = 1,
		AFTER_DUNGEON = 2,

		MAX,
	}
	
	public enum CMD {
		NO = 0,

		SHOW_LEFT = 100,
		SHOW_RIGHT = 101,
		SHOW_CENTER = 102,
		SHOW_PIC = 103,
		SHOW_MES = 104,

		HIDE_LEFT =    120,
		HIDE_RIGHT =   121,
		HIDE_CENTER =  122,
		HIDE_PICTURE = 123,

		SHAKE_V_LEFT =   200,
		SHAKE_V_RIGHT =  201,
		SHAKE_V_CENTER = 202,
		SHAKE_V_PIC =    203,
		SHAKE_V_BG =     204,

		SHAKE_H_LEFT =   210,
		SHAKE_H_RIGHT =  211,
		SHAKE_H_CENTER = 212,
		SHAKE_H_PIC =    213,
		SHAKE_H_BG =     214,

		BG = 300,
		BGM = 301,

		HIDE_MES_WINDOW = 302,

		MAX = 303,
		
	}
	
	public class ReceiveData {
		public string dungeon_id;
		public string type;
		public string step;
		public string command;
		public string wait_tap;
		public string chara_name;
		public string font_size;
		public string message;
		public string texture;
		public string texture_reverse;
		public string sound;

		/// <summary>
		/// dungeon_id, type, step and command must be present and numeric, because int.Parse throws
		/// on null or non-numeric text. The other fields are optional, and a null one leaves the
		/// default from Data in place.
		/// </summary>
		public Data GetData() {
			Data data = new Data();

			data.dungeonId = int.Parse( dungeon_id );
			data.type = (TYPE) int.Parse( type );
			data.step = int.Parse( step );
			data.cmd = (AdvData.CMD) int.Parse( command );
			if( wait_tap != null ) {
				// Any positive number turns the flag on, and zero or a negative number turns it
				// off: "2" gives true, "0" gives false.
				data.isWaitTap = int.Parse( wait_tap ) > 0;
			}
			if( chara_name != null ) {
				data.charaName = chara_name;
			}
			if( font_size != null ) {
				data.fontSize = int.Parse( font_size );
			}
			if( message != null ) {
				data.message = message;
			}
			if( texture != null ) {
				data.texture = texture;
			}
			if( texture_reverse != null ) {
				data.isTexRev = int.Parse( texture_reverse ) > 0;
			}
			if( sound != null ) {
				data.sound = sound;
			}
			
			return data;
		}
	}
	
	public class Data {
		public int dungeonId;
		public TYPE type;
		public int step;
		public CMD cmd;
		public bool isWaitTap;
		public string charaName = string.Empty;
		/// <summary>
		/// Kept as the size whenever the received font_size is null.
		/// </summary>
		public int fontSize = 35;
		public string message = string.Empty;
		public string texture = string.Empty;
		public bool isTexRev;
		public string sound = string.Empty;
	}
}
