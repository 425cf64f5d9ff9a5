/*
 * Static helpers shared across screens: lookups from enums to resource paths, backed by two
 * read-only dictionaries, plus number and ID formatting, countdown and elapsed-time strings,
 * memory cleanup and debug output. Each time string starts from the current time, TimeUtil.Now
 * converted with TimeUtil.GetUnixtime, and measures a distance to or from a given value.
 * ConvertToTime splits that distance into days, hours and minutes, and the calling method then
 * picks which units to show. The cleanup methods chain: AllCleanMemory calls CleanMemory, which
 * calls UnloadAndCollect. OutputOtTable runs the full cleanup before it builds its object counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 画像名と画像パスのリストを作成
/// </summary>
public static class CommonUtil
{
	//キャラ画像の名前を格納
	static readonly Dictionary<eCharactorType, string> s_CharaNameArr = new Dictionary<eCharactorType, string>()
	{
		{eCharactorType.Hermes, "hermes"},
		{eCharactorType.Sophy,  "alicia"},
		{eCharactorType.Rick,   "rick"},
	};

	//背景画像の名前を格納
	static readonly Dictionary<eBgType, string> s_BgNameArr = new Dictionary<eBgType, string>()
	{
		{eBgType.Common,			    "common_bg"},
        {eBgType.AreaTop,               "area_top_bg2"},
		{eBgType.Gacha,				    "gacha_bg"},
		{eBgType.Home,				    "home_bg"},
		{eBgType.Sky,				    "home_bg_sky"},
		{eBgType.Lobby,				    "lobby_bg"},
		{eBgType.PowerUp,			    "powerup_bg"},
		{eBgType.QuestSpecial,		    "specialArea_bg"},
		{eBgType.Shop,				    "shop_bg"},
		{eBgType.TutorialOpening1,	    "tutorial_opening_bg"},
		{eBgType.TutorialOpening2,	    "tutorial_opening_bg2"},
        {eBgType.HeroBackground,        "hero_background"},
        {eBgType.EventLotGacha,         "BG_gacha_repeat"},
        {eBgType.EventTreasureBox,      "BG_treasure_repeat"},
        {eBgType.EventGacha,            "BG_gacha_ryuhai"},
        {eBgType.LoginBonus,            "login_bg"},
        {eBgType.Guild,                 "guild_bg"},
		{eBgType.GuildTitle,            "guild_bg_title"},
	};

	//背景画像を貼る
	public static void SetCommonBg(UITexture bg)
	{
		if (bg == null) { return; }
		string handler_text = string.Empty;

		handler_text = "2D/Bg/common_bg";

		// The path is the same on every call. Resources.Load returns null if the asset is absent,
		// and the cast also gives null if the asset is not a Texture2D; in either case bg ends up
		// with no texture.
		Texture2D tex = Resources.Load(handler_text) as Texture2D;
		bg.mainTexture = tex;
	}

	/// <summary>
	/// キャラ画像名を取得
	/// </summary>
	public static string GetCharaTextureName(eCharactorType type)
	{
		string image_path = "Image/";
		// The dictionary indexer throws KeyNotFoundException for any eCharactorType without an
		// entry in s_CharaNameArr, so a new enum value needs an entry there. For example, Sophy
		// yields "Image/alicia".
		image_path += s_CharaNameArr[type];
		return image_path;
	}

	/// <summary>
	/// 背景画像名を取得
	/// </summary>
	public static string GetBgTextureName(eBgType type)
	{
		string image_path = "Image/";
		// As in GetCharaTextureName, an eBgType missing from s_BgNameArr throws
		// KeyNotFoundException. Home yields "Image/home_bg".
		image_path += s_BgNameArr[type];
		return image_path;
	}

	/// <summary>
	/// 日中かどうか（6時〜18時が日中）
	/// </summary> 
	public static bool IsDayTimeZone()
	{
		DateTime dt = TimeUtil.Now;
		// "HH" gives the 24-hour hour from 00 to 23. The check is true from 6:00 through 17:59 and
		// false from 18:00 until 5:59.
		string now = dt.ToString("HH");
		if (int.Parse(now) < 18 && int.Parse(now) >= 6)
		{
			return true;
		}
		return false;
	}

	public static string GetMyIdString(int id)
	{
		// Groups thousands with commas: 1234567 becomes "1,234,567" and 0 stays "0".
		// ParseMyIdString reverses this.
		return string.Format("{0:#,0}", id);
	}

	public static int ParseMyIdString(string my_id)
	{
		// Builds the text again without commas, so "1,234,567" becomes "1234567" before parsing.
		string buf = string.Empty;

		// MYID部分から カンマ抜く
		for (int i = 0; i < my_id.Length; i++)
		{
			if (my_id[i] != ',')
			{
				buf += my_id[i];
			}
		}
		int num_id = 0;
		// TryParse leaves num_id at 0 when the text is empty, not numeric or beyond int range, so
		// 0 is also the failure result.
		int.TryParse(buf, out num_id);

		return num_id;
	}

	/// <summary>
	/// 金額を文字列型で返送
	/// </summary>
	public static string GetYenString(int id)
	{
		// Puts the yen sign before a comma-grouped amount: 1500 becomes "￥1,500".
		return "￥" + id.ToString("0,0");
	}

	/// <summary>
	/// 残り時間
	/// </summary>
	public static bool EnableRemainTime(long limit_date)
	{
		// True only while limit_date lies after the current unix time. A limit equal to now or in
		// the past returns false.
		long remain_time = limit_date - TimeUtil.GetUnixtime(TimeUtil.Now);
		return remain_time > 0;
	}

	/// <summary>
	/// 残り時間
	/// </summary>
	public static string GetRemainTimeString(long limit_date)
	{
		string ret = string.Empty;
		long remain_time = limit_date - TimeUtil.GetUnixtime(TimeUtil.Now);
		// A limit in the past is clamped to zero, so the text reads "あと0分" instead of showing
		// negative parts.
		if (remain_time < 0)
		{
			remain_time = 0;
		}

		Time time = ConvertToTime(remain_time);

		// Above 99 days the text is capped at "あと99日". Otherwise it shows each unit from the
		// largest non-zero one down to minutes. For example, 90061 seconds splits into 1 day, 1
		// hour and 1 minute, giving "あと1日1時間1分".
		if (time.m_day > 99)
		{
			ret = "あと99日";
		}
		else if (time.m_day > 0)
		{
			ret = "あと";
			ret = ret + time.m_day + "日";
			ret = ret + time.m_hour + "時間";
			ret = ret + time.m_minute + "分";
		}
		else if (time.m_hour > 0)
		{
			ret = "あと";
			ret = ret + time.m_hour + "時間";
			ret = ret + time.m_minute + "分";
		}
		else
		{
			ret = "あと";
			ret = ret + time.m_minute + "分";
		}

		return ret;
	}

	/// <summary>
	/// セール終了までの残り時間を取得
	/// </summary>
	public static string GetRemainSaleTimeString(long limit_time)
	{
		string ret = string.Empty;

		long remain_time = limit_time - TimeUtil.GetUnixtime(TimeUtil.Now);
		if (remain_time < 0)
		{
			remain_time = 0;
		}

		Time time = ConvertToTime(remain_time);

		// Unlike GetRemainTimeString, only the largest non-zero unit is added: 90061 seconds gives
		// "セール終了まで、あと1日". Anything under a minute, an expired sale included, still reads "1分".
		ret = "セール終了まで、あと";

		if (time.m_day > 99)
		{
			ret += "99日";
		}
		//1日以上
		else if (time.m_day > 0)
		{
			ret = ret + time.m_day + "日";
		}
		//1時間以上
		else if (time.m_hour > 0)
		{
			ret = ret + time.m_hour + "時間";
		}
		//1分以上
		else if (time.m_minute > 0)
		{
			ret = ret + time.m_minute + "分";
		}
		//1分未満
		else
		{
			ret += "1分";
		}

		return ret;
	}

	/// <summary>
	/// 残り時間(Single)
	/// </summary>
	public static string GetRemainTimeSingleString(long limit_date)
	{
		string ret = string.Empty;
		long remain_time = limit_date - TimeUtil.GetUnixtime(TimeUtil.Now);
		if (remain_time < 0)
		{
			remain_time = 0;
		}

		Time time = ConvertToTime(remain_time);

		// Uses the same single-unit rules as GetRemainSaleTimeString, without the sale prefix.
		// 7260 seconds gives "あと2時間" and 30 seconds gives "あと1分".
		ret = "あと";
		if (time.m_day > 99)
		{
			ret += "99日";
		}
		else if (time.m_day > 0)
		{
			ret = ret + time.m_day + "日";
		}
		else if (time.m_hour > 0)
		{
			ret = ret + time.m_hour + "時間";
		}
		else if (time.m_minute > 0)
		{
			ret = ret + time.m_minute + "分";
		}
		else
		{
			ret += "1分";
		}

		return ret;
	}

	/// <summary>
	/// 最終ログイン日時
	/// </summary>
	public static string GetLastLoginDateString(long last_login)
	{
		string ret = string.Empty;
		// The result is the prefix plus last_login formatted by GetDateString as yyyy/MM/dd HH:mm.
		Time time = ConvertToTime(last_login);

		if (time.m_day > 0)
		{
			// 正直日付見ればいい話なので、なし
			ret = "最終ログイン: " + GetDateString(last_login);
		}
		else if (time.m_hour > 0)
		{
			ret = "最終ログイン: " + GetDateString(last_login);
		}
		else
		{
			ret = "最終ログイン: " + GetDateString(last_login);
		}

		return ret;
	}

	/// <summary>
	/// 最終ログイン日時(以前)
	/// </summary>
	public static string GetBeforeLastLoginString(long last_login)
	{
		string ret = string.Empty;
		// Seconds elapsed since last_login. A last_login in the future makes this negative, and
		// ConvertToTime clamps it to zero, giving "0分前". For example, 7200 gives "2時間前" and 90000
		// gives "1日前".
		long remain_time = TimeUtil.GetUnixtime(TimeUtil.Now) - last_login;
		Time time = ConvertToTime(remain_time);

		if (time.m_day > 0)
		{
			ret = time.m_day + "日前";
		}
		else if (time.m_hour > 0)
		{
			ret = time.m_hour + "時間前";
		}
		else
		{
			ret = time.m_minute + "分前";
		}

		return ret;
	}

	/// <summary>
	/// 日付文字列を取得(C#のFomatは大文字小文字区別する)
	/// </summary>
	public static string GetDateString(DateTime date)
	{
		return date.ToString("yyyy/MM/dd HH:mm");
	}
	public static string GetDateString(long unixtime)
	{
		// TimeUtil turns the unix value into a DateTime, and the DateTime overload applies the
		// shared format.
		DateTime date = TimeUtil.GetDateFromUnixtime(unixtime);
		return GetDateString(date);
	}

	#region 時間変換
	// 時間構造体
	class Time
	{
		/// <summary>
		/// Holds one duration as whole days, hours, minutes and seconds. Each field is what remains
		/// after the larger units are taken out.
		/// </summary>
		public int m_day;
		public int m_hour;
		public int m_minute;
		public int m_second;
	}

	/// <summary>
	/// 時間へ変換
	/// </summary>
	static Time ConvertToTime(long time)
	{
		if (time < 0 )
		{
			time = 0;
		}
		// Splits the seconds by successive remainders. For 90061: day is 90061/86400 = 1, hour is
		// (90061−86400)/3600 = 1, minute is (3661−3600)/60 = 1, and second is 1. Negative input
		// was clamped to zero above, so no part is below 0.
		int day = (int)(time / (60 * 60 * 24));
		int hour = (int)((time - day * 60 * 60 * 24) / (60 * 60));
		int minute = (int)((time - day * 60 * 60 * 24 - hour * 60 * 60) / 60);
		int sec = (int)(time - day * 60 * 60 * 24 - hour * 60 * 60 - minute * 60);

		// 初期表示専用処理
		if (hour > 59)
		{
			hour = 59;
		}
		if (minute > 59)
		{
			minute = 59;
		}

		return new Time()
		{
			m_day = day,
			m_hour = hour,
			m_minute = minute,
			m_second = sec,
		};
	}
	#endregion

	/// <summary>
	/// メモリ削除
	/// </summary>
	public static void CleanMemory()
	{
		Singleton<ResourceManager>.GetInstance().DeleteCache();
		UnloadAndCollect();
	}
	public static void UnloadAndCollect()
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	/// <summary>
	/// すべてのメモリ削除
	/// </summary>
	public static void AllCleanMemory()
	{
		// DeleteAllCache runs first. CleanMemory then also calls DeleteCache before it unloads
		// unused assets and collects garbage.
		Singleton<ResourceManager>.GetInstance().DeleteAllCache();
		CleanMemory();
	}

	// 以下、デバッグ用ファイル出力
	//ログファイル出力
	public static void outputLog(string filename, string txt)
	{
		// Adds a newline and passes "a" as the option; outputDump keeps the default "w".
		outputFile(filename, txt + "\n", "a");
	}

	//ダンプファイル出力(time付加で作る)
	public static void outputDump(string filename, string txt)
	{
		// The file name is the given base, an underscore, the local time as yyyyMMdd_HHmmss and
		// ".log", so dumps made in different seconds get different names.
		outputFile(filename + "_" + System.DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".log", txt);
	}

	public static void outputFile(string filename, string txt, string option = "w")
	{
	}

	/// <summary>
	/// Encodes src to ASCII bytes, converts those bytes to destEnc with Encoding.Convert, then
	/// decodes them with destEnc back into a string.
	/// </summary>
	public static string ConvertEncoding(string src, System.Text.Encoding destEnc)
	{
		// 文字列をバイト配列に変換（ASCIIでいいらしい）
		System.Byte[] srcBytes = System.Text.Encoding.ASCII.GetBytes(src);

		// srcBytesをASCIIからdestEncへ変換
		System.Byte[] destBytes = System.Text.Encoding.Convert(System.Text.Encoding.ASCII, destEnc, srcBytes);

		// 変換したByte配列をStringに変換
		string dest = destEnc.GetString(destBytes);

		return dest;
	}

	// ObjectCounterの吐き出し
	public static void OutputOtTable()
	{
		// The full cleanup runs before either table is built, and the All table is written before
		// the HideFlag one.
		AllCleanMemory();
		//エディタ操作時に一時オブジェクトが生成されるのでフィルタリングする。
		OutputOtTable(OcUtil.ObjectCounter.Filter.All);
		OutputOtTable(OcUtil.ObjectCounter.Filter.HideFlag);
	}

	public static void OutputOtTable(OcUtil.ObjectCounter.Filter filter)
	{
		// Builds the table of objects for this filter and renders it as CSV. In the editor the CSV
		// is also written as a timestamped dump under Log/. It is always passed to
		// LogManager.debugServerLogEx as ObjectCounter_<filter>_<time>.csv.
		Dictionary<string, Dictionary<string, SortedList<string, List<UnityEngine.Object>>>> ot_filter_table = OcUtil.ObjectCounter.CreateotFilterTable(filter);
		string csv_txt = OcUtil.ObjectCounter.OtTableToCsvTree(filter.ToString(), ot_filter_table, true);  //CsvはローカルとGSに出力。
		if (Application.isEditor)
		{
			outputDump("Log/OL" + filter.ToString(), csv_txt);  //これはローカルのみ。
		}
		LogManager.debugServerLogEx("ObjectCounter_" + filter.ToString() + "_" + System.DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".csv", csv_txt, "w");
	}

}
