/*
 * Builds a popup that summarises the rankings where the user holds a rank. Create attaches the
 * prefab under the parent on the parent's layer and calls setup. setup resolves each ranking
 * master to its Ranking through RankingListModel, renders those where the user is ranked with
 * RankingText.Lines, and plays the open sound. OK destroys the popup and asks the scene's FieldTop
 * to show the ranking list.
 */
using System.Linq;
using UnityEngine;

namespace RENLELIA.Sequence.SummonersRanking
{
    /// <summary>
    /// 自分に順位が付いているランキングのまとめ. OK で閉じてランキング一覧を開く.
    /// </summary>
    public class RankingSummaryController : MonoBehaviour
    {
        [SerializeField]
        UILabel summaryLabel = null;

        public static RankingSummaryController Create(GameObject parent)
        {
            var obj = Resources.Load("2D/Prefab/SummonersRanking/RankingSummaryPopup") as GameObject;
            obj = NGUITools.AddChild(parent, obj);
            WidgetUtil.Set.Layer(obj.transform, parent.layer);

            var inst = obj.GetComponent<RankingSummaryController>();
            inst.setup();
            return inst;
        }

        void setup()
        {
            var masters = DataManager.summonersRanking.summoners_ranking_mst;
            // A null master list yields an empty sequence, and masters whose lookup returns null
            // are dropped, so the label text is still built in both cases.
            var rankings = (masters == null)
                ? Enumerable.Empty<RENLELIA.WebAPI.API.SummonersRanking.Ranking>()
                : masters
                    .Select(master => SingletonClass<RankingListModel>.Instance.GetRankingById(master.summoners_ranking_mst_id))
                    .Where(ranking => ranking != null && ranking.IsUserRanked());
            summaryLabel.text = RankingText.Lines(rankings);
            Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_OPEN01);
        }

        public void OnClickOk()
        {
            Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_CLOSE);
            // FieldTop is found before Destroy is requested; Unity defers the destruction to the
            // end of the frame, so the call below still runs.
            var fieldTop = FindObjectOfType<FieldTop>();
            Destroy(this.gameObject);
            fieldTop.ShowSummonersRankingList(true);
        }
    }
}
