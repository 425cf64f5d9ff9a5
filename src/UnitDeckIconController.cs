/*
 * Renders one deck strip for a unit as a hero, an item or an empty slot, using master data from
 * DataManager.unit and the player's own unit records from DataManager.user. Awake has to run
 * before any refresh, because it caches the child textures, the resource controller and the
 * optional "Character" object that every mode switch touches. Each refresh path first calls
 * enableParameter to choose which groups of widgets are visible. It then fills in the job, rarity,
 * name, mana and skill widgets. The inherited _HeroID is shared between calls: UpdateIcon sets it,
 * RefreshNone clears it, and the no-argument UpdateIcon reads it back.
 */
using UnityEngine;

public class UnitDeckIconController : BaseHeroComponent
{
    private const int MANA_TOTAL = 4;

    private const int MANASKILL_TOTAL = 8;

    /// <summary>
    /// Width of one mana point on the mana bars; SetMana and SetSkillMana set the bar's x scale to
    /// MANA_WIDTH × cost, so a cost of 3 gives 78.
    /// </summary>
    private const int MANA_WIDTH = 26;

    private const string NAME_COLOR = "[000000]";

    public GameObject m_goManaRoot;

    public GameObject m_goManaSkillRoot;

    public GameObject m_goHeroRoot;

    public GameObject m_goJobRarityRoot;

    public GameObject m_shareHero; // share hero mark

    public GameObject m_Plus; // hero plus mark

    public GameObject m_Ex; // hero ex mark

    public UILabel m_CharacterName;

    public UISprite m_JobType;

    public UISprite m_Rarity;

    public HeroStripParam m_DetailHP;

    public HeroStripParam m_DetailAtk;

    public BaseHeroSkillExplanation m_DetailSkill;

    public UILabel m_labelItem;

    public HeroLv m_HeroLv;

    public HeroHappiness m_HeroHappiness;

    public UISprite m_spriteFrameFront;

    public UISprite m_JobBG;

    public UISprite m_spriteRairityBg;

    public UISprite m_spriteEmptyChar;

    public UISprite m_spriteMana;

    public UISprite m_spriteSkillMana;

    public UISprite m_IconLock;

    public UISprite m_Party;

    /// <summary>
    /// All UITexture children, gathered in Awake. Index 0 is the character image and index 1 is
    /// always tinted translucent black (alpha 160/255), so the prefab needs at least two of them.
    /// </summary>
    private UITexture[] m_TextureArr;

    /// <summary>
    /// Child named "Character" found in Awake; it may be null, which is why enableParameter checks
    /// it before toggling it.
    /// </summary>
    private GameObject m_objTexture;

    private bool m_IsSetTexture;

    private HeroResourceController m_HeroResMgr;

    /// <summary>
    /// Layout chosen in enableParameter. Hero and Item differ only in whether m_goHeroRoot is
    /// shown, and Blank hides the portrait, name and job/rarity group.
    /// </summary>
    private enum Mode : int
    {
        Hero,
        Item,
        Blank
    };

    ////////////////////////////////////////////////////////////////////////////////////////////////
    // create
    ////////////////////////////////////////////////////////////////////////////////////////////////
    static public UnitDeckIconController Create()
    {
        // Instantiates the strip prefab and returns its controller component; the result is null
        // if the prefab has no such component.
        GameObject gameObject = WidgetUtil.Res.Instantiate("2D/Prefab/Unit/UnitHeroStrip");
        UnitDeckIconController Instance = gameObject.GetComponent<UnitDeckIconController>();
        return Instance;
    }

    //selectHero
    public bool _EnableSelectCtr {get;set;}


    //////////////////////////////////
    // HeroStrip position.
    //////////////////////////////////
    public float GetCurrentPosY()
    {
        return this.transform.position.y;
    }

    public float GetCurrentLocalPosY()
    {
        return this.transform.localPosition.y;
    }

    public void SetLocalPositionY(float f)
    {
        Vector3 pos = this.transform.localPosition;
        pos.y = f;
        this.transform.localPosition = pos;
    }

