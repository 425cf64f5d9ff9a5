/*
 * Turns the field response into per-world lookup data. GetBattleWorldInfoList filters quests by
 * their schedules against TimeUtil.Now, attaches each active quest to its area, and groups the
 * areas into BattleWorldInfo objects keyed by world id. The world and quest lookups here rebuild
 * that dictionary on every call, so their answers follow the current time. GetMathingStop reads
 * matching_stop_info to produce a sortie state with display times, and the ex-campaign helpers
 * search field_quest_ex_campaign_list directly without the schedule filter.
 */
using System;
using System.Collections.Generic;

public class daField : WebAPIResponseBase
{
	/// エリア情報
	public FieldAreaInfo[] field_area_list;
	/// クエスト情報
	public QuestInfo[] field_quest_list;
	/// クエストスケジュール情報
	public QuestScheduleInfo[] field_quest_schedule_list;
	//出撃止め処理用のデータ
	public MatchingStopInfo matching_stop_info;
	/// エクスクエストキャンペーンリスト情報
	public QuestExCampaignInfo[] field_quest_ex_campaign_list;

	/// <summary>
	/// Builds the dictionary from scratch on each call and writes schedule_no and end_time onto
	/// each quest entry that is kept.
	/// </summary>
	public Dictionary<int, BattleWorldInfo> GetBattleWorldInfoList()
	{
		List<QuestInfo> validQuestInfoList = new List<QuestInfo>();

		// アプリサーバの現在時刻（UTC）を UNIX 時刻にして使う
		DateTime now = TimeUtil.Now;
		Int64 nowUTime = TimeUtil.GetUnixtime(now);

		int onedaySec = 3600 * 24;							// １日あたりの秒数
		int oneweekSec = onedaySec * 7;						// 1週間あたりの秒数
		int treatAsEternity = onedaySec * 100;				// 100日以上開催されるクエストは無期限と見做す
		int JP9toUTC = 3600 * 9;							// UTC→日本時間オフセット

		// 有効なクエストを抽出する

		foreach (QuestScheduleInfo schedule in this.field_quest_schedule_list)
		{
			// Only schedules strictly between start_time and end_time are considered; both bounds
			// are exclusive here, unlike GetTimeScoreQuest, which needs only start_time <= now.
			if (schedule.start_time < nowUTime && nowUTime < schedule.end_time)
			{
				// expired becomes true when the schedule is active at this moment, and only then
				// are its quests kept. end_time stays -1 when no end is passed on to the quest.
				bool		expired         = false;
				int			schedule_no     = schedule.schedule_no;
				Int64		end_time        = -1;

				// 「リピートなし」「毎週○曜日」「○日おき」「毎日○時間○～」「毎日○時～○時」「毎週○曜日○～」の６パターン

				switch (schedule.repeat_type)
				{
					// No repeat: the quest is active for the whole period. end_time is passed on
					// only when fewer than 100 days remain; for example, 10 days left gives the
					// schedule's end_time, while 200 days left leaves -1.
					case 0:
						expired = true;
						if (schedule.end_time - nowUTime < treatAsEternity)
						{
							end_time = schedule.end_time;
						}
						break;
					case 1:
						// param is compared with now.DayOfWeek, where Sunday is 0.
						if (schedule.param == (int)now.DayOfWeek)				// 曜日が合致するかどうか調べる
						{
							expired = true;
							// Worked example: nowUTime 867600 plus 32400 is 900000, which is day
							// 10, so schedule_no grows by 100000. 900000 % 86400 is 36000, so
							// end_time is 867600 - 36000 + 86400 = 918000, which is midnight of
							// day 11 in Japan time.
							schedule_no += (int)((nowUTime + JP9toUTC) / onedaySec) * 10000;		// スケジュールの内容が変わったことを示す番号
							end_time = nowUTime - (nowUTime + JP9toUTC) % onedaySec + onedaySec;	// 日本時間における、nowUTime の次の 00:00:00 を求める
						}
						break;
					case 2:
					{
						int  diffTime;
						// param is the interval in days, and the modulo below needs it to be at
						// least 1.
						int  repeatInterval = onedaySec * schedule.param;
						long zerohour       = schedule.start_repeat_time - (schedule.start_repeat_time + JP9toUTC) % onedaySec;	// schedule_start_repeat_time と同じ日付の 00:00:00
						// Before zerohour the remainder is negative, so the range check rejects
						// it. Example with param 3: 6 days 5 hours after zerohour gives 18000,
						// inside the first day, so the quest is active; 4 days 5 hours gives
						// 104400, outside it.
						diffTime = (int)((nowUTime - zerohour) % repeatInterval);					// 開始日から nowUTime が何日おきの何秒目か
						if (0 <= diffTime && diffTime < onedaySec)									// この日におけるイベント時間中である
						{
							expired = true;
							// nowUTime - diffTime is the start of the active day, so the added
							// number stays the same throughout that day.
							schedule_no += (int)((nowUTime - diffTime + JP9toUTC) / onedaySec) * 10000;					// スケジュールの内容が変わったことを示す番号
							end_time = nowUTime - (nowUTime + JP9toUTC) % onedaySec + onedaySec;						// この日の日本時間における nowUTime の次の 00:00:00 を求める
						}
						break;
					}
					case 3:
					{
						int diffTime;
						int repeatInterval = onedaySec * schedule.param;
						long zerohour = schedule.start_repeat_time - (schedule.start_repeat_time + JP9toUTC) % onedaySec;	// schedule_start_repeat_time と同じ日付の 00:00:00
						diffTime = (int)((nowUTime - zerohour) % repeatInterval);					// 開始日から nowUTime が何日おきの何秒目か
						// The window is the time-of-day span from start_repeat_time to
						// end_repeat_time, measured from zerohour and repeated every param days.
						// Example: param 1 with a 10:00 to 12:00 Japan-time span is active from
						// 10:00 to 12:00 each day, and end_time becomes today's 12:00.
						if ((schedule.start_repeat_time - zerohour) <= diffTime && diffTime < (schedule.end_repeat_time - zerohour))	// この日におけるイベント時間中である
						{
							expired = true;
							schedule_no += (int)((nowUTime - diffTime + JP9toUTC) / onedaySec) * 10000;		// スケジュールの内容が変わったことを示す番号
							end_time = nowUTime - (nowUTime + JP9toUTC) % onedaySec + (schedule.end_repeat_time - zerohour);	// この日の日本時間のイベント終了時刻を求める
						}
						break;
					}
					case 4:
					{
						// Daily window by time of day in Japan time. The bounds are strict, so the
						// exact start and end seconds count as outside, and equal start and end
						// never match.
						int startTime   = (int)((schedule.start_repeat_time + JP9toUTC) % onedaySec);	// １日 = onedaySec を単位として、ここまでをイベント開始と考える
						int endTime     = (int)((schedule.end_repeat_time + JP9toUTC) % onedaySec);		// １日 = onedaySec を単位として、ここまでをイベント終了と考える
						int nowDayTime  = (int)((nowUTime + JP9toUTC) % onedaySec);						// 日本時間の現在時刻。１日 = onedaySec を単位として切り取る
						// The second branch handles windows that cross midnight. Example: start
						// 22:00 (79200), end 02:00 (7200), and now 23:00 (82800) is after the
						// start, so the quest is active.
						if ((startTime < endTime && startTime < nowDayTime && nowDayTime < endTime)		// イベント開始が終了より早く、かつ、現在時刻がイベント期間内である
						    || (startTime > endTime && (startTime < nowDayTime || nowDayTime < endTime)))	// イベント終了が開始より早く、かつ、現在時刻がイベント期間内である
						{
							expired = true;
							// Subtracting startTime makes the number refer to the day the window
							// began. With a 22:00 start, both 23:00 on day D and 01:00 on day D+1
							// give day D.
							schedule_no += (int)((nowUTime - startTime + JP9toUTC) / onedaySec) * 10000;
							end_time = nowUTime - (nowUTime + JP9toUTC) % onedaySec + endTime;				// この日の日本時間におけるイベント終了時刻を求める
							// For a window crossing midnight, today's end can already be behind
							// now; in the 22:00 to 02:00 example at 23:00, it moves to tomorrow's
							// 02:00.
							if (end_time < nowUTime)
							{
								end_time += onedaySec;
							}
						}
						break;
					}
					case 5:		// イベント期間が毎週指定の曜日に発生する場合に対応
					{
						// Same as case 4 but over a week. Unix time 0 was a Thursday, so with the
						// 9-hour shift a week position of 0 is Thursday 00:00 Japan time.
						int startTime = (int)((schedule.start_repeat_time + JP9toUTC) % oneweekSec);	// 開始時刻(0 〜 60 * 60 * 24 * 7 - 1)
						int endTime = (int)((schedule.end_repeat_time + JP9toUTC) % oneweekSec);		// 終了時刻(0 〜 60 * 60 * 24 * 7 - 1)
						int nowWeekTime  = (int)((nowUTime + JP9toUTC) % oneweekSec);					// 日本時間の現在時刻。１週間 = oneweekSec を単位として切り取る
						if ((startTime < endTime && startTime < nowWeekTime && nowWeekTime < endTime)				// イベント開始が終了より早く、かつ、現在時刻がイベント期間内である
							|| (startTime > endTime && (startTime < nowWeekTime || nowWeekTime < endTime)))			// イベント終了が開始より早く、かつ、現在時刻がイベント期間内である
						{
							expired = true;
							// schedule_no：スケジュールの内容が変わったことを示す番号
							schedule_no += (int)((nowUTime - startTime + JP9toUTC) / onedaySec) * 10000;
							// set the next days of the end time.
							end_time = nowUTime - (nowUTime + JP9toUTC) % oneweekSec + endTime;
							if (end_time < nowUTime)	// 終了時刻が過ぎていれば翌週の終了時刻にする
							{
								end_time += oneweekSec;
							}
						}
						break;
					}
				}

				if (expired)
				{
					// Every quest with the schedule's quest_mst_id is added, so a quest with
					// several active schedules is added once per schedule.
					foreach (QuestInfo qinfo in this.field_quest_list)
					{
						if (qinfo.quest_mst_id == schedule.quest_mst_id)
						{
							QuestInfo qinfo2 = new QuestInfo();
							qinfo2 = qinfo;
							qinfo2.schedule_no = schedule_no;
							qinfo2.end_time = end_time;
							validQuestInfoList.Add(qinfo2);
						}
					}
				}
			}
		}

		// 抽出した有効なクエストから、ワールドのディクショナリを作成して、
		// ワールドＩＤをキーにしてワールド情報を取得できるようにする

		List<BattleAreaInfo> areaInfoList = new List<BattleAreaInfo>();

		// Areas without any active quest are dropped here, so they never appear in a world.
		foreach (FieldAreaInfo fieldAreaInfo in this.field_area_list)
		{
			List<QuestInfo> areaQuestInfoList = new List<QuestInfo>();
			foreach (QuestInfo questInfo in validQuestInfoList)
			{
				if (fieldAreaInfo.area_mst_id == questInfo.area_mst_id)
				{
					areaQuestInfoList.Add(questInfo);
				}
			}

			if (areaQuestInfoList.Count > 0)
			{
				areaInfoList.Add(new BattleAreaInfo(fieldAreaInfo, areaQuestInfoList));
			}
		}

		// Sorting by world places each world's areas next to each other for the distinct-id pass.
		// List.Sort is not stable, so areas within one world need not keep field_area_list order.
		areaInfoList.Sort(BattleAreaInfo.CompareByWorldId);

		int backWorldId = 0;

		// ワールド情報を作成する
		// 配信設定の時点では、クエストが無いエリア情報になっている場合がある
		// そのようなエリア情報は配信設定の時点で取り除いておく

		List<int> worldIdList = new List<int>();
		foreach (BattleAreaInfo areaInfo in areaInfoList)
		{
			// Because the list is sorted, comparing each id with the previous one yields each
			// world id once.
			if (backWorldId == 0 || areaInfo.world_id != backWorldId)
			{
				worldIdList.Add(areaInfo.world_id);
				backWorldId = areaInfo.world_id;
			}
		}

		// BattleWorldInfo を作成する

		Dictionary<int, BattleWorldInfo> worldInfoDic = new Dictionary<int, BattleWorldInfo>();

		foreach (int worldId in worldIdList)
		{
			// エリア情報が作成され終わってない状態ではワールド情報を作れないので（有効なクエストが存在しなければ、ワールド情報を作れない、と）リストアップしておいて

			List<BattleAreaInfo> wareaInfoList = new List<BattleAreaInfo>();
			// Each world collects its areas with a full pass over areaInfoList, keeping the sorted
			// order.
			foreach (BattleAreaInfo areaInfo in areaInfoList)
			{
				if (worldId == areaInfo.world_id)
				{
					wareaInfoList.Add(areaInfo);
				}
			}

			// ワールド情報を配列で持ち、それに対するディクショナリを作る

			worldInfoDic.Add(worldId, new BattleWorldInfo(worldId, wareaInfoList));
		}

		return worldInfoDic;
	}



