/*
 * Schedules local notifications when the app goes to the background, clears them when it returns,
 * and exposes push token and hardware id lookups. Awake attaches the local notification plugin
 * and, outside the editor, the Android push component that the push getters read from.
 * OnApplicationPause reads the user's settings and stamina state from DataManager and turns them
 * into fire dates. It passes those dates to SetLocalNotification, which wraps one entry and hands
 * its serialized form to the plugin.
 */
using System;
using UnityEngine;
using ApePlugin;


public class NotificationManager : Singleton< NotificationManager >
{   
    private NotificationInterface m_plugin = null;
    private NotificationManager() {}

    private PushNotificationsAndroid m_push;

    void Awake()
    {
        m_plugin = gameObject.AddComponent< ApePlugin.NotificationInterface >();

        if( !Application.isEditor )
        {
            m_push = gameObject.AddComponent< PushNotificationsAndroid >();
        }

    }

    /// <summary>
    /// バックグラウンドに回った時に、ローカル通知の設定
    /// </summary>
    /// <param name="pauseStatus">If set to <c>true</c> pause status.</param>
    void OnApplicationPause( bool pauseStatus )
    {
        // Without a loaded user or settings there is nothing to schedule or clear, so both pause
        // and resume are skipped.
        if( DataManager.user == null || DataManager.user.user_setting == null )
            return;
        
        if( pauseStatus == true )
        {
            // The ex_ticket notification below is nested inside this check, so it is scheduled
            // only when the stamina push setting is on.
            if( DataManager.user.user_setting.is_push_stamina == true )
            {
                Message.MessageDesc full_stamina = Message.GetMessageDesc( eMessageCode.RecoveryStamina );
                StaminaInfo stamina_info = DataManager.user.GetStaminaInfo();
                // A full stamina bar gets no notification; otherwise it fires after the remaining
                // seconds, e.g. 900 seconds left at 10:00:00 fires at 10:15:00.
                if( stamina_info.m_stamina < stamina_info.m_stamina_max )
                    SetLocalNotification( TimeUtil.Now.AddSeconds( stamina_info.m_remain_time_until_full ), full_stamina.message, 0 );
                
                if( DataManager.user.ex_ticket < FieldConst.ExTicketMaxNum )
                {
                    Message.MessageDesc full_exticket = Message.GetMessageDesc( eMessageCode.RecoveryExTicket );
                    DateTime now = TimeUtil.Now;
                    // The target is 17:00 on today's date; comparing Unix times picks today if now
                    // is at or before it, otherwise tomorrow, e.g. pausing at 18:30 schedules
                    // 17:00 the next day.
                    DateTime reset = new DateTime( TimeUtil.Now.Year, TimeUtil.Now.Month, TimeUtil.Now.Day, 17, 0, 0 );
                    long unixtime_now = TimeUtil.GetUnixtime( now );
                    long unixtime_reset = TimeUtil.GetUnixtime( reset );
                    if( unixtime_now <= unixtime_reset )
                    {
                        SetLocalNotification( reset, full_exticket.message, 0 );
                    }
                    else
                    {
                        SetLocalNotification( reset.AddDays( 1.0d ), full_exticket.message, 0 );
                    }
                }
            }
        }
        else
        {
            // フォアグラウンドに移った時、登録されているローカル通知を削除
            RemoveAllLocalNotification();
            ClearBudgeNumber();
        }
    }

    public string GetDeviceToken()
    {
        string token = null;

        token = m_push.getPushToken();

        // A null or empty token is logged as a warning but still returned unchanged.
        if( string.IsNullOrEmpty( token ) == false )
        {
            if( DLEF.Plugin )
                Debug.Log( "device token:" + token );
        }
        else
        {
            Debug.LogWarning( "fail to get push device token!!" );
        }

        return token;
    }

    public string GetPwHWID()
    {
        string pw_hwid = string.Empty;

        pw_hwid = m_push.getPushwooshHWID();
        
        return pw_hwid;
    }

    public void SetLocalNotification( DateTime fire_date, string text, int number )
    {
        // Each call sends a data set holding a single entry with a fixed id and title, so only the
        // body text and fire date vary.
        LocalNotificationData data = new LocalNotificationData();
        LocalNotificationInfo info = new LocalNotificationInfo();
        info.id = "hoge";
        info.title = "ポイッとヒーロー";
        info.body = text;
        info.SetFireDate( fire_date );
        data.Add( info );

        if( DLEF.Plugin )
            Debug.Log( "set local notification:" + data.GetData() );
        m_plugin.SetNotification( data.GetData() );
    }

    /// <summary>
    /// ローカル通知を削除
    /// </summary>
    public void RemoveAllLocalNotification()
    {
        m_plugin.RemoveAllLocalNotifications();
    }

    /// <summary>
    /// アプリを開いたら、アイコンのNewバッジを全消し
    /// </summary>
    public void ClearBudgeNumber()
    {
    }
}
