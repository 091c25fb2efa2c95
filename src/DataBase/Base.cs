using System;
using UnityEngine;
using Dorbetor;


namespace DataBase
{
	/// <summary>
	/// API応答ベース.
	/// </summary>
	public class Base
	{
		private static string			url;

		// 接続チェックよう
		private static WWW				testwww ;

		/// <summary>
		/// Must run before any instance is built, since the constructors read url at that moment.
		/// </summary>
		public static void  SetUrlBase( string in_url )
		{
			url = in_url;
			testwww = new WWW( url + "/index.html" );
		}
		
		private static WWWSTATE			mWWWState	  = WWWSTATE.NULLDATA;
		
		/// <summary>
		/// The first final answer is cached in mWWWState and returned on every later call;
		/// SetUrlBase does not clear it. An error is checked before isDone, so a finished request
		/// that failed reports Disconnect.
		/// </summary>
		public static WWWSTATE CheckConnection()
		{
			if( mWWWState != WWWSTATE.NULLDATA)
			{
				return mWWWState ;
			}
			
			if( testwww == null )
			{
				return WWWSTATE.Checking ;
			}
			
			if( string.IsNullOrEmpty( testwww.error ) == false )
			{
				testwww = null ;
				
				mWWWState = WWWSTATE.Disconnect ;
				return WWWSTATE.Disconnect ;
			}
			
			if( testwww.isDone == true )
			{
				testwww=  null ;
				
				mWWWState = WWWSTATE.Connect ;
				return WWWSTATE.Connect ;
			}
			
			return WWWSTATE.Checking ;
		}
		
		private State			mState;
		private string			mCmd;
		private WWW				mWww;
		private object			mData;
		private string			simple = string.Empty;
		private string			simple2 = string.Empty;

		public Base( string cmd )
		{
			simple = cmd ;
			init( url + cmd );
		}
		
		public Base( string cmd, bool use_base_url )
		{
			simple = cmd ;
			init( ( use_base_url == false ) ? cmd : url + cmd );
		}
		
		private void init( string cmd )
		{
			simple = simple.Replace( "/", string.Empty ) ;
			simple = simple.Replace( ":", string.Empty ) ;
			
			mData = null;
			mCmd  = cmd;
		}

		public State state()
		{
			corutine();
			return mState;
		}

		public bool isFinished()
		{
			return ( state() != State.Working );
		}

		public string	getConnectionError()
		{
			return mWww.error;
		}

		/// <summary>
		/// simple2 is rebuilt before the early return, so it changes even when no request is sent.
		/// A request is created only while the state is still Working.
		/// </summary>
		protected void connect( WWWForm form )
		{
			
			if( form == null )
			{
				simple2 = simple ;
			}
			else
			{
				simple2 = simple + System.Text.Encoding.UTF8.GetString(form.data).Replace("=",string.Empty).Replace( "&" , string.Empty ) ;
			}
			
			if( isFinished() )
			{
				return;
			}
			
			if( form == null )
			{
				mWww = new WWW( mCmd );
			}
			else
			{
				mWww = new WWW( mCmd, form );
			}
		}

		protected object data()
		{
			corutine();
			return mData;
		}

		protected void delData()
		{
			mData = null;
		}

		/// <summary>
		/// Has an effect only while the state is Working and a request exists. After that it checks
		/// for an error first, then waits for completion, then decodes the JSON once; a null decode
		/// result becomes JsonPurseError.
		/// </summary>
		private void corutine()
		{
			if( mState != State.Working )
			{
				return;
			}

			if( mWww == null )
			{
				return;
			}

			if( !string.IsNullOrEmpty(mWww.error) )
			{
				mState =  State.ConnectionError;
				
				return;
			}

			if( !mWww.isDone )
			{
				return ;
			}

			if( mData==null && mState==State.Working)
			{
				string json = System.Text.Encoding.UTF8.GetString( mWww.bytes );

				mData = NewJSON.JsonDecode( json );

				if( mData == null )
				{
					mState =  State.JsonPurseError;
				}
				else
				{
					mState = State.Success;
				}
			}
		}
	}
}
