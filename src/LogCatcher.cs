using UnityEngine;
using System.Collections;

/// <summary>
/// 指定の文出力のログを殺さずにリスト化する
/// </summary>
public class LogCatcher : Singleton<LogCatcher>
{
	/// <summary>
	/// At this many entries the whole list is emptied before the new entry is added, so it holds at
	/// most this many and older entries are lost in a batch.
	/// </summary>
	private const int RIMIT = 100;

	private ArrayList logList = new ArrayList();

	/// <summary>
	/// ログ出力ログ類
	/// </summary>
	public enum LOG_TYPE
	{
		ERROR,
		WARNING,
		OTHER,
	}

	/// <summary>
	/// ログ情報
	/// </summary>
	public class LogInfo
	{
		public string log;
		public LOG_TYPE type;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="log_">ログ</param>
		public LogInfo(string log_, LOG_TYPE type_)
		{
			log = log_;
			type = type_;
		}
	}

	/// <summary>
	/// エラーログの追加
	/// </summary>
	public void AddLogError( string log_ )
	{
		if( logList.Count >= RIMIT )
		{
			logList.Clear();
		}
		logList.Add ( new LogInfo( log_, LOG_TYPE.ERROR ));

		// Every entry is also forwarded to AppLog, with the matching level.
		Singleton< AppLog>.GetInstance().Set(log_,false,AppLog.TYPE.ERROR);
	}

	/// <summary>
	/// ワーニングログの追加
	/// </summary>
	public void AddLogWarning( string log_ )
	{
		if( logList.Count >= RIMIT )
		{
			logList.Clear();
		}
		logList.Add ( new LogInfo( log_, LOG_TYPE.WARNING ));

		Singleton< AppLog>.GetInstance().Set(log_,false,AppLog.TYPE.WARNING);
	}

	/// <summary>
	/// ログの追加
	/// </summary>
	public void AddLog( string log_ )
	{
		if( logList.Count >= RIMIT )
		{
			logList.Clear();
		}
		logList.Add ( new LogInfo( log_, LOG_TYPE.OTHER ));

		Singleton< AppLog>.GetInstance().Set(log_,false,AppLog.TYPE.INFO);
	}

	/// <summary>
	/// エラーログ出力
	/// </summary>
	public void LogError( string log_ )
	{
		// Logs to the list first, then to the Unity console.
		AddLogError( log_ );
		Debug.LogError( log_ );
	}

	/// <summary>
	/// ワーニングログ出力
	/// </summary>
	public void LogWarning( string log_ )
	{
		AddLogWarning( log_ );
		Debug.LogWarning( log_ );
	}

	/// <summary>
	/// Log出力
	/// </summary>
	public void Log( string log_ )
	{
		AddLog ( log_ );

		Debug.Log( log_ );
	}


	/// <summary>
	/// ログリストを返す
	/// </summary>
	public ArrayList GetLogList()
	{
		// The live list is returned, not a copy; later logs and ClearLogList change what callers
		// hold.
		return logList;
	}

	/// <summary>
	/// ログリストの消去
	/// </summary>
	public void ClearLogList()
	{
		logList.Clear();
	}
}
