/*
 * Keeps an in-app log of entries, each an object with a severity TYPE, in the shared Singleton
 * instance's LogList.
 */
using System.Collections.Generic;

// アプリ内ログ（AppLogGUIで表示）
public class AppLog : Singleton<AppLog>
{
	public enum TYPE {
		INFO,
		WARNING,
		ERROR
	}

	public class APP_LOG_INFO {
		public object log;
		public TYPE type;
	}

	private const int LOG_MAX = 200;

	public List<APP_LOG_INFO> LogList = new List<APP_LOG_INFO>();

	public void Log(object log, TYPE type) {
		Set(log, true, type);
	}

	public void Set(object log, bool isDisp, TYPE type) {
		APP_LOG_INFO info = new APP_LOG_INFO();
		info.log = log;
		info.type = type;
		LogList.Add(info);
		// Adding the 201st entry drops the oldest, so at most 200 remain.
		if(LogList.Count > LOG_MAX) {
			LogList.RemoveAt(0);
		}
	}

	public void Clear() {
		LogList.Clear();
	}
}
