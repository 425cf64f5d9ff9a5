/*
 * Shows a unit's happiness number as a before/after pair on merge screens, each side held in a
 * MergeHappiness pair of an icon and a label wired up in the inspector. Create loads the prefab
 * and returns its component. RefreshBefore and RefreshAfter fill each side from a UnitDataInfo,
 * while SetValue fills both sides from plain ints and recolours them. SetAfterBlank hides the
 * after side until a target exists.
 */
using System;
using UnityEngine;

[Serializable]
public class MergeHappiness
{
    public UISprite icon;
    public UILabel value;
    public void SetColor()
    {
    }
}

public class HeroMergeHappiness : MonoBehaviour
{
    [SerializeField]
    private MergeHappiness m_beforeMerge;

    [SerializeField]
    private MergeHappiness m_afterMerge;

    public static HeroMergeHappiness Create()
    {
        GameObject        obj    = WidgetUtil.Res.Instantiate( "2D/Prefab/Unit/HeroMergeHappiness" );
        HeroMergeHappiness ctrl = obj.GetComponent<HeroMergeHappiness>();
        
        return ctrl;
    }

    public void Init()
    {
    }

    // 合成元：合成情報更新
    public void RefreshBefore(UnitDataInfo p)
    {
        m_beforeMerge.icon.gameObject.SetActive(true);
        m_beforeMerge.value.text = p.happiness.ToString();
    }

	// 合成先：合成情報更新
	public void RefreshAfter(UnitDataInfo p)
    {
        m_afterMerge.icon.gameObject.SetActive(true);
        // The after label is switched back on here because SetAfterBlank hides it; the before side
        // is never hidden, so RefreshBefore only re-shows its icon.
        m_afterMerge.value.gameObject.SetActive(true);
        m_afterMerge.value.text = p.happiness.ToString();
    }

    public void SetAfterColor(Color c)
    {
        m_afterMerge.value.color = c;
    }
    public void SetAfterBlank()
    {
        m_afterMerge.icon.gameObject.SetActive(false);
        m_afterMerge.value.gameObject.SetActive(false);
    }
    public void SetValue(int before, int after)
    {
        m_beforeMerge.value.text = before.ToString();
        m_afterMerge.value.text = after.ToString();
        // Only a strict increase turns the after value green. Equal or lower values, such as 5 to
        // 5 or 5 to 3, leave all four widgets white, which also clears a green left by an earlier
        // call.
        if( before < after )
        {
            m_beforeMerge.value.color = Color.white;
            m_beforeMerge.icon.color = Color.white;
            m_afterMerge.value.color = Color.green;
            m_afterMerge.icon.color = Color.white;
        }
        else
        {
            m_beforeMerge.value.color = Color.white;
            m_afterMerge.value.color = Color.white;
            m_beforeMerge.icon.color = Color.white;
            m_afterMerge.icon.color = Color.white;
        }
    }
}
