/*
 * Loads the player's mission list from the server and keeps it in memory. MissionDataConnect sends
 * mission/mission_list and stores an OK response in MissionDataManager.s_MissionData.
 * MissionDataManager advances a small state machine on each Update call. RequestListFromServer
 * sets INIT_AND_REQUEST, and the next step clears the list and sends the request. WAIT_RESPONSE
 * then polls IsFinished until data arrives, builds daMission objects and copies the counters.
 * READY logs the list once on entry. Callers should wait for IsDataReady before GetMissionList.
 */
using UnityEngine;
using System.Collections.Generic;





public static class MissionDataConnect {

	/*--------------------------------------------*/
	public static	HttpMissionProcessRes			s_MissionResponse = null;
	
	public static void RequestList(bool is_read=false )
	{
		// Clearing the shared data first keeps IsFinished false until this request's OK response
		// arrives.
		MissionDataManager.s_MissionData = null;

		HttpMissionProcessReq req	= new HttpMissionProcessReq();
		req.user_id = DataManager.user.uid;
		req.is_read = is_read;
		if(DLEF.Mission) Debug.Log("Mission req:"+req.GetJson() );

		WebAPIRequest.Request<HttpMissionProcessRes> ("mission/mission_list", req, 
													  (WebAPIResponseBase response) =>
													  {
															s_MissionResponse = response as HttpMissionProcessRes;
															// On failure s_MissionData stays null, so the
															// manager remains in WAIT_RESPONSE.
															if(s_MissionResponse.IsOk()) {
																MissionDataManager.s_MissionData = s_MissionResponse;
															}
															else {
																WebAPIResultHandle.Handle(s_MissionResponse, null);
															}
														}
													 );
	}

	public static bool IsFinished()
	{
		// Returns true only when an OK response has been stored. It also overwrites
		// s_MissionResponse with the shared data.
		s_MissionResponse = MissionDataManager.s_MissionData;
		if(s_MissionResponse==null){
			return false;
		}
		bool ret = s_MissionResponse.IsOk();
		return ret;
	}

}


public class MissionDataManager : Singleton<MissionDataManager>
{
	public		const	bool	bDEBUG_WHEN_READY	= true;

	public enum eFLOW{
		INIT_AND_REQUEST=0,
		WAIT_RESPONSE,
		READY,

		MAX,
	}
	private	bool				b_is_read;
	/// <summary>
	/// Starts in READY, so IsDataReady is true before any request, with an empty list.
	/// </summary>
	private eFLOW				m_eFlow			= eFLOW.READY;
	private eFLOW				m_eFlowPrev		= eFLOW.MAX;

	private List<daMission>		m_pMissionList	= new List<daMission>();
	/// <summary>
	/// int.MinValue marks a counter that has not been loaded yet.
	/// </summary>
	public int				m_missionRewardCount	= int.MinValue;
	public int				m_missionUnreadCount	= int.MinValue;

	public int				complete_normal_mission = int.MinValue;
	public int				all_normal_mission		= int.MinValue;


	public static HttpMissionProcessRes			s_MissionData	= null;

	public	void	Update()
	{
		ProcessFlow();
	}

	private void ProcessFlow()
	{
		// The state is captured before the switch, so m_eFlowPrev holds this frame's starting
		// state. READY's log therefore runs only on the first frame after the transition.
		eFLOW eFlowThis = m_eFlow;
		switch(m_eFlow){
		case eFLOW.INIT_AND_REQUEST:
			m_pMissionList.Clear();
			MissionDataConnect.RequestList(b_is_read);
			m_eFlow = eFLOW.WAIT_RESPONSE;
			break;
		case eFLOW.WAIT_RESPONSE:
			if(MissionDataConnect.IsFinished()){
				// データ作る
				for(int i = 0; i < s_MissionData.mission_array.Length; ++i) {
					daMission mission = new daMission();
					mission.CopyFromResponse(s_MissionData.mission_array[i]);
					m_pMissionList.Add( mission );
				}

				m_missionRewardCount = DataManager.user.mission_reward_count;
				m_missionUnreadCount = DataManager.user.mission_unread_count;

				complete_normal_mission = s_MissionData.complete_normal_mission;
				all_normal_mission  	= s_MissionData.all_normal_mission;
			
				m_eFlow = eFLOW.READY;
			}
			break;

		case eFLOW.READY:
			if(m_eFlowPrev != m_eFlow){
				if(m_pMissionList.Count>0){
					string list = string.Empty;
					for(int i=0;i<m_pMissionList.Count;i++){
						list += ("["+i.ToString()+"]\n");
						list += m_pMissionList[i].Debug();
						list += "-------------------------------------------------------\n";
					}
					if(DLEF.Mission) Debug.Log(list);
				}
			}
			break;
		}
		m_eFlowPrev = eFlowThis;
	}

	/// <summary>
	/// Takes effect on the next Update. Calling it while waiting restarts the request.
	/// </summary>
	public void RequestListFromServer(bool is_read=false)
	{
		m_eFlow = eFLOW.INIT_AND_REQUEST;
		b_is_read = is_read;
	}

	public bool IsDataReady()			{
		return (m_eFlow== eFLOW.READY);
	}

	public List<daMission>	GetMissionList()
	{
		return m_pMissionList;
	}

	/// <summary>
	/// Marks the in-memory copies read and zeroes the user's unread count. This method sends
	/// nothing to the server.
	/// </summary>
	public void ReadMissions()
	{
		foreach(var m in m_pMissionList){
			m.bIs_read = true;
		}
		DataManager.user.mission_unread_count = 0;
	}

	/// <summary>
	/// The reward count and the user's copy drop only when the mission was actually in the list.
	/// </summary>
	public	void	DeleteMission( daMission mission )
	{
		if(m_pMissionList.Remove( mission )){
			m_missionRewardCount--;
			DataManager.user.mission_reward_count = m_missionRewardCount;
		}
	}

	/// <summary>
	/// all_normal_mission is incremented whatever the mission's type.
	/// </summary>
	public	void	AddMission( daMission mission )
	{
		m_pMissionList.Add( mission );
		all_normal_mission ++;
	}


	//
	//	特定パターンのリスト作成
	//
	public List<daMission>	GetMissionPatternList( daMission.ePattern pattern )
	{
		List<daMission> lists = new List<daMission>();
		foreach(var m in m_pMissionList){
			if(m.sMission_pattern_mst_id == (int)pattern){
				lists.Add(m);
			}
		}
		return lists;
	}
	//
	//	特定パターンのリスト作成
	//
	public List<daMission>	GetNotCompleteMissionPatternList( daMission.ePattern pattern )
	{
		List<daMission> lists = new List<daMission>();
		foreach(var m in m_pMissionList){
			if(m.sMission_pattern_mst_id == (int)pattern && m.bIs_complete==false){
				lists.Add(m);
			}
		}
		return lists;
	}
}
