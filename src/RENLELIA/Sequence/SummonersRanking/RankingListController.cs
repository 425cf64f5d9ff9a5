/*
 * Opens and closes the ranking list popup and passes control to the ranking detail popup. Create
 * loads the list prefab from Resources under a parent, optionally clears the remembered tab, shows
 * the view and fills it. Clicking an item closes the list and creates a RankingDetailController
 * for that item's master id. Returning clears the tab, recalculates the user's next-reward point
 * and receivable reward count, updates the field top display and closes the view. The tab type is
 * static, so it survives between popup instances.
 */
using System;
using System.Linq;
using ApePlugin;
using RENLELIA.System.Data.Structure.SummonersRanking;
using RENLELIA.System.Extension;
using UnityEngine;

namespace RENLELIA.Sequence.SummonersRanking
{
    public class RankingListController : SingletonBehaviour<RankingListController>
    {
        private const int FieldTopMarqueeId = 0;

        /// <summary>
        /// None means no tab has been chosen yet. onClickActivateTab skips the click sound in that
        /// case, so the first tab activation is silent.
        /// </summary>
        private static RankingListTabType tabType = RankingListTabType.None;

        public static RankingListController Create(GameObject parent, bool isInitTab)
        {
            var prefab = Resources.Load("2D/Prefab/SummonersRanking/RankingListPopup") as GameObject;
            var go = NGUITools.AddChild(parent, prefab);
            var inst = go.GetComponent<RankingListController>();
            inst.transform.parent = parent.transform;

            if (isInitTab)
            {
                tabType = RankingListTabType.None;
            }

            inst.setup();

            return inst;
        }

        private void setup()
        {
            var view = this.GetComponent<RankingListView>();

            this.InvokeEndOfFrame(() => { this.playSound(true); });

            view.Show(true, null);
            view.SetupContent(tabType);
        }

        public void OnClickListItem(GameObject sender)
        {
            var view = this.GetComponent<RankingListView>();
            // The master id is read from the nearest RankingListItemView parent of the clicked
            // object.
            var pointRankId = sender.GetComponentInParent<RankingListItemView>().RankingMasterId;

            this.InvokeEndOfFrame(() => { this.playSound(false); });

            // Input is blocked during the close animation. The close callback releases it after
            // the detail popup has been created.
            Singleton<SceneManager>.GetInstance().SetBlock(true);

            view.Show(false, delegate()
            {
                var fieldTop = FindObjectOfType<FieldTop>();
                RankingDetailController.Create(fieldTop.PanelPopup, pointRankId);

                Singleton<SceneManager>.GetInstance().SetBlock(false);
            });
        }

        public void OnClickReturn()
        {
            tabType = RankingListTabType.None;

            var view = this.GetComponent<RankingListView>();

            this.InvokeEndOfFrame(() => { this.playSound(false); });

            this.UpdateUserData();

            var fieldTopDispInfo = FindObjectOfType<FieldTopDispInfo>();
            fieldTopDispInfo.UpdateReceivableRewardMark();
            fieldTopDispInfo.UpdateNextRewardPoint();

            view.Show(false, null);

            FooterController.GetInstance()
                .SetTextToMaquee(SceneDefine.GetSceneDesc("FieldTop", FieldTopMarqueeId));
        }
        
        /// <summary>
        /// Takes rankings that have started and not ended, gets each one's next-reward point, drops
        /// zeros and stores the smallest. Example: 500, 0 and 120 give 120. If none are left it
        /// stores 0.
        /// </summary>
        public void UpdateUserData()
        {
            var rankings = DataManager.summonersRanking.summoners_ranking_mst;
            if (rankings == null)
            {
                return;
            }

            var pointList = rankings
                .Where(master => master.IsStart() && !master.IsEnd())
                .Select(master => RankingListModel.Instance.GetRankingById(master.summoners_ranking_mst_id))
                .Where(ranking => ranking != null)
                .Select(ranking => ranking.GetPointForNextReward())
                .Where(point => point != 0);

            int nextRewardPoint = 0;
            if (pointList.Count() > 0)
            {
                nextRewardPoint = pointList.Min();
            }

            DataManager.user.summoners_ranking_next_reward_point = nextRewardPoint;
            DataManager.user.summoners_ranking_reward_count = SingletonClass<RankingListModel>.Instance.GetReceivableRewardCount();
        }

        private void playSound(bool isShow)
        {
            var sound = Singleton<SoundManager>.GetInstance();
            eSound se = isShow ? eSound.WINDOW_OPEN01 : eSound.WINDOW_CLOSE;
            sound.PlaySE(se, null);
        }

        public void OnClickHelp()
        {
            var menu = FindObjectOfType<Menu>();
            menu.CreateWebView("help/summoners_ranking", null);
        }

        public void OnClickQuestList()
        {
            var menu = FindObjectOfType<Menu>();
            menu.CreateWebView("summoners_ranking/quest_list", null);
        }

        public void OnClickActivateTab()
        {
            // The tab check is deferred with InvokeFixedUpdate.
            this.InvokeFixedUpdate(this.onClickActivateTab);
        }

        public void onClickActivateTab()
        {
            var view = this.GetComponent<RankingListView>();

            var inst = view.TabController.ActiveTab.GetComponent<TabSpriteController>();
            var type = (RankingListTabType)inst.TabType;

            // Clicking the tab that is already active changes nothing. The list is cleared and
            // rebuilt only on a real change, and the new type is stored after the rebuild.
            if (tabType == type)
            {
                return;
            }

            if (tabType != RankingListTabType.None)
            {
                var sound = Singleton<SoundManager>.GetInstance();
                sound.PlaySE(eSound.BUTTON_5, null);
            }

            view.ClearList();
            view.SetupContent();
            tabType = type;
        }
    }
}
