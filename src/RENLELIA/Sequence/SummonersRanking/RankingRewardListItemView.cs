/*
 * Builds one row of a ranking's rank reward list, and provides the reward-text helpers that the
 * point reward rows also use. setup takes the distinct border_rank values in ascending order, uses
 * the index-th one as the row's first rank, and shows the span up to one below the next border,
 * open-ended for the last row. Rewards with exactly that border are turned into ItemInfo by
 * RewardText.ToItemInfo and joined by name, one per line.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using RENLELIA.System.Data.Structure.SummonersRanking;

namespace RENLELIA.Sequence.SummonersRanking
{
    /// <summary>
    /// ランキング報酬の一行: index 番目の報酬ボーダー (border_rank の重複なし一覧) の順位の範囲と報酬.
    /// </summary>
    public class RankingRewardListItemView : MonoBehaviour
    {
        [SerializeField]
        UILabel rankLabel = null;

        [SerializeField]
        UILabel rewardLabel = null;

        public static RankingRewardListItemView Create(int masterId, int index, GameObject parent)
        {
            var obj = Resources.Load("2D/Prefab/SummonersRanking/RankingRewardListItem") as GameObject;
            obj = NGUITools.AddChild(parent, obj);
            WidgetUtil.Set.Layer(obj.transform, parent.layer);

            var view = obj.GetComponent<RankingRewardListItemView>();
            view.setup(masterId, index);
            return view;
        }

        void setup(int masterId, int index)
        {
            var rewards = DataManager.summonersRanking.FindRankingRewardByRankingMasterId(masterId).ToList();
            // Unlike the point list, these borders are sorted, so the row order follows rank. An
            // index past the end throws.
            var borders = rewards.Select(reward => reward.border_rank).Distinct().OrderBy(rank => rank).ToList();
            int border = borders[index];

            // 次のボーダーの手前までがこの行の順位
            rankLabel.text = (index + 1 < borders.Count)
                ? string.Format("{0}位～{1}位", border, borders[index + 1] - 1)
                : string.Format("{0}位～", border);

            rewardLabel.text = RewardText.Join(rewards.Where(reward => reward.border_rank == border)
                .Select(reward => RewardText.ToItemInfo(reward.type, reward.value, reward.num, reward.comp_plus, reward.plus_hp, reward.plus_attack, reward.happiness)));
        }
    }

    /// <summary>
    /// 報酬マスタの並びを表示用の文字列にする.
    /// </summary>
    static class RewardText
    {
        /// <summary>
        /// Copies the seven master fields into a new ItemInfo so ItemUtil.GetItemName can name it.
        /// </summary>
        public static ItemInfo ToItemInfo(int type, int value, int num, int comp_plus, int plus_hp, int plus_attack, int happiness)
        {
            var item = new ItemInfo();
            item.type = type;
            item.value = value;
            item.num = num;
            item.comp_plus = comp_plus;
            item.plus_hp = plus_hp;
            item.plus_attack = plus_attack;
            item.happiness = happiness;
            return item;
        }

        public static string Join(IEnumerable<ItemInfo> items)
        {
            var sb = new StringBuilder();
            foreach (var item in items)
            {
                // Names are separated by newlines, and an empty sequence gives an empty string.
                if (sb.Length > 0)
                {
                    sb.Append("\n");
                }
                sb.Append(ItemUtil.GetItemName(item));
            }
            return sb.ToString();
        }
    }
}
