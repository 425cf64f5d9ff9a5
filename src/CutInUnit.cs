/*
 * Builds and runs one battle cut-in for a unit event. Initialize fills either the unit layout
 * (portrait, rarity frame and stars, job icon, combo count, direction arrow) or, for GoalAttacked,
 * a separate icon layout, and then calls setInfoType to choose the animation clip and texts. Play
 * starts that clip. Update waits at least half a second of battle time, then asks the interface
 * manager for the next cut-in and destroys this one once the clip has ended or IsNextCutIn returns
 * true.
 */
using UnityEngine;

public class CutInUnit : MonoBehaviour
{
	public UISprite sprBgRarity;
	public UISprite[] sprTitleType;		//見出し
	public UISprite sprBgType;
	public UILabel lbPlayerName;		//プレイヤー名
	public UISprite sprUnitType;		//タイプ
	public UILabel[] lbText;			//メッセージ本文
	public GameObject objDead;			//消滅旗
	//ここからユニット個別表示群
	public UITexture texUnitIconMain;		//大きなユニット画像
	public UISprite sprUnitRarity;			//レアリティ枠
	public UISprite sprCmnRarity;
	public GameObject[] objRarityStar;
	public GameObject objCombo;
	public CutInDirection objDirection;

	Animation myAnim;
	string motName;
	float counter;

	string unit_name;
	string skill_name;

    public GameObject goRootUnit;
    public GameObject goRootPanelFrame;
    public GameObject goRootRaretyStar;

    public GameObject goRootHermes;
    public UISprite sprHermes_Bg;
    public UITexture texHermesIcon;
	
	void Awake()
	{
		myAnim = GetComponent<Animation>();
		counter = 0.0f;
	}
	
	/// <summary>
	/// toUnit, when given, decides which flag the arrow points at. combo above zero adds a combo
	/// counter. sleep leaves the object inactive until Play is called.
	/// </summary>
	public void Initialize( InterfaceManager.eAutoComment type, UnitController unit, UnitController toUnit, int combo, bool sleep )
	{
		// The user's room_user_data_no tints both the background and the direction arrow.
		UserStatus us = PlayerManager.Get().GetUserData( unit.parameter.userId );
		PlayerMstUnit unitdata = DataManager.unit.GetPlayerUnit( unit.parameter.unitId );	//プレイヤーガチャから取る

		if( type != InterfaceManager.eAutoComment.GoalAttacked )
		{
			/// ノーマル表示
			if( goRootUnit != null ) {
				goRootUnit.SetActive( true );
			}
			if( goRootPanelFrame != null ) {
				goRootPanelFrame.SetActive( true );
			}
			if( goRootRaretyStar != null ) {
				goRootRaretyStar.SetActive( true );
			}
			if( goRootHermes != null ) {
				goRootHermes.SetActive( false );
			}
			
			//ヒーロー画像セット
			ResourceData data = Singleton<ResourceManager>.GetInstance().LoadAssetbundle( unitdata.GetImageIconName(), null, eResourceTag.None, true);
			texUnitIconMain.mainTexture = (Texture)data.m_data;
			//色
			sprBgRarity.color = BattleDefine.GetUserColor( eUserColorType.Default, us.userInfo.room_user_data_no );
			//ユニット情報表示
			setUnitInfo( unitdata );
			//スキル名称取得
			skill_name = string.Empty;

			if (unit.parameter.atvSkillInfo != null) {
				skill_name = unit.parameter.atvSkillInfo.name;
			}

			//コンボ表示
			if( combo > 0 )
			{
				//コンボ数だけ数字パーツを生成する
				GameObject parts = NGUITools.AddChild( objCombo, Resources.Load("2D/Battle/Prefab/BattleStatusCombo") as GameObject );
				StatusCombo sccombo = parts.GetComponent<StatusCombo>();
				sccombo.Initialize( combo, 60, true );
			}
			//内容セット
			setInfoType( type );

			//向き取得
			FlagController flag = (toUnit != null) ? toUnit.curFlag : unit.curFlag;
			//方向矢印
			setDirection( flag, us.userInfo.room_user_data_no );
		}
		/// 味方本拠点が落とされた
		else
		{
			/// ゴール表示
			if( goRootUnit != null ) {
				goRootUnit.SetActive( false );
			}
			if( goRootPanelFrame != null ) {
				goRootPanelFrame.SetActive( false );
			}
			if( goRootRaretyStar != null ) {
				goRootRaretyStar.SetActive( false );
			}

			if( goRootHermes != null ) {
				goRootHermes.SetActive( true );
			}

			if( texHermesIcon != null ) {
				texHermesIcon.mainTexture = Resources.Load( "2D/Texture/hermes" ) as Texture;
			}
			
			//内容セット
			setInfoType( type );

			//方向矢印は非表示
			if( objDirection != null ) {
				objDirection.gameObject.SetActive( false );
			}
		}
		//表示
		if( sleep ){
			gameObject.SetActive(false);			
		}else{
			Play();
		}
	}
	
