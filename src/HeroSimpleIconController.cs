/*
 * Shows one hero on a simple icon prefab: texture, job and rarity, plus happiness, level and share
 * or plus marks when game data is given. Data comes in as a data id, a UnitDataInfo or an
 * ItemInfo. Each path looks up the master unit and falls back to RefreshEmpty, a dummy texture
 * with every mark hidden, when the input or master data is missing. The master-only Refresh hides
 * the marks it cannot fill, so the richer paths set them after calling it.
 */
using UnityEngine;

public class HeroSimpleIconController : BaseMiniIconController
{
	[SerializeField] GameObject m_goNew;


	public static HeroSimpleIconController Create()
	{
		var cRes = WidgetUtil.Res.Instantiate( "2D/Prefab/Unit/HeroSimpleIcon" );
		var cCtr = cRes.GetComponent<HeroSimpleIconController>();
		return cCtr;
	}

	private void Awake()
	{
		// The new badge starts hidden until EnableNew turns it on.
		m_goNew.SetActive( false );
	}

	public void Refresh( long unitID )
	{
		// Set before the lookup; if no data is found, RefreshByGameData resets it to -1.
		_HeroID = unitID;
		var unitData = DataManager.user.GetUnitDataByDataId( unitID );
		RefreshByGameData( unitData );
	}

	public void RefreshByGameData( UnitDataInfo gameHero )
	{
		if ( gameHero == null )
		{
			_HeroID = -1;
			RefreshEmpty();
			return;
		}

		// マスタデータ
		var mstHero = DataManager.unit.GetPlayerUnit( gameHero.unit_player_mst_id );
		DebugUtils.Assert( mstHero != null, string.Format( "PlayerMstUnit is null uniqueID={0}", _HeroID ) );
		if( mstHero == null )
		{
			RefreshEmpty();
			return;
		}

		// Only master type 0 gets happiness, level and share or plus marks; other types show
		// master data alone.
		if( mstHero.type == 0 )
		{
			Refresh( mstHero );
			SetHappiness( gameHero.happiness );
			SetLv( gameHero.level, mstHero.GetMaxLv() );
			SetShareAndPlusAndFlip( gameHero, mstHero.is_ex );
	
		}
		else
		{
			Refresh( mstHero );
		}

	}

	/// <summary>
	/// Leaves plus, ex, share and happiness hidden; callers holding game data set them again after
	/// this call.
	/// </summary>
	public void Refresh( PlayerMstUnit mstHero )
	{
		if( mstHero == null )
		{
			_HeroID = -1;
			RefreshEmpty();
			return;
		}

		SetTexture( mstHero.unit_player_mst_id );
		SetJob( mstHero.unit_info.job );
		SetRarity( mstHero.rarity );

		// 入ってくるデータで判断します
		// ゲームデータの場合、ちゃんとプラス数値が入ってくるからね
		DisablePlus();
		DisableEx();
		DisableShareHeroMark();
		DisableHappiness();
	}
	
   
    public void RefreshByItemInfo(ItemInfo pItemInfo) 
    {
        DebugUtils.Assert(pItemInfo != null, "ItemInfo is null why?");
            
        if (pItemInfo == null)
        {
            _HeroID = -1; RefreshEmpty();
            return;
        }

        PlayerMstUnit hero = DataManager.unit.GetPlayerUnit(pItemInfo.value);
        DebugUtils.Assert(hero != null, string.Format("PlayerMstUnit is null ItemInfo.value={0}", pItemInfo.value));

        if (hero == null)
        {
            _HeroID = -1;
            RefreshEmpty();
            return;
        }

        Refresh(hero);
        // The plus value comes from comp_plus, with the share and plus flip turned off.
        SetFlipBetweenShareAndPlus(false);
        SetPlus(pItemInfo.comp_plus);
    }

	private void RefreshEmpty()
	{
		SetDummyTexture();
		DisableJob();
		DisableLv();
		DisablePlus();
		DisableEx();
		DisableRarity();
		DisableShareHeroMark();
		DisableHappiness();
	}

	// New
	public void EnableNew( bool b )
	{
		if( m_goNew != null ) m_goNew.SetActive( b );
	}


	/// <summary>
	/// Multiplies the current scale, so repeated calls compound: 0.5 applied twice gives 0.25.
	/// </summary>
	public void SetScaleIcon( float scale )
	{
		m_JobType.cachedTransform.localScale		*= scale;
		m_spriteFrameUp.cachedTransform.localScale	*= scale;
		m_Texture.cachedTransform.localScale		*= scale;
	}

	public void SetCollider( bool bEnable )
	{
		var cBox = GetComponent<BoxCollider>();
		if ( cBox )
		{
			cBox.enabled = bEnable;
		}
	}
}
