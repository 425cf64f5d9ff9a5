/*
 * Adds a small hero icon's visuals to BaseHeroComponent: portrait texture, job badge and
 * background, level label, rarity frame, happiness gauge, and the plus, EX and share marks. Most
 * parts have a Set method where a negative value or false hides the part, plus a Disable wrapper
 * that passes that value. SetShareAndPlusAndFlip combines the marks: EX takes priority over plus,
 * and the flip animation runs only when the share mark appears together with plus or EX. Optional
 * sprites are null-checked so a prefab may omit them, but m_Texture, m_Level and m_animFlip are
 * used unchecked.
 */
using UnityEngine;

public class BaseMiniIconController : BaseHeroComponent
{

	/* const */
	private static readonly string[] s_BaseJobNameArr = { "dummy", "icon_low_bg_A", "icon_low_bg_B", "icon_low_bg_C", "icon_low_bg_D", "icon_low_bg_E" };

	const float kSharePlusFlipDuration = 1.5f;

	/* component */
	[SerializeField] protected UITexture m_Texture;
	[SerializeField] protected UISprite m_JobType;
	[SerializeField] public UILabel m_Level;
	[SerializeField] protected UISprite m_spriteFrameUp;
	[SerializeField] protected UISprite m_spriteFrameBtm;
	[SerializeField] protected UISprite m_spriteBase;
	[SerializeField] protected UISprite m_spritePlus;
	[SerializeField] protected UISprite m_spriteEx;
	[SerializeField] protected UISprite m_spriteShare;
	[SerializeField] protected HeroHappiness 	m_HeroHappinesss;
	[SerializeField] protected UnityEngine.Animation	m_animFlip;


	/// <summary>
	/// Looks up the HeroResourceController once and caches it, querying again while the cached
	/// value is still null.
	/// </summary>
	HeroResourceController cachedHeroResCtr{
		get{
			if( m_HeroResCtr == null ) {
				m_HeroResCtr = GetComponent<HeroResourceController>();
			}
			return m_HeroResCtr;
		}
	}
	HeroResourceController m_HeroResCtr;

	protected virtual void Awake()
	{
	}

	protected void SetDummyTexture()
	{
		SetTexture( -1 );
	}

	/// <summary>
	/// IDs of 1 or more load that hero's icon through the resource controller; 0 or a negative ID
	/// only disables the texture, as SetDummyTexture does with -1.
	/// </summary>
	protected void SetTexture( int mstid )
	{
		if( mstid >= 1 ) {
			HeroResourceController resCtr = cachedHeroResCtr;
			if( resCtr != null ) {
				resCtr.LoadAndSetTexture( mstid, m_Texture, HeroResourceController.TexType.Icon );
			} else {
				Debug.LogWarning( "ResCtr is null" );
			}
		} else {
			m_Texture.enabled = false;
		}
	}

	public void DisableLv()
	{
		SetLv( -1, 0 );
	}
	/// <summary>
	/// A level equal to maxLv shows "Lv.MAX" (lv 50, maxLv 50), otherwise the number (lv 12 gives
	/// "Lv.12"); a negative level hides the label, as in DisableLv.
	/// </summary>
	protected void SetLv( int lv, int maxLv )
	{
		if( lv >= 0 ) {
			m_Level.cachedGameObject.SetActive( true );
			if( lv == maxLv ) {
				m_Level.text = "Lv.MAX";
			} else {
				m_Level.text = "Lv." + lv.ToString();
			}
		} else {
			m_Level.cachedGameObject.SetActive( false );
		}
	}

	protected void DisableJob()
	{
		SetJob( -1 );
	}

	protected void SetJob( int id )
	{
		if( m_JobType == null ) {
			return;
		}

		// A non-negative id is cast to eUnitJob for the badge and also indexes s_BaseJobNameArr
		// when a background sprite exists.
		if( id >= 0 ) {
		
			m_JobType.cachedGameObject.SetActive( true );

			eUnitJob e = (eUnitJob)id;
			m_JobType.spriteName = UnitSceneUtil.GetUnitJobIconName( e );
			m_JobType.MakePixelPerfect();

			if( m_spriteBase != null ) {
				m_spriteBase.spriteName = s_BaseJobNameArr[id];
			}

		} else {
			m_JobType.cachedGameObject.SetActive( false );
		}
	}

