/*
 * Builds one row of a ranking's point reward list. Create instantiates the prefab, and setup picks
 * the index-th distinct arrival_point among that ranking's point rewards. setup then joins the
 * names of every reward at that point into the reward label and sets the received or reachable
 * mark from RankingListModel. The chosen point is kept so OnClick can pass it to
 * RankingDetailController to claim the reward.
 */
using System.Linq;
using UnityEngine;

namespace RENLELIA.Sequence.SummonersRanking
{
    /// <summary>
    /// ポイント報酬の一行: index 番目の到達ポイント (arrival_point の重複なし一覧) と報酬, 受け取り済みか到達済みか.
    /// 行のボタンでその報酬を受け取る.
    /// </summary>
    public class RankingPointRewardListItemView : MonoBehaviour
    {
        [SerializeField]
        UILabel pointLabel = null;

        [SerializeField]
        UILabel rewardLabel = null;

        [SerializeField]
        GameObject receivedMarkGO = null;

        [SerializeField]
        GameObject receivableMarkGO = null;

        int point;

        public static RankingPointRewardListItemView Create(int masterId, int index, GameObject parent)
        {
            var obj = Resources.Load("2D/Prefab/SummonersRanking/RankingPointRewardListItem") as GameObject;
            obj = NGUITools.AddChild(parent, obj);
            WidgetUtil.Set.Layer(obj.transform, parent.layer);

            var view = obj.GetComponent<RankingPointRewardListItemView>();
            view.setup(masterId, index);
            return view;
        }

        void setup(int masterId, int index)
        {
            var rewards = DataManager.summonersRanking.FindPointRewardByRankingMasterId(masterId).ToList();
            // RankingDetailView と同じ並び (マスタ順の重複なし) で index を引く
            point = rewards.Select(reward => reward.arrival_point).Distinct().ElementAt(index);
            var ranking = SingletonClass<RankingListModel>.Instance.GetRankingById(masterId);

            // 3桁区切り
            pointLabel.text = string.Format("{0:#,0}pt", point);
            rewardLabel.text = RewardText.Join(rewards.Where(reward => reward.arrival_point == point)
                .Select(reward => RewardText.ToItemInfo(reward.type, reward.value, reward.num, reward.comp_plus, reward.plus_hp, reward.plus_attack, reward.happiness)));

            bool received = ranking.point_reward_received_info.Contains(point);
            receivedMarkGO.SetActive(received);
            // A row is reachable only if it is not received yet and the user's own points reach
            // it; with a row point of 500 and 480 own points, neither mark is shown.
            receivableMarkGO.SetActive(!received && point <= ranking.my_ranking_info.point);
        }

        void OnClick()
        {
            SingletonBehaviour<RankingDetailController>.Instance.OnClickGetPointReward(point);
        }
    }
}
