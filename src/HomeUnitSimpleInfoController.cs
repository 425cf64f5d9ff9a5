/*
 * Shows a small info card for one unit taken from a banner. Create instantiates the prefab, stores
 * the mask and plays the tweens in reverse to start hidden. SetUnit picks the left or right entry
 * by position type, then fills the labels, rarity and job icons, mana pips and captions. It also
 * shifts the tween path for the left slot. PlayAnimation runs every attached tween together, and
 * OnClickClose runs the callback from SetCallback before hiding the card and releasing the mask.
 */
using System;
using UnityEngine;

public class HomeUnitSimpleInfoController : MonoBehaviour
{
    // ユニットの特徴
    public enum Text01Type
    {
        None = 0,       //　夢虹未所持
        Gacha,          //　ガチャでしか入手できないキャラクター
        Event,          //　イベントキャラクター
        MAX,
    }

    // ユニットの特徴
    public enum Text02Type
    {
        None = 0,       //　非表示
        Get,            //　入手方法：ガチャでのみ入手
        Flavor,         //　強精ポイント配布可能キャラクター
        New,            //　新キャラクター
        MAX,
    }

    public UISprite m_Rarity;
    public UISprite m_Type;
    public UISprite m_Caption1;
    public UISprite m_Caption2;
    public GameObject m_CaptionBackground;
    public UILabel m_lbName;
    public UILabel m_lbHp;
    public UILabel m_lbAtk;
    public UILabel m_lbSkl;
    public GameObject[] m_obj;
    public GameObject[] m_obj2;
    private System.Action m_Callback;
    public GameObject m_Mask;

    /// <summary>
    /// Indexed directly by caption1; entry 0 is empty to line up with Text01Type.None, and the
    /// order follows the enum.
    /// </summary>
    private static readonly string[] Str01Type =
    {
        string.Empty,
        "unit_texta_01", // ガチャ
        "unit_texta_02", // イベント
    };

    /// <summary>
    /// Indexed directly by caption2; entry 0 is empty to line up with Text02Type.None, and the
    /// order follows the enum.
    /// </summary>
    private static readonly string[] Str02Type =
    {
        string.Empty,
        "unit_textb_01", // 入手方法：ガチャでのみ入手
        "unit_textb_02", // 特徴：強精ポイント配布可能
        "unit_textb_03", // 新登場
    };

    public static HomeUnitSimpleInfoController Create(GameObject parent, GameObject mask)
    {
        GameObject obj = Resources.Load("2D/Prefab/Home/HomeUnitSimpleInfo") as GameObject;
        obj = NGUITools.AddChild(parent, obj);

        HomeUnitSimpleInfoController component = obj.GetComponent<HomeUnitSimpleInfoController>();
        component.m_Mask = mask;
        component.PlayAnimation(false);

        return component;
    }

    public void SetUnit(BannerInfo info, HomeController.eUnit type)
    {
        // LeftUnit reads entry 0 and any other type reads entry 1; a one-entry array with a
        // right-side type returns without changing anything.
        int playType = ((type == HomeController.eUnit.LeftUnit) ? 0 : 1);
        if (info.unit_info.Length <= 0)
        {
            return;
        }
        if (info.unit_info.Length <= playType)
        {
            return;
        }

        BannerUnitInfo unit = info.unit_info[playType];

        if (info.unit_info == null)
        {
            return;
        }

        int mst_id = unit.unit_player_mst_id;
        int hp = unit.max_hp;
        int atk = unit.max_attack;

        //PlayerUnitのデータ
        PlayerMstUnit playerData = DataManager.unit.GetPlayerUnit(mst_id);

        UnitMstInfo unitUnitMst = playerData.unit_info;

        m_lbName.text = unitUnitMst.name;
        ActiveSkillInfo skill = DataManager.skill.GetActiveSkillBySetID(unitUnitMst.activeskill_set_id, 1);
        m_lbSkl.text = skill.name;
        m_lbHp.text = hp.ToString();
        m_lbAtk.text = atk.ToString();


        UnitRarity rare = (UnitRarity)playerData.rarity;
        // The rarity sprite name is built from the UnitRarity enum name, so each enum name needs a
        // matching sprite.
        m_Rarity.spriteName = "unit_reaicon_" + rare.ToString();
        m_Rarity.MakePixelPerfect();
        m_Type.spriteName = UnitSceneUtil.GetUnitJobIconName((eUnitJob)unitUnitMst.job);
        m_Type.MakePixelPerfect();

        RefreshManaCost(mst_id);

        RefreshCaption(unit);

        SetType(type);
    }

