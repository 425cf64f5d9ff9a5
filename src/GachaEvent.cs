/*
 * Builds the gacha machine scene: two machine models with doors, and two sets of ball models
 * chosen by rarity. Awake takes the number of draws from the stored gacha result, or from the
 * serialized count with blank results. It hands the results to the matching GachaGetInfo and
 * applies the event texture. setInBallRarity turns the fixed rates from getDebugRarity into
 * per-rarity ball counts totalling 50, and setBallModel draws rarities at random inside a min–max
 * range that narrows as counts run out. getDebugRarity must run before setBallModelList.
 */
using UnityEngine;

public class GachaEvent : MonoBehaviour
{
    public enum eGachaEventGachaType
    {
        Normal        = 0,         // ノーマルガチャ
        Rare,                      // レアガチャ
    }

    public GameObject		m_Root;
    public UITexture[]      m_Texture;

    public Transform[]      m_MachineRoot;
    public Transform[]      m_DoorRightRoot;
    public Transform[]      m_DoorLeftRoot;

    public Transform[]      m_GachaBallBeforeRoot;
    public Transform[]      m_GachaBallAfterRoot;
    public CharacterAnime[]m_CharacterAnim;
    public ChangeObjects    m_GachaNumber;
    public eOrbType[]       m_ResultOrbList;
    public GachaGetInfo[]	m_GachaGetInfo;
    public eGachaEventGachaType m_GatyaType;

    private GameObject m_Model;
    /// <summary>
    /// Serialized fallback draw count, used when no gacha result is stored.
    /// </summary>
    public int m_GachaTryNumber = 1;

    /// <summary>
    /// Rates in percent, filled by getDebugRarity; a rate of zero means that rarity adds no balls.
    /// </summary>
    private float m_ProbabilityN;
    private float m_ProbabilityHN;
    private float m_ProbabilityR;
    private float m_ProbabilityHR;
    private float m_ProbabilitySR;
    private float m_ProbabilitySSR;
    private float m_ProbabilityUR;

    /// <summary>
    /// Remaining ball counts per rarity group; setInBallRarity fills them and setBallModel
    /// decrements them.
    /// </summary>
    private int m_InBallNumberN;
    private int m_InBallNumberR;
    private int m_InBallNumberSR;
    private int m_InBallNumberUR;
    /// <summary>
    /// Inclusive bounds of the eOrbType values that setBallModel may draw.
    /// </summary>
    private int m_InBallMaxRarity;
    private int m_InBallMinRarity;

    void Awake()
    {
        WidgetUtil.Set.Layer(m_Root.transform, LayerMask.NameToLayer("Default"), LayerMask.NameToLayer("OverFront3D"));
        WidgetUtil.Set.Layer(m_Root.transform, LayerMask.NameToLayer("GUI"), LayerMask.NameToLayer("OverFront2D"));

        // Checks the serialized count, before it may be replaced by the response length.
        DebugUtils.Assert(m_GachaTryNumber > 0, "m_GachaTryNumber is 0");
        
        ResultOrbInfo[] resultOrb;
        if (DataManager.gachaProcessResponse != null)
        {
            // A stored result overrides the serialized count with the number of drawn orbs.
            m_GachaTryNumber = DataManager.gachaProcessResponse.result_orb_info.Length;
            getDebugRarity();
            resultOrb = DataManager.gachaProcessResponse.result_orb_info;
        }
        else
        {
            getDebugRarity();

            // Without a result, blank entries are created so GachaGetInfo still gets one per draw.
            resultOrb = new ResultOrbInfo[m_GachaTryNumber];
            for (int i = 0; i < resultOrb.Length; i++)
            {
                resultOrb[i] = new ResultOrbInfo();
            }
        }

        m_GachaNumber.objectNumber = m_GachaTryNumber;
        // There is one GachaGetInfo per possible draw count, indexed from zero, so 10 draws use
        // element 9.
        m_GachaGetInfo[m_GachaTryNumber-1].initialize(resultOrb);

        for (int i = 0; i < m_Texture.Length; i++)
        {
            m_Texture[i].mainTexture = DataManager.EventUnitTexture.m_data as Texture;
        }

        //ガチャボードは、ノーマルガチャかレアガチャか
        setModel(0);
        // Both machine roots receive the same model set.
        setModel(1);

        setBallModelList();
    }

