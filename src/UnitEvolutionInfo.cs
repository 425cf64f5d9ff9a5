/*
 * Builds the evolution preview for one owned unit: the unit before, the master unit it evolves
 * into, new-skill badges, the cost, up to five material units, and whether evolving is allowed.
 * Awake creates five mini icons once. Refresh(baseHeroID) then runs a fixed sequence of data
 * lookups, strip filling, skill checks, texture loading, cost display, material matching and the
 * final judgement. Material matching fills two parallel five-slot arrays, shared with that
 * judgement and exposed to callers, where 0 means an unused slot or no unit found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class UnitEvolutionInfo : MonoBehaviour
{
    public HeroErrorMessageController       m_HeroErrorMsgCtr;
    public UISprite                         m_spriteEnableEvo;
    public UISprite                         m_spriteNewSkill;
    public UISprite                         m_spriteNewAbility;
    public UISprite                         m_spriteQuestion;
    /// <summary>
    /// Index 1 is the evolved unit's texture, which RefreshAfterHero darkens or clears;
    /// m_BaseIconRoot[1] gets that unit's portrait position.
    /// </summary>
    public UITexture[]                      m_BaseIcon;
    public GameObject[]                     m_BaseIconRoot;
    public GameObject                       m_EvolButton;
    public UnitDeckIconController           m_BeforeUnitStripCtr;
	public UnitDeckIconController           m_AfterUnitStripCtr;
	public UnitMoneyController              m_MoneyCtr;
    public GameObject                       m_goMiniIconRoot;

    private HeroResourceController          m_ResCtr;
    private Action                          m_OnClickEvo;
    /// <summary>
    /// Master IDs of the five material slots, where 0 marks an unused slot. Each index lines up
    /// with m_OwnEvoMatUniqueIDArr.
    /// </summary>
    private int[]                           m_NeedEvoMatMstIDArr;
    /// <summary>
    /// For each slot, the owned unit picked as the material, or 0 when none matched.
    /// </summary>
    private long[]                          m_OwnEvoMatUniqueIDArr;
    private UnitIconController[]            m_MiniIconCtrArr = null;
    private const int                       MINIICON_MAX     = 5; 

    /// <summary>
    /// Set by RefreshNewPassiveSkill and SetupEvoBtnAndErrorMsg for callers to read after Refresh.
    /// </summary>
    public  bool                            _IsNewPassiveSkill { get; private set; }
    public  bool                            _IsEnableEvo { get; private set; }


    /// <summary>
    /// Returns the live arrays, which are null until a Refresh gets as far as material matching.
    /// </summary>
    public int[] GetEvoMatMstIDArr()
    {
        return(m_NeedEvoMatMstIDArr);
    }

    public long[] GetEvoMatUniqueIDArr()
    {
        return(m_OwnEvoMatUniqueIDArr);
    }


    // コールバック登録
    public void Init(Action callback)
    {
        m_OnClickEvo = callback;
    }

    /// <summary>
    /// Refresh relies on m_ResCtr and m_MiniIconCtrArr being created here.
    /// </summary>
    private void Awake()
    {
        m_HeroErrorMsgCtr.Hide();
        m_MoneyCtr.Init(UnitMoneyController.Mode.Evo, null);
        m_ResCtr = GetComponent<HeroResourceController>();
        m_MiniIconCtrArr = new UnitIconController[MINIICON_MAX];
        int range = 133;
        for (int i = 0; i < MINIICON_MAX; i++)
        {
            var unitIconController = UnitIconController.Create();
            unitIconController.Init(i,null,null);
            // Tap and hold callbacks are turned off so the mini icons only display materials.
            unitIconController._EnableCallback = false;
            unitIconController._EnableHoldCallback = false;
            // Icons sit 133 units apart, centred on slot 2: i = 0 to 4 gives x = -266, -133, 0,
            // 133 and 266.
            Vector3 pos = new Vector3((i-2)*range,0,0);
            WidgetUtil.Set.Parent(unitIconController.gameObject,m_goMiniIconRoot,pos);

            m_MiniIconCtrArr[i] = unitIconController;
        }
    }

    public void Refresh(long baseHeroID)
    {
        // アイコンの設定
        m_BeforeUnitStripCtr._EnableCallback = false;
        // The before and after strips only display here, so their callbacks are switched off
        // before each refresh.
        m_BeforeUnitStripCtr._EnableHoldCallback = false;
        m_AfterUnitStripCtr._EnableCallback = false;
        m_AfterUnitStripCtr._EnableHoldCallback = false;

        // baseHeroの情報
        UnitDataInfo beforeGameHero = DataManager.user.GetUnitDataByDataId(baseHeroID);
        DebugUtils.Assert(beforeGameHero != null, string.Format("UnitDataInfo is null baseHeroID={0}",baseHeroID));
        // After the assertion a missing unit still returns quietly, leaving the widgets and arrays
        // from any earlier Refresh in place.
        if (beforeGameHero == null)
            return ;

        // As a side effect, every refresh that finds the unit stores its master ID in
        // DataManager.EventGetUnitMstID.
        DataManager.EventGetUnitMstID = beforeGameHero.unit_player_mst_id;

        RefreshBeforeHero(beforeGameHero);

        PlayerMstUnit beforePlayerMstUnit = DataManager.unit.GetPlayerUnit(beforeGameHero.unit_player_mst_id);
        DebugUtils.Assert(beforePlayerMstUnit != null, string.Format("Invalid EvolUnitMstID!!!!={0}",beforeGameHero.unit_player_mst_id));
        if (beforePlayerMstUnit == null)
            return;
       
        // 進化ユニットのmstIDを取得
        PlayerMstUnit aterPlayerMstUnit = DataManager.unit.GetPlayerUnit(beforePlayerMstUnit.evol_unit_mst_id);
        // The target is the master unit named by evol_unit_mst_id in the base unit's master
        // record.
        DebugUtils.Assert(aterPlayerMstUnit != null, string.Format("Invalid EvolUnitMstID!!!!={0}",beforePlayerMstUnit.evol_unit_mst_id));
        if (aterPlayerMstUnit == null)
            return;

        RefreshAfterHero(aterPlayerMstUnit,beforeGameHero);

        RefreshNewSkill(beforePlayerMstUnit,aterPlayerMstUnit);
        RefreshNewPassiveSkill(beforePlayerMstUnit,aterPlayerMstUnit);

        // 進化ユニットの 背景立ち絵　表示位置設定
        UnitSceneUtil.setCharacterAllImagePositionEvol(m_BaseIconRoot[1],aterPlayerMstUnit);

        // 進化ユニットの画像で差し替え
        m_ResCtr.LoadAndSetTexture(beforePlayerMstUnit.evol_unit_mst_id, m_BaseIcon, HeroResourceController.TexType.All);

        // 所持ゴールドの表示
        RefreshMoney(beforePlayerMstUnit);

        // 素材ヒーロー
        m_NeedEvoMatMstIDArr   = GetNeedEvoMatArr(beforePlayerMstUnit);
        // This must follow the need array, because slot i of the result answers slot i of
        // m_NeedEvoMatMstIDArr.
        m_OwnEvoMatUniqueIDArr = FindOwnEvoMatArr(m_NeedEvoMatMstIDArr);

        // Both arrays hold exactly five entries, one per evol_material_mst_id field, which matches
        // MINIICON_MAX.
        for (int i=0;i<MINIICON_MAX;i++)
        {
            RefreshUnitIcon(i, m_NeedEvoMatMstIDArr[i], m_OwnEvoMatUniqueIDArr[i]);
        }

        // 進化可否判定
        RefereshEvolution(beforePlayerMstUnit, beforeGameHero);
    }

    private int[] GetNeedEvoMatArr(PlayerMstUnit beforePlayerMstUnit)
    {
        // The slots are filled in fixed order from 1 to 5, and an ID of 0 means the slot is
        // unused.
        List<int> arr = new List<int>(MINIICON_MAX);
        arr.Add(beforePlayerMstUnit.evol_material_mst_id_1);
        arr.Add(beforePlayerMstUnit.evol_material_mst_id_2);
        arr.Add(beforePlayerMstUnit.evol_material_mst_id_3);
        arr.Add(beforePlayerMstUnit.evol_material_mst_id_4);
        arr.Add(beforePlayerMstUnit.evol_material_mst_id_5);

        return(arr.ToArray());
    }

    /// <summary>
    /// Works slot by slot. It takes the first unlocked owned unit with the needed master ID that no
    /// earlier slot claimed, otherwise an unclaimed locked one, otherwise 0. Example: with needs
    /// [A, A, 0, 0, 0] and owned A units u1 (locked) then u2, the result is [u2, u1, 0, 0, 0].
    /// IsLockedEvoMat later rejects that case because of u1.
    /// </summary>
    private long[] FindOwnEvoMatArr(int[] NeedEvoMatMstArr)
    {
        var unit_arr = DataManager.user.unit_info;                  // 所持ユニット情報
        List<long> result_unique_arr = new List<long>();
        List<long> lock_temp = new List<long>();

        foreach(var need_mstid in NeedEvoMatMstArr)
        {
            if (need_mstid == 0)
            {
                // An unused slot gets a 0 placeholder so the indices stay aligned.
                result_unique_arr.Add(0);
            }
            else
            {
                long id = 0;
                lock_temp.Clear();
                lock_temp.TrimExcess();

                foreach (var hero in unit_arr)
                {
                    if (hero.unit_player_mst_id != need_mstid)
                        continue;

                    // ロックなのは除外候補
                    if (UnitSceneUtil.IsLock(hero))
                    {
                        lock_temp.Add(hero.unit_player_data_id);
                        continue;
                    }

                    // Units already claimed by an earlier slot are skipped, so one unit is not
                    // assigned to two slots.
                    if (result_unique_arr.Contains(hero.unit_player_data_id))
                        continue;

                    // ロックじゃなくて登録されていないヒーローを発見
                    id = hero.unit_player_data_id;
                    break;
                }

                // もしunique_idが見つかってなかったら
                if (id == 0 && 0 < lock_temp.Count )
                {
                    // ロックされていたヒーローを使う
                    foreach (var unique in lock_temp)
                    {
                        // Locked units are only a fallback that lets the slot count as owned;
                        // RefereshEvolution then refuses evolution because of the lock.
                        if (result_unique_arr.Contains(unique))
                            continue;

                        id = unique;
                        break;
                    }
                }

                // id stays 0 when no owned unit matches, which IsEnoughEvoMat reads as a missing
                // material.
                result_unique_arr.Add(id);
            }
        }

        return(result_unique_arr.ToArray());
    }

    private void RefreshBeforeHero(UnitDataInfo gameHero)
    {
        m_BeforeUnitStripCtr.Refresh(gameHero,null);
		UnitIconColorChange color = m_BeforeUnitStripCtr.GetComponent<UnitIconColorChange>();
		color.setEnable(true);
    }

    private void RefreshAfterHero(PlayerMstUnit mstHero, UnitDataInfo pBeforeGameHero)
    {
        // 進化ユニットがカタログにあるかどうか
        bool isCatalog = UnitSceneUtil.IsInCatalog(mstHero.unit_player_mst_id);
        bool isBeforeLock   = UnitSceneUtil.IsLock(pBeforeGameHero);

        // The after strip shows the target's master data, carrying over the base unit's skill
        // level and lock state.
        m_AfterUnitStripCtr.RefreshByMstInfo(mstHero,pBeforeGameHero.skill_level,isBeforeLock);

        // A scratch UnitDataInfo pairs the target's base attack and HP with the base unit's plus
        // bonuses for the bonus labels below.
        UnitDataInfo afterUnitDataInfo = new UnitDataInfo();
        afterUnitDataInfo.unit_player_mst_id = mstHero.unit_player_mst_id;
        afterUnitDataInfo.attack = mstHero.unit_info.attack;
        afterUnitDataInfo.plus_attack = pBeforeGameHero.plus_attack;
        afterUnitDataInfo.hp = mstHero.unit_info.hp;
        afterUnitDataInfo.plus_hp = pBeforeGameHero.plus_hp;

        // Bonus labels are only set when a bonus exists; with 0, the strip keeps whatever its own
        // refresh showed.
        if (0 < afterUnitDataInfo.plus_attack)
        {
            m_AfterUnitStripCtr.m_DetailAtk.SetPlus(afterUnitDataInfo.plus_attack, afterUnitDataInfo.attack, afterUnitDataInfo.plused_attack,mstHero.is_ex);
        }
        if (0 < afterUnitDataInfo.plus_hp)
        {
            m_AfterUnitStripCtr.m_DetailHP.SetPlus(afterUnitDataInfo.plus_hp, afterUnitDataInfo.hp, afterUnitDataInfo.plused_hp,mstHero.is_ex);
        }

        bool isBeforePlused = UnitSceneUtil.IsPlusHero(pBeforeGameHero);
        // An EX target shows the EX badge in place of the plus badge, and either badge appears
        // only if the base unit is plused.
        if (mstHero.is_ex>0)
        {
            m_AfterUnitStripCtr.m_Plus.SetActive(false);
            m_AfterUnitStripCtr.m_Ex.SetActive(isBeforePlused);
        }
        else
        {
            m_AfterUnitStripCtr.m_Ex.SetActive(false);
            m_AfterUnitStripCtr.m_Plus.SetActive(isBeforePlused);
        }


        // 明るくする
		{
			UnitIconColorChange color = m_AfterUnitStripCtr.GetComponent<UnitIconColorChange>();
			color.setEnable(true);
		}

        // 賢さ
        m_AfterUnitStripCtr.m_HeroHappiness.SetValue(pBeforeGameHero.happiness);

        // A target that is not in the catalog is drawn near black, at 27/255 (about 0.106) per
        // channel, with a question mark; a known target is drawn at full white.
        if(isCatalog) {
            m_AfterUnitStripCtr.SetUITextureColor(Color.white);
            m_BaseIcon[1].color = Color.white;
            m_spriteQuestion.cachedGameObject.SetActive(false);
         } else {
            float rgb = 27.0f/255.0f;
            Color color = new Color(rgb, rgb, rgb);
            m_AfterUnitStripCtr.SetUITextureColor(color);
            m_BaseIcon[1].color = color;
            m_spriteQuestion.cachedGameObject.SetActive(true);
         }
    }

    // 進化後新スキル
    private void RefreshNewSkill(PlayerMstUnit beforeUnit, PlayerMstUnit afterUnit)
    {
        UnitMstInfo beforeUnitInfo = beforeUnit.unit_info;
        UnitMstInfo afterUnitInfo = afterUnit.unit_info;
        // A new skill is flagged whenever the active skill set ID changes.
        bool isNewSkill = (beforeUnitInfo.activeskill_set_id != afterUnitInfo.activeskill_set_id);

        m_spriteNewSkill.cachedGameObject.SetActive(isNewSkill);
    }

    // 進化後新パッシブスキル
    private void RefreshNewPassiveSkill(PlayerMstUnit beforeUnit, PlayerMstUnit afterUnit)
    {
        UnitMstInfo beforeUnitInfo = beforeUnit.unit_info;
        UnitMstInfo afterUnitInfo = afterUnit.unit_info;
        int beforeLength = 0;
        int afterLength = 0;

        if (beforeUnitInfo.psvskill_list != null)
            beforeLength = beforeUnitInfo.psvskill_list.Length;
        if (afterUnitInfo.psvskill_list != null)
            afterLength = afterUnitInfo.psvskill_list.Length;
        // A null passive list counts as length 0, and only a longer list after evolution sets the
        // flag. For example, 1 to 2 passives sets it, but 2 to 2 with different skills does not.
        bool isNewPassive = (afterLength > beforeLength);
		_IsNewPassiveSkill = isNewPassive;
        m_spriteNewAbility.cachedGameObject.SetActive(isNewPassive);
    }

    // 進化費用の表示
    private void RefreshMoney(PlayerMstUnit beforePlayerMstUnit)
    {
        // The cost depends only on the base unit's rarity, and RefereshEvolution recomputes it
        // with the same call.
        int useMoney = UnitSceneUtil.getEvolUseMoney((UnitRarity)beforePlayerMstUnit.rarity);
		m_MoneyCtr.RefreshForEvo(useMoney);
    }

    // 番号指定でアイコンを更新する
    private void RefreshUnitIcon(int number, int mstID, long unitID)
    {
        if (DLEF.Unit)
            Debug.Log("EvolMaterialMstID[" + number.ToString() + "] " + mstID.ToString() );

        UnitIconController  ctrl        = m_MiniIconCtrArr[number];
        UnitIconColorChange icon_color  = ctrl.GetComponent<UnitIconColorChange>();

        // A used slot shows the material with its lock state, and the colour change is enabled
        // only when an owned unit was matched (unitID > 0).
        if (mstID > 0)
        {
            UnitDataInfo gameHero = DataManager.user.GetUnitDataByDataId(unitID);
            bool isHeroLock = UnitSceneUtil.IsLock(gameHero);
            ctrl.RefreshItem(mstID, isHeroLock);
			icon_color.setEnable( (unitID>0));
        }
        else
        {
            // An unused slot shows the evolution empty frame and ignores taps.
            ctrl.RefreshEmpty(UnitIconController.EmptyMode.Evo);
            ctrl._EnableCallback = false;
			icon_color.setEnable(true);
        }
    }

    /// <summary>
    /// Scans every deck's unit list for the given owned unit ID and returns true on the first
    /// match.
    /// </summary>
    private bool IsInDeck( long unitID )
    {
        foreach( var deck in DataManager.user.deck_info )
        {
            for( int i = 0; i < deck.deck_unit_list.Length; ++i )
            {
                DeckUnitInfo unit = deck.deck_unit_list[ i ];
                if( unit.unit_player_data_id == unitID )
                {
                    return( true );
                }
            }
        }
        return( false );
    }

    // 進化素材が存在するかどうかで進化ボタン取得可否をRefreshしていく。
    private void RefereshEvolution(PlayerMstUnit beforePlayerMstUnit, UnitDataInfo beforeUnitDataInfo)
    {
        // The checks run in order (level, materials, locks, money), and the first failure sets its
        // message and stops. A negative level minus cap means below the cap: level 49 with cap 50
        // gives -1 and fails.
        if (0 > beforeUnitDataInfo.level - beforePlayerMstUnit.GetMaxLv())
        {
            // ヒーロー最大レベルだが、現状キャップ解放考慮してない。
            SetupEvoBtnAndErrorMsg(false, "進化元ヒーローのレベルが足りません");
            return;
        }

        // 進化素材の有無
        if (!IsEnoughEvoMat(m_NeedEvoMatMstIDArr, m_OwnEvoMatUniqueIDArr))
        {
            SetupEvoBtnAndErrorMsg(false, "進化素材が足りません");
            return;
        }

        // ロックされた素材がある
        if (IsLockedEvoMat(m_NeedEvoMatMstIDArr, m_OwnEvoMatUniqueIDArr))
        {
            SetupEvoBtnAndErrorMsg(false, "進化素材がロックされています");
            return;
        }

        // カネの有無
        int useMoney = UnitSceneUtil.getEvolUseMoney((UnitRarity)beforePlayerMstUnit.rarity);
        // Example: a cost of 5000 with 4999 held fails, while exactly 5000 passes.
        if (DataManager.user.virtual_money < useMoney)
        {
            SetupEvoBtnAndErrorMsg(false, "お金が足りません");
            return;
        }
        SetupEvoBtnAndErrorMsg(true, null);
    }

    /// <summary>
    /// Every used slot is scanned without stopping early, and any used slot holding 0 makes the
    /// result false.
    /// </summary>
    private bool IsEnoughEvoMat(int[] NeedEvoMatMstArr, long[] OwnEvoMatArr)
    {
        bool ret = true;

        for (int i=0;i<MINIICON_MAX;i++)
        {
            if (NeedEvoMatMstArr[i] == 0)
                continue;

            if (OwnEvoMatArr[i] == 0)
            {
                ret = false;
            }
        }
        return (ret);
    }

    private bool IsLockedEvoMat(int[] NeedEvoMatMstArr, long[] OwnEvoMatArr)
    {
        bool ret = false;

        for (int i=0;i<MINIICON_MAX;i++)
        {
            if ( NeedEvoMatMstArr[i] == 0)
                continue;

            // This check is reached only after IsEnoughEvoMat passed, so each used slot has an
            // owned ID here; the loop stops at the first locked one.
            UnitDataInfo hero = DataManager.user.GetUnitDataByDataId(OwnEvoMatArr[i]);
            ret = UnitSceneUtil.IsLock(hero);
            if (ret == true)
                break;
        }
        return (ret);
    }

    // 有効/無効ボタンのセットアップ
    private void SetupEvoBtnAndErrorMsg(bool b, string szErrorMsg)
    {
        // On success a null message is passed to the error controller; the button, the badge and
        // _IsEnableEvo always receive the same flag.
        m_HeroErrorMsgCtr.SetErrorMessage(szErrorMsg);

        UnitSceneUtil.SetEnableBtn(m_EvolButton, b);
        m_spriteEnableEvo.cachedGameObject.SetActive(b);
        _IsEnableEvo = b;
    }

    private void OnClickEvo()
    {
        // The button sound plays even when Init registered no callback.
        Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_1);
        if (null != m_OnClickEvo)
            m_OnClickEvo();

    }

}
