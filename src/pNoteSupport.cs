/*
 * Keeps a push-registration status as an int in PlayerPrefs and wraps pNote requests and local
 * notification scheduling in static helpers. Each public pNote helper starts a request and passes
 * it a success callback and an error callback. The success callbacks write the stored status, and
 * later calls read it back. Local notification calls go straight to
 * Ralnezo.RalnezoLocalNotification.
 */
using UnityEngine;

public class pNoteSupport : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs key for the stored status; a missing key reads as 0, which is the INVALID value.
	/// </summary>
	const string PNOTE_STATUS = "pNoteStatus";
	public enum STATUS {
		INVALID = 0,
		REGIST = 1,
		UNREGIST = 2,
	}

	/// <summary>
	/// Returns true only when the stored int equals the given value, so an unset key matches
	/// INVALID.
	/// </summary>
	public static bool CheckPushStatus( STATUS _stat )
	{
		return PlayerPrefs.GetInt( PNOTE_STATUS, 0 ) == (int)_stat;
	}

	void Awake()
	{
		Debug.Log( "unity pNoteSupport awake call" );

		PlayerPrefs.GetInt( PNOTE_STATUS, 0 );
	}

	public static void pNotePushAprove(string publicId = null,string uuid = null)
	{
		// Both ids are required; if either is null, no request is sent and the stored status stays
		// unchanged.
		if(  publicId == null || uuid == null )
		{
			Debug.Log("pNoteSupport::id error");
			return;
		}

		Debug.Log("pNoteSupport::start pushAprove");
		Debug.Log("pNoteSupport::guid : " + publicId);
		Debug.Log("pNoteSupport::user_Id : " + uuid);
		Debug.Log("pNoteSupport::pNote Status :" + PlayerPrefs.GetInt( PNOTE_STATUS, 0 ).ToString());

		pNote.GetInstance().pushAprove(publicId, uuid,
		                               new pNote.SendEndCallBack(pushAprove_SuccessCb),
		                               new pNote.SendErrorCallBack(pushAprove_ErrorCb) );
		
	}

	static void pushAprove_SuccessCb(pNote.STATUS status)
	{
		Debug.Log("pNoteSupport::success pushAprove");
		// When UNREGIST is stored, approval success sends an unregistration instead of writing
		// REGIST, so an earlier opt-out is kept.
		if( PlayerPrefs.GetInt( PNOTE_STATUS )  == 2 )
		{
			pNoteUnRegistDeviceToken();
		}else{
			PlayerPrefs.SetInt( PNOTE_STATUS, 1 );
		}
	}
	
	static void pushAprove_ErrorCb(  pNote.STATUS state, string error_message)
	{
		Debug.Log("pNoteSupport::faild pushAprove -" + error_message);
	}

	public static void pNoteRegistDeviceToken()
	{
		// Passes for any stored value of 0 or more, which includes an unset key and every STATUS
		// value.
		if( PlayerPrefs.GetInt( PNOTE_STATUS ) >= (int)STATUS.INVALID )
		{
			Debug.Log("start registDeviceToken");
			pNote.GetInstance().registDeviceToken( new pNote.SendEndCallBack( registDeviceToken_SuccessCb ),
			                                       new pNote.SendErrorCallBack( registDeviceToken_ErrorCb ) );			
		}

	}

	static void registDeviceToken_SuccessCb( pNote.STATUS status )
	{
		Debug.Log("pNoteSupport::success registToken");
		// Writes REGIST, the value that CheckPushStatus(STATUS.REGIST) compares against.
		PlayerPrefs.SetInt( PNOTE_STATUS, 1 );
	}
	
	static void registDeviceToken_ErrorCb( pNote.STATUS state, string error_message )
	{
		Debug.Log("pNoteSupport::faild registToken -" + error_message);
	}

	public static void pNoteUnRegistDeviceToken()
	{
		if( PlayerPrefs.GetInt( PNOTE_STATUS ) >= (int)STATUS.INVALID )
		{
			Debug.Log("start unRegistDeviceToken");
			pNote.GetInstance().unRegistDeviceToken( new pNote.SendEndCallBack( unRegistDeviceToken_SuccessCb ),
			                                       new pNote.SendErrorCallBack( unRegistDeviceToken_ErrorCb ) );			
		}

	}
	
	static void unRegistDeviceToken_SuccessCb( pNote.STATUS status )
	{
		Debug.Log("pNoteSupport::success unRegistToken");
		// Writes UNREGIST, which makes a later approval success send an unregistration again.
		PlayerPrefs.SetInt( PNOTE_STATUS, 2 );
	}
	
	static void unRegistDeviceToken_ErrorCb( pNote.STATUS state, string error_message )
	{
		Debug.Log("pNoteSupport::faild unRegistToken");
	}

	public static void pNoteRegistTag(int index, int value)
	{
		if( PlayerPrefs.GetInt( PNOTE_STATUS ) >= (int)STATUS.INVALID )
		{
			Debug.Log("start RegistTag");
			pNote.GetInstance().RegistTag( index, value, new pNote.SendEndCallBack( registTag_SuccessCb ),
			                                       new pNote.SendErrorCallBack( registTag_ErrorCb ) );			
		}
	}

	static void registTag_SuccessCb( pNote.STATUS status )
	{
	}
	
	static void registTag_ErrorCb( pNote.STATUS state, string error_message )
	{
	}

	public static void localSetMessage(int id, System.DateTime date, string title, string message)
	{
		Ralnezo.RalnezoLocalNotification.SetMessage(id, date, title, message);
	}

	public static void localSetMessageTheatreAP( int _time )
	{
		// Clears the existing local notification settings first, even when the check below
		// schedules nothing.
		localClearSetting();

		// Negates the result of GetElapSec; for example, a result of -300 gives 300, and the
		// message is set for 300 seconds from now.
		int elpSec = Utility.GetElapSec( _time ) * -1; //-_timeを足す
		// A value of 1 or less schedules nothing.
		if( elpSec > 1)
		{
			System.DateTime time = System.DateTime.Now;
			time = time.AddSeconds( elpSec );
			Ralnezo.RalnezoLocalNotification.SetMessage(7, time, "夢色キャスト", "AP全回復!ミュージカルをプレイしよう!");
		}
	}
	
	public static void localClearSetting()
	{
		Ralnezo.RalnezoLocalNotification.ClearSetting();
	}

	static void pNoteReceiveRemoteNotificationCallBack()
	{
		Debug.Log("ReceiveRemoteNotification");
	}

}
