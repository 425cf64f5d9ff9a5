/*
 * Runs the footer bar: it highlights the tab for the current scene, shows notification badges,
 * opens the mission and appeal dialogs, and scrolls a marquee label. Start registers the static
 * instance, picks the tab from the current scene name and refreshes every badge. On every frame
 * where the scene screen reports a fade, Update decides whether the mission and item icons should
 * show and handles any pending friend-badge refresh. After that, Update advances the marquee
 * phases that SetTextToMaquee sets up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FooterController : MonoBehaviour
{
	public UILabel m_marquee;
	public UISprite m_spriteBadgeCatalogBonus;
	public UISprite m_spriteBadgeFriend;
	/// <summary>
	/// Each tab object's name doubles as a scene name. UpdateFooterIconTw finds a tab by matching
	/// its name, and OnClickFooter passes the clicked object's name to ChangeScene. Start reads
	/// indexes 0, 1 and 2 directly, so the array needs at least three entries.
	/// </summary>
	public GameObject[] m_FooterMenu;
	[SerializeField]
	private GameObject m_DialogRoot;
	
	[Header("Item")]
	public GameObject m_objItem;
	public GameObject m_objItemEff;
	[Header("Misssion")]
	public GameObject m_objMission;
	private MissionCatalogDialog m_MissionDialog;
	
	// Marquee
	private bool m_marquee_move;
	/// <summary>
	/// Marquee phase: 0 waits three seconds, 1 scrolls the label left, and 2 slides it back from
	/// the right. Update advances it only while m_marquee_move is true.
	/// </summary>
	private int m_marquee_seq;
	private float m_timer;
	private Vector3 m_base_pos;
	private float m_label_len;
	/// <summary>
	/// The icon tween that was last played forward. It is reversed before another tab's icon plays,
	/// so only one tab is highlighted at a time.
	/// </summary>
	private TweenScale m_ActiveTwScale;
	/// <summary>
	/// Set in Start and not cleared in this class, so GetInstance returns null until a footer has
	/// started.
	/// </summary>
	private static FooterController m_instance = null;
	
	public static FooterController GetInstance()
	{
		return m_instance;
	}

	private void Start()
	{
		m_instance = this;

		string currentSceneName = Singleton<SceneManager>.GetInstance().getCurrentScene();
		if( SceneDefine.IsBattleScene( currentSceneName ) || SceneDefine.IsFieldScene( currentSceneName ) )
		{
			// Battle and field scenes select the second tab and also show the mission and item
			// icons. Hero scenes select the third tab, and every other scene selects the first.
			UpdateFooterIconTw(m_FooterMenu[1].name);
			SetDisplayMission(true);
		}
		else if(SceneDefine.IsHeroScene(currentSceneName)) {
			UpdateFooterIconTw(m_FooterMenu[2].name);
		} else {
			UpdateFooterIconTw(m_FooterMenu[0].name);
		}
		RefreshBadgeAll();
	}

	public void RefreshBadgeAll()
	{
		RefreshBadgeCatalogBonus();
		RefreshBadgeFriend();
		RefreshBadgeGuild();
	}

	public void RefreshBadgeCatalogBonus()
	{
		DebugUtils.Assert(DataManager.user != null, "DataManager.user is null why?");
		if (DataManager.user != null)
		{
			bool show = DataManager.user.IsExistsCatalogBonus();
			m_spriteBadgeCatalogBonus.cachedGameObject.SetActive(show);
		}
	}
	
	public void RefreshBadgeFriend()
	{
		DebugUtils.Assert(DataManager.friend != null, "DataManager.friend is null why?");
		if (DataManager.friend != null)
		{
			// The friend and guild refresh paths both end here, so either call recomputes the
			// shared sprite from the friend data and the user data.
			RefreshBadgeFriendAndGuild();
		}
	}

	public void RefreshBadgeGuild()
	{
		DebugUtils.Assert(DataManager.user != null, "DataManager.user is null why?");
		if (DataManager.user != null)
		{
			RefreshBadgeFriendAndGuild();
		}
	}

	// The friend and guild badges are one sprite: it shows for an incoming friend request, a
	// friend whose point count has reached its maximum, or a guild join request or invitation.
	private void RefreshBadgeFriendAndGuild()
	{
		bool show = (DataManager.friend != null && (DataManager.friend.IsCommingFriendRequest() || DataManager.friend.IsExistFriendPointMaxFriend()))
			|| (DataManager.user != null && (DataManager.user.IsCommingGuildJoinRequest() || DataManager.user.IsCommingGuildInvitationRequest()));
		m_spriteBadgeFriend.cachedGameObject.SetActive(show);
	}

	public void UpdateFooterIconTw(string nextSceneName)
	{
		// Hero scenes have no tab with their own name, so they map to the "UnitMenu" tab. If no
		// tab matches the name, the current highlight stays as it is.
		if (SceneDefine.IsHeroScene(nextSceneName)) {
			nextSceneName = "UnitMenu";
		}

		List<GameObject> footers = new List<GameObject>(m_FooterMenu);
		GameObject targetFooter = footers.Find (o => o.name == nextSceneName);
		if (targetFooter)
		{
			// Choosing the already active tab again reverses its icon and then replays it forward.
			if (m_ActiveTwScale)
			{
				m_ActiveTwScale.Play(false);
			}
			// Each tab needs a child named "icon" that carries a TweenScale.
			GameObject targetIconObject = targetFooter.transform.FindChild("icon").gameObject;
			if (targetIconObject)
			{
				m_ActiveTwScale = targetIconObject.GetComponent<TweenScale>();
				m_ActiveTwScale.Play(true);
			}
		}
	}

	private void OnClickFooter( GameObject sender )
	{
		SoundManager soundManager = Singleton<SoundManager>.GetInstance();
		soundManager.PlaySE( eSound.BUTTON_2 );
		Singleton<SceneManager>.GetInstance().ChangeScene( sender.name, null );
	}

	/// <summary>
	/// Clicks are ignored during the tutorial. The first click builds the dialog through Setup.
	/// Later clicks reuse it, refilling it with the current mission list and the completed and
	/// total normal mission counts.
	/// </summary>
	private void OnClickMission()
	{
		if( Singleton<TutorialManager>.GetInstance().IsTutorial() )
		{
			return;
		}

		SoundManager soundManager = Singleton<SoundManager>.GetInstance();
		soundManager.PlaySE( eSound.BUTTON_2 );
		
		if( m_MissionDialog == null )
		{
			m_MissionDialog = MissionCatalogDialog.Create( m_DialogRoot, null );
			m_MissionDialog.Setup();
		}
		else
		{
			MissionDataManager missionManager = Singleton<MissionDataManager>.GetInstance();
			m_MissionDialog.OpenDialog( missionManager.GetMissionList() );
			m_MissionDialog.SetMissionNum( missionManager.complete_normal_mission, missionManager.all_normal_mission );
		}
		
		// The event "new" marker is recomputed from the unread mission count on every open.
		bool bNewIcon = DataManager.user.mission_unread_count > 0;
		m_MissionDialog.SetEventNewIcon( bNewIcon );
	}

	private void OnClickItem()
	{
		SoundManager soundManager = Singleton<SoundManager>.GetInstance();
		soundManager.PlaySE( eSound.BUTTON_2 );

		Singleton<SceneManager>.GetInstance().ChangeScene( "ItemCatalog", null );
	}

	/// <summary>
	/// Update calls this when the current scene hides the mission icon, so the next click builds a
	/// fresh dialog.
	/// </summary>
	public void DestroyMissionDialog()
	{
		if( m_MissionDialog != null )
		{
			GameObject.DestroyObject( m_MissionDialog.gameObject );
			m_MissionDialog = null;
		}
	}

	private AppealDialog m_AppealDialog;
	/// <summary>
	/// Follows the same pattern as the mission dialog: created once under m_DialogRoot, then
	/// reopened with new info and a new callback.
	/// </summary>
	public void OpenAppealDialog( InterstitialAdInfo info, Action callback = null)
	{
		if (m_AppealDialog == null)
		{
			m_AppealDialog = AppealDialog.Create(m_DialogRoot, info, callback);
		}
		else
		{
			m_AppealDialog.OpenDialog(info, callback);
		}
	}
	
	/// <summary>
	/// During the tutorial the text is cleared. The width is the x scale times the relative size. A
	/// label narrower than 640 is centred and stays still; for example, a width of 400 places it at
	/// x = -200. A wider label starts at x = -310, and Update scrolls it.
	/// </summary>
	public void SetTextToMaquee(string text)
	{
		if (Singleton<TutorialManager>.GetInstance().IsTutorial())
		{
			text = null;
		}
		
		m_timer = 0.0f;
		m_marquee_seq = 0;
		m_marquee.text = text;
		Vector3 tmp_pos = m_marquee.transform.localPosition;
		m_label_len = (m_marquee.transform.localScale.x * m_marquee.relativeSize.x);
		
		if (m_label_len < 640.0f)
		{
			m_marquee_move = false;
			m_marquee.transform.localPosition = new Vector3(-1 * (m_label_len / 2), tmp_pos.y, tmp_pos.z);
		}
		else
		{
			m_marquee_move = true;
			m_base_pos = new Vector3(-310.0f, tmp_pos.y, tmp_pos.z);
			m_marquee.transform.localPosition = m_base_pos;
		}
	}

	/// <summary>
	/// The mission and item icons share one flag. The item-effect marker ignores bDisplay and is
	/// set only from daItem's check for stamina-reduction or drop-rate items.
	/// </summary>
	public void SetDisplayMission( bool bDisplay )
	{
		m_objMission.SetActive( bDisplay );
		m_objItem.SetActive( bDisplay );

		bool bItemEnable = daItem.CheckEnableUsedItemType( new eItemEffectType[] 
		{
			eItemEffectType.StaminaReductionRate,
			eItemEffectType.DropRate
		});

		m_objItemEff.SetActive( bItemEnable );
	}

	/// <summary>
	/// FieldArea always shows the icon. FieldStage shows it only when the current area has no
	/// ex-campaign entry. FieldSpArea shows it unless the player came from FieldStage into an area
	/// that has such an entry. Any other name returns false.
	/// </summary>
	public bool IsDispMissionIcon( string name )
	{
		bool disp = false;

		if( name == "FieldArea" )
		{
			disp = true;
		}

		if ( name == "FieldStage" )
		{			
			QuestExCampaignInfo data = DataManager.field.GetExArea( DataManager.areaMstId );
			if( data == null )
			{
				disp = true;
			}
		}

		if ( name == "FieldSpArea" )
		{
			string prevSceneName = Singleton<SceneManager>.GetInstance().getPrevScene();
			if( prevSceneName== "FieldStage" )
			{
				QuestExCampaignInfo data = DataManager.field.GetExArea( DataManager.areaMstId );
				if( data == null )
				{
					disp = true;
				}
			}
			else
			{
				disp = true;
			}
		}

		return disp;
	}

	private void Update()
	{
		SceneManager SceneManager = Singleton<SceneManager>.GetInstance();
		// This block runs on each frame where IsFade is true, not once per scene change.
		if( SceneManager.screen.IsFade() == true )
		{
			string currentSceneName = SceneManager.getCurrentScene();
			string prevSceneName = SceneManager.getPrevScene();
			if( prevSceneName == SceneManager.TrueScene )
			{
				// フッターを非表示にする処理が先に走るため、１フレーム待つことでフッター表示に当たってしまわないようにする
				return;
			}

			bool disp = IsDispMissionIcon( currentSceneName );
			if( disp == true )
			{
				SetDisplayMission( true );
			}
			else
			{
				SetDisplayMission( false );
				DestroyMissionDialog();
			}
			
			// The flag is cleared before the refresh, so each request triggers exactly one
			// refresh.
			if (DataManager.isNeedRefreshBadgeFriend == true)
			{
				DataManager.isNeedRefreshBadgeFriend = false;
				RefreshBadgeFriend();
			}
		}

		if(m_marquee_move == false){ return; }
		switch(m_marquee_seq){
			case 0:
				m_timer += Time.deltaTime;
				if (m_timer > 3.0f)
				{
					++m_marquee_seq;
				}
			break;
			case 1:
				Vector3 tmp_pos = m_marquee.transform.localPosition;
				// The label moves 1.5 units per frame, so scroll speed depends on frame rate.
				// Example: with base x -310 and width 800, the scroll ends once x drops below -310
				// - 900 = -1210, which takes about 601 frames.
				tmp_pos.x -= 1.5f;
				m_marquee.transform.localPosition = new Vector3(tmp_pos.x, tmp_pos.y, tmp_pos.z);
				
				if (m_base_pos.x - tmp_pos.x > m_label_len + 100.0f)
				{
					// Jumps to Screen.width + 50, a screen-pixel count used here as a local x
					// position.
					m_marquee.transform.localPosition = new Vector3(Screen.width + 50, m_base_pos.y, m_base_pos.z);
					m_timer = 0.0f;
					++m_marquee_seq;
				}
			break;
			case 2:
				Vector3 back_pos = m_marquee.transform.localPosition;
				// The label moves back 15 units per frame until it reaches the base x, snaps
				// there, and the three-second wait starts again.
				back_pos.x -= 15;
				m_marquee.transform.localPosition = new Vector3(back_pos.x, back_pos.y, back_pos.z);
				
				if (back_pos.x <= m_base_pos.x)
				{
					m_marquee.transform.localPosition = m_base_pos;
					m_timer = 0.0f;
					m_marquee_seq = 0;
				}
			break;
		}
	}

}
