/*
 * Drives one unit mini icon as an owned hero, an item-type unit, a ranking or merge entry, a
 * catalog entry, or an empty slot. Each display method first chooses between the icon root and the
 * empty root through ActivateIcon. It then turns the lock, party, rarity and text parts on or off
 * and fills them from master data looked up by id. Refresh is the general entry point and routes
 * the given data to the empty, remove, hero or item display. Awake caches both roots and sets up
 * the color tinting.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ミニアイコン
/// </summary>
public class UnitIconController : BaseMiniIconController 
{
    public const int WIDTH = 128;
    public const int HEIGHT = 160;


    /// <summary>
    /// Chooses the empty-slot label: Remove shows the remove text, Merge shows the add-unit text
    /// with the plus sprite, and Evo and Catalog show neither.
    /// </summary>
    public enum EmptyMode
    {
        Remove = 0,
        Merge = 1,
        Evo = 2,
        Catalog = 3,
    };


    [SerializeField]
    private UISprite m_spriteRarity;
    
    [SerializeField]
    private UILabel m_labelGenericText;
    
    [SerializeField]
    private UISprite m_spriteParty;        // パーティに加わっている

    [SerializeField]
    private UILabel m_labelEmptyMessage;        
    [SerializeField]
    private UISprite m_spriteEmptyPlus;        

    [SerializeField]
    private UISprite m_spriteLock;        // ロック

    private bool m_isParty;

	private GameObject m_nullIcon;
	private GameObject m_nullEmpty;

	/// <summary>
	/// NEW badge; only CreateWithNewIcon assigns it.
	/// </summary>
	private GameObject m_goNew;

	//==============================================================
	/// <summary>
	/// ヒーロー単体のアイコンを作る
	/// </summary>
	public static UnitIconController	Create()
	{
        GameObject goLoad = WidgetUtil.Res.Instantiate("2D/Prefab/Unit/UnitHeroMiniIcon");
        UnitIconController unitIconController = goLoad.GetComponent<UnitIconController>();

        return unitIconController;
	}


    public static UnitIconController CreateWithNewIcon()
    {
        GameObject goLoad = WidgetUtil.Res.Instantiate("2D/Prefab/Unit/UnitHeroMiniIcon");

        // 各種タグの設定
        GameObject goNew = WidgetUtil.Res.Instantiate("2D/Prefab/Unit/NewIcon");
        goNew.name = "NewIcon";

        // アイコンに貼り付ける
        WidgetUtil.Set.Parent(goNew, goLoad, new Vector3(15, 72, -6));

        UnitIconController ctr = goLoad.GetComponent<UnitIconController>();

        ctr._goNew = goNew;

        return ctr;
    }

	//! ニューアイコン
	public GameObject _goNew { set { m_goNew = value; } }

	//=============================================================
	// override

	protected override void	Awake()
	{
		base.Awake();

		_EnableCallback = true;
		_EnableHoldCallback = true;

		UnitIconColorChange uiColor = GetComponent<UnitIconColorChange>();
		// Passing null excludes no widget, so every texture, sprite and label under the icon, the
		// lock and party marks included, is collected for tinting.
		uiColor.FindUIWidget(null);

		GameObject myGameObject = gameObject;
		m_nullEmpty = WidgetUtil.FindChild.GameObject( "null_empty", myGameObject );
		m_nullIcon = WidgetUtil.FindChild.GameObject( "null_icon", myGameObject );

		// Hides the empty-slot root until a display method chooses which root to show.
		m_nullEmpty.SetActive(false);
	}


	public override void SetPartyIcon(bool b)
	{
		m_spriteParty.cachedGameObject.SetActive(b);
	}


    public void UpdateIcon( long unitID, int unitMstID, string sortName, bool isForcePartySelect = false )
    {
        // Looks the unit up by its data id; if none is found, the null result makes Refresh show
        // an empty slot.
        UnitDataInfo gameHero = DataManager.user.GetUnitDataByDataId(unitID);

        Refresh(gameHero, sortName);
    }


	/*-------------------------------------------------------
	 * コアコード
	 *-----------------------------------------------------*/
    public override void Refresh(UnitDataInfo gameHero, string sortName = null)
    {
		// Null data sets the hero id to -1 and shows the default empty slot, which is Evo mode
		// with no label.
		if ( gameHero == null )
		{
			_HeroID = -1;
			RefreshEmpty();
			return;
		}

        _HeroID     = gameHero.unit_player_data_id;
        _HeroMstID  = gameHero.unit_player_mst_id;

		// Data whose data id is zero or less still records the ids above, then shows the Remove
		// empty slot.
		if( gameHero.unit_player_data_id <= 0 )
		{
			RefreshRemove();
			return;
		}

        bool isParty = UnitSceneUtil.IsInParty(gameHero.unit_player_data_id);
        SetParty(isParty);

		// 空じゃない
        PlayerMstUnit player_mst = DataManager.unit.GetPlayerUnit(gameHero.unit_player_mst_id);

        DebugUtils.Assert(player_mst != null, string.Format("PlayerMstUnit is null why? uniqueID={0}", _HeroID));

        // Hero-type masters get the full hero display; any other type is shown as an owned item
        // with its lock state.
        if (UnitSceneUtil.IsTypeHero(player_mst))
        {
            RefreshHero(gameHero, sortName);
        }
        else
        {
            // 所持アイテム表示
            RefreshItem(gameHero.unit_player_mst_id, UnitSceneUtil.IsLock(gameHero));
        }
    }

	// 英雄表示
    private void RefreshHero(UnitDataInfo pGameHero, string sortName, bool isForcePartySelect = false)
	{
		// アイコン表示
		ActivateIcon( true );

        // パーティ表示
        bool isParty = UnitSceneUtil.IsInParty(pGameHero.unit_player_data_id);
        // Setting the party mark here as well makes RefreshHero give a complete display even
        // though Refresh already set it.
        SetParty(isParty);

		// ロック表示
        bool isLock = UnitSceneUtil.IsLock(pGameHero);
		SetActiveLockIcon( isLock );

        SetTexture(pGameHero.unit_player_mst_id);

        PlayerMstUnit player_mst = DataManager.unit.GetPlayerUnit(pGameHero.unit_player_mst_id);

        // Rarity is set before the sort-text step at the end, because attack and HP sorts hide the
        // rarity sprite that SetRarity turns on.
        UnitMstInfo unit_info = player_mst.unit_info;

        // レアリティ
        SetRarity(player_mst.rarity);
        // 職業
        SetJob( unit_info.job );

        // Lv
        SetLv( pGameHero.level,  player_mst.GetMaxLv() );

        // 共有マーク, プラス, 裏
        SetShareAndPlusAndFlip( pGameHero, player_mst.is_ex );
        
        // めがね
        SetHappiness(pGameHero.happiness);

        // 文字システム
        RfreshGenericTextBySort( pGameHero, player_mst, sortName );
    }

    // 所持アイテム表示
    public void RefreshItem(int unitMstID, bool isLock = false)
    {
        ActivateIcon( true );

		SetActiveLockIcon( isLock );

        PlayerMstUnit item = DataManager.unit.GetPlayerUnit(unitMstID);

        // The level label is reused to show the material type name in place of a level.
        m_Level.cachedGameObject.SetActive(true);
        m_Level.text = GetMaterialName((eUnitMaterialType)item.type);

        SetTexture(unitMstID);
        SetJob(item.unit_info.job);
        SetRarity(item.rarity);

        // Clears each hero-only mark so an icon that earlier showed a hero does not keep them.
        DisableShareHeroMark();
        DisableParty();
        DisableGeneralText();
        DisablePlus();
        DisableEx();
        DisableHappiness();
    }

    public void RefreshRanking(int unitMstID,int level)
    {
        ActivateIcon(true);

        // ロックアイコンもなし
        PlayerMstUnit Ranking = DataManager.unit.GetPlayerUnit(unitMstID);

        m_Level.cachedGameObject.SetActive(true);
        // E.g. level 35 shows "Lv.35".
        m_Level.text = "Lv." + level.ToString();

        SetTexture(unitMstID);
        SetJob(Ranking.unit_info.job);
        SetRarity(Ranking.rarity);

        DisableShareHeroMark();
        DisableParty();
        DisableGeneralText();
        DisablePlus();
        DisableEx();
        DisableHappiness();

        SetActiveLockIcon(false);
    }


    /// <summary>
    /// アイコンの更新
    /// ロック状態を変動する
    /// </summary>

    public override void UpdateIcon()
    {
        // Re-reads the unit by the id stored by the last Refresh and changes only the lock mark,
        // so it follows the current lock state.
        UnitDataInfo pGameHero = DataManager.user.GetUnitDataByDataId(_HeroID);

        if (pGameHero != null)
        {
            bool isLock = UnitSceneUtil.IsLock(pGameHero);
            SetActiveLockIcon( isLock );
        }
        else    // ゲームデータからヒーローが除外されてる時もある
        {
            SetActiveLockIcon( false );
        }
    }


    /// <summary>
    /// ユニット合成の表示
    /// </summary>
    public void RefreshMergeEvent(int mstid)
    {
        ActivateIcon(true);

        SetActiveLockIcon(false);

        PlayerMstUnit player_mst = DataManager.unit.GetPlayerUnit(mstid);
        UnitMstInfo unit_info = player_mst.unit_info;

        SetTexture(mstid);

        // レアリティ
        SetRarity(player_mst.rarity);
        // 職業
        SetJob(unit_info.job);

        // Merge entries show no level, unlike the item, ranking and catalog displays.
        DisableLv();
        DisableParty();
        DisableGeneralText();
        DisableShareHeroMark();
        DisablePlus();
        DisableEx();
        DisableHappiness();
    }


    /// <summary>
    /// 図鑑
    /// </summary>
    public void RefreshCatalog(int mstid)
    {
        ActivateIcon(true);

        SetActiveLockIcon(false);

        // Catalog entries are not tied to an owned unit, so the data id is set to 0 and only the
        // master id is kept.
        _HeroID = 0;
        _HeroMstID = mstid;

        PlayerMstUnit player_mst = DataManager.unit.GetPlayerUnit(mstid);
        UnitMstInfo unit_info = player_mst.unit_info;

        SetTexture(mstid);

        // レアリティ
        SetRarity(player_mst.rarity);
        // 職業
        SetJob(unit_info.job);

        // Unit No表示
        m_Level.cachedGameObject.SetActive(true);
        // E.g. master id 1024 shows "No.1024".
        m_Level.text = string.Format("No.{0}", mstid);      // 図鑑No

        DisableParty();
        DisableGeneralText();
        DisableShareHeroMark();
        DisablePlus();
        DisableEx();
        DisableHappiness();
    }


    /// <summary>
    /// 空を表示する
    /// </summary>
    public void RefreshEmpty()
    {
        // The parameterless form uses Evo, which shows neither label text nor the plus sprite.
        RefreshEmpty( EmptyMode.Evo );
    }

    /// <summary>
    /// 空を表示する
    /// </summary>
    public void RefreshEmpty( EmptyMode e )
    {
        ActivateIcon(false);
		SetActiveLockIcon( false );

        // Evo falls through to Catalog; a value outside the four cases leaves the label and plus
        // sprite as they were.
        switch(e)
        {
		case EmptyMode.Remove:	m_labelEmptyMessage.text = "はずす"; m_spriteEmptyPlus.cachedGameObject.SetActive( false ); 	break;
		case EmptyMode.Merge:	m_labelEmptyMessage.text = "ユニット\n追加";	m_spriteEmptyPlus.cachedGameObject.SetActive( true ); 	break;
        case EmptyMode.Evo:
		case EmptyMode.Catalog:	m_labelEmptyMessage.text = null;											m_spriteEmptyPlus.cachedGameObject.SetActive( false ); 	break;
        }
    }

    public override void RefreshRemove()
    {
        RefreshEmpty( EmptyMode.Remove );
    }

    private void ActivateIcon(bool b)
    {
		// The empty root and the icon root are always set to opposite states.
		m_nullEmpty.SetActive( !b );
		m_nullIcon.SetActive( b );
    }


    public void SetActiveLockIcon( bool isActive )
    {
        m_spriteLock.gameObject.SetActive(isActive);
    }


    public void DisableParty()
    {
        SetParty(false);
    }

    // パーティ 表示
    public void SetParty(bool b)
    {
        m_spriteParty.gameObject.SetActive(b);
    }

    // NEW
    public void EnableNew( bool b )
    {

		// Icons made by Create have no badge, so the call has no effect on them.
		if( m_goNew != null )
		{
			m_goNew.SetActive( b );
		}
    }


    // レアリティ
    protected override void DisableRarity()
    {
        base.DisableRarity();
        m_spriteRarity.cachedGameObject.SetActive(false);
    }

    // レアリティ
    protected override void SetRarity( UnitRarity e )
    {
        base.SetRarity( e );
        m_spriteRarity.cachedGameObject.SetActive( true );
        // The sprite name is built from the enum member's name, e.g. a member named X gives
        // unit_reaicon_X.
        m_spriteRarity.spriteName = "unit_reaicon_" + e;
        m_spriteRarity.MakePixelPerfect();
        // Applied after MakePixelPerfect, so the 70% factor scales the size that call sets.
        m_spriteRarity.transform.localScale *= 0.7f;
    }

    public void DisableGeneralText()
    {
        m_labelGenericText.cachedGameObject.SetActive( false );
    }

    // 文字表示 
    private void SetGenericText( string sz )
    {
        m_labelGenericText.cachedGameObject.SetActive( true );
        m_labelGenericText.text = sz;
    }

	// ソートステータス表示
    private void RfreshGenericTextBySort( UnitDataInfo pGameHero, PlayerMstUnit playerMst, string sortName )
    {
        // Each assert is followed by a null check that returns early, so the text step is skipped
        // if the assert lets execution continue.
        DebugUtils.Assert(pGameHero != null, string.Format("UnitDataInfo is null name={0}", name));

        if (pGameHero == null)
        {
            return;
        }

        DebugUtils.Assert(playerMst != null, string.Format("PlayerMstUnit is null name={0}", name));

        if (playerMst == null)
        {
            return;
        }

		// Attack and HP sorts show the stat value in place of the rarity sprite, e.g. AttackHigh
		// with plused_attack 1200 shows "1200"; other names, null included, hide the text.
		switch ( sortName )
        {
        case "AttackHigh":
        case "AttackLow":
            SetGenericText(pGameHero.plused_attack.ToString());
            m_spriteRarity.cachedGameObject.SetActive( false );
            break;

        case "HPHigh":
        case "HPLow":
            SetGenericText(pGameHero.plused_hp.ToString());
            m_spriteRarity.cachedGameObject.SetActive( false );
            break;

        default:
            DisableGeneralText();
            break;
        }
    }

}
