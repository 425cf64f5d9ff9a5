/*
 * A coroutine rebuilds the quest's clear-reward rows. It merges each reward with whether it was
 * obtained on the previous clear of the same quest and on this clear, sorts them, and creates one
 * row per reward, waiting on each async creation. It counts the rows whose SetData reports
 * obtained. The completion icon is then shown disabled. When every reward is obtained, the icon is
 * enabled unless previous clear data for this quest exists; in that case m_is_first_get records
 * whether the earlier clear still had rewards missing.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class QuestRewardController : MonoBehaviour
{
    [SerializeField]
    private ItemIconController m_ItemIcon;
    [SerializeField]
    private UILabel m_lbCompRewardValue;
    [SerializeField]
    private UIGrid m_gridReward;

    private bool m_is_first_get;
    
    private List<StageRewardItemInfo> m_reward_item_list = new List<StageRewardItemInfo>();
    
	void Start()
    {
        SetCompReward(null);
	}
	
	void Update()
    {
	
	}

    /// <summary>
    /// クリア報酬を全部受け取り済みならtrue
    /// </summary>
    public bool IsRewardComp()
    {
        return m_is_first_get;
    }

    public List<StageRewardItemInfo> GetRewardList()
    {
        return m_reward_item_list;
    }
    
    public IEnumerator ClearReward(QuestInfo quest, QuestClearInfo quest_clear_info, GameObject scrollPanel, QuestBattleInfo parent , int questListNo )
    {
        WidgetUtil.Destroy.Children(m_gridReward.gameObject);
        m_reward_item_list.Clear();

        gameObject.SetActive(true);

        RewardSetInfo[] set_list = new RewardSetInfo[quest.reward_list.Length];

        for (int i = 0; i < quest.reward_list.Length; i++)
        {
            RewardSetInfo setInfo = new RewardSetInfo();
            setInfo.quest_reward_mst_id = quest.reward_list[i].quest_reward_mst_id;
            setInfo.reward_info = quest.reward_list[i];

            // 前回のクリア情報から取得できているかをチェック
            if (DataManager.preQuestClearInfo != null && DataManager.preQuestClearInfo.quest_mst_id == quest.quest_mst_id)
            {
                // Both the previous and the current clear info are indexed by position, assuming
                // is_get_reward lines up with reward_list.
                setInfo.is_pre_get = DataManager.preQuestClearInfo.is_get_reward[i];
            }

            // 今回獲得したかのチェック
            if (quest_clear_info != null && quest_clear_info.is_get_reward[i])
            {
                setInfo.is_get = true;
            }

            set_list[i] = setInfo;
        }
        
        // The order comes from RewardSetInfo's own comparison, so row i shows the i-th sorted
        // entry, not reward_list[i].
        System.Array.Sort(set_list);

        // 報酬の数によって右寄せの位置を変更する
        float right_pos = 204 - 50 * quest.reward_list.Length;
        m_gridReward.transform.localPosition = new Vector3(right_pos, m_gridReward.transform.localPosition.y, -5f);

        int reward_get_count = 0;

        for (int i = 0; i < quest.reward_list.Length; i++)
        {
            AsyncCreater info = StageRewardItemInfo.Create(i, m_gridReward);

            // Yields one frame at a time until the row component exists.
            while (info.StageRewardItem == null)
            {
                yield return 0;
            }

            // 今取れる報酬をすべて取っているかどうか
            bool isGetReward = info.StageRewardItem.SetData( quest.quest_mst_id, set_list[i], scrollPanel, parent.gameObject, i, questListNo, parent);

            if (isGetReward)
            {
                reward_get_count++;
            }

            m_reward_item_list.Add(info.StageRewardItem);
        }

            SetCompReward(quest.reward_comp.item);
            SetEnableCompReward(false);

            if (reward_get_count >= quest.reward_list.Length)
            {
                // 前回の結果情報が存在し、クリア報酬ＩＤが同じかどー
                if (DataManager.preQuestClearInfo != null && DataManager.preQuestClearInfo.quest_mst_id == quest.quest_mst_id)
                {
                    int preGetRewardCount = 0;

                    foreach (bool bGetReward in DataManager.preQuestClearInfo.is_get_reward)
                    {
                        if (bGetReward)
                        {
                            preGetRewardCount += 1;
                        }
                    }

                    // For example, 3 rewards with 2 taken last time gives true, while all 3 taken
                    // last time gives false. The icon stays disabled in this branch.
                    m_is_first_get = preGetRewardCount < quest.reward_list.Length;
                }
                else
                {
                        // そうでないならば探索をクリアーしたと判定する.
                        SetEnableCompReward(true);
                }
            }
    }
    
    public void SetCompReward(ItemInfo info)
    {
        // Null hides the icon and leaves the count label unchanged; Start uses this to hide the
        // icon at first.
        if (info == null)
        {
            m_ItemIcon.gameObject.SetActive(false);
            return;
        }

        m_ItemIcon.UpdateIconQuestComp(info);
        m_ItemIcon.gameObject.SetActive(true);
        m_lbCompRewardValue.text = "×" + info.num.ToString();
    }

    public void SetEnableCompReward(bool bEnable)
    {
        m_ItemIcon.SetEnableIcon(bEnable);
    }
}
