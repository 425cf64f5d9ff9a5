/*
 * Runs a bar of six job tab checkboxes, found by child name in Awake and stored in the same order
 * as the Job enum. Init wires each checkbox with its index and checks All. A tab activation plays
 * a sound, records the job and calls the owner's callback. _Index converts the current tab to an
 * eUnitJob value through s_JobIDTable.
 */
using System;
using UnityEngine;

public class UnitJobSelect : MonoBehaviour
{
    public GameObject m_NullJobMode;

    public enum Job
    {
        All = 0,

        Knight,

        Fighter,

        Magican,

        Archer,

        Healer,

        Max
    }

    /// <summary>
    /// Maps the tab to the game's job id, e.g. Job.Fighter (2) gives eUnitJob.Warrior and All gives
    /// None.
    /// </summary>
    public int _Index { get { return (int)s_JobIDTable[(int)m_eJobMode]; } }

    public Job _JobMode
    {
        get { return m_eJobMode; }
        set
        {
            // Only the checkbox is checked here; the owner's callback runs from OnActivateJobTab.
            m_eJobMode = value;
            UIApeCheckbox obj = m_chboxJobArr[(int)value];
            obj.isChecked = true;
        }
    }

    public bool _EnableJobMode
    {
        set
        {
            m_NullJobMode.SetActive(value);
            foreach(var chbox in m_chboxJobArr) chbox._Enable = value;
        }

    }

    public void Init(Action callback)
    {
        m_OnClickCallback = callback;

        for(int i = 0; i < m_chboxJobArr.Length; i++)
        {
            m_chboxJobArr[i].Init(i, OnActivateJobTab);
        }

        // Job.All is checked while the tabs are disabled through _Enable, then they are enabled
        // again.
        _EnableJobMode = false;
        _JobMode = Job.All;
        _EnableJobMode = true;
    }

    private Action m_OnClickCallback;

    private Job m_eJobMode;

    private UIApeCheckbox[] m_chboxJobArr = new UIApeCheckbox[6];

    private static readonly string[] s_NameArr = new string[]
    {
        "All",
        "Knight",
        "Fighter",
        "Magican",
        "Archer",
        "Healer",
    };

    /// <summary>
    /// Same order as Job and s_NameArr, indexed by (int)Job.
    /// </summary>
    private static readonly eUnitJob[] s_JobIDTable = new eUnitJob[]
    {
        eUnitJob.None,
        eUnitJob.Knight,
        eUnitJob.Warrior,
        eUnitJob.Wizard,
        eUnitJob.Archer,
        eUnitJob.Healer,
    };

    private void Awake()
    {
        for(int i = 0; i < s_NameArr.Length; i++)
        {
            UIApeCheckbox obj = WidgetUtil.FindChild.ApeCheckbox(s_NameArr[i], gameObject);
            m_chboxJobArr[i] = obj;

            // ハードコードだけど、ここでビッグサイズ設定しないと無理だった
            HeroBtnSpriteChange hbsc = obj.GetComponent<HeroBtnSpriteChange>();
            if( hbsc != null )
            {
                hbsc._Mode = HeroBtnSpriteChange.Mode.SORT_BIG;
            }
        }
    }

    private void OnActivateJobTab(int idx)
    {
        Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_5);
        _JobMode = (Job)idx;

        if(m_OnClickCallback != null)
            m_OnClickCallback();
    }
}
