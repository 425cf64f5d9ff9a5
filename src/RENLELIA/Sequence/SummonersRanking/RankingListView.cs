/*
 * Runs the ranking list screen, which has a tab for running rankings and a tab for ended ones.
 * Awake records each list panel's start position and routes the return button to
 * RankingListController. SetupContent starts a coroutine that shows a loading message and waits
 * until the show animation and the tab animation stop. The coroutine then clears the rows, resets
 * scrolling, filters the masters for the active tab, adds rows and updates the empty-list text and
 * reward marks. Show plays the in or out animation. When it finishes, it swaps the device
 * back-button callback, and on hide it destroys the screen.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using RENLELIA.System.Data.Structure.SummonersRanking;
using RENLELIA.System.Extension;

namespace RENLELIA.Sequence.SummonersRanking
{
    public class RankingListView : MonoBehaviour
    {
        // Assets User Interface.
        public TabController TabController;

        [SerializeField]
        UILabel notificationLabel;
        [SerializeField]
        Action backButton;
        [SerializeField]
        UIGrid openRankingGrid;

        [SerializeField]
        UIGrid closeRankingGrid;
        [SerializeField]
        UITweener tweener;
        [SerializeField]
        UITweener backgroundTweener;
        [SerializeField]
        UISprite rewardMarkForOpenRanking;
        [SerializeField]
        UISprite rewardMarkForCloseRanking;
        [SerializeField]
        GameObject questListButtonGO;
        [SerializeField]
        CommonReturn commonReturn;
        /// <summary>
        /// Holds the back-button callback that was active before the screen was shown, so it can be
        /// restored on hide.
        /// </summary>
        Action backButtonAction;

        #region DraggablePanel scroll reset
        // 一覧画面のScroll位置を初期化するため、開始時の位置を保存しておく
        Vector3 openListLocalPosition;
        Vector4 openListClipRange;
        Vector3 closeListLocalPosition;
        Vector4 closeListClipRange;

        public void Awake()
        {
            // Captured before any scrolling, so resetScrollPosition can return both lists to this
            // state.
            UIPanel openListPanel = openRankingGrid.GetComponentInParent<UIPanel>();
            openListLocalPosition = openListPanel.transform.localPosition;
            openListClipRange = openListPanel.clipRange;

            UIPanel closeListPanel = closeRankingGrid.GetComponentInParent<UIPanel>();
            closeListLocalPosition = closeListPanel.transform.localPosition;
            closeListClipRange = closeListPanel.clipRange;

            // The on-screen return button and the device back button both end in the controller's
            // OnClickReturn.
            commonReturn.setCallback(SingletonBehaviour<RankingListController>.Instance.OnClickReturn);
        }
        #endregion

        /// <summary>
        /// ランキング一覧を再設定。
        /// </summary>
        public void SetupContent()
        {
            StartCoroutine(setupContentCoroutine());
        }

        public void SetupContent(RankingListTabType type)
        {
            // With None the checkbox states are left alone. Otherwise only the tab whose TabType
            // equals type is marked startsChecked.
            if (type != RankingListTabType.None) {
                foreach (TabSpriteController tab in TabController.TabList) {
                    bool isCheck = tab.TabType == (int)type;
                    tab.GetComponent<UICheckbox>().startsChecked = isCheck;
                }
            }

            StartCoroutine(setupContentCoroutine());
        }

        /// <summary>
        /// 表示しているランク一覧を全て破棄。
        /// </summary>
        public void ClearList()
        {
            // Removes every generated row from both grids.
            WidgetUtil.Destroy.Children (openRankingGrid.gameObject);
            WidgetUtil.Destroy.Children (closeRankingGrid.gameObject);
        }


        /// <summary>
        /// リストの DraggablePanel.cs の移動慣性とスプリングを全て無効にして移動をキャンセルする。
        /// </summary>
        void cancelDraggablePanelScroll()
        {
            UIDraggablePanel[] listPanels = {
                openRankingGrid.GetComponentInParent<UIDraggablePanel>(),
                closeRankingGrid.GetComponentInParent<UIDraggablePanel>()
            };

            listPanels.ForEach((listPanel) => {
                // Stops inertia and spring motion so a scroll in progress cannot move the panel
                // after it is repositioned.
                listPanel.currentMomentum = Vector3.zero;
                listPanel.DisableSpring();

                Vector3 position = listPanel.transform.localPosition;
                // The x and y offsets are negated to undo the panel's current offset, e.g. local
                // (0,-120,0) gives a relative move of (0,120,0).
                position = new Vector3(-position.x, -position.y, position.z);
                listPanel.MoveRelative(position);
            });
        }

        /// <summary>
        /// リストの表示位置を再設定する画面表示時の位置へ戻す
        /// </summary>
        void resetScrollPosition()
        {
            UIPanel openListPanel = openRankingGrid.GetComponentInParent<UIPanel>();
            UIPanel closeListPanel = closeRankingGrid.GetComponentInParent<UIPanel>();
            // Position and clip range are restored as a pair because scrolling shifts both.
            var panelPositions = new[] {
                new { panel = openListPanel, position = openListLocalPosition, clipRange = openListClipRange },
                new { panel = closeListPanel, position = closeListLocalPosition, clipRange = closeListClipRange }
            };

            panelPositions.ForEach((panelPosition) => {
                panelPosition.panel.transform.localPosition = panelPosition.position;
                panelPosition.panel.clipRange = panelPosition.clipRange;
            });
        }

        IEnumerator setupContentCoroutine()
        {
            setLoadingNotification();
            questListButtonGO.SetActive(false);

            // 移動が完了するまで待つ
            while (tweener.enabled || backgroundTweener.enabled || TabController.IsPlaying()) {
                yield return null;
            }

            TabSpriteController activeTab = TabController.ActiveTab.GetComponent<TabSpriteController>();
            RankingListModel model = SingletonClass<RankingListModel>.Instance;

            // Order matters: rows go first, then motion is stopped, then the saved position
            // overrides whatever the relative move left.
            ClearList();
            cancelDraggablePanelScroll();
            resetScrollPosition();

            // 現在開催中のランキング
            IEnumerable<RankingMaster> openList = DataManager.summonersRanking.summoners_ranking_mst
                .Where((master) => master.IsStart() && !master.IsEnd() && model.IsExist(master.summoners_ranking_mst_id));

            // 終了したランキング
            IEnumerable<RankingMaster> closeList = DataManager.summonersRanking.summoners_ranking_mst
                .Where((master) => master.IsEnd() && !master.IsRewardEnd() && model.IsExist(master.summoners_ranking_mst_id));

            // セットされた TabType の情報で表示するランキング一覧を変更する
            IEnumerable<RankingMaster> list = Enumerable.Empty<RankingMaster>();
            // A tab other than Open or Close leaves the list empty and falls through to the
            // empty-list text.
            switch ((RankingListTabType)activeTab.TabType) {
                case RankingListTabType.Open:
                {
                    // The quest list button appears only on the Open tab and only when a running
                    // ranking exists.
                    questListButtonGO.SetActive(openList.Count() > 0);
                    list = openList;
                    break;
                }
                case RankingListTabType.Close:
                {
                    questListButtonGO.SetActive(false);
                    list = closeList;
                    break;
                }
            }
            // The query is evaluated again by Count() and by ForEach. addListItem is only reached
            // while Open or Close is active, so its grid is always found.
            if (list.Count() > 0) {
                list.ForEach((master) => {
                    addListItem(master.summoners_ranking_mst_id);
                });

                // Both grids are repositioned, even though only one received rows.
                openRankingGrid.repositionNow = true;
                closeRankingGrid.repositionNow = true;

                clearNotification();
            } else {
                setEmptyNotification();
            }

            // Reward marks cover both tabs, whichever one is active.
            setupRewardMark();

            yield break;
        }

        void setEmptyNotification()
        {
            // The message depends on the active tab, with a generic fallback for any other tab
            // type.
            notificationLabel.gameObject.SetActive(true);

            TabSpriteController tab = TabController.ActiveTab.GetComponent<TabSpriteController>();
            switch ((RankingListTabType)tab.TabType) {
                case RankingListTabType.Open: {
                    notificationLabel.text = "開催中のランキングはありません";
                    break;
                }
                case RankingListTabType.Close: {
                    notificationLabel.text = "開催終了のランキングはありません";
                    break;
                }
                default: {
                    notificationLabel.text = "ランキングがありません";
                    break;
                }
            }
        }

        void setLoadingNotification()
        {
            notificationLabel.gameObject.SetActive(true);
            notificationLabel.text = "読込中...";
        }

        void clearNotification()
        {
            notificationLabel.text = string.Empty;
            notificationLabel.gameObject.SetActive(false);
        }

        void setupRewardMark()
        {
            // Uses the same period filters as the lists but without the IsExist check; a master
            // with no entry counts as having no receivable reward.
            bool isExistOpenReward = DataManager.summonersRanking.summoners_ranking_mst
                .Where((master) => master.IsStart() && !master.IsEnd())
                .Any((master) => SingletonClass<RankingListModel>.Instance.IsExistReceivableReward(master.summoners_ranking_mst_id));
            rewardMarkForOpenRanking.gameObject.SetActive(isExistOpenReward);

            bool isExistCloseReward = DataManager.summonersRanking.summoners_ranking_mst
                .Where((master) => master.IsEnd() && !master.IsRewardEnd())
                .Any((master) => SingletonClass<RankingListModel>.Instance.IsExistReceivableReward(master.summoners_ranking_mst_id));
            rewardMarkForCloseRanking.gameObject.SetActive(isExistCloseReward);
        }

        void addListItem(int masterId)
        {
            TabSpriteController tab = TabController.ActiveTab.GetComponent<TabSpriteController>();
            GameObject grid = null;
            switch((RankingListTabType)tab.TabType) {
                case RankingListTabType.Open:
                {
                    grid = openRankingGrid.gameObject;
                    break;
                }
                case RankingListTabType.Close:
                {
                    grid = closeRankingGrid.gameObject;
                    break;
                }
            }

            // Rows send their click messages to the controller object.
            RankingListItemView.Create(masterId, SingletonBehaviour<RankingListController>.Instance.gameObject, grid);
        }

        public void Show(bool isShow, Action callback = null)
        {
            // Calls made during an animation are ignored, and their callback is not invoked.
            if(tweener.enabled || backgroundTweener.enabled){
                return;
            }
            if (!isShow) {
                // On hide, rows are destroyed before the out animation starts.
                WidgetUtil.Destroy.Children (openRankingGrid.gameObject);
                WidgetUtil.Destroy.Children (closeRankingGrid.gameObject);
            }

            commonReturn.SetAnimation(isShow);
            tweener.Play(isShow);
            backgroundTweener.Play(isShow);
            // Each call replaces the previous handler. Showing saves the current back callback
            // before installing OnClickReturn; hiding restores it and then destroys this screen.
            tweener.onFinished = ( UITweener result ) => {
                if (isShow) {
                    backButtonAction = ApePlugin.ButtonInterface.GetBackBtnCallback();
                    ApePlugin.ButtonInterface.SetBackBtnCallback(SingletonBehaviour<RankingListController>.Instance.OnClickReturn);
                } else {
                    ApePlugin.ButtonInterface.SetBackBtnCallback(backButtonAction);
                    Destroy(gameObject);
                }
                // The optional callback runs after the back-button swap, and on hide after Destroy
                // has been requested.
                if (callback != null) {
                    callback();
                }
            };
        }
    }
}
