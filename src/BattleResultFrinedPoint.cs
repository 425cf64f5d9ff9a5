/*
 * Shows a popup of friend rows whose friend-point gauges fill up after a battle. Create attaches
 * the popup, runs Init, which copies the new point data into DataManager's friend list and builds
 * one row per friend, then starts the pop-in. Two arrays run parallel to friend_list by index: the
 * created rows and each row's matching AddFriendPoint, either of which may be null. Update moves
 * the state from PlayInAnim to EndInAnim, where gauges animate, then to Stay. OnClickClose then
 * leads to PlayOutAnim and EndOutAnim, which callers read through Status.
 */
using UnityEngine;

public class BattleResultFrinedPoint : MonoBehaviour
{
	public enum eStatus
	{
		None = 0,
		Init,
		PlayInAnim,
		EndInAnim,
		Stay,
		PlayOutAnim,
		EndOutAnim,
		End,
	}

	[SerializeField]
	private UIGrid m_list_grid;

	const string	kAnimBattleResultPopIn = "BattleResultPop_In";
	const string	kAnimBattleResultPopOut = "BattleResultPop_Out";

	private GameObject			m_dialog_root;
	private Animation			m_popup_anim;				// ポップアップのアニメーション設定.
	private FriendListInfo[]	m_friend_list_info_array;
	private AddFriendPoint[]	m_add_friend_point_array;
	private eStatus				m_status;

	public eStatus Status
	{
		get { return m_status; }
		private set { m_status = value; }
	}

	public static BattleResultFrinedPoint Create(GameObject parent, GameObject dialog_root, FriendInfo[] friend_list, AddFriendPoint[] add_friend_point)
	{
		GameObject res_obj = WidgetUtil.Res.Instantiate("2D/BattleResult/Prefab/BattleResultFriendPoint");
		BattleResultFrinedPoint friend_point = res_obj.GetComponent<BattleResultFrinedPoint>();
		friend_point.transform.parent = parent.transform;
		friend_point.transform.localScale = Vector3.one;
		friend_point.transform.localPosition = Vector3.zero;

		friend_point.Init(dialog_root, friend_list, add_friend_point);
		friend_point.PlayInAnim();

		return friend_point;
	}

	// 初期化.
	private void Init(GameObject dialog_root, FriendInfo[] friend_list, AddFriendPoint[] add_friend_point)
	{
		m_dialog_root = dialog_root;
		m_popup_anim = GetComponent<Animation>();

		int friend_num = friend_list.Length;
		m_friend_list_info_array = new FriendListInfo[friend_num];
		m_add_friend_point_array = new AddFriendPoint[friend_num];
		for (int i = 0; i < friend_num; i++)
		{
			m_friend_list_info_array[i] = null;
			m_add_friend_point_array[i] = null;
		}

		UpdateFriendData(friend_list);

		CreateFriendPointList(friend_list, add_friend_point);

		m_status = eStatus.Init;
	}

	// 最新の情報に更新.
	private void UpdateFriendData(FriendInfo[] friend_list)
	{
		int friend_num = friend_list.Length;
		for (int i = 0; i < friend_num; i++)
		{
			FriendInfo fi = friend_list[i];
			foreach (FriendInfo ds_fi in DataManager.friend.friend_list)
			{
				if (ds_fi.uid == fi.uid)
				{
					ds_fi.friend_point = fi.friend_point;
					ds_fi.friend_point_campaign_mst_id = fi.friend_point_campaign_mst_id;
					ds_fi.repeat_count = fi.repeat_count;
					break;
				}
			}
		}
	}

	// ListGridに項目を追加.
	private void CreateFriendPointList(FriendInfo[] friend_list, AddFriendPoint[] add_friend_point)
	{
		int friend_num = friend_list.Length;
		for (int i = 0; i < friend_num; i++)
		{
			FriendListInfo fl_info = FriendListInfo.Create(i, friend_list[i], eFriendListType.FriendPoint, m_list_grid.gameObject);
			if (null == fl_info)
			{
				continue;
			}
			m_friend_list_info_array[i] = fl_info;

			foreach (AddFriendPoint afp in add_friend_point)
			{
				if (afp.friend_uid == fl_info.friend_info.uid)
				{
					m_add_friend_point_array[i] = afp;
					break;
				}
			}

			FriendPointInfo fpi = fl_info.GetFriendPointInfo();
			if (null == fpi)
			{
				continue;
			}
			fpi.SetPopupParent(m_dialog_root);

			FriendInfo before_friend_info = friend_list[i].Clone();
			before_friend_info.friend_point -= m_add_friend_point_array[i] != null ? m_add_friend_point_array[i].add_point : 0;

			fpi.SetPoint(before_friend_info);
		}
	}