    public void SetUITextureColor(Color c)
    {
        m_TextureArr[0].color = c;
        // Index 1 gets the fixed shadow colour no matter what c is, so only the main texture
        // follows the caller's colour.
        m_TextureArr[1].color = new Color(0, 0, 0, 160.0f / 255.0f);
    }

    public void SetScaleForScrollView()
    {
        transform.localScale = new Vector3(0.93f, 0.93f, 1.0f);
    }

    public override void SetPartyIcon(bool b)
    {
        m_Party.cachedGameObject.SetActive(b);
    }

    /// <summary>
    /// sortName is ignored, and a null p ends in RefreshNone through UpdateIcon(UnitDataInfo).
    /// </summary>
    public override void Refresh(UnitDataInfo p = null, string sortName = null)
    {
        UpdateIcon(p);
	}

    public override void UpdateIcon()
    {
        // Only re-reads the lock state for the stored _HeroID; if the user no longer owns that
        // unit, the lock icon keeps its last state.
        UnitDataInfo info = DataManager.user.GetUnitDataByDataId(_HeroID);
        if (info != null) {
            m_IconLock.gameObject.SetActive(UnitSceneUtil.IsLock(info));
        }
    }

    //////////////////////////////////
    // override
    //////////////////////////////////
    void Awake()
    {
        _EnableCallback = true;
        _EnableHoldCallback = true;

        // Passing true includes inactive children, so the array stays complete even after Blank
        // mode has hidden the textures.
        m_TextureArr = GetComponentsInChildren<UITexture>(true);
        m_objTexture = WidgetUtil.FindChild.GameObject("Character", this.gameObject);
        m_HeroResMgr = GetComponent<HeroResourceController>();

        m_shareHero.SetActive(false);
        m_Plus.SetActive(false);
        m_Ex.SetActive(false);

        m_DetailHP.Init(HeroStripParam.ParamType.HP);
        m_DetailAtk.Init(HeroStripParam.ParamType.Atk);
        m_DetailSkill.Init();

        UnitIconColorChange UICC = GetComponent<UnitIconColorChange>();
		// Only the shadow texture (index 1) is handed to UnitIconColorChange.
		UITexture[] textureArr = new UITexture[]{
			m_TextureArr[1]
		};
		UICC.FindUIWidget(textureArr);
    }

    /// <summary>
    /// UnitrListで利用するUnitIconの登録
    /// </summary>
    public void UpdateIcon(long uniqueID, int mstID, UnitDataInfo friendUnit = null)
    {
        _HeroID = uniqueID;
        UnitDataInfo gameHero;
        if (friendUnit != null) {
            gameHero = friendUnit;
            // A friend's unit is not looked up in the user's data; the passed object itself is
            // changed, with protect set to 0 before display.
            gameHero.protect = 0;
        } else {
            gameHero = DataManager.user.GetUnitDataByDataId(uniqueID);
        }
        UpdateIcon(gameHero);
    }

    /////////////////////////////////////////////////////////////////////
    // ユニットの中に含まれる固有情報を表示
    /////////////////////////////////////////////////////////////////////
    public void UpdateIcon(UnitDataInfo gameHero)
    {
        // A null unit clears _HeroID and shows the blank slot.
        if (gameHero == null) {
			// ヒーローを外す
			RefreshNone();
            return;
        }

        // The id is taken from the data itself, replacing the uniqueID that the overload above
        // stored.
        _HeroID = gameHero.unit_player_data_id;
        ProcUITexture(gameHero.unit_player_mst_id);

        m_IconLock.gameObject.SetActive(UnitSceneUtil.IsLock(gameHero));

        bool bParty = UnitSceneUtil.IsInParty(gameHero.unit_player_data_id);
        m_Party.cachedGameObject.SetActive(bParty);

        PlayerMstUnit playerMst = DataManager.unit.GetPlayerUnit(gameHero.unit_player_mst_id);

        // The ex flag takes priority, so an ex unit never shows the plus mark.
        if (playerMst.is_ex > 0)
        {
            m_Plus.SetActive(false);
            m_Ex.SetActive(true);
        }
        else
        {
            m_Plus.SetActive(UnitSceneUtil.IsPlusHero(gameHero));
            m_Ex.SetActive(false);
        }

        // HP and Atk are refreshed for every unit, items included; heroes get them refreshed again
        // inside the branch below.
        m_DetailAtk.Refresh(gameHero, playerMst.is_ex);
        m_DetailHP.Refresh(gameHero, playerMst.is_ex);

        if (UnitSceneUtil.IsTypeHero(playerMst)) {

            m_HeroLv.Refresh(gameHero);

            // The level label turns to the max colour only when the level equals the master
            // maximum exactly.
            if (gameHero.level == playerMst.GetMaxLv()) {
                m_HeroLv.SetColorLvMax();
            }
            else {
                m_HeroLv.SetColorLvDefault();
            }

            m_HeroHappiness.Refresh(gameHero);

            m_DetailHP.Refresh(gameHero, playerMst.is_ex);
            m_DetailAtk.Refresh(gameHero, playerMst.is_ex);
            RefreshHeroMstInfo(playerMst, gameHero.skill_level);

            // Must come after RefreshHeroMstInfo, because its enableParameter(Mode.Hero) call
            // hides the share mark.
            SetShareHeroMark(UnitSceneUtil.IsShareHero(gameHero));

        } else {
            RefreshItem(playerMst);
        }

    }

