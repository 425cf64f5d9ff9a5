/*
 * Fills one row of a time-attack ranking list and animates it in. Create loads the row prefab
 * under the parent, gives it the parent's layer and shrinks it to zero scale. It then fills the
 * row through one of two paths: SetFriendRank when friend data is given, otherwise
 * SetGlobalAndFriendRank. Both paths share the same steps. SetRankUserInfo fills the name, level,
 * unit icon and emblem, SetTrophyIcon picks the medal artwork, and WindowColorUpdate highlights
 * the player's own row. Each path also staggers the row's TweenScale delay and makes this object
 * its event receiver.
 */
using UnityEngine;

public class FieldRankingListInfo : MonoBehaviour {

	public GameObject			UnitIconNode;
	public UILabel				m_player_name;
	public UILabel 				m_player_name_bg;
	public UILabel 				m_user_rank;
	public UILabel				m_user_rank_bg;
	public UILabel				m_time_ranking;
	public UILabel				m_time_score;
	public UISprite				m_trophy_icon;
	public UISprite 			m_rank_bg;
	public UISprite				m_window_sp;
	public GameObject 			m_user_emblem_node;

	void Update()
	{

	}

	/// <summary>
	/// A non-null friend_ranking_info takes precedence, so ranking_info and b_friend_rank are then
	/// ignored. The row stays at zero scale until its TweenScale runs.
	/// </summary>
	public static FieldRankingListInfo Create(int index,RankingDataInfo ranking_info, 
		FriendRankingDataInfo friend_ranking_info,bool b_friend_rank, GameObject parent)
	{
		GameObject res = Resources.Load("2D/Prefab/Ranking/FieldRankingListInfo") as GameObject;
		res = NGUITools.AddChild(parent,res);
		WidgetUtil.Set.Layer( res.transform, parent.layer );
		// 存在しなかった場合は大きさ0でいったんつくり、最初に来た時になじませる
		res.transform.localScale = Vector3.zero;
		
		FieldRankingListInfo info = res.GetComponent<FieldRankingListInfo>();

		if(friend_ranking_info != null) {
			info.SetFriendRank(index, friend_ranking_info);
		}
		else {
			info.SetGlobalAndFriendRank(index, ranking_info, b_friend_rank);
		}

		return info;
	}

	/// <summary>
	/// 全国(ランキング)とフレンド(フレンド招待)
	/// </summary>
	/// <param name="ranking_info">Ranking info.</param>
	/// <param name="b_friend_rank">If set to <c>true</c> b_friend_rank.</param>
	private void SetGlobalAndFriendRank(int index, RankingDataInfo ranking_info, bool b_friend_rank)
	{
		// In friend mode the shown rank is the list position, so index 2 gives rank 3 even if
		// ranking_info.rank is 57. In global mode the server's rank is used.
		int rank = b_friend_rank ? index + 1 : ranking_info.rank;

		// ユーザー情報
		SetRankUserInfo(ranking_info.ranking_user_info);

		m_time_ranking.text 	= rank + "位";
		m_time_score.text  		= FieldComm.GetTimeAttackStr(ranking_info.quest_time);

		SetTrophyIcon(rank);

		// Only the logged-in user's own row gets the highlight frame and green name.
		if(DataManager.user.uid == ranking_info.uid)
			WindowColorUpdate();

		TweenScale ts = GetComponent<TweenScale>();
		// Each row starts 0.05 s after the one before on its page; index 4 waits an extra 0.2 s.
		ts.delay += (index % Pager.ROW_MAX) * 0.05f;
		ts.eventReceiver = gameObject;
	}

	private void SetFriendRank(int index, FriendRankingDataInfo friend_ranking_info)
	{
		// ユーザー情報
		SetRankUserInfo(friend_ranking_info.ranking_user_info);

		// Friend rows always derive their rank from position, where index 0 shows as "1位".
		m_time_ranking.text = (index+1) + "位";

		SetTrophyIcon(index+1);

		if(DataManager.user.uid == friend_ranking_info.uid)
			WindowColorUpdate();

		m_time_score.text  	= FieldComm.GetTimeAttackStr(friend_ranking_info.quest_time);
		TweenScale ts = GetComponent<TweenScale>();
		ts.delay += (index % Pager.ROW_MAX) * 0.05f;
		ts.eventReceiver = gameObject;
	}

	private void SetRankUserInfo(RankingUserInfo ranking_user_info)
	{
		// With null user info, the name, level, unit icon and emblem keep their prefab state. The
		// caller still sets the rank and time.
		if(ranking_user_info == null) return;

		m_player_name.text = ranking_user_info.name;
		m_player_name_bg.text = ranking_user_info.name;
		m_user_rank.text = ranking_user_info.level.ToString();
		m_user_rank_bg.text = ranking_user_info.level.ToString();

		SettingUnitIcon(ranking_user_info);
		// Create may return null, so depth 2 is applied only when an emblem was made.
		UserEmblemInfo emblem = UserEmblemInfo.Create(m_user_emblem_node, ranking_user_info.current_emblem_mst_id);
		if(null != emblem) {
			emblem.SetDepth(2);
		}
	}

	private void SetTrophyIcon(int rank)
	{
		// Ranks 1–3 get gold, silver and copper. Any other value, including 0 or a negative rank,
		// gets bronze plus a fixed 84×80 background scale. The top three keep the prefab's scale.
		switch (rank) {
		case 1:
			m_trophy_icon.spriteName ="trophy_gold";
			m_rank_bg.spriteName		= "bg_rank_gold";
			break;
		case 2:
			m_trophy_icon.spriteName = "trophy_silver";
			m_rank_bg.spriteName		= "bg_rank_silver";
			break;
		case 3:
			m_trophy_icon.spriteName = "trophy_copper";
			m_rank_bg.spriteName		= "bg_rank_copper";
			break;
		default:
			m_trophy_icon.spriteName = "trophy_bronze";
			m_rank_bg.spriteName		= "bg_rank_bronze";
			m_rank_bg.transform.localScale = new Vector3(84f,80f,1f);
			break;
		}
	}

	private void WindowColorUpdate()
	{
		m_window_sp.spriteName	= "frame_myrank";
		m_player_name.color 	= new Color(0f,1.0f, 0.05f);
	}

	/// <summary>
	/// Each call makes a new icon, places it under UnitIconNode at z -2.5 and scale 0.6, and
	/// switches off its tap and hold callbacks. It is then refreshed with the main unit id and the
	/// share unit's level.
	/// </summary>
	private void SettingUnitIcon(RankingUserInfo ranking_user_info)
	{
		UnitIconController unit = UnitIconController.Create();
		WidgetUtil.Set.Layer(unit.transform,"OverFront2D");
		unit.transform.parent    = UnitIconNode.transform;
		unit.transform.localPosition = new Vector3(0.0f,0.0f,-2.5f);
		unit.transform.localScale = new Vector3(0.6f,0.6f,0.6f);
		unit.EnableCallback(false);
		unit.EnableHoldCallback(false);
		unit.RefreshRanking(ranking_user_info.main_unit_player_mst_id,ranking_user_info.share_unit.level);
	}
}
