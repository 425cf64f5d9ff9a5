/*
 * Stands in for the native notification plugin: each registered JSON string is appended to a list
 * and logged, nothing is scheduled, and RemoveAllLocalNotifications only empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ApePlugin
{
	/// <summary>
	/// ローカル通知ネイティブプラグイン(端末側). この環境には通知が無いので、登録内容を持っておき、ログに出すだけ.
	/// </summary>
	public class NotificationInterface : MonoBehaviour
	{
		private List<string> m_notification_list = new List<string>();

		// 通知の登録 (LocalNotificationData の JSON)
		public void SetNotification( string data )
		{
			m_notification_list.Add( data );
			Debug.Log( "local notification: " + data );
		}

		public void RemoveAllLocalNotifications()
		{
			m_notification_list.Clear();
		}
	}
}
