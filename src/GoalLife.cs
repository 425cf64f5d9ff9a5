/*
 * Shows goal HP as a row of icons under InterfaceManager's objGoalHp, one icon per HP point and 70
 * units apart. SetHp empties the icons from the new HP up to the previous full count and grants
 * mana at the last full icon, while ExecContinue refills every icon.
 */
using UnityEngine;

public class GoalLife : MonoBehaviour
{
    private struct LifePiece
    {
        public Animation anim;
        public Transform trans;
        public float rate;
        public int piece;
    }

    private LifePiece[] hpIconArray;
    /// <summary>
    /// Number of icons shown full; icons at index hpIconStep and above have been emptied.
    /// </summary>
    private int hpIconStep;
    private int hp;
    private int hpMax;

    void Awake()
    {
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Initialize(int inithp)
    {
        hp = hpMax = inithp;
        hpIconStep = hp;
        hpIconArray = new LifePiece[hpIconStep];
        for (int i = 0; i < hpIconStep; i++)
        {
            GameObject iconObj = NGUITools.AddChild(InterfaceManager.Get().objGoalHp,
                Resources.Load("2D/Battle/Prefab/BattleGoalLife") as GameObject);
            hpIconArray[i] = new LifePiece()
            {
                anim = iconObj.GetComponent<Animation>(),
                trans = iconObj.transform,
                rate = 1.0f,
                piece = 4
            };
            hpIconArray[i].anim.Play("BattleGoalLifeFull");
            // Icons sit 70 units apart, so the third icon (i = 2) is at x = 140.
            hpIconArray[i].trans.localPosition = new Vector3(70.0f * i, 0.0f, 0.0f);
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// ダメージ.
    /// </summary>
    public void SetDamage()
    {
        StageManager.Get().ReqBlendColor(new Color(1.0f, 0.0f, 0.0f), 0.5f);
        CameraManager.Get().SetShake(0.3f, 0.5f);
    }

    /// <summary>
    /// HP変更.
    /// </summary>
    public void SetHp(int val)
    {
        hp = val;
        // In a tutorial, HP is forced back to max, so no icon is emptied.
        if (Singleton<TutorialManager>.GetInstance().IsTutorial())
        {
            hp = hpMax;
        }

        int step = hp;
        // From 5 full icons, SetHp(3) empties indices 3 and 4; an HP at or above the full count
        // empties none.
        for (int i = step; i < hpIconStep; i++)
        {
            hpIconArray[i].anim.Play("BattleGoalLifeEmpty");
        }
        hpIconStep = step;

        if (hpIconStep > 0)
        {
            // Mana is added at the rightmost full icon while at least one remains, and none is
            // added at 0 HP.
            PlayerManager.Get().AddMana(BattleDefine.AddLifeMana, true, hpIconArray[hpIconStep - 1].trans.position);
        }
    }

    public int GetHp()
    {
        return hp;
    }

    public int GetHpMax()
    {
        return hpMax;
    }

    /// <summary>
    /// コンティニュー.
    /// </summary>
    public void ExecContinue()
    {
        // Refills all hpMax icons, since hpIconStep is reset to hpMax before the loop.
        hp = hpMax;
        hpIconStep = hp;
        for (int i = 0; i < hpIconStep; i++)
        {
            hpIconArray[i].anim.Play("BattleGoalLifeFull");
            hpIconArray[i].rate = 1.0f;
        }
    }
}