    /// <summary>
    /// Shows a unit from master data alone, with no owned instance: level and happiness read 1, the
    /// party mark is hidden, and _HeroID is left unchanged.
    /// </summary>
    public void RefreshByMstInfo(PlayerMstUnit playerMst, int SkillLv, bool isLock)
    {
        ProcUITexture(playerMst.unit_player_mst_id);
        m_Party.cachedGameObject.SetActive(false);

        m_HeroLv.SetValue(1);
        m_HeroLv.SetColorLvDefault();
        m_HeroHappiness.SetValue(1);
        
        m_DetailHP.Refresh(playerMst.unit_info);
        m_DetailAtk.Refresh(playerMst.unit_info);
        m_IconLock.gameObject.SetActive(isLock);

        RefreshHeroMstInfo(playerMst, SkillLv);
    }

    private void RefreshHeroMstInfo(PlayerMstUnit playerMst, int SkillLv)
    {
        // The visibility reset comes first so that the setters below fill in widgets that are
        // already shown.
        enableParameter(Mode.Hero);
        UnitMstInfo unitMst = playerMst.unit_info;
        SetJob(unitMst.job, playerMst.rarity);
        SetRarity(playerMst.rarity);
        SetName(unitMst.name);
        SetMana(playerMst.mana_cost);

        // The skill shown depends on the given skill level, and SetSkill reads its mana_cost
        // without a null check.
        ActiveSkillInfo skill = DataManager.skill.GetActiveSkillBySetID(unitMst.activeskill_set_id, SkillLv);
        SetSkill(skill);
        SetRarityPos(true);

        DisableLabelItem();
    }

    private void RefreshItem(PlayerMstUnit playerMst)
    {
        // Items show job, rarity, name and a material label, but no level, mana or skill.
        enableParameter(Mode.Item);
        UnitMstInfo unitMst = playerMst.unit_info;
        SetJob(unitMst.job, playerMst.rarity);
        SetRarity(playerMst.rarity);
        SetName(unitMst.name);
        SetLabelItem(playerMst.type);
        m_HeroHappiness.SetValue(-1); //hide

        m_goHeroRoot.SetActive(false);
        m_goJobRarityRoot.SetActive(true);
    }

    public override void RefreshRemove()
    {
        // Unlike RefreshNone, this shows the label text on the empty slot and keeps _HeroID.
        m_labelItem.cachedGameObject.SetActive(true);
        m_labelItem.text = "ヒーローを外す";
        RefreshBlankImpl();
    }

    public void RefreshNone()
    {
        _HeroID = 0;
		m_labelItem.cachedGameObject.SetActive(false);

        RefreshBlankImpl();
    }

    private void RefreshBlankImpl()
    {
	    enableParameter(Mode.Blank);
        // Blank slots use the "06" frame and background sprites in place of a job-based pair.
        m_spriteFrameFront.spriteName = "unit_panel_06";
        m_JobBG.spriteName = "unit_panel_bg_06";
        enableParameter(Mode.Blank);
    }

