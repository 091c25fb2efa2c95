using UnityEngine;


/// <summary>
///  Atom招待コード表示に用いる管理クラス.
/// </summary>
public class AtomInviteManager
{

	private AtomInviteLib.AtomInviteServerResponse		mServerResponse;		//レスポンス.
	public AtomInviteLib.AtomInviteServerResponse serverResponse
	{
		get { return mServerResponse; }
	}

	private bool				mObtainedCode;				//招待コード取得完了かどうか.
	private bool				mSuccessCode;				//招待コードが有効だったかどうか.

	/// <summary>
	/// This is static, so a code fetched once is shared by every instance. Later Init calls skip
	/// the request and report the code as obtained.
	/// </summary>
	private static string		mInviCode;					//招待コード.
	private static AtomInviteLib.AtomInviteServerResponse	mCachedResponse;	//取得済みレスポンス.
	private static string		inviCode
	{
		get { return mInviCode; }
	}


	

	/// <summary>
	/// Init this instance.
	/// </summary>
	public void Init()
	{
		LoadData();
	}

	/// <summary>
	/// Load招待データ.
	/// </summary>
	private void LoadData()
	{
		// After Failed, mInviCode is left null, so a later instance sends the request again.
		if (mInviCode == null)
		{
			//初期化.
			mObtainedCode = false;
			mSuccessCode = false;

			//スキーム送信クラスのインスタンス生成.
			AtomInviteLib l = new AtomInviteLib();

			//送信クラス関数設定.
			l.SetErrorCallback( Failed );			//エラー時のコールバック関数.
			l.SetSucceedCallback( Success );		//成功時のコールバック関数.

			//招待取得リクエスト送信.
			l.RequestServer( Singleton<UserStatus>.GetInstance().sKey.sid );
		}
		else
		{
			//取得済み.
			mServerResponse = mCachedResponse;
			mSuccessCode = !string.IsNullOrEmpty(mInviCode);
			mObtainedCode = true;
		}
	}

	/// <summary>
	/// 招待コード取得が成功かどうかを返す.
	/// </summary>
	/// <returns>成功.</returns>
	public bool isLoadDataSuccess()
	{
		// This is true only when the request has finished and returned a non-empty code.
		if( !mSuccessCode || !mObtainedCode )
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// 招待コードを取得したかどうかを取得.
	/// </summary>
	/// <returns>取得したかどうか.</returns>
	public bool isObtainedCode() { return mObtainedCode; }

	/// <summary>
	/// Atom招待成功確定時呼び出されるメソッド.
	/// </summary>
	/// <param name="_r">レスポンス.</param>
	void Success( AtomInviteLib.AtomInviteServerResponse _r )
	{
		mSuccessCode = true;
		mServerResponse = _r as AtomInviteLib.AtomInviteServerResponse ;
		mInviCode = _r.inviteCode;
		mCachedResponse = mServerResponse;

		Debug.Log(
			"AtomInviteServerResponse::Success\n" +
			"inviteCode      :: " + _r.inviteCode + "\n" +
			"campaignCode    :: " + _r.campaignCode + "\n" +
			"inviteMessage   :: " + _r.inviteMessage + "\n" +
			"invitedNum      :: " + _r.invitedNum + "\n" +
			"invitedNumLimit :: " + _r.invitedNumLimit + "\n" +
			"inviteData      :: " + _r.invite_data
		);


		// A reply with a null or empty code still counts as finished, but as a failure.
		if( string.IsNullOrEmpty(mInviCode) )
		{
			Debug.Log( "inviteCode::Empty" );
			mSuccessCode = false;
		}
		mObtainedCode = true;
	}

	/// <summary>
	/// Atom招待失敗確定時呼び出されるメソッド.
	/// </summary>
	void Failed()
	{
		mInviCode = null;
		mObtainedCode = true;
		mSuccessCode = false;
	}
}