	public void Play()
	{
		gameObject.SetActive(true);

		myAnim.Play(motName);
		myAnim.Sample();
		// counter keeps the cut-in on screen for at least 0.5 seconds of battle delta time before
		// Update checks whether to end it.
		counter = 0.5f;
	}
	
	void Update()
	{
		counter -= BattleManager.Get().GetDeltaTime();
		if( counter <= 0.0f )
		{
			// NextCutIn is called before this object is destroyed.
			if( !myAnim.isPlaying || InterfaceManager.Get().IsNextCutIn() )
			{
				InterfaceManager.Get().NextCutIn();
				Destroy(gameObject);
			}
		}
	}

	//セット処理
	void setUnitInfo( PlayerMstUnit unit )
	{
		ResourceData data = Singleton<ResourceManager>.GetInstance().LoadAssetbundle( unit.GetImageIconName(), null, eResourceTag.None, true );
		texUnitIconMain.mainTexture = (Texture)data.m_data;

		//ユニット名前
		unit_name = unit.unit_info.name;
		//レアリティ枠
		int starCount = 0;

        // Computer units get the N frame, no extra rarity frame and zero stars. Player units use
        // their own rarity and show the extra frame only from rarity value 40 upward.
        if (unit.IsComUnit())
        {
            sprCmnRarity.spriteName = UnitSceneUtil.getIconRarityFrameName(UnitRarity.N);
            sprUnitRarity.gameObject.SetActive(false);
        }
        else
        {
            sprCmnRarity.spriteName = UnitSceneUtil.getIconRarityFrameName((UnitRarity)unit.rarity);

            if (unit.rarity >= 40) {
                sprUnitRarity.gameObject.SetActive( true );
                sprUnitRarity.spriteName = UnitSceneUtil.getIconRarityFrameName((UnitRarity) unit.rarity);
            } else {
                sprUnitRarity.gameObject.SetActive( false );
            }

            starCount = UnitSceneUtil.GetUnitRarityStarNum((UnitRarity) unit.rarity);
		}

		// Stars from starCount up to index 6 are hidden, so objRarityStar needs seven entries. For
		// example, starCount 3 hides indices 3 to 6.
		for (int i = starCount; i < 7; ++i)
		{
			objRarityStar[i].SetActive(false);
		}
		//タイプ種別
		sprUnitType.spriteName = UnitSceneUtil.GetUnitJobIconName( (eUnitJob)unit.unit_info.job );
	}
	
	void setInfoType( InterfaceManager.eAutoComment type )
	{
		// Each case sets motName, which Play uses. An unlisted type leaves motName and the texts
		// unchanged.
		switch (type) {
		case InterfaceManager.eAutoComment.CreatePlayer:
			//モーション名称
			motName = "BattleCutInUnit02";
			//背景画像
			sprBgType.spriteName = "info_panel_grada_01";
			foreach( var sp in sprTitleType ) sp.spriteName = "battle_text_04";
			sprUnitType.enabled = true;
			//プレイヤー名(本文)
			lbText[0].text = unit_name+"!";
			//プレイヤー名
			lbText[1].text = string.Empty;
			objDead.SetActive(false);
			break;
		case InterfaceManager.eAutoComment.Skill:
			//モーション名称
			motName = "BattleCutInUnit01";
			//背景画像
			sprBgType.spriteName = "info_panel_grada_03";
			foreach( var sp in sprTitleType ) sp.spriteName = "battle_text_02";			//スキル発動
			//スキル名(本文)
			lbText[0].text = skill_name;
			//プレイヤー名
			lbText[1].text = string.Empty;
			objDead.SetActive(false);
			break;
		case InterfaceManager.eAutoComment.SkillTo:
			//モーション名称
			motName = "BattleCutInUnit01";
			//背景画像
			sprBgType.spriteName = "info_panel_grada_02";
			foreach( var sp in sprTitleType ) sp.spriteName = "battle_text_03";			//発動
			//スキル名(本文)
			lbText[0].text = skill_name;
			objDead.SetActive(false);
			break;
		case InterfaceManager.eAutoComment.Dead:
			//モーション名称
			motName = "BattleCutInUnit03";
			//背景画像
			sprBgType.spriteName = "info_panel_grada_01";
			foreach( var sp in sprTitleType ) sp.spriteName = "battle_text_05";			//消滅した旗
			//(本文)
			lbText[0].text = unit_name + "!";
			//プレイヤー名
			lbText[1].text = string.Empty;
			objDead.SetActive(true);
			break;
		case InterfaceManager.eAutoComment.GoalAttacked:
			//モーション名称
			motName = "BattleCutInUnit05";
			//ユニット名無し
			lbText[0].text = string.Empty;
			lbText[1].text = string.Empty;
			objDead.SetActive(false);
			break;
		default:
			break;
		}

		// After the sprite names change, the title and background sprites are resized to their new
		// images' native size.
		foreach( var sp in sprTitleType ){
			sp.MakePixelPerfect();
		}
		sprBgType.MakePixelPerfect();
	}

	void setDirection( FlagController flag, int no = 0 )
	{
		// The flag sets the arrow direction and no sets its tint.
		objDirection.Initialize( flag, no );
	}
}
