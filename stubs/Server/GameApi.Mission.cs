// Stand-in game server: missions. Each user's missions come from Data/mission.json (by uid) the first time
// they are asked for, then live in memory; the reward of a done mission goes to the user's present box, and the mission
// that follows it (Data/mission.json's next_missions) joins the user's missions.
using MiniJSON;

public partial class GameApi
{
	// ユーザー(uid) → ミッション
	readonly Dictionary<int, List<MissionResponseSingle>> m_missions = new Dictionary<int, List<MissionResponseSingle>>();

	List<MissionResponseSingle> Missions(daUser user)
	{
		return PerUser(m_missions, user, "mission.json", "missions", "mission");
	}

	// ミッション一覧 (is_read なら既読にする)
	WebAPIResponseBase MissionList(Account account, HttpMissionProcessReq req)
	{
		List<MissionResponseSingle> missions = Missions(account.user);
		if (req.is_read)
		{
			missions.ForEach(m => m.is_read = true);
			account.user.mission_unread_count = 0;
		}
		return MissionRes(missions, missions.ToArray());
	}

	// 受け取ったミッションに続くミッション (Data/mission.json の next_missions: after はそのミッションの mission_mst_id)
	class NextMission
	{
		public int after;
		public MissionResponseSingle mission;
	}

	// 達成したミッションの報酬を受け取る: 報酬はプレゼントボックスへ. 続くミッションがあればユーザーのミッションに加えて答える
	WebAPIResponseBase MissionReward(Account account, HttpMissionRewardProcessReq req)
	{
		daUser user = account.user;
		List<MissionResponseSingle> missions = Missions(user);
		MissionResponseSingle mission = missions.Find(m => m.user_mission_data_id == req.user_mission_data_id);
		if (mission == null || !mission.is_complete || mission.is_reward_received)
		{
			WebAPIResponseBase fail = new HttpMissionProcessRes();
			fail.result = 1;
			fail.err_msg = "このミッションの報酬は受け取れません。";
			return fail;
		}

		mission.is_reward_received = true;
		AddPresent(user, mission.item_info, mission.mission_name);
		List<MissionResponseSingle> next = new List<MissionResponseSingle>();
		Dictionary<string, object> data = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "mission.json")));
		foreach (object o in (List<object>)data["next_missions"])
		{
			NextMission row = new NextMission();
			Json.ToObject(row, o);
			if (row.after != mission.mission_mst_id) continue;
			row.mission.user_mission_data_id = missions.Max(m => m.user_mission_data_id) + 1;
			missions.Add(row.mission);
			next.Add(row.mission);
		}
		user.mission_reward_count = missions.Count(m => m.is_complete && !m.is_reward_received);
		return MissionRes(missions, next.ToArray());
	}

	static HttpMissionProcessRes MissionRes(List<MissionResponseSingle> missions, MissionResponseSingle[] array)
	{
		HttpMissionProcessRes res = new HttpMissionProcessRes();
		res.mission_array = array;
		List<MissionResponseSingle> normal = missions.FindAll(m => m.mission_type_mst_id == (int)daMission.eType.NormalMission);
		res.complete_normal_mission = normal.Count(m => m.is_complete);
		res.all_normal_mission = normal.Count;
		return res;
	}
}
