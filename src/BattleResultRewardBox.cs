/*
 * Builds one treasure box on the result screen and fills it with a reward. CreateReward places the
 * prefab under a parent and stores the bonus item. ChangeSprite picks the chest sprites by box
 * type and fills the contents with a hero icon for unit rewards or an item icon otherwise.
 * PlayAnimation slides the box in, and SetAnimationFrameEnd jumps to the opened state. For new
 * heroes the icon is first shown blank, and SetupHeroIcon fills it in later from the stored data.
 */
using System;
using UnityEngine;

public class BattleResultRewardBox : MonoBehaviour {

    public Action<long> OnClickHero;
    public ResultBonusItem resultBonusItem { get; private set; }
    [SerializeField]
    GameObject orb;
    [SerializeField]
    UILabel label;
    [SerializeField]
    GameObject open;
    [SerializeField]
    GameObject close;
    [SerializeField]
    UISprite closeSprite;
    [SerializeField]
    UISprite openSprite;
    [SerializeField]
    UISprite orbSprite;
    public HeroSimpleIconController HeroIconController { get; private set; }
    public UnitDataInfo HeroData { get; private set; }

    public static BattleResultRewardBox CreateReward(GameObject parent, ResultBonusItem content) {
        GameObject prefab = Resources.Load("2D/BattleResult/Prefab/BattleResultRewardBox") as GameObject;
        GameObject obj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
        obj.transform.SetParent(parent.transform);
        BattleResultRewardBox con = obj.GetComponent<BattleResultRewardBox>();
        con.resultBonusItem = content;
        // Cleared so that SetupHeroIcon does nothing unless ChangeSprite stores a new hero.
        con.HeroIconController = null;
        con.HeroData = null;
        return con;
    }

    /// <summary>
    /// タイプによって宝箱を切り替える
    /// </summary>
    public void ChangeSprite() {
        int type = resultBonusItem.box_type;
        HeroSimpleIconController con = null;
        // For example, box_type 2 selects "result_treasure2" and "result_treasure2_open".
        closeSprite.spriteName = "result_treasure" + type;
        openSprite.spriteName = "result_treasure" + type + "_open";
        if (resultBonusItem.item.type == (int)UserData.eItemType.UNIT) {
            // The parent is taken before the orb sprite is destroyed, so the hero icon takes the
            // orb's place.
            Transform parent = orbSprite.cachedTransform.parent;
            Destroy(orbSprite.cachedGameObject);

            con = HeroSimpleIconController.Create();
            Transform objTransform = con.transform;
            WidgetUtil.Set.Parent(objTransform, parent, Vector3.zero);
            (con.gameObject.GetComponent<BoxCollider>()).center = new Vector3(0, 0, -100);

            UnitDataInfo heroData = DataManager.user.GetUnitDataByDataId(resultBonusItem.unit_player_data_id);
            // A new hero is drawn with no data for now, and the icon and data are kept for
            // SetupHeroIcon. An owned unit is drawn at once.
            if (resultBonusItem.is_new) { // ヒーローだったら die かぶりでも実は NEW
                con.RefreshByGameData(null);
                HeroIconController = con;
                HeroData = heroData;
            } else {
                con.RefreshByGameData(heroData);
            }
            con.EnableNew(resultBonusItem.is_new);

            // This master lookup serves only the assertion that follows.
            PlayerMstUnit pmu = DataManager.unit.GetPlayerUnit(heroData.unit_player_mst_id);
            DebugUtils.Assert((pmu != null), "mstInfoがないとれてない！ unit_player_data_id:" + resultBonusItem.unit_player_data_id);

            con._EnableCallback = true;
            // The click ignores the icon index and reports this reward's unit_player_data_id to
            // OnClickHero.
            con.Init(0, (int index) => {
                OnClickHero(resultBonusItem.unit_player_data_id);
            },null);
        } else {
            ItemIconController itemCon = orb.GetComponent<ItemIconController>();
            itemCon.UpdateIcon(resultBonusItem.item, null, false);
        }
    }

    /// <summary>
    /// アニメーションを飛ばす
    /// </summary>
    public void SkipAnimation() {
        UITweener tw = GetComponent<UITweener>();
        tw.duration = 0;
    }

    public void SetAnimationFrameEnd() {
        Animation ani = GetComponent<Animation>();
        // Moves every clip to its end, then shows the contents and hides both chest states.
        foreach (AnimationState state in ani) {
            state.normalizedTime = 1.0f;
        }
        orb.SetActive(true);
        // A count label is shown only for gold, KIRARA and quest key rewards.
        if (resultBonusItem.item.type == (int)UserData.eItemType.GOLD
            || resultBonusItem.item.type == (int)UserData.eItemType.KIRARA
            || resultBonusItem.item.type == (int)UserData.eItemType.QUEST_KEY) {
            label.text = resultBonusItem.item.num.ToString();
            label.cachedGameObject.SetActive(true);
        }
        open.SetActive(false);
        close.SetActive(false);
    }

    public void PlayAnimation(float delay, float duration, Action callback) {
        // The box starts 640 units to the right of its current local position and slides back to
        // it.
        Vector3 distance = new Vector3(640, 0, 0);
        TweenPosition tw = GetComponent<TweenPosition>();
        tw.from = this.transform.localPosition + distance;
        tw.to = this.transform.localPosition;
        tw.delay = delay;
        tw.duration = duration;
        // With no callback, whatever onFinished the tweener already had stays in place.
        if(callback != null) {
            tw.onFinished = (tweener) => {
                callback();
            };
        }
        // Moving to the start point first keeps the box from showing at its final spot during the
        // delay.
        this.transform.localPosition = tw.from;
        tw.Play(true);
    }

    public void SetupHeroIcon() {
        // Only a new hero reward stores these, so for every other box this does nothing.
        if (HeroIconController == null || HeroData == null) {
            return;
        }
        HeroIconController.RefreshByGameData(HeroData);
    }
}
