/*
 * Shows one reward or item as an NGUI icon in one of two ways. Item types start an asset bundle
 * load through ResourceManager, and Update copies the loaded texture into m_Texture once the
 * handle reports ready, scaled by the s_ItemScaleArr value for the serialized m_type. Units
 * instead spawn a HeroSimpleIconController child and set it up immediately. Each update method
 * clears m_IsSetTexture and usually replaces m_ResourceData, so Update applies the newest load
 * once and IsImageSet can report when it has. Only the two quest reward methods store m_ItemInfo,
 * which SetEnableIcon needs before it will gray out or restore the icon.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アイテムアイコンコンポ？ネ？ット
/// 大きさ指? ?機?
/// </summary>
public class ItemIconController : MonoBehaviour
{
    // ?ネ?ジア?ムサ?ズ一?    // ?ラ?クヘ?経?考赍?
    private enum eItemScaleType
    {
        Default,                    // デ?ォ?ト
        Mission,                    // ?ッ?ョ??ホ?ム
        Quest,                      // ?エスト
        QuestReward,                // ?エス??リ？
        RewardUnit,                 // ??リ？ユニ??
        Original,                   // 原?
        Dialog,                     // ?イ?グ
        FriendPointRewardDialogCurrent, // フレ??度?ー?（今?手に?る）
        FriendPointRewardDialogNext,    // フレ??度?ー?（?（より高い）に??る）
        FirstBattleBonus,           // 初??バトル?フ?ル
        SummonersRanking,           // サモ?ー?ナ?ング

    }
    /// <summary>
    /// ユニ??イコンの?ネ?ジア?ムサ?ズ一?
    /// </summary>
    private enum eUnitScaleType
    {
        Default,                    // 通常
        Reward,                     // 報??
        QuestReward,                // ?エ??リ？
    }

    /// <summary>
    /// Texture scale per display type, used by Update for both x and y of m_Texture's local scale;
    /// e.g. Quest gives (81, 81, 1). The indexer throws KeyNotFoundException when m_type has no row
    /// here, so any type shown with a texture icon needs an entry.
    /// </summary>
    private static readonly Dictionary<eItemScaleType, float> s_ItemScaleArr = new Dictionary<eItemScaleType, float>()
  {
    {  eItemScaleType.Default,                      100  },
    {  eItemScaleType.Mission,                      60     },
    {  eItemScaleType.Quest,                        81     },
    {  eItemScaleType.QuestReward,              52     },
    {  eItemScaleType.Original,                 128     },
    {  eItemScaleType.Dialog,                       50     },
    {  eItemScaleType.FriendPointRewardDialogCurrent,   150 },
    {  eItemScaleType.FriendPointRewardDialogNext,      100 },
    {  eItemScaleType.FirstBattleBonus,             150 },
    {  eItemScaleType.SummonersRanking,             80 },
    
  };

    /// <summary>
    /// Scale for spawned unit icons, keyed by the same display type and read only by
    /// UpdateIcon(ItemInfo, ...). Any type missing here falls back to 0.9, so only SummonersRanking
    /// differs, at 0.6.
    /// </summary>
    private static readonly Dictionary<eItemScaleType, float> s_UnitScaleArr = new Dictionary<eItemScaleType, float>()
  {
    { eItemScaleType.SummonersRanking,   0.6f},
  };


    public UIAtlas m_ItemAtlas;
    public UITexture m_Texture;
    public UISprite m_Sprite;

    /// <summary>
    /// Set only by UpdateIconQuestReward and UpdateIconQuestComp; SetEnableIcon does nothing while
    /// it is null.
    /// </summary>
    private ItemInfo m_ItemInfo;
    /// <summary>
    /// Child unit icon created by the Unit branches; SetEnableIcon reads its UnitIconColorChange
    /// component.
    /// </summary>
    private HeroSimpleIconController m_UnitIcon;
    /// <summary>
    /// Pending texture load that Update polls every frame; set to null for unit icons, which makes
    /// IsImageSet return false.
    /// </summary>
    private ResourceData m_ResourceData;
    /// <summary>
    /// Cleared by every update method that requests a texture, so Update applies the new result
    /// once, then set true to stop repeats.
    /// </summary>
    private bool m_IsSetTexture;            // 画?セット?了?？

    /// <summary>
    /// Chooses the row in both scale tables; assigned in the Inspector, never by this code.
    /// </summary>
    [SerializeField]
    private eItemScaleType m_type;

    /// <summary>
    /// Position for unit icons in the quest reward lists; only z is moved off zero.
    /// </summary>
    private readonly Vector3 v3rewardIconPos = new Vector3(0f, 0f, -15f);
    /// <summary>
    /// Lifts an extra reward's texture or unit icon 150 units up when UpdateIcon is called with
    /// bExReward.
    /// </summary>
    private readonly Vector3 v3ExRewardIconPos = new Vector3(0f, +150f, 0f);

    //-------------------------------------------------------------
    /**
     * アイテムアイコンの?成
     * @param parent 親オブ?ェク?
     * @return アイテムアイコンController
     */
    static public ItemIconController Create(GameObject parent)
    {
        // Loads the icon prefab from Resources and instantiates it under parent with
        // NGUITools.AddChild. The returned controller comes from the instance, so the prefab must
        // carry this component.
        GameObject prefab = Resources.Load("2D/Prefab/Common/ItemIcon") as GameObject;
        GameObject go = NGUITools.AddChild(parent, prefab);

        // The layer is set on the spawned instance go.
        WidgetUtil.Set.Layer(go.transform, parent.layer);

        ItemIconController icon = go.GetComponent<ItemIconController>();
        return icon;
    }
    //-------------------------------------------------------------
    /**
     * 画?セット??かどうか.
     * @return true=セット?了
     */
    public bool IsImageSet()
    {
        // No load pending: a unit icon, or no update method has requested a texture yet.
        if (m_ResourceData == null)
        {
            return false;
        }

        // True only once the bundle has loaded and Update has applied it. A load that finished
        // this frame but has not yet been applied still reads false.
        return m_ResourceData.m_is_ready && m_IsSetTexture;
    }

    //-------------------------------------------------------------
    /**
     * 更新?理
     */
    void Update()
    {
        // Polls instead of using a callback. m_IsSetTexture blocks a second application until an
        // update method clears it again.
        if (m_ResourceData != null)
        {
            // アップロード待ち
            if ((m_ResourceData.m_is_ready == true) && (m_IsSetTexture == false))
            {

                // The loaded asset is expected to be a Texture; the cast throws for anything else.
                var texture = (Texture)m_ResourceData.m_data;

                m_Texture.MakePixelPerfect();
                // Set after MakePixelPerfect, so the table value is the final local scale whatever
                // the image size.
                m_Texture.transform.localScale = new Vector3(s_ItemScaleArr[m_type], s_ItemScaleArr[m_type], 1.0f);
                m_Texture.mainTexture = texture;
                m_IsSetTexture = true;

                // 画像を貼ったらActiveにする
                if (m_Texture.gameObject.activeSelf == false)
                {
                    // Needed for UpdateIconQuestComp, which keeps the texture hidden until its
                    // image has been applied.
                    m_Texture.gameObject.SetActive(true);
                }
            }
        }
    }


    //=============================================================================================================

    /// <summary >
    /// アイテムタイプ指?更新
    /// リソ?ス情報用
    /// </summary>
    public void UpdateIcon(int itemType, int itemValue)
    {
        // Cleared before the new load so that Update applies its result.
        m_IsSetTexture = false;

        // Types without a case leave the previous load and widgets as they were.
        eItemType type = (eItemType)itemType;

        // 画像の処理
        m_Sprite.gameObject.SetActive(false);

        switch (type)
        {
            case eItemType.VirtualMoney:            // ジ
            case eItemType.GachaPoint:              // ガチャ
            case eItemType.Crystal:                 // クリスタル
            case eItemType.UsedItem:                // 消?アイテ?
            case eItemType.Emblem:                  // ?ンバ?
                m_Texture.gameObject.SetActive(true);
                m_Sprite.gameObject.SetActive(false);
                string iconName = DataManager.item.GetIconName(type, itemValue);
                // Starts the bundle load and keeps only the handle; Update finishes the job when
                // it is ready.
                m_ResourceData = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(iconName, null, eResourceTag.None, true);
                break;

            case eItemType.Unit:                    // ユニ?
                m_Texture.gameObject.SetActive(false);
                m_Sprite.gameObject.SetActive(false);
                // This variant shows nothing for units. Both widgets are hidden and the handle is
                // dropped so Update stays idle.
                m_ResourceData = null;
                break;
        }
    }

    /// <summary>
    /// アイテムタイプ?？で更新
    /// </summary>
    public void UpdateIcon (ItemInfo info, UILabel label = null, bool bExReward = false )
    {
        m_IsSetTexture = false;

        // info must be non-null; its fields are read without a check.
        eItemType type = (eItemType)info.type;

        // 画像の処理
        if (m_Sprite != null)
        {
            // m_Sprite is optional in this method, unlike the other update methods.
            m_Sprite.gameObject.SetActive(false);
        }

        switch (type)
        {
            case eItemType.VirtualMoney:            // ジ
            case eItemType.GachaPoint:              // ガチャ
            case eItemType.Crystal:                 // クリスタル
            case eItemType.UsedItem:                // 消?アイテ?
            case eItemType.Emblem:                  // ?ンバ?
                m_Texture.gameObject.SetActive(true);
                string iconName = DataManager.item.GetIconName(type, info.value);
                m_ResourceData = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(iconName, null, eResourceTag.None, true);
                if ( label != null)
                {
                    // The label reads as the name, a multiplication sign, the count and GET; e.g.
                    // num 3 gives "Name × 3 GET".
                    label.text = DataManager.item.GetItemInfoName((eItemType)info.type, info.value) + " × " + info.num.ToString() + " GET";
                }
                if ( bExReward )
                {
                    // Only moves the texture. Without bExReward its position is left unchanged,
                    // including any offset from an earlier extra-reward call.
                    m_Texture.transform.localPosition = v3ExRewardIconPos;
                }
                break;

            case eItemType.Unit:                    // ユニ?
                m_Texture.gameObject.SetActive(false);
                // Dropping the handle keeps Update from applying an earlier item's texture behind
                // the unit icon.
                m_ResourceData = null;

                // 生?
                m_UnitIcon = HeroSimpleIconController.Create();

                // レ?ヤ?設定は?？に
                UnitSceneUtil.SetLayerRecursively(m_UnitIcon.transform, this.gameObject.layer);

                // コ?バ?を?る
                m_UnitIcon.EnableCallback(false);

                // ??通知を?る
                m_UnitIcon.EnableHoldCallback(false);

                // ??通知を?る
                m_UnitIcon.SetCollider(false);

                // スケ?ー?を掛ける
                float scale = 1.0f;
                // TryGetValue leaves scale at 0 on a miss, so the returned flag decides.
                // SummonersRanking gives 0.6, and Default falls back to 0.9.
                bool ret = s_UnitScaleArr.TryGetValue(m_type, out scale);
                scale = ret ? scale : 0.9f;

                // 配置
                m_UnitIcon.transform.parent = this.transform;
                m_UnitIcon.gameObject.transform.localScale = new Vector3(scale, scale, 1.0f);
                // Extra rewards sit at (0, 150, 0); other icons sit at the parent's origin.
                m_UnitIcon.transform.localPosition = bExReward ? v3ExRewardIconPos : Vector3.zero;

                // データ
                m_UnitIcon.RefreshByItemInfo(info);
                // Reset after RefreshByItemInfo, so the plus mark depends only on plus_attack or
                // plus_hp being above zero.
                m_UnitIcon.SetPlus(false);
                if (info.plus_attack > 0 || info.plus_hp > 0 ) 
                {
                    m_UnitIcon.SetPlus(true);
                }
                m_UnitIcon.SetEx(false);
                // Looks the unit up by info.value. A null result skips the Ex mark, happiness and
                // label.
                PlayerMstUnit tmpUnit = DataManager.unit.GetPlayerUnit(info.value);
                if ( tmpUnit != null && tmpUnit.is_ex > 0)
                {
                    m_UnitIcon.SetEx(true);
                }

                // ?幸せゲ?ジ一?は出ない
                m_UnitIcon.DisableHappiness();

                // Happiness is shown only for a positive value on a unit whose type is 0;
                // DisableHappiness above keeps it hidden otherwise.
                if (info.happiness > 0 && tmpUnit != null && tmpUnit.type == 0)
                {
                    m_UnitIcon.SetHappiness(info.happiness);
                }

                if (label != null && tmpUnit != null)
                {
                    // Uses the unit's master name, so an unknown unit leaves the label text
                    // unchanged.
                    label.text = tmpUnit.unit_info.name + " × " + info.num.ToString() + " GET";
                }
                break;
        }
    }

    /// <summary>
    /// アイテムタイプ?？で更新
    /// ?ショ?? 報酬表示で利用される
    /// </summary>
    public void UpdateIconMission(ItemInfo info)
    {
        // This method always loads a texture, even for units.
        m_IsSetTexture = false;

        // 画像用の処理
        m_Sprite.gameObject.SetActive(false);
        m_Texture.gameObject.SetActive(true);
        string iconName = DataManager.item.GetIconName((eItemType)info.type, info.value);

        if (info.type == (int)eItemType.Unit)
        {
            // Replaces the name from GetIconName, so every unit shows one shared image rather than
            // a spawned hero icon.
            iconName = "Image/item_MissionHero";
        }
        m_ResourceData = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(iconName, null, eResourceTag.None, true);
    }

    //----------------------------------------------

    /// <summary >
    /// 会話?イ?ン用のアイテムアイコン.
    /// ?ム?ム??イ使う
    /// </summary>
    public void UpdateIconDialog(ItemInfo info)
    {
        //少し特殊.所持数がないからチ?ット?イン画像に差し替える?理を?かせる
        if(info.type == (int)eItemType.UsedItem && info.value == 0)
        {
            // For UsedItem with value 0, an atlas sprite replaces the texture. The method returns
            // early without clearing m_IsSetTexture or changing m_ResourceData.
            m_Texture.gameObject.SetActive(false);
            m_Sprite.gameObject.SetActive(true);
            m_Sprite.spriteName = "icon_Ticket";
            return;
        }
        //少し特殊.所持数がないからチ?ット?イン画像に差し替える?理を?かせる
        if (info.type == (int)eItemType.Unit && info.value == 0)
        {
            // Same early return for a Unit with value 0, using the unit sprite.
            m_Texture.gameObject.SetActive(false);
            m_Sprite.gameObject.SetActive(true);
            m_Sprite.spriteName = "icon_Unit";
            return;
        }

        // Reached by every other combination, including units with a nonzero value, which load
        // GetIconName's texture like items.
        m_IsSetTexture = false;

        // 画像用の処理
        m_Sprite.gameObject.SetActive(false);
        m_Texture.gameObject.SetActive(true);
        string iconName = DataManager.item.GetIconName((eItemType)info.type, info.value);
        m_ResourceData = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(iconName, null, eResourceTag.None, true);
    }

    //-------------------------------------------------------------
    /// <summary >
    /// ?リ???リ？アイコン表示一覧用
    /// </summary>
    public void UpdateIconQuestReward(ItemInfo info)
    {
        m_IsSetTexture = false;

        // info is kept in m_ItemInfo below so that SetEnableIcon can later choose between the unit
        // color component and the texture tint.
        eItemType type = (eItemType)info.type;

        // 画像の処理
        m_Sprite.gameObject.SetActive(false);

        // 保存？？（遅?ー?ングで使う）
        m_ItemInfo = info;

        switch (type)
        {
            case eItemType.VirtualMoney:            // ジ
            case eItemType.GachaPoint:              // ガチャ
            case eItemType.Crystal:                 // クリスタル
            case eItemType.UsedItem:                // 消?アイテ?
            case eItemType.Emblem:                  // ?ンバ?
                m_Texture.gameObject.SetActive(true);

                string iconName = DataManager.item.GetIconName(type, info.value);
                m_ResourceData = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(iconName, null, eResourceTag.None, true);
                break;

            case eItemType.Unit:                    // ユニ?
                m_Texture.gameObject.SetActive(false);
                // Clearing the handle keeps Update from showing a previous texture behind the unit
                // icon.
                m_ResourceData = null;
                m_Sprite.gameObject.SetActive(false);

                // 生?
                m_UnitIcon = HeroSimpleIconController.Create();

                // レ?ヤ?設定は?？に
                UnitSceneUtil.SetLayerRecursively(m_UnitIcon.transform, this.gameObject.layer);

                // 彩色用スク?プ?
                m_UnitIcon.GetComponent<UnitIconColorChange>().FindUIWidget(null);

                // コ?バ?を?る
                m_UnitIcon.EnableCallback(false);

                // ??通知を?る
                m_UnitIcon.EnableHoldCallback(false);

                // ??通知を?る
                m_UnitIcon.SetCollider(false);

                // 配置
                m_UnitIcon.transform.parent = this.transform;
                // This list uses a fixed scale of 0.35; s_UnitScaleArr is not consulted.
                m_UnitIcon.transform.localScale = new Vector3(0.35f, 0.35f, 1.0f);
                m_UnitIcon.transform.localPosition = v3rewardIconPos;

                // データ
                PlayerMstUnit unit = DataManager.unit.GetPlayerUnit(info.value);
                // Base display comes from the player unit; RefreshByItemInfo is layered on top
                // only when comp_plus is positive.
                m_UnitIcon.Refresh(unit);

                if ( info.comp_plus > 0 )
                {
                    m_UnitIcon.RefreshByItemInfo(info);
                }
                // ?幸せゲ?ジ一?は出ない
                m_UnitIcon.DisableHappiness();
                break;
        }
    }



    //-------------------------------------------------------------
    /// <summary >
    /// ?リ???リ？アイコン表示一覧用(達??リ？用)
    /// </summary>
    public void UpdateIconQuestComp(ItemInfo info)
    {
        m_IsSetTexture = false;

        eItemType type = (eItemType)info.type;

        // 画像の処理
        m_Sprite.gameObject.SetActive(false);
        // Unlike UpdateIconQuestReward, the texture also starts hidden for item types. Update
        // activates it only after the image is applied, so the icon never appears empty.
        m_Texture.gameObject.SetActive(false);

        // 保存？？（遅?ー?ングで使う）
        m_ItemInfo = info;

        switch (type)
        {
            case eItemType.VirtualMoney:            // ジ
            case eItemType.GachaPoint:              // ガチャ
            case eItemType.Crystal:                 // クリスタル
            case eItemType.UsedItem:                // 消?アイテ?
            case eItemType.Emblem:                  // ?ンバ?
                string iconName = DataManager.item.GetIconName(type, info.value);
                m_ResourceData = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(iconName, null, eResourceTag.None, true);
                break;

            case eItemType.Unit:                    // ユニ?
                m_Texture.gameObject.SetActive(false);
                m_Sprite.gameObject.SetActive(false);

                // 生?
                m_UnitIcon = HeroSimpleIconController.Create();

                // レ?ヤ?設定は?？に
                UnitSceneUtil.SetLayerRecursively(m_UnitIcon.transform, this.gameObject.layer);

                // 彩色用スク?プ?
                m_UnitIcon.GetComponent<UnitIconColorChange>().FindUIWidget(null);

                // コ?バ?を?る
                m_UnitIcon.EnableCallback(false);

                // ??通知を?る
                m_UnitIcon.EnableHoldCallback(false);

                // ??通知を?る
                m_UnitIcon.SetCollider(false);

                // 配置
                m_UnitIcon.transform.parent = this.transform;
                // Uses a larger 0.6 scale than the 0.35 in the reward list.
                m_UnitIcon.transform.localScale = new Vector3(0.6f, 0.6f, 1.0f);
                m_UnitIcon.transform.localPosition = v3rewardIconPos;

                // データ
                PlayerMstUnit unit = DataManager.unit.GetPlayerUnit(info.value);
                m_UnitIcon.Refresh(unit);

                if (info.comp_plus > 0)
                {
                    m_UnitIcon.RefreshByItemInfo(info);
                }
                break;
        }
    }

    /// <summary>
    /// アイ?ム?イコン?？制御
    /// </summary>
    /// <param name="bEnable">有効?か</param>
    public void SetEnableIcon( bool bEnable )
    {
        // Only icons set up through the quest reward methods respond; for any other icon the call
        // does nothing.
        if (m_ItemInfo != null)
        {
            if ( m_ItemInfo.type == (int)eItemType.Unit )
            {
                // Relies on the unit branch having created m_UnitIcon with a UnitIconColorChange
                // component.
                m_UnitIcon.GetComponent<UnitIconColorChange>().setEnable(bEnable);
            }
            else
            {
                // Item textures are dimmed by a gray tint rather than hidden.
                m_Texture.color = bEnable ? Color.white : Color.gray;
            }
        }
    }
}
