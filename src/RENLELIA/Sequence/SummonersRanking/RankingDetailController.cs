/*
 * Shows a summoner ranking detail popup and claims point rewards for one ranking through web
 * requests. Create instantiates the popup under a parent and calls setup, which stores the ranking
 * id that every later request and refresh reads. A claim sends a request, and on success shows a
 * reward message; only inside that message's callback is the cached Ranking's received list
 * updated, the view redrawn and the user's counters replaced. A failed response goes to the
 * generic result handler with no local change. Closing hides the view and, once hiding finishes,
 * hides the ranking list on FieldTop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RENLELIA.Sequence.SummonersRanking;
using RENLELIA.System.Data.Structure.SummonersRanking;
using RENLELIA.WebAPI.API.SummonersRanking;
using RENLELIA.System.Extension;

namespace RENLELIA.Sequence.SummonersRanking
{
    public class RankingDetailController : SingletonBehaviour<RankingDetailController>
    {
        /// <summary>
        /// Ranking id set by setup; every request and refresh here reads it, so setup must run
        /// before any click handler.
        /// </summary>
        private int masterId;

        /// <summary>
        /// Loads the popup prefab, adds it under parent, runs setup, then returns the controller
        /// found on that same instance.
        /// </summary>
        public static RankingDetailController Create(GameObject parent, int masterId)
        {
            GameObject origin = Resources.Load("2D/Prefab/SummonersRanking/RankingDetailPopup") as GameObject;
            GameObject instantiated = NGUITools.AddChild(parent, origin);

            RankingDetailController script;
            script = instantiated.GetComponent<RankingDetailController>();
            script.setup(parent, masterId);

            return instantiated.GetComponent<RankingDetailController>();
        }

        public void setup(GameObject parent, int masterId)
        {
            this.masterId = masterId;

            RankingDetailView view = GetComponent<RankingDetailView>();
            // Reparents the popup to the given parent.
            view.transform.parent = parent.transform;

            // The open sound is deferred to the end of the frame, while Show runs at once.
            this.InvokeEndOfFrame(() => {
                playSound(true);
            });
            view.Show(true);
            // The first draw opens the User tab; later redraws after a claim call SetupContent
            // without a tab argument.
            view.SetupContent(masterId, PopupTabType.User);
        }

        public void OnClickClose()
        {
            RankingDetailView view = GetComponent<RankingDetailView>();
            this.InvokeEndOfFrame(() => {
                playSound(false);
            });
            // The FieldTop call is passed as the hide completion callback, so it runs only after
            // the view has hidden.
            view.Show(false, () =>
            {
                UnityEngine.Object.FindObjectOfType<FieldTop>().ShowSummonersRankingList(false);
            });
        }

        private void playSound(bool isShow)
        {
            SoundManager soundManager = Singleton<SoundManager>.GetInstance();
            // true gives WINDOW_OPEN01 and false gives WINDOW_CLOSE.
            eSound se = isShow ? eSound.WINDOW_OPEN01 : eSound.WINDOW_CLOSE;
            soundManager.PlaySE(se);
        }

        /// <summary>
        /// requiredPoint is sent as the point to claim and is also the value appended locally to
        /// the received list on success.
        /// </summary>
        public void OnClickGetPointReward(int requiredPoint)
        {
            GetPointRewardRequest request = new GetPointRewardRequest();
            request.summoners_ranking_mst_id = masterId;
            request.point = requiredPoint;

            WebAPIRequest.Request<GetPointRewardResponse>("summoners_ranking/point_reward", request, response =>
            {
                GetPointRewardResponse rewardResponse = response as GetPointRewardResponse;
                onGetPointRewardRequestComplete(rewardResponse, requiredPoint);
            });
        }

        private void onGetPointRewardRequestComplete(GetPointRewardResponse response, int arrivalPoint)
        {
            if (response.IsOk())
            {
                // The delegate ignores isOk, so the local update runs whatever the player answers
                // to the message.
                MessageHandle.Handle(eMessageCode.GetReward, delegate (bool isOk)
                {
                    IEnumerable<PointRewardMaster> pointRewardMasters = DataManager.summonersRanking.FindPointRewardByRankingMasterId(masterId);
                    Ranking ranking = RankingListModel.Instance.GetRankingById(masterId);
                    // The array is copied to a List to append. There is no duplicate check, e.g.
                    // [100, 200] claiming 300 becomes [100, 200, 300].
                    List<int> received = ranking.point_reward_received_info.ToList<int>();
                    received.Add(arrivalPoint);
                    ranking.point_reward_received_info = received.ToArray();
                    GetComponent<RankingDetailView>().SetupContent(masterId);

                    // Counts from the server response overwrite the user's reward count and
                    // present count.
                    onRewardRequest(response.summoners_ranking_reward_count, response.present_num);
                });
            }
            else
            {
                WebAPIResultHandle.Handle(response, delegate (bool is_ok) {} );
            }
        }

        public void OnClickGetPointRewardAll()
        {
            GetPointRewardAllRequest request = new GetPointRewardAllRequest();
            request.summoners_ranking_mst_id = masterId;

            WebAPIRequest.Request<GetPointRewardAllResponse>("summoners_ranking/point_reward_all", request, response =>
            {
                GetPointRewardAllResponse rewardAllResponse = response as GetPointRewardAllResponse;
                OnGetPointRewardAllRequestComplete(rewardAllResponse);
            });
        }

        public void OnGetPointRewardAllRequestComplete(GetPointRewardAllResponse response)
        {
            if (response.IsOk())
            {

                MessageHandle.Handle(eMessageCode.GetReward, delegate (bool isOk)
                {
                    IEnumerable<PointRewardMaster> pointRewardMasters = DataManager.summonersRanking.FindPointRewardByRankingMasterId(masterId);
                    Ranking ranking = RankingListModel.Instance.GetRankingById(masterId);
                    // Marks every reward whose arrival point is at or below the player's point,
                    // plus those already received, without repeats. E.g. masters 100, 200, 500,
                    // point 250, received [100]: select and filter gives 100, 200; concat adds
                    // 100; Distinct leaves [100, 200].
                    ranking.point_reward_received_info = pointRewardMasters.Select(pointMaster => pointMaster.arrival_point)
                                                                           .Where(point => point <= ranking.my_ranking_info.point)
                                                                           .Concat(ranking.point_reward_received_info)
                                                                           .Distinct()
                                                                           .ToArray();
                    GetComponent<RankingDetailView>().SetupContent(masterId);

                    onRewardRequest(response.summoners_ranking_reward_count, response.present_num);
                });
            }
            else
            {
                WebAPIResultHandle.Handle(response, delegate (bool is_ok) { });
            }
        }

        /// <summary>
        /// Redraws the active tab for the stored ranking id.
        /// </summary>
        public void OnClickActivateTab()
        {
            RankingDetailView view = GetComponent<RankingDetailView>();
            view.RefreshTab(masterId);
        }

        private void onRewardRequest(int rewardCount, int presentNum)
        {
            DataManager.user.summoners_ranking_reward_count = rewardCount;
            DataManager.user.present_num = presentNum;
        }
    }
}
