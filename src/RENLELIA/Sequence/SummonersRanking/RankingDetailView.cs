/*
 * Shows the detail popup for one ranking master, with three tabs: user ranking, ranking rewards
 * and point rewards. SetupContent starts a coroutine that clears the grid, shows a loading notice,
 * sets the title and header, and blocks the scene. It then waits until the open tweens and the tab
 * animation stop, and fills in the player's own rank, the pager and the tab's list. Tab changes,
 * the top/border toggle and the page methods all go back through SetupContent, so the shared
 * fields masterId, tabType and rankingUserType decide what is drawn. Show plays the open or close
 * tweens, swaps the back-button callback and destroys the popup after closing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ApePlugin;
using UnityEngine;
using RENLELIA.System.Data.Structure.SummonersRanking;
using RENLELIA.System.Extension;
using RENLELIA.WebAPI.API.SummonersRanking;
using Debug = UnityEngine.Debug;

namespace RENLELIA.Sequence.SummonersRanking
{
    public class RankingDetailView : MonoBehaviour
    {
        /// <summary>
        /// Row heights for each tab. getItemCellHeight picks one and resetScrollPosition applies it
        /// to the grid.
        /// </summary>
        private const int CellHeightUser = 200;
        private const int CellHeightRankingReward = 255;
        private const int CellHeightPointReward = 185;

        private Ranking rankingData;

        [SerializeField]
        private UITweener tweener;
        [SerializeField]
        private UITweener backgroundTweener;
        [SerializeField]
        private UIDraggablePanel listPanel;
        [SerializeField]
        private UILabel rankingNameLabel;
        [SerializeField]
        private TabController tabController;
        [SerializeField]
        private UILabel myRankLabel;
        [SerializeField]
        private UILabel myPointLabel;
        [SerializeField]
        private Pager pager;
        [SerializeField]
        private UILabel notificationLabel;
        [SerializeField]
        private UILabel descriptionLabel;
        [SerializeField]
        private GameObject descriptionGO;
        [SerializeField]
        private LeftRightToggleController toggle;
        [SerializeField]
        private GameObject getAllButtonGO;
        [SerializeField]
        private GameObject receivableItemMarkGO;

        /// <summary>
        /// The tab that is drawn now. refreshTab compares it with the tab controller's active tab
        /// to detect a real tab change.
        /// </summary>
        private PopupTabType tabType;

        // 描画したランキングのマスター
        private int masterId;

        /// <summary>
        /// Chooses ranking_info (Top) or border_ranking_info (Border) in setupPager and is passed
        /// to each user row. Only onChangeToggle changes it.
        /// </summary>
        private RankingUserType rankingUserType = RankingUserType.Top;

        /// <summary>
        /// Holds the back-button callback that was active before the popup opened, so closing can
        /// put it back. It starts as a no-op delegate.
        /// </summary>
        private Action onBackButtonForAndroid = delegate() { };

        /// <summary>
        /// Scroll position and clip range taken in Awake. Every list rebuild restores them so the
        /// list starts at its initial offset.
        /// </summary>
        private Vector3 listLocalPosition;
        private Vector4 listClipRange;

    public void Awake()
    {
        this.listLocalPosition = this.listPanel.transform.localPosition;
        this.listClipRange = this.listPanel.GetComponent<UIPanel>().clipRange;
    }

    /// <summary>
    /// Reloads with the current tab. The toggle uses this overload, so the tab stays the same and
    /// only the user type changes.
    /// </summary>
    public void SetupContent(int masterId)
    {
        this.StartCoroutine(this.setupContentCoroutine(masterId, this.tabType));
    }

    public void SetupContent(int masterId, PopupTabType type)
    {
        this.StartCoroutine(this.setupContentCoroutine(masterId, type));
    }

    /// <summary>
    /// The steps run in a fixed order. The grid is emptied and the loading text shown at once, and
    /// the header is drawn before the wait. Pager and list data are built only after every
    /// animation has finished.
    /// </summary>
    private IEnumerator setupContentCoroutine(int masterId, PopupTabType type)
    {
        this.clearListItem();
        this.setLoadingNotification();

        // The pager row limit is reset to Pager.ROW_MAX on every load.
        this.pager._RowMax = Pager.ROW_MAX;

        this.masterId = masterId;
        this.tabType = type;

        // This is an assignment, not a subscription, so reloading many times still leaves exactly
        // one toggle handler.
        this.toggle.OnChangeState = this.onChangeToggle;

        var master = DataManager.summonersRanking.GetRankingMasterById(masterId);
        this.rankingNameLabel.text = master.ranking_name;

        // Input stays blocked from here until the list is built at the end of the coroutine.
        Singleton<SceneManager>.GetInstance().SetBlock(true);

        this.setupHeader(masterId);

        // Yields one frame at a time while either tweener is enabled or the tab controller is
        // still playing.
        while (this.tweener.enabled || this.backgroundTweener.enabled ||
               this.tabController.IsPlaying())
        {
            yield return 0;
        }

        this.setupMyData(masterId);
        this.setupPager(masterId);
        this.setupList(masterId);

        Singleton<SceneManager>.GetInstance().SetBlock(false);
    }

        private void setLoadingNotification()
        {
            this.notificationLabel.gameObject.SetActive(true);
            this.notificationLabel.text = "読込中...";
        }

        private void setEmptyNotification()
        {
            this.notificationLabel.gameObject.SetActive(true);
            
            // Reads the tab from the controller's active tab, not from tabType. For any other tab
            // value the label keeps its current text, such as the loading notice.
            var tab = (PopupTabType)this.tabController.ActiveTab.GetComponent<TabSpriteController>().TabType;
            switch (tab)
            {
                case PopupTabType.User:
                    this.notificationLabel.text = "集計中です";
                    break;
                case PopupTabType.RankingReward:
                    this.notificationLabel.text = "このランキングには報酬はありません";
                    break;
                case PopupTabType.PointReward:
                    this.notificationLabel.text = "このランキングには達成報酬はありません";
                    break;
                default:
                    break;
            }
        }

        private void clearNotification()
        {
            this.notificationLabel.text = string.Empty;
            this.notificationLabel.gameObject.SetActive(false);
        }

        private void onChangeToggle(LeftRightToggleType type)
        {
            Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_5, null);

            // Left selects the top ranking. Any other toggle state selects the border ranking, and
            // then the current tab is reloaded.
            if (type == LeftRightToggleType.Left)
            {
                this.rankingUserType = RankingUserType.Top;
            }
            else
            {
                this.rankingUserType = RankingUserType.Border;
            }

            this.SetupContent(this.masterId);
        }

        private void setupHeader(int masterId)
        {
            var master = DataManager.summonersRanking.GetRankingMasterById(masterId);

            // The receivable-reward badge is shown on every tab. The get-all button uses the same
            // result but only on the point reward tab.
            var isExistReceivableReward = this.isExistReceivableReward(masterId);
            this.receivableItemMarkGO.SetActive(isExistReceivableReward);
            
            switch (this.tabType)
            {
                case PopupTabType.User:
                    this.descriptionGO.SetActive(false);
                    this.toggle.gameObject.SetActive(true);
                    this.getAllButtonGO.SetActive(false);
                    break;
                case PopupTabType.RankingReward:
                    this.descriptionGO.SetActive(true);
                    this.toggle.gameObject.SetActive(false);

                    // GetRemainTime returns an empty string once the end time has passed, so an
                    // empty result means the ranking has ended.
                    var toEndDate = this.GetRemainTime(master.end_date);
                    this.descriptionLabel.text = string.IsNullOrEmpty(toEndDate)
                        ? "ランキングは終了しました"
                        : string.Format("開催期間あと[ffff00]{0}[-]", toEndDate);
                    this.getAllButtonGO.SetActive(false);
                    break;
                case PopupTabType.PointReward:
                    this.descriptionGO.SetActive(true);
                    this.toggle.gameObject.SetActive(false);

                    var toRankingRewardEnd = this.GetRemainTime(master.ranking_reward_end_date);
                    this.descriptionLabel.text = string.IsNullOrEmpty(toRankingRewardEnd)
                        ? "受け取り期間は終了しました"
                        : string.Format("受け取り期間あと[ffff00]{0}[-]", toRankingRewardEnd);
                    
                    this.getAllButtonGO.SetActive(isExistReceivableReward);
                    break;
            }
        }
        
        /// <summary>
        /// Takes the distinct arrival points that the player's point has reached and removes those
        /// already received. Example: rewards at 100, 200 and 300, player point 250, received
        /// {100}: reached {100, 200}, left {200}, so the result is true.
        /// </summary>
        private bool isExistReceivableReward(int masterId)
        {
            var pointRewardList = DataManager.summonersRanking.FindPointRewardByRankingMasterId(masterId);
            var ranking = RankingListModel.Instance.GetRankingById(masterId);

            var receivableRewardList = pointRewardList
                .Where(reward => reward.arrival_point <= ranking.my_ranking_info.point)
                .Select(reward => reward.arrival_point)
                .Distinct()
                .Except(ranking.point_reward_received_info);

            return receivableRewardList.Count() > 0;
        }

        /// <summary>
        /// Shows only the largest non-zero unit of the time left, from a Unix time. 2 days 5 hours
        /// gives "2日", 0 days 3 hours 10 minutes gives "3時間", and 40 seconds gives "1分未満". A time
        /// at or before now gives an empty string.
        /// </summary>
        public string GetRemainTime(int to)
        {
            var remainDate = TimeUtil.GetDateFromUnixtime(to) - TimeUtil.Now;

            if (remainDate.TotalSeconds <= 0)
            {
                return string.Empty;
            }

            var diffUnits = new[]
            {
                new {word = "日", value = remainDate.Days},
                new {word = "時間", value = remainDate.Hours},
                new {word = "分", value = remainDate.Minutes},
            };

            var dispUnit = diffUnits.FirstOrDefault(unit => unit.value > 0);

            return dispUnit == null
                ? "1分未満"
                : string.Format("{0}{1}", dispUnit.value, dispUnit.word);
        }

        public void RefreshTab(int masterId)
        {
            // Ignored while the popup or a tab is still animating. Otherwise the check is deferred
            // with InvokeFixedUpdate.
            if (this.tweener.enabled || this.backgroundTweener.enabled || this.tabController.IsPlaying())
            {
                return;
            }

            this.InvokeFixedUpdate(this.refreshTab);
        }

        private void refreshTab()
        {
            var tab = this.tabController.ActiveTab.GetComponent<TabSpriteController>();
            var type = (PopupTabType)tab.TabType;

            // Reloads only when the active tab really changed. The pager is reset so the new tab
            // starts from its first page.
            if (this.tabType != type)
            {
                var sound = Singleton<SoundManager>.GetInstance();
                sound.PlaySE(eSound.BUTTON_5, null);
                this.pager.Reset();
                this.SetupContent(this.masterId, type);
            }
        }

        /// <summary>
        /// Three display states: no points shows unplayed, points without a calculated rank shows
        /// waiting for the tally, otherwise rank and points are shown.
        /// </summary>
        private void setupOwnData(RankingUser userEventInfo)
        {
            bool isParticipation = userEventInfo.point > 0;
            bool isCalculatedRank = userEventInfo.rank > 0;
            if (!isParticipation)
            {
                this.myRankLabel.text = "未プレイ";
                this.myPointLabel.text = "未プレイ";
            }
            else if (!isCalculatedRank)
            {
                this.myRankLabel.text = "集計待ち";
                this.myPointLabel.text = userEventInfo.point.ToString();
            }
            else
            {
                this.myRankLabel.text = userEventInfo.rank.ToString();
                this.myPointLabel.text = userEventInfo.point.ToString();
            }
        }

        /// <summary>
        /// Both page directions reload in the same way. The rows drawn come from the pager's start
        /// and end page, which setupListForRankingUser reads.
        /// </summary>
        private void NextPage()
        {
            this.SetupContent(this.masterId, this.tabType);
        }

        private void PrevPage()
        {
            this.SetupContent(this.masterId, this.tabType);
        }

        private void setupPager(int masterId)
        {
            var ranking = RankingListModel.Instance.GetRankingById(masterId);

            RankingUser[] array = null;
            if (this.rankingUserType == RankingUserType.Top)
            {
                array = ranking.ranking_info;
            }
            else if (this.rankingUserType == RankingUserType.Border)
            {
                array = ranking.border_ranking_info;
            }

            // Only the user tab is paged, using the length of the selected user array. Other tabs
            // give the pager a count of 0.
            switch (this.tabType)
            {
                case PopupTabType.User:
                    this.pager.Initialize(this.gameObject, array.Length);
                    break;
                default:
                    this.pager.Initialize(this.gameObject, 0);
                    break;
            }

            return;
        }

        private void setupList(int masterId)
        {
            // The grid's old children are destroyed first, so a new tab or page never shows rows
            // from the one before.
            var grid = this.getGrid();
            WidgetUtil.Destroy.Children(grid.gameObject);

            switch (this.tabType)
            {
                case PopupTabType.User:
                    this.setupListForRankingUser(masterId);
                    break;
                case PopupTabType.RankingReward:
                    this.setupListForRankingReward(masterId);
                    break;
                case PopupTabType.PointReward:
                    this.setupListForPointReward(masterId);
                    break;
                default:
                    break;
            }

            // After building, the grid is fetched again and marked for repositioning. Scrolling is
            // then stopped and the position reset, so the new rows start at the top.
            grid = this.getGrid();
            grid.repositionNow = true;

            this.cancelDraggablePanelScroll();
            this.resetScrollPosition();
        }

        private void setupListForRankingUser(int masterId)
        {
            var ranking = RankingListModel.Instance.GetRankingById(masterId);

            this.pager.enabled = true;

            var startPage = this.pager.getStartPage();
            var endPage = this.pager.getEndPage();
            // Creates one row for each index from startPage up to endPage, not including endPage.
            // Example: start 20, end 40 gives indexes 20 to 39.
            Enumerable.Range(startPage, endPage - startPage)
                .ForEach(index =>
                {
                    RankingUserListItemView.Create(masterId, this.rankingUserType, index,
                        this.getGrid().gameObject);
                });

            // The empty notice is chosen from ranking_info, whichever user type is selected.
            var containers = ranking.ranking_info.Count();
            if (containers <= 0)
            {
                this.setEmptyNotification();
            }
            else
            {
                this.clearNotification();
            }
        }

        private void setupListForRankingReward(int masterId)
        {
            this.pager.enabled = false;

            var rankingRewardList = DataManager.summonersRanking.FindRankingRewardByRankingMasterId(masterId);

            // One row for each distinct border_rank. Example: rewards with border ranks 1, 1 and
            // 10 give two rows, index 0 and index 1.
            int containers = rankingRewardList
                .Select(reward => reward.border_rank)
                .Distinct()
                .Count();

            Enumerable.Range(0, containers)
                .ForEach(index =>
                {
                    RankingRewardListItemView.Create(masterId, index, this.getGrid().gameObject);
                });

            if (containers <= 0)
            {
                this.setEmptyNotification();
            }
            else
            {
                this.clearNotification();
            }
        }

        private void setupListForPointReward(int masterId)
        {
            this.pager.enabled = false;

            var rankingRewardList = DataManager.summonersRanking.FindPointRewardByRankingMasterId(masterId);
            var receivedPointList = RankingListModel.Instance.GetRankingById(masterId)
                .point_reward_received_info;

            // The distinct arrival points in master order. Each row's index is its position in
            // this list, not its place on screen.
            var arrivalPointList = rankingRewardList.Select(reward => reward.arrival_point).Distinct().ToList();

            // 未受け取り / 受け取り済み の順序を決めるため、事前にソートしておく
            var receivableRewardList = arrivalPointList.Where(ap => !receivedPointList.Contains(ap))
                .Select(ap => new nx<int>(ap))
                .OrderBy(pointObj => pointObj.point);
            // Unreceived points are shown first and received points after, each group in ascending
            // order. Example: points [300, 100, 200] with 100 received are created in the order
            // 200, 300, 100, with indexes 2, 0, 1.
            var receivedRewardList = arrivalPointList.Where(ap => receivedPointList.Contains(ap))
                .Select(ap => new nx<int>(ap))
                .OrderBy(pointObj => pointObj.point);

            var receivableAndReceivedList = receivableRewardList.Concat(receivedRewardList);
            receivableAndReceivedList
                .ForEach(pointObj =>
                {
                    // indexは獲得ポイントで決める
                    var index = arrivalPointList.IndexOf(pointObj.point);
                    RankingPointRewardListItemView.Create(masterId, index, this.getGrid().gameObject);
                });

            if (receivableAndReceivedList.Count() <= 0)
            {
                this.setEmptyNotification();
            }
            else
            {
                this.clearNotification();
            }
        }

        /// <summary>
        /// No points shows not participating for both labels. Points with rank 0 shows "集計中", and a
        /// positive rank is shown with the suffix "位".
        /// </summary>
        private void setupMyData(int masterId)
        {
            var myRankData = RankingListModel.Instance.GetRankingById(masterId).my_ranking_info;

            if (myRankData.point <= 0)
            {
                this.myPointLabel.text = "未参加";
                this.myRankLabel.text = "未参加";
            }
            else
            {
                this.myPointLabel.text = myRankData.point.ToString();
                this.myRankLabel.text = myRankData.rank > 0 ? myRankData.rank + "位" : "集計中";
            }
        }

        /// <summary>
        /// Momentum and spring from the previous list are stopped first; otherwise they could move
        /// the panel after resetScrollPosition puts it back.
        /// </summary>
        private void cancelDraggablePanelScroll()
        {
            this.listPanel.currentMomentum = Vector3.zero;
            this.listPanel.DisableSpring();
        }

        private void resetScrollPosition()
        {
            this.listPanel.transform.localPosition = this.listLocalPosition;
            this.listPanel.GetComponent<UIPanel>().clipRange = this.listClipRange;

            var grid = this.listPanel.GetComponentInChildren<UIGrid>();
            // Each tab gets its own row height, and any other tab value gets 0.
            grid.cellHeight = this.getItemCellHeight();
            grid.Reposition();
        }

        private int getItemCellHeight()
        {
            switch (this.tabType)
            {
                case PopupTabType.User:
                    return CellHeightUser;
                case PopupTabType.RankingReward:
                    return CellHeightRankingReward;
                case PopupTabType.PointReward:
                    return CellHeightPointReward;
                default:
                    return 0;
            }
        }

        private UIGrid getGrid()
        {
            return this.listPanel.GetComponentInChildren<UIGrid>();
        }

        private void clearListItem()
        {
            WidgetUtil.Destroy.Children(this.listPanel.GetComponentInChildren<UIGrid>().gameObject);
        }

        /// <summary>
        /// Ignored while either tweener is playing. When closing, the rows are removed before the
        /// close animation starts.
        /// </summary>
        public void Show(bool isShow, Action callback = null)
        {
            if (this.tweener.enabled || this.backgroundTweener.enabled)
            {
                return;
            }

            if (!isShow)
            {
                this.clearListItem();
            }

            this.tweener.Play(isShow);
            this.backgroundTweener.Play(isShow);
            // After the tween, opening saves the current back callback and installs the detail
            // controller's close. Closing restores the saved callback and destroys this object.
            // The optional callback runs in both cases.
            this.tweener.onFinished = delegate (UITweener result)
            {
                if (isShow)
                {
                    this.onBackButtonForAndroid = ButtonInterface.GetBackBtnCallback();
                    ButtonInterface.SetBackBtnCallback(
                        SingletonBehaviour<RankingDetailController>.Instance.OnClickClose);
                }
                else
                {
                    ButtonInterface.SetBackBtnCallback(this.onBackButtonForAndroid);
                    Destroy(this.gameObject);
                }

                if (callback != null)
                {
                    callback();
                }
            };
        }
    }
}
