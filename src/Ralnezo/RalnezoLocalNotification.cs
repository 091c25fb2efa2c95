/*
 * Keeps scheduled notifications in a static in-memory dictionary for the whole process; SetMessage
 * adds or overwrites an entry and ClearSetting empties it.
 */
using System;
using System.Collections.Generic;

namespace Ralnezo{
	// 端末のローカル通知: 予約された通知を id ごとに持つ (同じ id の予約は置き換わる)
	public static class RalnezoLocalNotification {
		public class Message {
			public int id;
			public DateTime date;
			public string title;
			public string message;
		}

		static readonly Dictionary<int, Message> messages = new Dictionary<int, Message>();

		/// <summary>
		/// This is the dictionary's live value view, so changing the dictionary while enumerating
		/// it throws.
		/// </summary>
		public static IEnumerable<Message> Messages { get { return messages.Values; } }

		public static void SetMessage(int id, DateTime date, string title, string message) {
			messages[id] = new Message { id = id, date = date, title = title, message = message };
		}

		public static void ClearSetting() {
			messages.Clear();
		}
	}
}