    void Update()
    {
        
    }

    private void setModel(int number)
    {
        // The name is machine01 for Normal and machine02 for Rare; it selects the body, stand and
        // door prefabs below.
        string name = "machine01";
        if (m_GatyaType == eGachaEventGachaType.Rare)
        {
            name = "machine02";
        }

        // Each part is parented to its root and placed at the root's origin, then moved to
        // OverFront3D together with all its children.
        GameObject body = Instantiate(Resources.Load("Event/Models/gtya_"+ name + "_body")) as GameObject;
        Transform bodyTrans = body.transform;
        bodyTrans.parent = m_MachineRoot[number];
        bodyTrans.localPosition = new Vector3(0, 0, 0);
        bodyTrans.rotation = new Quaternion(0, 180, 0, 1);
        UnitSceneUtil.SetLayerRecursively(body.transform, LayerMask.NameToLayer("OverFront3D"));

        GameObject daiza = Instantiate(Resources.Load("Event/Models/gtya_"+ name + "_daiza")) as GameObject;
        bodyTrans = daiza.transform;
        bodyTrans.parent = m_MachineRoot[number];
        bodyTrans.localPosition = new Vector3(0, 0, 0);
        bodyTrans.rotation = new Quaternion(0, 180, 0, 1);
        UnitSceneUtil.SetLayerRecursively(daiza.transform, LayerMask.NameToLayer("OverFront3D"));

        GameObject doorR = Instantiate(Resources.Load("Event/Models/gtya_" + name + "_doorR")) as GameObject;
        bodyTrans = doorR.transform;
        // The doors go under their own roots, separate from the body.
        bodyTrans.parent = m_DoorRightRoot[number];
        bodyTrans.localPosition = new Vector3(0, 0, 0);
        bodyTrans.rotation = new Quaternion(0, 0, 0, 0);
        UnitSceneUtil.SetLayerRecursively(doorR.transform, LayerMask.NameToLayer("OverFront3D"));

        GameObject doorL = Instantiate(Resources.Load("Event/Models/gtya_" + name + "_doorL")) as GameObject;
        bodyTrans = doorL.transform;
        bodyTrans.parent = m_DoorLeftRoot[number];
        bodyTrans.localPosition = new Vector3(0, 0, 0);
        bodyTrans.rotation = new Quaternion(0, 0, 0, 0);
        UnitSceneUtil.SetLayerRecursively(doorL.transform, LayerMask.NameToLayer("OverFront3D"));
    }

    private void setBallModelList()
    {
        //Before
        setInBallRarity();

        foreach (var g in m_GachaBallBeforeRoot)
        {
            setBallModel(g);
        }

        //After
        setInBallRarity();
        foreach (var g in m_GachaBallAfterRoot)
        {
            setBallModel(g);
        }
    }

