/*
 * Converts between DateTime and second-based Unix timestamps under a fixed offset chosen by
 * timezone, and keeps a game clock aligned to a server. SetServerTimestamp stores how far the
 * server is ahead of the device. Now adds that difference to the device clock and turns the result
 * back into a DateTime. The two conversions apply the same offset in opposite directions, so a
 * timestamp round-trips to the same DateTime, truncated to whole seconds.
 */
using System;
using UnityEngine;

/// <summary>
/// 機能　　　　　 : 時間をあつかうクラス
/// </summary>

public static class TimeUtil
{
    private static long m_base_timestamp;
    private static long m_local_diff_time;
    private static eTimezone m_timezone = eTimezone.e_timezone_jst;

    /// <summary>
    /// タイムゾーンからオフセットを返す
    /// </summary>

    static long GetTimezoneOffset()
    {
        // オフセット用変数初期化
        long offset = 0;


        // タイムゾーンに合わせてオフセットを追加する
        switch (m_timezone)
        {
            // 日本時間
            case eTimezone.e_timezone_jst:
                offset += 9 * 60 * 60;
                break;

            // アメリカ時間
            case eTimezone.e_timezone_pst:
                offset += 0;
                break;
        }

        // A timezone value with no case above, such as an unlisted integer passed to
        // SetServerTimestamp, gives an offset of 0.
        return offset;
    }

    /// <summary>
    /// 初期化
    /// </summary>

    public static void Init()
    {
        m_base_timestamp = GetUnixtime(DateTime.Now);	// 0 : UTC 9 : JST
        m_local_diff_time = 0;
    }

    /// <summary>
    /// サーバの時計に合わせる
    /// </summary>

    public static void SetServerTimestamp(long timestamp, int timezone_type)
    {
        // The timezone is set before the difference is taken, so the device time below is
        // converted with the server's offset.
        m_timezone = (eTimezone)timezone_type;
        m_base_timestamp = timestamp;
        // Example: if the server sends 1000 and the device time converts to 990, the difference is
        // 10, and Now runs 10 seconds ahead of the device clock.
        m_local_diff_time = timestamp - GetUnixtime(DateTime.Now);
    }

    /// <summary>
    /// 現在の時間を取得する
    /// </summary>

    public static DateTime Now
    {
        get
        {
            return GetDateFromUnixtime(GetUnixtime(DateTime.Now) + m_local_diff_time);
        }
    }

    /// <summary>
    /// Unixtimeから時間を計算する
    /// </summary>

    public static DateTime GetDateFromUnixtime(long time)
    {
        DateTime dateTime = GetUnixEpoch();

        long offset = GetTimezoneOffset();

        dateTime = dateTime.AddSeconds(time + offset);

        return dateTime;
    }

    /// <summary>
    /// Unixtimeに変換する
    /// </summary>

    public static long GetUnixtime(DateTime date)
    {
        long offset = GetTimezoneOffset();

        // DateTime subtraction ignores Kind, so the date is read as wall-clock time with the
        // offset removed, and the cast drops fractional seconds.
        return (long)(date - GetUnixEpoch()).TotalSeconds - offset;
    }

    /// <summary>
    /// 基準となるdatetime構造体
    /// </summary>

    static DateTime GetUnixEpoch()
    {
        var unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        return unixEpoch;
    }

    /// <summary>
    /// 何週目かを取得する
    /// </summary>

    public static int GetNThWeek(DateTime date)
    {
        // DayOfWeek counts Sunday as 0, so weeks start on Sunday. If the 1st is a Wednesday (3),
        // day 4 gives (4+3-1)/7+1 = 1, and Sunday the 5th gives 2.
        int DayOfWeek = (int)new DateTime(date.Year, date.Month, 1).DayOfWeek;

        return (date.Day + DayOfWeek - 1) / 7 + 1;
    }

    /// <summary>
    /// 何週目かを取得する
    /// </summary>

    public static int GetNThWeek(long timestamp)
    {
        DateTime date = GetDateFromUnixtime(timestamp);

        return GetNThWeek(date);
    }

    public static long GetOneDay()
    {
        // 1日分の秒数を取得する
        long oneday = 24 * 60 * 60;

        // 返します
        return oneday;
    }

}
