/*
 * Forwards data from an external launch through the listed URL scheme to the server via AtomLib
 * and reports the outcome in a system dialog. Init registers the delegate and the accepted
 * schemes; SendUrlScheme sends pending launch data with the current session id, and AtomLib later
 * calls OnFinishSendServer, which maps the result status to a title and message. A close callback
 * set beforehand is attached to the dialog's OK button and then cleared.
 */
using System;
using UnityEngine;

/// <summary>
/// Atomスキーム起動時の呼び出しを管理するクラス.
/// </summary>
public class AtomSchemeManager
{
	//-----------------------------------------------------------
	// スキーム外部起動で有効.
	// dalrinor.atom://
	//-----------------------------------------------------------

	/// <summary>
	/// Atomライブラリを初期化.
	/// </summary>
	public static void Init()
	{
		AtomLib.Init( new AtomSchemeManagerDelegate() );
		AtomLib.SetValidSchemeList( schemeList );
	}

	//コード入力ダイアログクローズコールバック.
	private static SystemDialogController.CallBack m_closeCallBack = null;
	/// <summary>
	/// Held statically until a result dialog opens; a second call before then replaces the first
	/// callback.
	/// </summary>
	public static void SetCloseCallback(SystemDialogController.CallBack cb_){ m_closeCallBack = cb_; }
	public static SystemDialogController.CallBack GetCloseCallback(){ return m_closeCallBack; }

	/// <summary>
	/// Urlスキームを送信.
	/// </summary>
	/// <returns>true:送信対象あり.</returns>
	public static bool SendUrlScheme()
	{
		AtomLib.AtomData data = AtomLib.GetUrlSchemeInfo();
		// Returns false without sending when there is no pending launch data or no session id.
		if(null == data)
		{
			return false;
		}

		string sessionID = Singleton<UserStatus>.GetInstance().sKey.sid;

		if (sessionID == null)
		{
			return false;
		}

		//SetSessionID
		AtomLib.SetSessionID( sessionID );

		//送信する
		Debug.Log( "AtomManager::SendUrlScheme  > SendServer" );
		AtomLib.SendServer( data );

		return true;
	}
	/// <summary>
	/// 開始したか.
	/// </summary>
	/// <returns><c>true</c>, if waiting was ised, <c>false</c> otherwise.</returns>
	public static bool IsWaiting()
	{
		if( AtomLib.IsRequesting() )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 終了処理.
	/// </summary>
	public static void Destroy()
	{
		AtomLib.Destroy();
	}

	private static string[] schemeList = new string[]
	{
		"dalrinor.atom",
	};

	/// <summary>
	/// 有効なスキームかどうか.
	/// </summary>
	/// <returns><c>true</c>, if valid scheme was ised, <c>false</c> otherwise.</returns>
	public static bool isValidScheme()
	{
		if(PlayerPrefs.HasKey("UrlScheme"))
		{
			string scheme = PlayerPrefs.GetString("UrlScheme");
			foreach(string s in schemeList)
			{
				// Substring match: any stored scheme string that contains a listed scheme counts
				// as valid.
				if(scheme.Contains(s))
				{
					return true;
				}
			}
		}

		return false;
	}
}

/// <summary>
/// Atomライブラリイベント通知.
/// </summary>
public class AtomSchemeManagerDelegate : AtomLib.AtomDelegateInterface
{

	/// <summary>
	/// サーバー送信が終わった直後に呼ばれるコールバック.
	/// </summary>
	/// <param name="status"> 処理結果ステータス </param>
	/// <param name="r"> サーバーからのレスポンス </param>
	public void OnFinishSendServer( AtomLib.AtomServerResultStatus status, AtomLib.AtomServerResponse r)
	{
		//Atom側処理後のイベント return値は取得不可.
		
		Debug.Log( "OnFinishSendServer: " + status );

		//キャンペーンタイトル取得.
		string campaignName = r == null ? string.Empty : r.campaignName;

		//サーバーから取得したメッセージ.
		string text = string.Empty;

		//成功処理.
		switch( status )
		{
			//成功時
			case AtomLib.AtomServerResultStatus.RESULT_SUCCESS:
				//成功ダイアログを表示.
				text = r == null ? " " : r.acceptanceMessage;
				// With no response a single space is used, which differs from string.Empty, so the
				// success dialog still opens.
				break;

			//プレゼント対象者であるが、既に使用されたコードを送信した
			case AtomLib.AtomServerResultStatus.RESULT_CODE_USED:
				text = "既に使用されたキャンペーンコードです。";
				break;

			//プレゼント対象者であるが、既に受け取り済みである
			case AtomLib.AtomServerResultStatus.RESULT_ALREADY_PRESENT_RECIVED:
				text = "既にプレゼントを受け取り済みです。";
				break;

			//不正なパラメーターを送信した
			case AtomLib.AtomServerResultStatus.RESULT_INVALID_PARAM:
				text = "認証に失敗しました。";
				break;

			//既に招待コードを入力済み
			case AtomLib.AtomServerResultStatus.RESULT_ALREADY_ACCEPTED_INVITE_CODE:
				// The invite-code statuses replace the campaign title from the response with a
				// fixed title.
				campaignName = "友達招待";
                text = "既に招待コードを入力済みです。";
				break;

			//自分で発行した招待コードを入力しようとした
			case AtomLib.AtomServerResultStatus.RESULT_MYSELF_INVITE_CODE:
				campaignName = "友達招待";
                text = "自分の招待コードは利用できません。";
				break;

			//招待キャンペーン対象でない時に招待コードを入力しようとした
			case AtomLib.AtomServerResultStatus.RESULT_NOT_EXIST_INVITE_CAMPAIGN:
				campaignName = "友達招待";
                text = "現在招待キャンペーンを実施していません。 ";
				break;

			//APIリクエストに失敗した
			case AtomLib.AtomServerResultStatus.RESULT_NETWORK_ERROR:
				campaignName = "ネットワークエラー";
				text = "通信が良いところで再度お試しください。";
				break;

			// Unlisted statuses leave text empty, so no dialog is shown.
			default:
				text = string.Empty;
				break;
		}

		//Atomダイアログでレスポンスが返却されたタイミングで招待コード入力ダイアログを非表示にする.
		if(string.Empty != text)
		{
			// If a dialog is already open nothing is shown, and the stored close callback is kept
			// for a later result.
			if(!SystemDialogController.GetInstance().IsActiveDialog())
			{
				SystemDialogController.GetInstance().Open(campaignName, text);
				SystemDialogController.GetInstance().SetBtn("OK", AtomSchemeManager.GetCloseCallback(), null, null);
				AtomSchemeManager.SetCloseCallback(null);
			}
		}
	}
}
