/*
 * One local notification; SetFireDate turns a DateTime into fire_date's unix time through
 * TimeUtil.GetUnixtime.
 */
namespace ApePlugin
{
	/// <summary>
	/// ローカル通知1件 (id・タイトル・本文・通知日時).
	/// </summary>
	public class LocalNotificationInfo
	{
		public string id;
		public string title;
		public string body;
		public long fire_date;		// 通知日時(unixtime)

		public void SetFireDate( System.DateTime date )
		{
			fire_date = TimeUtil.GetUnixtime( date );
		}
	}
}