    private void setBallModel(Transform parent)
    {
        // Range with ints excludes the max, so one is added to include the top rarity in the current range.
        // When min equals max, the min value is returned.
        int resultNumber = UnityEngine.Random.Range(m_InBallMinRarity, m_InBallMaxRarity + 1);
        // Every integer from min to max is cast to eOrbType, so rarities are picked uniformly
        // within the range, not weighted by remaining counts.
        eOrbType getRarity = (eOrbType)resultNumber;

        switch (getRarity)
        {
            // When the last UR ball is used, the upper bound drops to the highest group that still
            // has balls.
            case eOrbType.UR:
                m_InBallNumberUR--;
                if (m_InBallNumberUR == 0)
                {
                    if (m_InBallNumberSR > 0)
                    {
                        m_InBallMaxRarity = (int)(eOrbType.SR_SSR);
                    }
                    else if (m_InBallNumberR > 0)
                    {
                        m_InBallMaxRarity = (int)(eOrbType.R_HR);
                    }
                    else
                    {
                        m_InBallMaxRarity = (int)(eOrbType.N_HN);
                    }
                }
                break;

            case eOrbType.SR_SSR:
                m_InBallNumberSR--;
                // Once UR and SR are both used up, the upper bound drops to R or N.
                if ((m_InBallNumberUR == 0) && (m_InBallNumberSR == 0))
                {
                    if (m_InBallNumberR > 0)
                    {
                        m_InBallMaxRarity = (int)(eOrbType.R_HR);
                    }
                    else
                    {
                        m_InBallMaxRarity = (int)(eOrbType.N_HN);
                    }
                }
                // If only UR balls remain, the lower bound rises to UR so that every draw is UR.
                if ( (m_InBallNumberN == 0) && (m_InBallNumberR == 0) && (m_InBallNumberSR == 0) && (m_InBallNumberUR > 0) )
                {
                    m_InBallMinRarity = (int)(eOrbType.UR);
                }
                break;

            case eOrbType.R_HR:
                m_InBallNumberR--;
                if ((m_InBallNumberUR == 0) && (m_InBallNumberSR == 0) && (m_InBallNumberR == 0))
                {
                    m_InBallMaxRarity = (int)(eOrbType.N_HN);
                }
                if ((m_InBallNumberN == 0) && (m_InBallNumberR == 0))
                {
                    if (m_InBallNumberSR > 0)
                    {
                        m_InBallMaxRarity = (int)(eOrbType.SR_SSR);
                    }
                    else if (m_InBallNumberUR > 0)
                    {
                        m_InBallMaxRarity = (int)(eOrbType.UR);
                    }
                }
                break;

            case eOrbType.N_HN:
                // When N runs out and R remains, the lower bound rises to R.
                m_InBallNumberN--;
                if (m_InBallNumberN == 0)
                {
                    if (m_InBallNumberR > 0)
                    {
                        m_InBallMinRarity = (int)(eOrbType.R_HR);
                    }
                    else if (m_InBallNumberSR > 0)
                    {
                        m_InBallMaxRarity = (int)(eOrbType.SR_SSR);
                    }
                    else if (m_InBallNumberUR > 0)
                    {
                        m_InBallMaxRarity = (int)(eOrbType.UR);
                    }
                }
                break;
        }

        // The prefab name is built from the drawn rarity, and the ball is reset to unit scale at
        // its parent's origin.
        GameObject resultOrb = Instantiate(Resources.Load("Event/Models/gtya_Tama" + UnitSceneUtil.getOrbModelName(getRarity))) as GameObject;
        Transform bodyTrans = resultOrb.transform;
        bodyTrans.parent = parent;
        bodyTrans.localScale = new Vector3(1, 1, 1);
        bodyTrans.localPosition = new Vector3(0, 0, 0);
        UnitSceneUtil.SetLayerRecursively(resultOrb.transform, LayerMask.NameToLayer("OverFront3D"));
    }

