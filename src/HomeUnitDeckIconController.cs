/*
 * Shows a popup with one unit icon, a title and an arrow pointing at the unit's slot. Create loads
 * the prefab, builds an inner UnitDeckIconController with its collider disabled, and stores the
 * mask object. Start captures the TweenPosition and hides the popup. setUnit therefore relies on
 * Start having run. setUnit picks party or special styling, plays the tween and points the mask at
 * this object. OnClickClose runs the stored callback, plays the tween in reverse, hides the popup
 * when it ends and releases the mask.
 */
using System;
using UnityEngine;

public class HomeUnitDeckIconController : MonoBehaviour
{
    public GameObject panel;
    public UISprite m_TitleBg;
    public UISprite m_WindowBg;
    public UILabel m_TitleText;
    public Transform m_Arrow;
    private GameObject m_Mask;

    private UnitDeckIconController m_unit;
    private TweenPosition m_twPos;
    private bool m_bPartyUnit;

    private static readonly float m_ArrowPosUpY = -110.0f;
    private static readonly float m_ArrowPosDownY = -140.0f;
    /// <summary>
    /// Indexed by the integer value of HomeController.eUnit in setUnit. The first five entries
    /// alternate between the higher and lower arrow heights across the slots, and the last two sit
    /// high on either side.
    /// </summary>
    private static Vector3[] ArrowPositionList =
    {
        new Vector3(-240, m_ArrowPosUpY, 0.0f),   // 左(1人目)
        new Vector3(-120, m_ArrowPosDownY, 0.0f), // 左(2人目)
        new Vector3(0, m_ArrowPosUpY, 0.0f),      // 中央(1人目)
        new Vector3(120, m_ArrowPosDownY, 0.0f),  // 右(2人目)
        new Vector3(240, m_ArrowPosUpY, 0.0f),    // 右(1人目)
        new Vector3(-215, 300, 0.0f),  // 新登場左
        new Vector3(215, 300, 0.0f),   // 新登場右
    };

    /// <summary>
    /// Vertical position used for owned party units; special units use 0 instead.
    /// </summary>
    private static readonly float m_PosY = 164.0f;

    private System.Action m_callback;

    public bool IsPartyUnit()
    {
        return m_bPartyUnit;
    }

    public static HomeUnitDeckIconController Create(GameObject parent, GameObject mask)
    {
        GameObject obj = Resources.Load("2D/Prefab/Home/HomeUnitDeckIcon") as GameObject;
        obj = NGUITools.AddChild(parent, obj);

        HomeUnitDeckIconController component = obj.GetComponent<HomeUnitDeckIconController>();
        component.SetUnitDeckIcon();
        // The z of -20 matches the z that setUnit writes into the tween, so playing it keeps this
        // depth.
        component.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -20.0f);
        component.m_Mask = mask;

        return component;
    }

    // ユニット作成
    private void SetUnitDeckIcon()
    {
        m_unit = UnitDeckIconController.Create();
        m_unit.transform.parent = panel.transform;
        m_unit.transform.localPosition = Vector3.zero;
        // The inner icon's collider is turned off so it takes no clicks of its own.
        BoxCollider collider = m_unit.GetComponent<BoxCollider>();
        if (collider)
        {
            collider.enabled = false;
        }
        m_unit.SetScaleForScrollView();
        WidgetUtil.Set.Layer(m_unit.transform, panel.layer);
    }

    // Use this for initialization
    void Start()
    {
        // m_twPos is only assigned here, so setUnit and OnClickClose use it only after Start; the
        // popup begins hidden until setUnit activates it.
        m_twPos = gameObject.GetComponent<TweenPosition>();
        m_twPos.Reset();
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    // アイコンを登録
    public void setUnit(long data_id, int mst_id, int max_hp = 0, int max_atk = 0, HomeController.eUnit type = HomeController.eUnit.Max, string text = "", System.Action callback = null)
    {
        if (data_id < -1 && mst_id < 0)
        { // IDやマスタIDがおかしかったら終了
            return;
        }
        if (m_unit != null)
        {
            m_callback = callback;

            m_unit.UpdateIcon(data_id, mst_id, null);
            float PosY = m_PosY;
            // A positive data_id is treated as an owned unit, with a fixed title, the party flag,
            // style 01 and height m_PosY. Anything else uses the caller's text, the passed stats,
            // style 02 and height 0.
            if (data_id > 0)
            {  // アイコンがもらえるものだったら
                m_TitleText.text = "マイヒーロー　ステータス";
                m_bPartyUnit = true;
                m_unit.UpdateIcon(data_id, mst_id, null);                    // 絵を設定
                m_unit.SetLockIcon(false);                                   // 鍵を無効
                m_TitleBg.spriteName = "home_unit_title_01";
                m_WindowBg.spriteName = "home_unit_base_01";
            }
            else
            {
                m_TitleText.text = text;
                m_bPartyUnit = false;
                m_unit.UpdateSpecialIcon(mst_id, max_hp, max_atk, 1);        // 絵を設定
                PosY = 0.0f;
                m_TitleBg.spriteName = "home_unit_title_02";
                m_WindowBg.spriteName = "home_unit_base_02";
            }


            // from and to are equal on y and z, so any movement comes from the x values.
            m_twPos.from.y = PosY;
            m_twPos.to.y = PosY;
            m_twPos.from.z = -20.0f;
            m_twPos.to.z = -20.0f;
            // Clears a hide handler left by an earlier close, so it cannot deactivate the popup
            // when this opening tween finishes.
            m_twPos.onFinished = null;
            gameObject.SetActive(true);
            SetMask(true); // マスクを有効にする
            m_twPos.Play(true);

            m_Arrow.localPosition = ArrowPositionList[(int)type];
        }
    }

    private void OnClickClose()
    {
        if (m_callback != null)
        {
            m_callback();
        }

        // The popup is deactivated only when the reverse tween ends, not immediately.
        m_twPos.onFinished = delegate (UITweener tw)
        {
            gameObject.SetActive(false);
        };
        m_twPos.Play(false);
        SetMask(false); // マスクを無効にする
    }

    public void Close()
    {
        OnClickClose();
    }

    // マスクを設定する
    private void SetMask(bool bEnable)
    {
        // While enabled, the mask's collider takes clicks and its UIButtonMessage sends them to
        // this object; the mask needs both components.
        UIButtonMessage message = m_Mask.GetComponent<UIButtonMessage>();
        message.target = (bEnable) ? gameObject : null;
        BoxCollider collider = m_Mask.GetComponent<BoxCollider>();
        collider.enabled = bEnable;
    }
}
