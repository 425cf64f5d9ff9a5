/*
 * Collects notification entries and serializes the whole object with MiniJSON into the string
 * NotificationInterface.SetNotification takes; entries are never removed here.
 */
using System.Collections.Generic;

namespace ApePlugin
{
	/// <summary>
	/// ネイティブ側に渡すローカル通知の一覧.
	/// </summary>
	public class LocalNotificationData
	{
		public List< LocalNotificationInfo > notifications = new List< LocalNotificationInfo >();

		public void Add( LocalNotificationInfo info )
		{
			notifications.Add( info );
		}

		/// <summary>
		/// NotificationInterface.SetNotification に渡すJSON文字列.
		/// </summary>
		public string GetData()
		{
			return MiniJSON.Json.Serialize( this );
		}
	}
}