    private void setInBallRarity()
    {
        // Each rate in percent is halved and rounded up, so 26.8 gives ceil(13.4) = 14 balls.
        float magnificationNumber = 0.5f;
        if (m_ProbabilityUR > 0.0f)
        {
            m_InBallNumberUR = Mathf.CeilToInt(m_ProbabilityUR * magnificationNumber);
            m_InBallMaxRarity = (int)(eOrbType.UR);

            //一番低い排出率の数値が決まっているので
            m_InBallMinRarity = (int)(eOrbType.UR);
        }

        // Rates are processed from the highest rarity down. The first nonzero group sets the upper
        // bound, and each later one lowers the lower bound, so the last nonzero group sets it.
        if (m_ProbabilitySSR > 0.0f)
        {
            // SSR and SR share one count, as do HR and R.
            m_InBallNumberSR += Mathf.CeilToInt(m_ProbabilitySSR * magnificationNumber);
            if (m_InBallNumberUR == 0)
            {
                m_InBallMaxRarity = (int)(eOrbType.SR_SSR);
            }

            m_InBallMinRarity = (int)(eOrbType.SR_SSR);
        }

        if (m_ProbabilitySR > 0.0f)
        {
            m_InBallNumberSR += Mathf.CeilToInt(m_ProbabilitySR * magnificationNumber);
            if (m_InBallNumberUR == 0)
            {
                m_InBallMaxRarity = (int)(eOrbType.SR_SSR);
            }

            m_InBallMinRarity = (int)(eOrbType.SR_SSR);
        }

        if (m_ProbabilityHR > 0.0f)
        {
            m_InBallNumberR += Mathf.CeilToInt(m_ProbabilityHR * magnificationNumber);
            if ((m_InBallNumberUR == 0) && (m_InBallNumberSR == 0))
            {
                m_InBallMaxRarity = (int)(eOrbType.R_HR);
            }

            m_InBallMinRarity = (int)(eOrbType.R_HR);
        }

        if (m_ProbabilityR > 0.0f)
        {
            m_InBallNumberR += Mathf.CeilToInt(m_ProbabilityR * magnificationNumber);
            if ((m_InBallNumberUR == 0) && (m_InBallNumberSR == 0))
            {
                m_InBallMaxRarity = (int)(eOrbType.R_HR);
            }

            m_InBallMinRarity = (int)(eOrbType.R_HR);
        }

        if (m_ProbabilityHN > 0.0f)
        {
            // HN and N both assign rather than add, so when both rates are set N's value replaces
            // HN's. For Normal, 14 from 26.8 is replaced by 35 from 70.
            m_InBallNumberN = Mathf.CeilToInt(m_ProbabilityHN * magnificationNumber);
            if ((m_InBallNumberUR == 0) && (m_InBallNumberSR == 0) && (m_InBallNumberR == 0))
            {
                m_InBallMaxRarity = (int)(eOrbType.N_HN);
            }

            m_InBallMinRarity = (int)(eOrbType.N_HN);
        }

        if (m_ProbabilityN > 0.0f)
        {
            m_InBallNumberN = Mathf.CeilToInt(m_ProbabilityN * magnificationNumber);
            if ((m_InBallNumberUR == 0) && (m_InBallNumberSR == 0) && (m_InBallNumberR == 0))
            {
                m_InBallMaxRarity = (int)(eOrbType.N_HN);
            }

            m_InBallMinRarity = (int)(eOrbType.N_HN);
        }


        // The total is forced to 50 using the sum from before any adjustment, so only one branch
        // runs. On the first pass, Normal gives N 35 + R 3 = 38, so 12 N are added (47 N, 3 R).
        // Rare gives R 37 + 10 = 47 and SR 3 + 1 = 4, a total of 51, so one R is removed (46 R).
        int inBallNumber = m_InBallNumberUR + m_InBallNumberSR + m_InBallNumberR + m_InBallNumberN;
        if (inBallNumber > 50)
        {
            int modNumber = inBallNumber - 50;
            // Normal machines absorb the difference in N balls, Rare machines in R balls.
            if (m_GatyaType == eGachaEventGachaType.Normal)
            {
                m_InBallNumberN -= modNumber;
            }
            else
            {
                m_InBallNumberR -= modNumber;
            }
        }

        if (inBallNumber < 50)
        {
            int modNumber = 50 - inBallNumber;
            if (m_GatyaType == eGachaEventGachaType.Normal)
            {
                m_InBallNumberN += modNumber;
            }
            else
            {
                m_InBallNumberR += modNumber;
            }

        }
    }


    /// <summary>
    /// AppRootから情報が得られないので、一時的にこちらで排出率を保持する
    /// </summary>
    public void getDebugRarity()
    {
        // Both sets total 100 percent: 70 + 26.8 + 3 + 0.2 and 73.3 + 19.2 + 6 + 1.5. Only the
        // rates for the chosen type are written; the others keep their default of zero.
        if (m_GatyaType == eGachaEventGachaType.Normal)
        {
            m_ProbabilityN   = 70.0f;
            m_ProbabilityHN  = 26.8f;
            m_ProbabilityR   = 3.0f;
            m_ProbabilityHR  = 0.2f;
        }
        else
        {
            m_ProbabilityR   = 73.3f;
            m_ProbabilityHR  = 19.2f;
            m_ProbabilitySR  = 6.0f;
            m_ProbabilitySSR = 1.5f;
        }
    }
}
