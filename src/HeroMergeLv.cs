/*
 * Shows a unit's level as before and after values with an arrow between them and a "(max:n)"
 * label. Init picks the layout: Catalog hides the before level and the arrow, and any other
 * ParamType shows them. The Refresh and Set methods then fill the two HeroLv widgets. Each of them
 * re-activates the widget it writes, so an earlier SetAfterLvBlank or Catalog hide is undone.
 */
using UnityEngine;

public class HeroMergeLv : MonoBehaviour
{
    public enum ParamType
    {
        General = 0 ,
        Merge = 1,
        Catalog = 2,    //カタログ用
    }

    public HeroLv m_beforeLv;
    public HeroLv m_afterLv;
    public UILabel m_labelMax;

    public GameObject m_goArrow;

    private ParamType m_eParamType = ParamType.General;

    public static HeroMergeLv Create()
    {
        GameObject        obj  = WidgetUtil.Res.Instantiate("2D/Prefab/Unit/HeroMergeLv");
        HeroMergeLv       ctrl = obj.GetComponent<HeroMergeLv>();

        return ctrl;
    }

    // 初期化
    public void Init( ParamType e )
    {
        m_eParamType = e;
        
        if( e == ParamType.Catalog )
        {
            m_beforeLv.gameObject.SetActive(false);
            m_goArrow.SetActive(false);

        }else
        {
            m_beforeLv.gameObject.SetActive(true);
            m_goArrow.SetActive(true);
        }
    }

    // 合成元：合成情報更新
    public void RefreshBefore(UnitDataInfo p)
    {
        // This re-shows the before level even after Init(Catalog) hid it.
        m_beforeLv.gameObject.SetActive(true);
        m_beforeLv.Refresh(p);
    }
    // 合成先：合成情報更新
    public void RefreshAfter(UnitDataInfo p)
    {
        m_afterLv.gameObject.SetActive(true);
        m_afterLv.Refresh(p);
    }
    // 合成元：カタログ情報更新
    public void Refresh( UnitDataInfo p )
    {
        // The level cap comes from the master record found by the unit's unit_player_mst_id, not
        // from the UnitDataInfo itself.
        PlayerMstUnit mst = DataManager.unit.GetPlayerUnit(p.unit_player_mst_id);
        SetMaxLvText(mst.GetMaxLv());
        
        m_afterLv.gameObject.SetActive(true);
        m_afterLv.Refresh(p);
    }
    public void Refresh( PlayerMstUnit p )
    {
        SetMaxLvText(p.GetMaxLv());
        // Master data carries no current level, so the after level is fixed at 1 next to the cap.
        SetAfterLv(1);        
    }

    // 詳細設定
    public void SetBeforeLv(int n)
    {
        m_beforeLv.gameObject.SetActive(true);
        m_beforeLv.SetValue(n);
    }

    public void SetAfterLv(int n)
    {
        m_afterLv.gameObject.SetActive(true);
        m_afterLv.SetValue(n);
    }

    public void SetAfterLvColor(Color c)
    {
        m_afterLv.SetColor(c);
    }

    public void SetAfterLvBlank()
    {
        m_afterLv.gameObject.SetActive(false);
    }

    // 合成元にはMaxLvを入れてくださいね
    public void SetMaxLvText(int n)
    {
        // Example: n = 60 gives the text "(max:60)".
        m_labelMax.text = "(max:" + n.ToString() + ")";
    }
}
