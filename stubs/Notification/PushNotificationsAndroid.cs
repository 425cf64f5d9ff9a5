// Stand-in for the Pushwoosh push notification SDK (PushNotificationsAndroid): the device never registers for
// push, so there is no push token and no Pushwoosh hardware id.
using UnityEngine;

public class PushNotificationsAndroid : MonoBehaviour
{
	public string getPushToken()
	{
		return null;
	}

	public string getPushwooshHWID()
	{
		return string.Empty;
	}
}
