/*
 * Builds one row of a summoner ranking list from cached ranking data. Create instantiates the row
 * prefab under a parent at zero scale and starts the setup coroutine. The coroutine picks the
 * entry by ranking id, list type and position, and fills the name, level, rank and point labels.
 * After a short wait it adds the trophy, the shared unit icon and the emblem.
 */
namespace RENLELIA.Sequence.SummonersRanking
{
    using global::System.Collections;
    using global::System.Linq;
    using UnityEngine;
    using WebAPI.API.SummonersRanking;

    public class RankingUserListItemView : MonoBehaviour
    {
        [SerializeField]
        UILabel userNameLabel = null;

        [SerializeField]
        UILabel userNameShadowLabel = null;

        [SerializeField]
        UILabel userRankLabel = null;

        [SerializeField]
        UILabel userRankShadowLabel = null;

        [SerializeField]
        UILabel rankingRankLabel = null;

        [SerializeField]
        UILabel rankingPointLabel = null;

        [SerializeField]
        UISprite trophySprite = null;

        [SerializeField]
        UISprite frameOutsideSprite = null;

        [SerializeField]
        GameObject unitSpriteNode = null;

        [SerializeField]
        GameObject userEmblemNode = null;

        public static RankingUserListItemView Create(int masterId, RankingUserType type, int index, GameObject parent)
        {
            var obj = Resources.Load("2D/Prefab/SummonersRanking/RankingUserListItem") as GameObject;
            obj = NGUITools.AddChild(parent, obj);
            WidgetUtil.Set.Layer(obj.transform, parent.layer);
            // The row starts at zero scale; nothing in this class restores it.
            obj.transform.localScale = Vector3.zero;

            var view = obj.GetComponent<RankingUserListItemView>();
            view.StartCoroutine(view.setup(masterId, type, index));

            return view;
        }

        /// <summary>
        /// A Top type reads ranking_info and a Border type reads border_ranking_info. ElementAt
        /// throws ArgumentOutOfRangeException when index is past the end of that list. Any other
        /// type ends the coroutine, leaving the labels as they are in the prefab.
        /// </summary>
        IEnumerator setup(int masterId, RankingUserType type, int index)
        {
            var ranking = SingletonClass<RankingListModel>.Instance.GetRankingById(masterId);
            var userRanking = default(RankingUser);

            if (type == RankingUserType.Top)
            {
                userRanking = ranking.ranking_info.ElementAt(index);
            }
            else if(type == RankingUserType.Border)
            {
                userRanking = ranking.border_ranking_info.ElementAt(index);
            }
            else
            {
                yield break;
            }

            userNameLabel.text = userNameShadowLabel.text = userRanking.ranking_user_info.name;
            userRankLabel.text = userRankShadowLabel.text = userRanking.ranking_user_info.level.ToString();
            // The rank number and the suffix after it are wrapped in separate colour tags, so the
            // two are tinted differently.
            rankingRankLabel.text = string.Format("[FFD64A]" + userRanking.rank.ToString() + "[-][FFFFFF]位[-]");
            // Groups thousands: 1234567 becomes "1,234,567", using the current culture's
            // separator.
            rankingPointLabel.text = string.Format("{0:#,0}", userRanking.point);

            // 自分なら色を変える
            frameOutsideSprite.spriteName = (userRanking.uid == DataManager.user.uid ? "frame_myrank" : "common_list_waku");

            // ユニットアイコン生成まで少し待つ
            yield return new WaitForSeconds(0.1f);

            // トロフィー
            trophySprite.gameObject.SetActive(true);
            trophySprite.spriteName = getTrophySpriteName(userRanking.rank);

            var share_unit = userRanking.ranking_user_info.share_unit;
            // The unit icon is built only when the user's shared unit is initialized; otherwise
            // unitSpriteNode stays empty.
            if (share_unit.IsInitialized())
            {
                setupUnitSprite(share_unit.unit_player_mst_id, share_unit.level);
            }

            // 称号
            var emblem = UserEmblemInfo.Create(userEmblemNode, userRanking.ranking_user_info.current_emblem_mst_id);
            if (null != emblem)
            {
                emblem.SetDepth(2);
            }
        }

        /// <summary>
        /// Ranks 1 to 3 get their own trophies; every other value, including 0 or a negative rank,
        /// falls back to bronze.
        /// </summary>
        string getTrophySpriteName(int rank)
        {
            switch (rank)
            {
                case 1:
                    return "trophy_gold";

                case 2:
                    return "trophy_silver";

                case 3:
                    return "trophy_copper";

                default:
                    return "trophy_bronze";
            }
        }

        void setupUnitSprite(int unitId, int unitLevel)
        {
            var icon = UnitIconController.Create();
            WidgetUtil.Set.Layer(icon.gameObject.transform, this.gameObject.layer);
            // The icon is created detached and then attached under unitSpriteNode, with this row's
            // layer, a 0.6 scale and a -2.5 z offset. Tap and hold callbacks are both switched
            // off, so the icon only displays.
            icon.gameObject.transform.parent = unitSpriteNode.transform;
            icon.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -2.5f);
            icon.gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            icon.EnableCallback(false);
            icon.EnableHoldCallback(false);
            icon.RefreshRanking(unitId, unitLevel);
        }
    }
}