	/// <summary>
	/// Like GetBattleWorldInfoList but ignores schedules. Every quest is attached to its area,
	/// schedule_no and end_time are left as received, and areas with no quests are kept with an
	/// empty quest_list.
	/// </summary>
	public Dictionary<int, BattleWorldInfo> GetBattleWorldInfoListByDebug()
	{
		List<BattleAreaInfo> areaInfoList = new List<BattleAreaInfo>();

		foreach (FieldAreaInfo fieldAreaInfo in this.field_area_list)
		{
			List<QuestInfo> areaQuestInfoList = new List<QuestInfo>();
			foreach (QuestInfo questInfo in this.field_quest_list)
			{
				if (fieldAreaInfo.area_mst_id == questInfo.area_mst_id)
				{
					areaQuestInfoList.Add(questInfo);
				}
			}

			areaInfoList.Add(new BattleAreaInfo(fieldAreaInfo, areaQuestInfoList));
		}

		areaInfoList.Sort(BattleAreaInfo.CompareByWorldId);

		int backWorldId = 0;

		// ワールド情報を作成する

		List<int> worldIdList = new List<int>();
		foreach (BattleAreaInfo areaInfo in areaInfoList)
		{
			if (backWorldId == 0 || areaInfo.world_id != backWorldId)
			{
				worldIdList.Add(areaInfo.world_id);
				backWorldId = areaInfo.world_id;
			}
		}

		// BattleWorldInfo を作成する

		Dictionary<int, BattleWorldInfo> worldInfoDic = new Dictionary<int, BattleWorldInfo>();

		foreach (int worldId in worldIdList)
		{
			// エリア情報が作成され終わってない状態ではワールド情報を作れないので（有効なクエストが存在しなければ、ワールド情報を作れない、と）リストアップしておいて

			List<BattleAreaInfo> wareaInfoList = new List<BattleAreaInfo>();
			foreach (BattleAreaInfo areaInfo in areaInfoList)
			{
				if (worldId == areaInfo.world_id)
				{
					wareaInfoList.Add(areaInfo);
				}
			}

			// ワールド情報を配列で持ち、それに対するディクショナリを作る

			worldInfoDic.Add(worldId, new BattleWorldInfo(worldId, wareaInfoList));
		}

		return worldInfoDic;
	}