	protected virtual void DisableRarity()
	{
		SetRarity( UnitRarity.N );
	}
	protected void SetRarityDefault()
	{
		SetRarity( UnitRarity.N );
	}
	protected void SetRarity( int id )
	{
		// Negative ids are clamped to 0 before the cast, so -1 becomes (UnitRarity)0.
		UnitRarity rarity = (UnitRarity)((id >= 0) ? id : 0);
		SetRarity( rarity );
	}
	protected virtual void SetRarity( UnitRarity e )
	{

		// Both frame halves share one rarity name, for example "icon_frame_up_" and
		// "icon_frame_low_" followed by the same suffix.
		var rarityName = UnitSceneUtil.getFrameRarityName( e );

		if( m_spriteFrameUp != null ) {
			m_spriteFrameUp.spriteName = "icon_frame_up_" + rarityName;
		}
		if( m_spriteFrameBtm != null ) {
			m_spriteFrameBtm.spriteName = "icon_frame_low_" + rarityName;
		}
	}


	public void DisableHappiness()
	{
		SetHappiness( -1 );
	}

	/// <summary>
	/// Zero is a visible value; only negatives hide the gauge.
	/// </summary>
	public void SetHappiness( int happiness )
	{

		if( m_HeroHappinesss != null ) {
			if( happiness >= 0 ) {
				m_HeroHappinesss.gameObject.SetActive( true );
				m_HeroHappinesss.SetValue( happiness );
			} else {
				m_HeroHappinesss.gameObject.SetActive( false );
			}
		}
	}


	/// <summary>
	/// With is_ex of 1, EX is shown and plus stays off without consulting IsPlus, so a share hero
	/// then flips between share and EX. With is_ex of 0, plus comes from the hero data, and a share
	/// hero flips only if it is also plus.
	/// </summary>
	protected void SetShareAndPlusAndFlip( UnitDataInfo pGameHero, int is_ex )
	{
		bool bShareHero = UnitSceneUtil.IsShareHero( pGameHero );
		bool bPlusHero = false;

		if( is_ex > 0 )
		{
			SetEx( true );
		}
		else
		{
			SetEx( false );

			bPlusHero = IsPlusHero( pGameHero );
		}

		SetShareHeroMark( bShareHero );
		SetPlus( bPlusHero );

		if( bShareHero ) {
			if( bPlusHero || is_ex > 0 ) {
				SetFlipBetweenShareAndPlus( true );
			} else {
				SetFlipBetweenShareAndPlus( false );
			}
		} else {
			SetFlipBetweenShareAndPlus( false );
		}
	}


	/// <summary>
	/// Turning the flip off only disables the Animation component; it is not rewound.
	/// </summary>
	public void SetFlipBetweenShareAndPlus( bool b )
	{
		m_animFlip.enabled = b;
		if( b ) {
			m_animFlip.Play();
		}
	}

	public void DisableShareHeroMark()
	{
		SetShareHeroMark( false );
	}
	/// <summary>
	/// Full alpha is restored each time the mark is shown, whatever value it was left at; the same
	/// holds for the plus and EX marks.
	/// </summary>
	public void SetShareHeroMark( bool b_visible )
	{
		if( m_spriteShare != null ) {

			m_spriteShare.cachedGameObject.SetActive( b_visible );
			if( b_visible ) {
				m_spriteShare.alpha = 1f;
			}
		}
	}


	//  +.
	public void DisablePlus()
	{
		SetPlus( false );
	}
	bool IsPlusHero( UnitDataInfo pGameHero ) {
		return pGameHero.IsPlus();
	}

	protected void SetPlus( UnitDataInfo pGameHero )
	{
		SetPlus( IsPlusHero( pGameHero ) );
	}

	/// <summary>
	/// Any positive value shows the plus mark; zero or less hides it.
	/// </summary>
	public void SetPlus( int value )
	{
		SetPlus( value > 0 );
	}

	public void SetPlus( bool b )
	{
		if( m_spritePlus != null ) {

			m_spritePlus.cachedGameObject.SetActive( b );
			if( b ) {
				m_spritePlus.alpha = 1f;
			}
		}
	}

	//  EX.
	public void DisableEx()
	{
		SetEx( false );
	}
	public void SetEx( bool b )
	{
		if( m_spriteEx != null ) {

			m_spriteEx.cachedGameObject.SetActive( b );
			if( b ) {
				m_spriteEx.alpha = 1f;
			}
		}
	}
}
