/*
 * Holds one quest reward with its got flags and orders instances by master id; unset ids
 * (int.MinValue) sort first.
 */
using System;

public class RewardSetInfo : IComparable
{
  public QuestRewardInfo reward_info;
  public bool is_get;
  public bool is_pre_get;
  public int quest_reward_mst_id;

  public RewardSetInfo()
  {
    this.quest_reward_mst_id = int.MinValue;
  }

  public int CompareTo(object obj)
  {
    return this.quest_reward_mst_id.CompareTo(((RewardSetInfo) obj).quest_reward_mst_id);
  }
}