	// ゲージのアニメーションをスキップする.
	public void SkipGaugeAnimation()
	{
		if (m_status != eStatus.EndInAnim)
		{
			return;
		}

		int friend_num = m_friend_list_info_array.Length;
		for (int i = 0; i < friend_num; i++)
		{
			if (null == m_friend_list_info_array[i] || m_add_friend_point_array[i] == null)
			{
				continue;
			}
			FriendPointInfo fpi = m_friend_list_info_array[i].GetFriendPointInfo();
			if (null == fpi)
			{
				continue;
			}
			fpi.SetPoint(m_friend_list_info_array[i].friend_info);
		}
	}

	// 自分を削除する.
	public void Destroy()
	{
		if (null != m_popup_anim)
		{
			m_popup_anim.Stop();
		}

		GameObject.Destroy(this.gameObject);
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		UpdateStatus();
	}

	// ステータスを更新.
	private void UpdateStatus()
	{
		switch (m_status)
		{
		case eStatus.PlayInAnim:
			PlayInAnimStatusProc();
			break;
		case eStatus.EndInAnim:
			EndInAnimStatusProc();
			break;
		case eStatus.PlayOutAnim:
			PlayOutAnimStatusProc();
			break;
		}
	}

	// ポップインアニメーションの再生
	private void PlayInAnimStatusProc()
	{
		if (IsPlayInAnim())
		{
			return;
		}

		int friend_num = m_friend_list_info_array.Length;
		for (int i = 0; i < friend_num; i++)
		{
			if (null == m_friend_list_info_array[i] || m_add_friend_point_array[i] == null)
			{
				continue;
			}
			FriendPointInfo fpi = m_friend_list_info_array[i].GetFriendPointInfo();
			if (null == fpi)
			{
				continue;
			}
			fpi.SetTargetPoint(m_friend_list_info_array[i].friend_info, m_add_friend_point_array[i], 0.5f);
		}

		m_status = eStatus.EndInAnim;
	}

	// ポップインアニメーション終了後の待機処理
	private void EndInAnimStatusProc()
	{
		bool end_anim = true;
		int friend_num = m_friend_list_info_array.Length;
		for (int i = 0; i < friend_num; i++)
		{
			if (null == m_friend_list_info_array[i] || m_add_friend_point_array[i] == null)
			{
				continue;
			}
			FriendPointInfo fpi = m_friend_list_info_array[i].GetFriendPointInfo();
			if (null == fpi)
			{
				continue;
			}

			end_anim = !fpi.IsGaugeAnimating;
			if (!end_anim)
			{
				break;
			}
		}
		if (end_anim)
		{
			m_status = eStatus.Stay;
		}
	}

	// ポップアウトアニメーションの再生
	private void PlayOutAnimStatusProc()
	{
		if (!IsPlayOutAnim())
		{
			m_status = eStatus.EndOutAnim;
		}
	}

	// ポップインアニメーション再生
	private void PlayInAnim()
	{
		if (null != m_popup_anim && !m_popup_anim.isPlaying)
		{
			m_popup_anim.Play(kAnimBattleResultPopIn);
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_OPEN01);
			m_status = eStatus.PlayInAnim;
		}
	}

	// ポップアウトアニメーション再生
	private void PlayOutAnim()
	{
		if (null != m_popup_anim && !m_popup_anim.isPlaying)
		{
			m_popup_anim.Play(kAnimBattleResultPopOut);
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_CLOSE);
			m_status = eStatus.PlayOutAnim;
		}
	}

	// ポップインアニメーション再生中か.
	private bool IsPlayInAnim()
	{
		if (null == m_popup_anim)
		{
			return false;
		}

		return (m_popup_anim.IsPlaying(kAnimBattleResultPopIn));
	}

	// ポップアウトアニメーション再生中か.
	private bool IsPlayOutAnim()
	{
		if (null == m_popup_anim)
		{
			return false;
		}

		return (m_popup_anim.IsPlaying(kAnimBattleResultPopOut));
	}

	// <<閉じる>>が押された.
	private void OnClickClose()
	{
		if (m_popup_anim.isPlaying ||
			m_status != eStatus.Stay)
		{
			return;
		}

		PlayOutAnim();
	}
}
