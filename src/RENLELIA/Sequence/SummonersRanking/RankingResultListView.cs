/*
 * Shows the results of finished rankings in one label. Create instantiates the popup prefab and
 * returns its view. SetupContent, called by the controller on the same object, passes the rankings
 * to RankingText.Lines. Lines looks up each ranking's master for its name and writes one line with
 * rank and points.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using RENLELIA.WebAPI.API.SummonersRanking;

namespace RENLELIA.Sequence.SummonersRanking
{
    /// <summary>
    /// 終わったランキングの結果の一覧 (ランキング名, 自分の最終順位とポイント). 操作は同じオブジェクトの RankingResultListController.
    /// </summary>
    public class RankingResultListView : MonoBehaviour
    {
        [SerializeField]
        UILabel resultLabel = null;

        public static RankingResultListView Create(GameObject parent)
        {
            var obj = Resources.Load("2D/Prefab/SummonersRanking/RankingResultListPopup") as GameObject;
            obj = NGUITools.AddChild(parent, obj);
            WidgetUtil.Set.Layer(obj.transform, parent.layer);
            return obj.GetComponent<RankingResultListView>();
        }

        public void SetupContent(IEnumerable<Ranking> rankings)
        {
            resultLabel.text = RankingText.Lines(rankings);
        }
    }

    /// <summary>
    /// ランキング毎に「名前 順位 ポイント」の行を作る.
    /// </summary>
    static class RankingText
    {
        public static string Lines(IEnumerable<Ranking> rankings)
        {
            var sb = new StringBuilder();
            foreach (var ranking in rankings)
            {
                var master = DataManager.summonersRanking.GetRankingMasterById(ranking.summoners_ranking_mst_id);
                // A newline goes only between lines, so the text has no trailing newline.
                if (sb.Length > 0)
                {
                    sb.Append("\n");
                }
                var user = ranking.my_ranking_info;
                // A missing user entry or a rank of 0 or less shows "-", and missing or
                // non-positive points show 0. For example, rank 3 with 12000 points gives "name
                // 3位  12,000pt".
                sb.AppendFormat("{0}  {1}位  {2:#,0}pt", master.ranking_name,
                    (user != null && user.rank > 0) ? user.rank.ToString() : "-",
                    (user != null && user.point > 0) ? user.point : 0);
            }
            return sb.ToString();
        }
    }
}