    /// <summary>
    /// Shows a unit at its fixed maximum: the level is set to max and HP/Atk are given directly
    /// with zero bonuses. If unitMstID is 0 or less, the hero layout is switched on but the
    /// texture, job, rarity and name keep whatever earlier calls set.
    /// </summary>
    public void UpdateSpecialIcon(int unitMstID, int max_hp, int max_atk, int skill_lv)
    {
        enableParameter(Mode.Hero);
        ProcUITexture(unitMstID);
		
        m_Party.gameObject.SetActive(false);
        m_IconLock.gameObject.SetActive(false);
        DisableLabelItem();

        if (unitMstID > 0) {
            PlayerMstUnit playerMst = DataManager.unit.GetPlayerUnit(unitMstID);
            UnitMstInfo unitMst = playerMst.unit_info;
            SetJob(unitMst.job, playerMst.rarity);
            SetRarity(playerMst.rarity);
            SetName(unitMst.name);

            if (UnitSceneUtil.IsTypeHero(playerMst)) {
                m_HeroLv.gameObject.SetActive(true);
                m_HeroLv.SetMax();
                m_HeroLv.SetColorLvMax();
                m_DetailHP.gameObject.SetActive(true);
                m_DetailHP.SetValue(max_hp);
                m_DetailHP.SetPlus(0, 0, 0, playerMst.is_ex);
                m_DetailAtk.gameObject.SetActive(true);
                m_DetailAtk.SetValue(max_atk);
                m_DetailAtk.SetPlus(0, 0, 0, playerMst.is_ex);

                SetMana(playerMst.mana_cost);

                ActiveSkillInfo skill = DataManager.skill.GetActiveSkillBySetID(unitMst.activeskill_set_id, skill_lv);
                SetSkill(skill);
            }
        }
    }

    public void SetLockIcon(bool b)
    {
        m_IconLock.gameObject.SetActive(b);
    }
    /////////////////////////////////
    // SetData
    /////////////////////////////////
    private void ProcUITexture(int unitMstID)
    {
        // IDs below 1 skip loading, so the previously loaded texture stays.
        if (unitMstID >= 1) {

            m_HeroResMgr.LoadAndSetTexture(unitMstID, m_TextureArr, HeroResourceController.TexType.DeckStrip);

            // The shadow tint is applied again after loading, matching what SetUITextureColor and
            // Awake assume.
            m_TextureArr[1].color = new Color(0, 0, 0, 160.0f / 255.0f);
        }
    }

    private void DisableParty()  // party
    {
        m_Party.cachedGameObject.SetActive(false);
    }

    private void DisableLabelItem()
    {
        m_labelItem.cachedGameObject.SetActive(false);
    }

    private void SetLabelItem(int type)
    {
        eUnitMaterialType e_type = (eUnitMaterialType)type;
        // A material type of None hides the label; any other type shows its name from
        // GetMaterialName.
        if (e_type == eUnitMaterialType.None)
        {
            m_labelItem.cachedGameObject.SetActive(false);
        }
        else
        {
            m_labelItem.cachedGameObject.SetActive(true);
            m_labelItem.text = GetMaterialName(e_type);
        }
    }

    private void DisableAtkHpFrame()  // frame  
    {
    }

    private void SetJob(int id, int rarity)
    {
        eUnitJob job = (eUnitJob)id;

        m_JobType.spriteName = UnitSceneUtil.GetUnitJobIconName(job);
        m_JobType.MakePixelPerfect();
        // The sprite names are built from the job id, so job 3 selects "unit_panel_03" and
        // "unit_panel_bg_03".
        m_spriteFrameFront.spriteName = "unit_panel_0" + id.ToString();
        m_JobBG.spriteName = "unit_panel_bg_0" + id.ToString();
    }

    private void SetRarityDefault()  // rarity
    {
        SetRarity(0);
    }