	// エリアＩＤからワールドを探し出す
	public BattleWorldInfo GetWorldByAreaMstId(int area_mst_id)
	{
		// Rebuilds the full world dictionary on each call. Returns the first world whose areas
		// include the id, or null when that area has no active quest.
		Dictionary<int, BattleWorldInfo> worldList = this.GetBattleWorldInfoList();
		foreach (var world in worldList.Values)
		{
			foreach(var area in world.area_list)
			{
				if (area.area_mst_id == area_mst_id)
				{
					return world;
				}
			}
		}

		return null;
	}

	// マルチエリアかどうか
	public bool IsMultiArea(int area_mst_id)
	{
		// Gives false for an unknown id or an area with no active quest; otherwise it is true when
		// any active quest has is_multi.
		BattleWorldInfo worldInfo = GetWorldByAreaMstId(area_mst_id);
		if (worldInfo != null)
		{
			BattleAreaInfo areaInfo = worldInfo.GetAreaInfo(area_mst_id);
			if (areaInfo != null)
			{
				foreach (var questInfo in areaInfo.quest_list)
				{
					if (questInfo.is_multi)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	//ワールドIDからワールドデータを選択する
	public BattleWorldInfo GetBattleWorldInfo(int world_id)
	{
		// A world with no active quest is absent from the rebuilt dictionary and yields null.
		Dictionary<int, BattleWorldInfo> worldList = this.GetBattleWorldInfoList();
		foreach(var world in worldList.Values)
		{
			if(world.world_id == world_id)
			{
				return world;
			}
		}
		return null;
	}
	// questIdからQuestInfoをひとつ選択する
	public QuestInfo GetQuestInfoByWorld(int quest_mst_id)
	{
		// Searches only quests active now, with schedule_no and end_time already set;
		// GetQuestInfoByWorldByDebug below searches every quest.
		Dictionary<int, BattleWorldInfo> worldList = this.GetBattleWorldInfoList();
		foreach (var world in worldList.Values)
		{
			foreach (var area in world.area_list)
			{
				foreach (var quest in area.quest_list)
				{
					if (quest.quest_mst_id == quest_mst_id)
					{
						return quest;
					}
				}
			}
		}
		return null;
	}

	public QuestInfo GetQuestInfoByWorldByDebug(int quest_mst_id)
	{
		Dictionary<int, BattleWorldInfo> worldList = this.GetBattleWorldInfoListByDebug();
		foreach (var world in worldList.Values)
		{
			foreach (var area in world.area_list)
			{
				foreach (var quest in area.quest_list)
				{
					if (quest.quest_mst_id == quest_mst_id)
					{
						return quest;
					}
				}
			}
		}
		return null;
	}

	//エクスクエスト(=エリアキャンペーン)のデータを取得
	public QuestExCampaignInfo GetExArea(int area_mst_id)
	{
		// Returns the first campaign whose area matches, or null when the list is missing or has
		// no match.
		if (this.field_quest_ex_campaign_list != null)
		{
			foreach (var v in this.field_quest_ex_campaign_list)
			{
				if (v.area_mst_id == area_mst_id)
				{
					return v;
				}
			}
		}

		return null;
	}
	//エクスクエスト(=エリアキャンペーン)のデータを取得
	public QuestExCampaignInfo GetExArea(int area_mst_id, int quest_mst_id)
	{
		if (this.field_quest_ex_campaign_list != null)
		{
			foreach (var v in this.field_quest_ex_campaign_list)
			{
				// Both the area and a listed quest must match; a campaign for the right area that
				// does not list the quest is skipped.
				if (v.area_mst_id == area_mst_id)
				{
					foreach (var y in v.quests)
					{
						if (y == quest_mst_id)
						{
							return v;
						}
					}
				}
			}
		}

		return null;
	}

	//エクスクエスト(=クエストキャンペーン)のデータを取得
	public QuestExCampaignInfo GetExQuest(int quest_ex_campaign_mst_id)
	{
		if (this.field_quest_ex_campaign_list != null)
		{
			foreach (var v in this.field_quest_ex_campaign_list)
			{
				if (v.quest_ex_campaign_mst_id == quest_ex_campaign_mst_id)
				{
					return v;
				}
			}
		}
		return null;
	}
	//エクスクエスト(=クエストキャンペーン)のデータを取得
	public QuestExCampaignInfo GetExQuestByQuestMstId(int quest_mst_id)
	{
		if (this.field_quest_ex_campaign_list != null)
		{
			foreach (var v in this.field_quest_ex_campaign_list)
			{
				// Scans every campaign's quests regardless of area, and the first campaign listing
				// the quest wins.
				foreach (var y in v.quests)
				{
					if (y == quest_mst_id)
					{
						return v;
					}
				}
			}
		}

		return null;
	}

	//出撃禁止処理を諸々調べ下流に送る
	public MatchingStop GetMathingStop()
	{
		// State starts as FullOpen, which is what both early returns report, with null time
		// strings.
		MatchingStopState state = MatchingStopState.FullOpen;

		//出撃禁止処理が無効ならば最初から処理しない
		if (this.matching_stop_info.enable == false)
		{
			return new MatchingStop(state, null, null);
		}

		DateTime now = TimeUtil.Now;
		long nowUnixtime = TimeUtil.GetUnixtime(now);

		//処理の対象とする出撃禁止データの検索
		MatchingStopTerm closeTerm = null;
		int closeTermIndex = -1;
		if (this.matching_stop_info.close_term_list != null)
		{
			for (int i = 0; i < this.matching_stop_info.close_term_list.Length; ++i)
			{
				MatchingStopTerm term = this.matching_stop_info.close_term_list[i];
				// Picks the first close term containing now, with start inclusive and end
				// exclusive. Its index is kept so the following term can be reached later.
				if ((nowUnixtime >= term.start) && (nowUnixtime < term.end))
				{
					closeTerm = term;
					closeTermIndex = i;
					break;
				}
			}
		}
		
		if (closeTerm == null)
		{
			return new MatchingStop(state, null, null);
		}

		//今日の0時0分からの経過時間を算出
		state = MatchingStopState.Close;
		// localUnixtime is seconds since midnight of now's date, the same scale as open term start
		// and end. NextDayOpen is the same moment measured from the previous midnight, for open
		// terms written past 24 hours.
		long localUnixtime = nowUnixtime - TimeUtil.GetUnixtime(now.Date);
		long NextDayOpen = localUnixtime + (60 * 60 * 24);

		//出撃できるデータの検索
		MatchingOpenTerm openTerm = null;
		// With no open terms the whole close term is shut, reported as FullClose with empty
		// strings.
		if (closeTerm.open_terms == null)
		{
			state = MatchingStopState.FullClose;
			return new MatchingStop(state, string.Empty, string.Empty);
		}
		else
		{
			// Takes the first open term in array order that has not yet ended today. State becomes
			// Open only when now is inside it; otherwise it stays Close and the term gives the
			// next opening.
			foreach (MatchingOpenTerm term in closeTerm.open_terms)
			{
				if (localUnixtime < term.end)
				{
					openTerm = term;
					//現在が出撃可能時間内であれば出撃可能にする
					if ((localUnixtime >= openTerm.start) && (localUnixtime < openTerm.end))
					{
						state = MatchingStopState.Open;
					}
					break;
				}
			}
		}
		//翌日分の出撃可能時間に入っているかを調べる
		if (NextDayOpen < closeTerm.open_terms[closeTerm.open_terms.Length - 1].end)
		{

			// The last open term may run past midnight. Whenever its end is still ahead of
			// NextDayOpen, it replaces the choice above, and state becomes Open when yesterday's
			// instance covers now. Example: a term from 22:00 to 26:00 (79200 to 93600) at 01:00
			// gives NextDayOpen 90000, which is inside, so the state is Open.
			openTerm = closeTerm.open_terms[closeTerm.open_terms.Length - 1];
			if ((NextDayOpen >= openTerm.start) && (NextDayOpen < openTerm.end))
			{
				state = MatchingStopState.Open;
			}
			
		}
		
		//本日の出撃時間が無いものも含めてどこにも出撃できない期間を算出
		if (openTerm == null)
		{
				
			// No term is left today, so tomorrow's first term is the next opening. Its absolute
			// start is compared with the close term's end to see whether it falls inside this
			// close term.
			openTerm = closeTerm.open_terms[0];
			//（明日３時になったら出撃できるよ。と言う条件を満たしているのに明日出撃できない場合（明日の出撃開始時間が明日出撃禁止開始時間より後になっている場合）
			if (openTerm.start + TimeUtil.GetUnixtime(now.Date) + (60 * 60 * 24) > closeTerm.end)
			{
				//さらに出撃禁止が続く場合は、続くデータを計算する。
				if (closeTermIndex + 1 >= this.matching_stop_info.close_term_list.Length)
				{
					// No later close term exists: return Close with the local time of day at which
					// the close term ends as the start string and an empty end. Example: an end at
					// 55800 seconds past midnight gives 15:30.
					state = MatchingStopState.Close;

					//どこにも出撃できない期間の開始終了時間局地時間取得
					long OpenNextDayLocalUnixtime = closeTerm.end - TimeUtil.GetUnixtime(TimeUtil.GetDateFromUnixtime(closeTerm.end).Date);
					int OpenNextDayHour = (int)(OpenNextDayLocalUnixtime / 3600);
					int OpenNextDayMinute = (int)(OpenNextDayLocalUnixtime % 3600 / 60);
					string OpenNextDayStart = OpenNextDayHour.ToString() + ":" + OpenNextDayMinute.ToString("D2");
					return new MatchingStop(state, OpenNextDayStart, string.Empty);

				}
				else
				{
					// The next close term in the list supplies the opening: its first open term is
					// used, or FullClose is returned when it has none.
					closeTerm = this.matching_stop_info.close_term_list[closeTermIndex + 1];
					if (closeTerm.open_terms == null)
					{
						state = MatchingStopState.FullClose;
						return new MatchingStop(state, string.Empty, string.Empty);
					}
					else
					{
						openTerm = closeTerm.open_terms[0];
					}
					
				}


			}
			
		}

		//ただの現在出撃できない時の処理
		int startHour = (int)(openTerm.start / 3600);
		int startMinute = (int)(openTerm.start % 3600 / 60);
		int endHour = (int)(openTerm.end / 3600);
		int endMinute = (int)(openTerm.end % 3600 / 60);
		// Offsets become H:MM with no hour padding, and hours pass 23 for terms beyond midnight;
		// for example, start 10800 gives 3:00 and end 93600 gives 26:00.
		string startString = startHour.ToString() + ":" + startMinute.ToString("D2");
		string endString = endHour.ToString() + ":" + endMinute.ToString("D2");
		// state is Open when now is inside the chosen term and Close otherwise; the strings are
		// that term's start and end.
		return new MatchingStop(state, startString, endString);

	}

	public Dictionary<int, QuestInfo> GetTimeScoreQuest()
	{
		// Maps quest ids to quests that have any schedule already started; schedules that have
		// ended still count.
		Dictionary<int, QuestInfo> allQuest = new Dictionary<int, QuestInfo>();

		foreach (var v in this.field_quest_list)
		{
			// Dictionary.Add throws ArgumentException if two quests share a quest_mst_id.
			allQuest.Add(v.quest_mst_id, v);
		}

		Dictionary<int, QuestInfo> listQuest = new Dictionary<int, QuestInfo>();

		// アプリサーバの現在時刻（UTC）を UNIX 時刻にして使う
		DateTime now = TimeUtil.Now;
		Int64 nowUTime = TimeUtil.GetUnixtime(now);

		foreach (var schedule in this.field_quest_schedule_list)
		{
			// Schedules for quest ids not in field_quest_list are skipped.
			if (schedule.start_time <= nowUTime
				&& allQuest.ContainsKey(schedule.quest_mst_id))
			{
				// The indexer overwrites, so a quest with several started schedules appears once.
				listQuest[schedule.quest_mst_id] = allQuest[schedule.quest_mst_id];
			}
		}
		return listQuest;
	}

	public override bool IsCheckField(string labelName, string fieldName)
	{
		// ホワイトリスト方式で無効なフィールド情報のみ弾く

		if (labelName.Equals("daField=>field_quest_list") && fieldName.Equals("schedule_no"))
		{
			return false;
		}
		if (labelName.Equals("daField=>field_quest_list") && fieldName.Equals("end_time"))
		{
			return false;
		}
		if (labelName.Equals("daField=>field_quest_list") && fieldName.Equals("reward_comp"))
		{
			return false;
		}
		// 批准ロジック変更のため不要になったので弾く
		if (labelName.Equals("daField=>field_quest_list") && fieldName.Equals("quest_rule"))
		{
			return false;
		}
		if (labelName.Equals("daField=>field_quest_list=>quest_rule") && fieldName.Equals("limit_job_type_1"))
		{
			return false;
		}
		if (labelName.Equals("daField=>field_quest_list=>quest_rule") && fieldName.Equals("limit_job_type_2"))
		{
			return false;
		}
		if (labelName.Equals("daField=>field_quest_list=>quest_rule") && fieldName.Equals("limit_job_type_3"))
		{
			return false;
		}
		if (labelName.Equals("daField=>field_quest_list=>quest_rule") && fieldName.Equals("limit_job_type_4"))
		{
			return false;
		}
		if (labelName.Equals("daField=>field_quest_list=>quest_rule") && fieldName.Equals("limit_job_type_5"))
		{
			return false;
		}
		return true;
	}
}
