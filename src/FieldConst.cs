/*
 * Holds shared constants for the field screens (sprite and atlas names, prefab paths, UI strings,
 * flick bounds and colors) and two static tables that place area artwork, buttons and ships on the
 * map. Callers read area layout through GetAreaParts and GetAreaPartsNum. These first redirect the
 * tutorial world to the first world, then look up m_area_table by field id; the special-area
 * getters index m_sp_area_table directly. GetShipRotation builds on GetAreaParts and compares the
 * ship waiting positions of the current and next area to choose a heading in radians. Both tables
 * are filled once at type initialization, and nothing in this class changes them afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//グローバルに参照できる定数
public class FieldConst : MonoBehaviour
{
	//報酬コンプリートアイコン関連
	public const string NotGetRewardAtlasName = "comp_icon_question";
    /// <summary>
    /// The three not-yet-obtained reward sprites follow a numbered pattern: 1 for bronze, 2 for
    /// silver and 3 for gold.
    /// </summary>
    public const string RewardNotGetBronze = "comp_icon1";
    public const string RewardNotGetSilver = "comp_icon2";
    public const string RewardNotGetGold = "comp_icon3";

    //ステージリスト関連
    public const string SoloStageBGSpriteName = "stage_solo_bg";
    /// <summary>
    /// Solo and multi stages each get a background and an icon sprite, while limited stages have
    /// only a background name here.
    /// </summary>
    public const string MultiStageBGSpriteName = "stage_multi_bg";
	public const string LimitStageBGSpriteName = "stage_type_bg";
    public const string SoloStageIconSpriteName = "icon_solo";
    public const string MultiStageIconSpriteName = "icon_multi";
	public const float StageListPositionUnderY = 560.0f;
	public const float StageListScale = 210.0f;

	//初期状態で空いているエリア
	public const int DefaultOpenSoloArea1 = 100;		//ソロプレイエリア１
	public const int DefaultOpenMultiArea1 = 110;		//マルチプレイエリア１

    //シーン移行に待たすフレーム数
    public const float SceneWaitTime = 0.5f;

    //ページャーのアイコン表示に必要な情報
    public const float PagerIconDefaultPos = -50.0f;
    public const float PagerIconSpace = 25.0f;

    //エリア決定フリック制限数値
    public const float DeckFlickXBgn = 0.1f;
    /// <summary>
    /// Each Bgn/End pair is a lower and upper bound, X from 0.1 to 0.9 and Y from 0.45 to 0.6. The
    /// right and left move thresholds mirror each other at plus and minus 0.1.
    /// </summary>
    public const float DeckFlickXEnd = 0.9f;
    public const float DeckFlickYBgn = 0.45f;
    public const float DeckFlickYEnd = 0.6f;
    public const float DeckFlickMoveRight = 0.1f;
    public const float DeckFlickMoveLeft = -0.1f;

    //TOPバナーフリック制限数値
    public const float TopBannerFlickXBgn = 0.098f;
    /// <summary>
    /// The top banner bounds are narrower than the deck bounds (X 0.098 to 0.585, Y 0.194 to
    /// 0.298), but they use the same plus and minus 0.1 move thresholds.
    /// </summary>
    public const float TopBannerFlickXEnd = 0.585f;
    public const float TopBannerFlickYBgn = 0.194f;
    public const float TopBannerFlickYEnd = 0.298f;
    public const float TopBannerFlickMoveRight = 0.1f;
    public const float TopBannerFlickMoveLeft = -0.1f;

    /// <summary>
    /// Because this is a const, its value is inlined wherever it is read, so changing it needs a
    /// rebuild of every assembly that uses it.
    /// </summary>
    public const bool IsChangeTopBanner = true;
    public const float TopBannerChangeTime = 5.0f;
    /// <summary>
    /// The right and left move distances are both 340 with opposite signs, so a rightward move
    /// shifts by -340 and a leftward one by +340.
    /// </summary>
    public const float TopBannerRightMoveDist = -340.0f;
    public const float TopBannerLeftMoveDist = 340.0f;

    //キャンペーン関連
    public const string CampaignMoney = "ギル獲得量";
    /// <summary>
    /// Each campaign label has a matching image name further down, in the same order: money, orb,
    /// treasure, stamina and rank experience.
    /// </summary>
    public const string CampaignOrb = "+ヒーロードロップ率";
    public const string CampaignTreasure = "宝箱ドロップ率";
    public const string CampaignStamina = "消費スタミナ";
    public const string CampaignRankExp = "ランク経験値";
    /// <summary>
    /// The four rate types pair by suffix with CampaignAreaRateImgType_1 to _4, so type 3, the text
    /// "1/2", goes with "campaign_num_1-2".
    /// </summary>
    public const string CampaignAreaRateType_1 = "1.5倍";
    public const string CampaignAreaRateType_2 = "2倍";
    public const string CampaignAreaRateType_3 = "1/2";
    public const string CampaignAreaRateType_4 = "1/3";
    public const string CampaignImgMoney = "campaign_gil";
    public const string CampaignImgOrb = "campaign_plus";
    public const string CampaignImgTreasure = "campaign_treasure";
    public const string CampaignImgStamina = "campaign_stamina";
    public const string CampaignImgRankExp = "campaign_rankexp";
    public const string CampaignAreaRateImgType_1 = "campaign_num_1_5";
    public const string CampaignAreaRateImgType_2 = "campaign_num_2";
    public const string CampaignAreaRateImgType_3 = "campaign_num_1-2";
    public const string CampaignAreaRateImgType_4 = "campaign_num_1-3";

    //マッチング関連
    public const string MatchingNone = "プレイヤーを探しています...";
    public const string MatchingSuccess = "プレイヤーが見つかりました...";
    public const string MakeLobbyDefaultPass = "000";
    public const int RandomHardLevel = 10;

    //職業名
    public const string JobNameWarrior = "戦士";
    /// <summary>
    /// The five job names are in the same order as the treasure hero icon names, whose suffixes run
    /// 01 to 05 from warrior to healer.
    /// </summary>
    public const string JobNameKnight = "騎士";
    public const string JobNameArcher = "狩人";
    public const string JobNameWizard = "魔法使い";
    public const string JobNameHealer = "僧侶";

    //ランキング関連
    public const string RankingRecieving = "ランキングデータ取得中...";
    /// <summary>
    /// The embedded \n splits the no-ranking message into two lines.
    /// </summary>
    public const string RankingNone = "まだこのステージのランキングはありません。\nランキング上位を目指して、ハイスコアを目指しましょう！";

    //プレハブパス
    public const string TopDispPrefabPath = "2D/Prefab/FieldTop/FieldTopDispInfo";
    /// <summary>
    /// Prefab paths have no file extension and are grouped by folder under 2D/Prefab, one group per
    /// screen: top, area, special area, stage, ranking and tutorial.
    /// </summary>
    public const string TopBannerPrefabPath = "2D/Prefab/FieldTop/FieldTopBanner";
    public const string TopLobbyPopPrefabPath = "2D/Prefab/FieldTop/LobbyPopup";
    public const string TopBattleModePopPrefabPath = "2D/Prefab/FieldTop/BattleModePopupInfo";
    public const string AreaDispPrefabPath = "2D/Prefab/FieldArea/FieldAreaDispInfo";
    /// <summary>
    /// SPAreaDispPrefabPath and SpAreaDispPrefabPath differ only in letter case and point to
    /// different folders, so the exact spelling decides which prefab is used.
    /// </summary>
    public const string SPAreaDispPrefabPath = "2D/Prefab/FieldArea/FieldSPAreaDispInfo";
    public const string AreaBtnPrefabPath = "2D/Prefab/FieldArea/AreaBtn";
    public const string AreaPanelPrefabPath = "2D/Prefab/FieldArea/AreaPanel";
    public const string AreaCampaignPrefabPath = "2D/Prefab/FieldArea/CampaignIcon";
    public const string SpAreaDispPrefabPath = "2D/Prefab/FieldSpArea/FieldSpAreaDispInfo";
    public const string SpAreaBannerPath = "2D/Prefab/FieldSpArea/AreaBannerInfo";
    public const string StageDispPrefabPath = "2D/Prefab/FieldStage/FieldStageDispInfo";
    public const string StageModeBtnPrefabPath = "2D/Prefab/FieldStage/ModeBtn";
    public const string StageModePopPrefabPath = "2D/Prefab/FieldStage/ModePopUp";
    public const string StageQuestInfoPrefabPath = "2D/Prefab/FieldStage/QuestBattleInfo_new";
    public const string StageRewardCompItemPrefabPath = "2D/Prefab/FieldStage/RewardCompItem";
    public const string StageRewardCompPopupPrefabPath = "2D/Prefab/FieldStage/RewardCompPopup";
    public const string StageSharePopPrefabPath = "2D/Prefab/FieldStage/ShareHeroSelectDialog";
    public const string StageDetailPopPrefabPath = "2D/Prefab/FieldStage/StageDetailPopup";
    public const string StageRewardItemPrefabPath = "2D/Prefab/FieldStage/StageRewardItem";
    public const string RankingPopPrefabPath = "2D/Prefab/Ranking/FieldRankingPopUp";
    public const string TimeScorePopPrefabPath = "2D/Prefab/Ranking/TimeScorePopUp";
    public const string RankingFriendPopPrefabPath = "2D/Prefab/Ranking/FriendRankingPopUp";
    public const string StageRankingPrefabPath = "2D/Prefab/Ranking/FieldRankingListInfo";
    public const string TimeScoreListPrefabPath = "2D/Prefab/Ranking/TimeScoreListInfo";
    public const string TutoAreaBtnPrefabPath = "2D/Prefab/Tutorial/TutorialAreaBtn";
    public const string TutoAreaEnterBtnPrefabPath = "2D/Prefab/Tutorial/TutorialAreaEnterBtn";
    public const string TutoItemSpritePrefabPath = "2D/Prefab/Tutorial/Tutorial_Drama";
    public const string TutoNamePopPrefabPath = "2D/Prefab/Tutorial/NameEntryPopup";
    public const string TutoSPAreaEnterBtnPrefabPath = "2D/Prefab/Tutorial/TutorialSpAreaEnterBtn";
    public const string TutoSPFieldBtnPrefabPath = "2D/Prefab/Tutorial/TutorialSpFieldBtn";
    public const string TutoSoloStartBtnPrefabPath = "2D/Prefab/Tutorial/TutorialStartButtonSolo";
    public const string TutoSoloAreaEnterBtnPrefabPath = "2D/Prefab/Tutorial/TutorialSoloAreaEnterBtn";
    public const string MatchingStopDescriptionPrefabPath = "2D/Prefab/FieldTop/MatchingStopDescriptionInfo";
    public const string TreasureQuestTicketPrefabPath = "2D/Prefab/FieldStage/TreasureQuestTicketInfo";
    public const string TreasureTicketItemPrefabPath = "2D/Prefab/FieldStage/TreasureExTicketItemInfo";
    public const string TreasureQuestBannerPrefabPath = "2D/Prefab/FieldStage/TreasureQuestBannerInfo";
    public const string TreasureQuestPrefabPath = "2D/Prefab/FieldSPArea/TreasureQuestInfo";
    public const string TreasureQuestPopPrefabPath = "2D/Prefab/FieldSPArea/TreasureQuestPopUpInfo";

    //フィールドTOPボタン画像名
    public const string FieldTopNormalBtnName = "Image/area_top_normal3";
    /// <summary>
    /// These button image names start with "Image/" rather than the 2D/Prefab root used by the
    /// prefab paths.
    /// </summary>
    public const string FieldTopSpecialBtnName = "Image/area_top_special3";
    public const string FieldTopLobbyBtnName = "Image/area_top_lobby";

    //トレジャーヒーローアイコン名
    public const string TreasureHeroWarriorString = "th_stone_icon_01";
    public const string TreasureHeroKnightString = "th_stone_icon_02";
    public const string TreasureHeroArcherString = "th_stone_icon_03";
    public const string TreasureHeroWizardString = "th_stone_icon_04";
    public const string TreasureHeroHealerString = "th_stone_icon_05";

    //EXチケット最大数
    public const int ExTicketMaxNum = 3;

    //エリアパーツ情報テーブル
    private static Dictionary<int, AreaParts[]> m_area_table = new Dictionary<int, AreaParts[]>()
    {
        {101, new AreaParts[]
         {
             new AreaParts()
             {
                 // Each array index is the area position id that GetAreaParts and GetShipRotation
                 // take. The texture z runs from -8 to -1 across the entries, giving each piece
                 // its own depth. As the textures climb in y (-320 up to 410), the ship scale
                 // shrinks from 9 to 6. The last entry is the background: it sets m_is_bg, zeroes
                 // its button and mist positions, and gives no ship or stage-texture values.
                 m_texture_name = "2D/Texture/Field/wolrd_01_area_01",
                 m_texture_scale = new Vector3( 640f, 401f, 1f ),
                 m_texture_pos = new Vector3( 0f, -320f, -8f ),
                 m_button_pos = new Vector3( 80f, 10f, -3f ),
                 m_mist_effect_pos = new Vector3( 0f, -10f, -569.00f ),
                 m_ship_wait_pos = new Vector3( 60f, -270f, 1f ),
                 m_ship_scale = new Vector3( 9f, 9f, 9f ),
                 m_stage_texture_color = new Color( 0.27f, 0.27f, 0.27f, 255f ),
                 m_stage_texture_scale = new Vector3( 2050f, 1300f, 0f ),
                 m_stage_texture_pos = new Vector3( -440f, 160f, 0f ),
             },
             new AreaParts()
             {
                 m_texture_name = "2D/Texture/Field/wolrd_01_area_02",
                 m_texture_scale = new Vector3( 433f, 499f, 1f ),
                 m_texture_pos = new Vector3( -105f, -200f, -7f ),
                 m_button_pos = new Vector3( -70f, -25f, -3f ),
                 m_mist_effect_pos = new Vector3( -100f, -5f, -569.00f ),
                 m_ship_wait_pos = new Vector3( -200f, -190f, 1f ),
                 m_ship_scale = new Vector3( 8.5f, 8.5f, 8.5f ),
                 m_stage_texture_color = new Color( 0.27f, 0.27f, 0.27f, 255f ),
                 m_stage_texture_scale = new Vector3( 1500f, 1548f, 0f ),
                 m_stage_texture_pos = new Vector3( 340f, 20f, 0f ),
             },
             new AreaParts()
             {
                 m_texture_name = "2D/Texture/Field/wolrd_01_area_03",
                 m_texture_scale = new Vector3( 462f, 416f, 1f ),
                 m_texture_pos = new Vector3( 90f, -150f, -6f ),
                 m_button_pos = new Vector3( 40f, 10f, -3f ),
                 m_mist_effect_pos = new Vector3( 80f, 50f, -569.00f ),
                 m_ship_wait_pos = new Vector3( 100f, -100f, 1f ),
                 m_ship_scale = new Vector3( 8f, 8f, 8f ),
                 m_stage_texture_color = new Color( 0.27f, 0.27f, 0.27f, 255f ),
                 m_stage_texture_scale = new Vector3( 2030f, 1830f, 0f ),
                 m_stage_texture_pos = new Vector3( -155f, -160f, 0f ),
             },
             new AreaParts()
             {
                 m_texture_name = "2D/Texture/Field/wolrd_01_area_04",
                 m_texture_scale = new Vector3( 400f, 325f, 1f ),
                 m_texture_pos = new Vector3( -120f, 45f, -5f ),
                 m_button_pos = new Vector3( 0f, -40f, -3f ),
                 m_mist_effect_pos = new Vector3( -35f, -5, -569.00f ),
                 m_ship_wait_pos = new Vector3( -145f, 40f, 1f ),
                 m_ship_scale = new Vector3( 7.5f, 7.5f, 7.5f ),
                 m_stage_texture_color = new Color( 0.27f, 0.27f, 0.27f, 255f ),
                 m_stage_texture_scale = new Vector3( 1932f, 1580f, 0f ),
                 m_stage_texture_pos = new Vector3( 50f, -10f, 0f ),
             },
             new AreaParts()
             {
                 m_texture_name = "2D/Texture/Field/wolrd_01_area_05",
                 m_texture_scale = new Vector3( 400f, 377f, 1f ),
                 m_texture_pos = new Vector3( 120f, 100f, -4f ),
                 m_button_pos = new Vector3( -40f, 40f, -3f ),
                 m_mist_effect_pos = new Vector3( 45f, 10f, -569.00f ),
                 m_ship_wait_pos = new Vector3( 50f, 180f, 1f ),
                 m_ship_scale = new Vector3( 7f, 7f, 7f ),
                 m_stage_texture_color = new Color( 0.27f, 0.27f, 0.27f, 255f ),
                 m_stage_texture_scale = new Vector3( 2000f, 1885f, 0f ),
                 m_stage_texture_pos = new Vector3( -45f, -15f, 0f ),
             },
             new AreaParts()
             {
                 m_texture_name = "2D/Texture/Field/wolrd_01_area_06",
                 m_texture_scale = new Vector3( 496f, 458f, 1f ),
                 m_texture_pos = new Vector3( -75f, 230f, -3f ),
                 m_button_pos = new Vector3( -84f, 0f, -3f ),
                 m_mist_effect_pos = new Vector3( -100f, 35f, -569.00f ),
                 m_ship_wait_pos = new Vector3( -190f, 270f, 1f ),
                 m_ship_scale = new Vector3( 6.5f, 6.5f, 6.5f ),
                 m_stage_texture_color = new Color( 0.27f, 0.27f, 0.27f, 255f ),
                 m_stage_texture_scale = new Vector3( 2190f, 2020f, 0f ),
                 m_stage_texture_pos = new Vector3( 365f, -15f, 0f ),
             },
             new AreaParts()
             {
                 m_texture_name = "2D/Texture/Field/wolrd_01_area_07",
                 m_texture_scale = new Vector3( 385f, 369f, 1f ),
                 m_texture_pos = new Vector3( 128f, 345f, -2f ),
                 m_button_pos = new Vector3( 14f, -36f, -3f ),
                 m_mist_effect_pos = new Vector3( 60f, -25f, -569.00f ),
                 m_ship_wait_pos = new Vector3( 110f, 350f, 1f ),
                 m_ship_scale = new Vector3( 6f, 6f, 6f ),
                 m_stage_texture_color = new Color( 0.27f, 0.27f, 0.27f, 255f ),
                 m_stage_texture_scale = new Vector3( 1770f, 1700f, 0f ),
                 m_stage_texture_pos = new Vector3( 140f, 95f, 0f ),
             },
             new AreaParts()
             {
                 m_texture_name = "2D/Texture/Field/wolrd_01_bg_01",
                 m_texture_scale = new Vector3( 640f, 336f, 1f ),
                 m_texture_pos = new Vector3( 0f, 410f, -1f ),
                 m_button_pos = new Vector3( 0f, 0f, 0f ),
                 m_mist_effect_pos = new Vector3( 0f, 0f, 0f ),
                 m_is_bg = true,
             },
         }
        },
	};

	/// <summary>
	/// Special-area layout keyed 0 through 7. All entries share one stage texture color and scale
	/// and differ only in position. Buttons sit at z -6, and m_stage_ps_pos sits just in front at z
	/// -5.
	/// </summary>
	private static Dictionary<int, SpAreaParts> m_sp_area_table = new Dictionary<int, SpAreaParts>()
	{
		{
			0, new SpAreaParts()
			{
				m_btn_pos = new Vector3( -175f, -206f, -6f ),
				m_stage_texture_color = new Color( 0.27f, 0.27f, 0.27f, 255f ),
				m_stage_texture_scale = new Vector3( 1575f, 2800f, 0f ),
				m_stage_texture_pos = new Vector3( 374f, 760f, 0f ),
				m_stage_ps_pos = new Vector3( -163f, -190f, -5f ),
			}
		},
		{
			1, new SpAreaParts()
			{
				m_btn_pos = new Vector3( 112f, -126f, -6f ),
				m_stage_texture_color = new Color( 0.27f, 0.27f, 0.27f, 255f ),
				m_stage_texture_scale = new Vector3( 1575f, 2800f, 0f ),
				m_stage_texture_pos = new Vector3( 5f, 284f, 0f ),
				m_stage_ps_pos = new Vector3( 10f, -47f, -5f ),
			}
		},
		{
			2, new SpAreaParts()
			{
				m_btn_pos = new Vector3( 150f, 95f, -6f ),
				m_stage_texture_color = new Color( 0.27f, 0.27f, 0.27f, 255f ),
				m_stage_texture_scale = new Vector3( 1575f, 2800f, 0f ),
				m_stage_texture_pos = new Vector3( -420f, -93f, 0f ),
				m_stage_ps_pos = new Vector3( 180f, 30f, -5f ),
			}
		},
		{
			3, new SpAreaParts()
			{
				m_btn_pos = new Vector3( -175f, -30f, -6f ),
				m_stage_texture_color = new Color( 0.27f, 0.27f, 0.27f, 255f ),
				m_stage_texture_scale = new Vector3( 1575f, 2800f, 0f ),
				m_stage_texture_pos = new Vector3( 464f, -210f, 0f ),
				m_stage_ps_pos = new Vector3( -200f, 30f, -5f ),
			}
		},
		{
			4, new SpAreaParts()
			{
				m_btn_pos = new Vector3( -127f, 190f, -6f ),
				m_stage_texture_color = new Color( 0.27f, 0.27f, 0.27f, 255f ),
				m_stage_texture_scale = new Vector3( 1575f, 2800f, 0f ),
				m_stage_texture_pos = new Vector3( 34f, -380f, 0f ),
				m_stage_ps_pos = new Vector3( -44f, 120f, -5f ),
			}
		},
		{
			5, new SpAreaParts()
			{
				m_btn_pos = new Vector3( 150f, 275f, -6f ),
				m_stage_texture_color = new Color( 0.27f, 0.27f, 0.27f, 255f ),
				m_stage_texture_scale = new Vector3( 1575f, 2800f, 0f ),
				m_stage_texture_pos = new Vector3( -445f, -685f, 0f ),
				m_stage_ps_pos = new Vector3( 206f, 310f, -5f ),
			}
		},
		{
            6, new SpAreaParts()
            {
				m_btn_pos = new Vector3( -90f, 400f, -6f ),
				m_stage_texture_color = new Color( 0.27f, 0.27f, 0.27f, 255f ),
				m_stage_texture_scale = new Vector3( 1575f, 2800f, 0f ),
				m_stage_texture_pos = new Vector3( 445f, -685f, 0f ),
				m_stage_ps_pos = new Vector3( -113f, 430f, -5f ),
			}
        },
		{
			7, new SpAreaParts()
			{
				m_btn_pos = new Vector3( 68f, -304f, -6f ),
				m_stage_texture_color = new Color( 0.27f, 0.27f, 0.27f, 255f ),
				m_stage_texture_scale = new Vector3( 1575f, 2800f, 0f ),
				m_stage_texture_pos = new Vector3( 0f, 0f, 0f ),
				m_stage_ps_pos = new Vector3( 57f, -290f, -5f ),
			}
		}
	};

	//難易度名
	public static readonly string[] DifficultyName = new string[] { "NONE", "NORMAL", "HARD", "VERY HARD" };

	//色定義
	public static readonly Color ColorAreaOpen = new Color( 0.67f, 0.35f, 1f );
	/// <summary>
	/// The three-argument Color constructor sets alpha to 1, so these colors are fully opaque.
	/// </summary>
	public static readonly Color ColorMultiArea = new Color( 1f, 0.33f, 0.29f );
	public static readonly Color ColorSoloArea = new Color( 0.89f, 0.57f, 0.29f );
	public static readonly Color ColorLockTexture = new Color( 0.38f, 0.38f, 0.38f );
	public static readonly Color ColorUILabelRed = new Color( 1f, 0f, 0f );

	//エリア情報取得
	public static AreaParts GetAreaParts( int field_id, int index )
	{
		//チュートリアルならファーストフィールド扱いにする
		if ( field_id == FieldDefine.TutorialWorldID )
		{
			// The tutorial is drawn with the same area parts as the first world.
			field_id = FieldDefine.FirstWorldId;
		}

		// An unknown field id falls through to the null return instead of throwing.
		if ( m_area_table.ContainsKey( field_id ) == true )
		{
			AreaParts[] table = m_area_table[field_id];
			// An index at or past the array length returns null. For key 101, which holds 8
			// entries, index 7 is the background piece and index 8 gives null.
			if ( table.Length > index )
			{
				return ( table[index] );
			}
		}

		// Null stands for either an unknown field or an index past the end, so callers have to
		// check for it.
		return ( null );
	}

	//スペシャルグループエリアパーツ情報取得
	public static SpAreaParts GetSpAreaParts( int index )
	{
		// Unlike GetAreaParts, there is no key check here, so an index outside 0 to 7 makes the
		// Dictionary indexer throw KeyNotFoundException.
		SpAreaParts sp_area_parts = m_sp_area_table[index];

		return ( sp_area_parts );
	}

	//指定フィールドのエリアパーツ数取得
	public static int GetAreaPartsNum( int field_id )
	{
		//チュートリアルならファーストフィールド扱いにする
		if ( field_id == FieldDefine.TutorialWorldID )
		{
			// This uses the same tutorial redirect as GetAreaParts, so the count matches the
			// entries GetAreaParts can return for the tutorial.
			field_id = FieldDefine.FirstWorldId;
		}

		if ( m_area_table.ContainsKey( field_id ) == true )
		{
			AreaParts[] table = m_area_table[field_id];
			// The count includes the background entry, so field 101 yields 8 even though only 7 of
			// its entries have ship positions.
			return ( table.Length );
		}

		// Zero means the field has no layout; for such a field GetAreaParts returns null at every
		// index.
		return ( 0 );
	}

	//スペシャルグループエリアパーツ座標取得
	public static Vector3 GetSpAreaPartsPos( int index )
	{
		// Only the button position is returned, and an index missing from the table throws just as
		// in GetSpAreaParts.
		return ( m_sp_area_table[index].m_btn_pos );
	}

	// スペシャルエリアパーツ数取得
	public static int GetSpAreaPartsNum()
	{
		// スペシャルエリア数
		return ( m_sp_area_table.Count );
	}

	//指定エリアへの船回転算出
	public static float GetShipRotation( int field_id, int next_area_pos_id, int current_area_pos_id )
	{
		//デフォルトは１２０度で出航させる
		float rota_value = (float)Math.PI * 2f / 3f;

		//移動先のサブエリア情報取得
		if ( next_area_pos_id == current_area_pos_id )
		{
			//時計回りに回転
			AreaParts next_area_parts = GetAreaParts( field_id, next_area_pos_id );

			//エリアパーツが右側にあるなら
			if ( next_area_parts.m_ship_wait_pos.x > 0 )
			{
				//３００度
				rota_value = (float)Math.PI * 5f / 3f;
			}
		}
		else
		{
			// Either lookup can return null for an unknown field or an index past the end. In that
			// case the check below skips the calculation and the 120-degree default (2π/3) is
			// returned.
			AreaParts next_area_parts = GetAreaParts( field_id, next_area_pos_id );
			AreaParts current_area_parts = GetAreaParts( field_id, current_area_pos_id );

			//回転方向を算出
			if ( ( next_area_parts != null ) && ( current_area_parts != null ) )
			{
				// The direction is the next ship waiting position minus the current one, flattened
				// to z 0. For field 101, moving from index 0 (60, -270) to index 1 (-200, -190)
				// gives (-260, 80).
				Vector3 vec = new Vector3( next_area_parts.m_ship_wait_pos.x - current_area_parts.m_ship_wait_pos.x,
					next_area_parts.m_ship_wait_pos.y - current_area_parts.m_ship_wait_pos.y,
					0f );

				//単位ベクトル算出
				vec = vec.normalized;

				// Atan2 is given x first and y second, so the angle is measured from +y toward +x,
				// clockwise from straight up. For (-260, 80) it is about -1.27 radians, and
				// normalizing first does not change it.
				rota_value = (float)( Math.Atan2( vec.x, vec.y ) );

				//マイナスの場合は360を足して調整
				if ( rota_value < 0f )
				{
					// Adding 2π brings a negative result into the 0 to 2π range, so the example's
					// -1.27 becomes about 5.01 radians, roughly 287 degrees.
					rota_value += (float)( Math.PI * 2 );
				}
			}
		}

		// The result is always in radians: 2π/3 by default, 5π/3 when staying at an area whose
		// ship waiting x is positive, or 0 to 2π from the direction calculation. For example,
		// staying at index 0 (x 60) gives 5π/3, while staying at index 1 (x -200) keeps 2π/3.
		return ( rota_value );
	}
}