    private void RefreshCaption(BannerUnitInfo unit)
    {
        Text01Type num01 = (Text01Type)unit.caption1;
        Text02Type num02 = (Text02Type)unit.caption2;

        // Both captions must lie between 1 and MAX-1 for either to show. For example, caption1 = 2
        // and caption2 = 0 hide both captions and the background.
        bool bCap1 = (0 < (int)num01 && num01 < Text01Type.MAX);
        bool bCap2 = (0 < (int)num02 && num02 < Text02Type.MAX);

        if (bCap1 && bCap2)
        {
            m_Caption1.gameObject.SetActive(true);
            m_Caption2.gameObject.SetActive(true);
            m_CaptionBackground.gameObject.SetActive(true);
            m_Caption1.spriteName = Str01Type[unit.caption1];
            m_Caption2.spriteName = Str02Type[unit.caption2];
            m_Caption1.MakePixelPerfect();
            m_Caption2.MakePixelPerfect();
        }
        else
        {
            m_Caption1.gameObject.SetActive(false);
            m_Caption2.gameObject.SetActive(false);
            m_CaptionBackground.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Lights the first mana_cost objects in each row. For example, 5 objects with a cost of 3
    /// turns 0–2 on and 3–4 off, and a cost above the array length lights them all.
    /// </summary>
    private void RefreshManaCost(int mst_id)
    {
        PlayerMstUnit playerMstUnit = DataManager.unit.GetPlayerUnit(mst_id);
        UnitMstInfo unitUnitMst = playerMstUnit.unit_info;
        ActiveSkillInfo skill = DataManager.skill.GetActiveSkillBySetID(unitUnitMst.activeskill_set_id, 1);
        int count = 0;
        foreach (GameObject obj in m_obj)
        {
            obj.SetActive(false);
            if (count < playerMstUnit.mana_cost)
            {
                obj.SetActive(true);
            }
            count++;
        }

        count = 0;
        foreach (GameObject obj in m_obj2)
        {
            obj.SetActive(false);
            if (count < skill.mana_cost)
            {
                obj.SetActive(true);
            }
            count++;
        }
    }

    // 左なら調整
    private void SetType(HomeController.eUnit type)
    {
        // Only LeftUnit rewrites the x path; these values stay on the component afterwards,
        // because no other branch sets them back.
        TweenPosition position = gameObject.GetComponent<TweenPosition>();
        if (type == HomeController.eUnit.LeftUnit)
        {
            position.from.x = -170.0f;
            position.to.x = 135.0f;
        }
    }

    // アニメーションを再生する
    public void PlayAnimation(bool bPlay)
    {
        // Plays each attached tween forward for true and in reverse for false; missing tweens are
        // skipped.
        TweenAlpha alpha = gameObject.GetComponent<TweenAlpha>();
        if (alpha)
        {
            alpha.Play(bPlay);
        }
        TweenPosition position = gameObject.GetComponent<TweenPosition>();
        if (position)
        {
            position.Play(bPlay);
        }
        TweenScale scale = gameObject.GetComponent<TweenScale>();
        if (scale)
        {
            scale.Play(bPlay);
        }
    }

    // アニメーションが再生中かどうか
    public bool IsPlayAnimation()
    {
        // Reports only the first tween found, checked in the order alpha, position, scale; with
        // none attached it returns false.
        TweenAlpha alpha = gameObject.GetComponent<TweenAlpha>();
        if (alpha)
        {
            return alpha.enabled;
        }
        TweenPosition position = gameObject.GetComponent<TweenPosition>();
        if (position)
        {
            return position.enabled;
        }
        TweenScale scale = gameObject.GetComponent<TweenScale>();
        if (scale)
        {
            return scale.enabled;
        }

        return false;
    }

    // クローズをクリックしたら閉じる
    private void OnClickClose()
    {
        if (m_Callback != null)
        {
            m_Callback();
        }

        PlayAnimation(false);
        SetMask(false); // マスクを無効にする
    }

    public void SetMask(bool bEnable)
    {
        UIButtonMessage message = m_Mask.GetComponent<UIButtonMessage>();
        message.target = (bEnable) ? gameObject : null;
        BoxCollider collider = m_Mask.GetComponent<BoxCollider>();
        collider.enabled = bEnable;
    }

    // コールバックを追加
    public void SetCallback(Action callback)
    {
        // Replaces any earlier callback; it runs on each close, before the hide animation starts.
        m_Callback = callback;
    }
}
