/*
 * Builds one row of the ranking list from a prefab and fills it from a ranking's master data and
 * its server-side ranking entry. Create instantiates the prefab under a parent and calls setup,
 * then points the row's button at a message target. setup chooses between two layouts: the
 * running-ranking layout with the event period and points still needed, or the ended-ranking
 * layout with the final rank and the reward-claim deadline. It then sets the type icon and the
 * receivable-reward badge. A row whose master id has no ranking entry in RankingListModel is
 * destroyed instead of filled.
 */
using UnityEngine;

using RENLELIA.System.Data.Structure.SummonersRanking;
using System.Linq;

namespace RENLELIA.Sequence.SummonersRanking
{
    public class RankingListItemView : MonoBehaviour
    {
        // Prefab User Interface.
        [SerializeField]
        UILabel rankingNameLabel;
        [SerializeField]
        UILabel termHeaderLabel;
        [SerializeField]
        UILabel termLabel;
        [SerializeField]
        UILabel optionalLabel;
        [SerializeField]
        UILabel optionalHeaderLabel;
        [SerializeField]
        GameObject notificationReceivableItemGO;
        [SerializeField]
        UISprite rankingTypeSprite;
        [SerializeField]
        UIButtonMessage button;

        // 現在表示しているランキング master_id
        public int RankingMasterId { get; private set; }

        public static RankingListItemView Create(int masterId, GameObject messageTarget, GameObject parent)
        {
            // The cast yields null if the loaded asset is not a GameObject; NGUITools.AddChild
            // then parents the new instance under parent.
            GameObject prefab = Resources.Load("2D/Prefab/SummonersRanking/RankingListItem") as GameObject;
            GameObject instance = NGUITools.AddChild(parent, prefab);

            RankingListItemView view = instance.GetComponent<RankingListItemView>();
            // setup runs before the button target is set. If it calls Destroy, Unity defers the
            // destruction to the end of the frame, so the assignment below still reaches a live
            // object.
            view.setup(masterId);

            // Clicks on the row are delivered as messages to messageTarget, which is how a tap
            // reaches the owning controller.
            view.button.target = messageTarget;

            return view;
        }

        void setup(int ranking_mst_id)
        {
            // The master supplies names and dates; the model's entry supplies the user's points,
            // rank and received rewards.
            RankingMaster master = DataManager.summonersRanking.GetRankingMasterById(ranking_mst_id);
            WebAPI.API.SummonersRanking.Ranking ranking = SingletonClass<RankingListModel>.Instance.GetRankingById(ranking_mst_id);
            // Without an entry the row has nothing to show, so it removes itself and
            // RankingMasterId stays unset.
            if (ranking == null) {
                Destroy(gameObject);
                return;
            }

            rankingNameLabel.text = master.ranking_name;

            // Running ranking: the optional labels show the points still needed for the next point
            // reward.
            if (!master.IsEnd()) {
                int point = ranking.GetPointForNextReward();

                // 次のランクマッチ報酬までポイントが無いときは、残りポイントを表示しない。
                bool pointIsExist = !(point == 0);
                optionalHeaderLabel.gameObject.SetActive(pointIsExist);
                optionalLabel.gameObject.SetActive(pointIsExist);

                // The "#,0" format inserts group separators, e.g. 12345 becomes "12,345pt".
                optionalLabel.text = string.Format("{0:#,0}pt", point);
                termHeaderLabel.text = "開催期間";
                // Start and end come from Unix time and are both shown as "MM/dd HH:mm".
                termLabel.text = string.Format("{0} 〜 {1}"
                    , TimeUtil.GetDateFromUnixtime(master.start_date).ToString("MM/dd HH:mm")
                    , TimeUtil.GetDateFromUnixtime(master.end_date).ToString("MM/dd HH:mm"));
            } else {
                // Ended ranking: the optional label reuses its slot for the final rank, or the
                // not-participated text when the user did not play.
                optionalLabel.text = ranking.IsUserPlay() ? ranking.my_ranking_info.rank + "位" : "未参加";
                optionalHeaderLabel.text = "最終順位";

                termHeaderLabel.text = "受取期間";
                // Only the end of the reward-claim period is shown; the start is left blank before
                // the tilde.
                termLabel.text = string.Format(" 〜 {0}", TimeUtil.GetDateFromUnixtime(master.ranking_reward_end_date).ToString("MM/dd HH:mm"));
            }

            // Each known type shows its icon resized by MakePixelPerfect to the sprite's native
            // size. None and any unlisted value both hide the sprite and clear its name.
            switch ((RankingType)master.ranking_type) {
                case RankingType.Weekly:
                    rankingTypeSprite.gameObject.SetActive(true);
                    rankingTypeSprite.spriteName = "iconWeekly";
                    rankingTypeSprite.MakePixelPerfect();
                    break;
                case RankingType.Monthly:
                    rankingTypeSprite.gameObject.SetActive(true);
                    rankingTypeSprite.spriteName = "iconMonthly";
                    rankingTypeSprite.MakePixelPerfect();
                    break;
                case RankingType.Event:
                    rankingTypeSprite.gameObject.SetActive(true);
                    rankingTypeSprite.spriteName = "iconEvent";
                    rankingTypeSprite.MakePixelPerfect();
                    break;
                case RankingType.None:
                    rankingTypeSprite.gameObject.SetActive(false);
                    rankingTypeSprite.spriteName = string.Empty;
                    break;
                default:
                    rankingTypeSprite.gameObject.SetActive(false);
                    rankingTypeSprite.spriteName = string.Empty;
                    break;
            }

            // The badge shows when at least one reached point reward has not yet been received.
            notificationReceivableItemGO.SetActive(isExistReceivableItem(master.summoners_ranking_mst_id, ranking));

            // このコンポーネントが持つ master_id を更新
            RankingMasterId = ranking_mst_id;
        }

        /// <summary>
        /// 受取可能なランキング報酬が存在ているか返す
        /// </summary>
        bool isExistReceivableItem(int masterId, WebAPI.API.SummonersRanking.Ranking ranking)
        {
            // A null ranking counts as nothing receivable.
            if (ranking == null) {
                return false;
            }

            // Example: reward thresholds 100, 200, 200, 500 with user points 250 and received
            // [100] filter to 100, 200, 200, reduce to 100, 200, and leave 200 after Except, so
            // the count is 1.
            int count = DataManager.summonersRanking.FindPointRewardByRankingMasterId(masterId)
                .Where((master) => master.arrival_point <= ranking.my_ranking_info.point)
                .Select((master) => master.arrival_point)
                .Distinct()
                .Except(ranking.point_reward_received_info)
                .Count();

            return count > 0;
        }
    }
}