    private void SetRarity(int id)
    {
        UnitRarity ur = (UnitRarity)id;

        // The sprite name uses the enum member's name; an id with no matching member would produce
        // its digits instead.
        m_Rarity.spriteName = "unit_reaicon_" + ur.ToString();
        m_Rarity.MakePixelPerfect();

        m_spriteRairityBg.spriteName = UnitSceneUtil.GetRarityBgName(ur);
        m_spriteRairityBg.MakePixelPerfect();
    }

    private void SetRarityPos(bool bHero)
    {
    }

    private void SetName(string szName)  // name 
    {
        m_CharacterName.cachedGameObject.SetActive(true);
        m_CharacterName.text = szName;
    }

    private void DisableName()  // name
    {
        m_CharacterName.cachedGameObject.SetActive(false);
    }

    private void DisableHP()  // hp
    {
        m_DetailHP.gameObject.SetActive(false);
    }

    private void DisableAtk()  // atk
    {
        m_DetailAtk.gameObject.SetActive(false);
    }

    private void DisableLv()
    {
        m_HeroLv.gameObject.SetActive(false);
    }

    private void DisableMana()  // mana
    {
        SetMana(-1);
    }

    private void SetMana(int mana)
    {
        // A negative cost hides the whole bar, which is how DisableMana hides it with -1; 0 still
        // shows the bar at zero width.
        if (mana >= 0)
        {
            m_goManaRoot.SetActive(true);
            WidgetUtil.Set.ScaleX(m_spriteMana.cachedTransform, MANA_WIDTH * mana);
        }
        else
        { 
            m_goManaRoot.SetActive(false);
        }
    }

    private void SetSkill(ActiveSkillInfo p)
    {
        // The skill explanation and the skill mana bar both come from the same ActiveSkillInfo.
        m_DetailSkill.Refresh(p);
        SetSkillMana(p.mana_cost);
    }

    private void DisableSkillMana()  // skillmana
    {
        SetSkillMana(-1);
    }

    private void SetSkillMana(int mana)
    {
        if (mana >= 0)
        {
            m_goManaSkillRoot.SetActive(true);
            WidgetUtil.Set.ScaleX(m_spriteSkillMana.cachedTransform, MANA_WIDTH * mana);
        }
        else
        {
            m_goManaSkillRoot.SetActive(false);
        }
    }

    private void SetShareHeroMark(bool b_visible)
    {
        m_shareHero.SetActive(b_visible);
    }


    /// <summary>
    /// Every mode hides the share mark, so callers that want it shown must set it afterwards. Blank
    /// also hides the lock icon and the textures, and shows the empty-character sprite in their
    /// place.
    /// </summary>
    private void enableParameter(Mode e)
    {

        if (e==Mode.Hero)
        {
            m_goHeroRoot.SetActive(true);
            m_goJobRarityRoot.SetActive(true);

            m_CharacterName.cachedGameObject.SetActive(true);
            m_spriteEmptyChar.cachedGameObject.SetActive(false);
            
            m_shareHero.SetActive(false);

            if (m_objTexture != null)
            {
                m_objTexture.SetActive(true);
            }

            foreach (UITexture t in m_TextureArr)
            {
                t.cachedGameObject.SetActive(true);
            }
        }
        else if (e == Mode.Item)
        {
            m_goHeroRoot.SetActive(false);
            m_goJobRarityRoot.SetActive(true);

            m_CharacterName.cachedGameObject.SetActive(true);
            m_spriteEmptyChar.cachedGameObject.SetActive(false);
            
            m_shareHero.SetActive(false);

            if (m_objTexture != null)
            {
                m_objTexture.SetActive(true);
            }

            foreach (UITexture t in m_TextureArr)
            {
                t.cachedGameObject.SetActive(true);
            }
        }
        else
        {
            m_goHeroRoot.SetActive(false);
            m_goJobRarityRoot.SetActive(false);

            m_CharacterName.cachedGameObject.SetActive(false);
            m_spriteEmptyChar.cachedGameObject.SetActive(true);
            
            m_shareHero.SetActive(false);
            m_IconLock.gameObject.SetActive(false);

            if (m_objTexture != null)
            {
                m_objTexture.SetActive(false); 
            }

            foreach (UITexture t in m_TextureArr)
            {
                t.cachedGameObject.SetActive(false);
            }
        }
    }
}
