/*
 * Draws one day cell of a login bonus calendar. Create instantiates the prefab under a parent and
 * adds a hidden item icon; SetItemData then picks what the cell shows and whether the day counts
 * as already claimed, and Play or PlayStamp drive the cell's Animation.
 */
using UnityEngine;
using System.Linq;

public class BonusItem : MonoBehaviour 
{
	private ItemIconController itemIconController;

	[SerializeField]
	private GameObject coin_kizuna;

	[SerializeField]
	private UILabel countLabel;

	[SerializeField]
	private GameObject stmp;

	public static BonusItem Create( GameObject parent )
	{
		GameObject prefab = Resources.Load( "2D/Prefab/Home/BonusItem" ) as GameObject;
		prefab = NGUITools.AddChild( parent, prefab );
		
		// レイヤー
		WidgetUtil.Set.Layer( prefab.transform, parent.layer );
		
		BonusItem item = prefab.GetComponent<BonusItem>();

		item.itemIconController = ItemIconController.Create( item.gameObject );
		item.itemIconController.gameObject.SetActive( false );

		return item;
	}

	private bool m_bComp = false;
	public void SetItemData( LoginBonusCalenderItem items, int total_login, int index )
	{
		LoginBonusItem[] daily_bonus = items.daily_bonus;
		LoginBonusItem[] total_bonus = items.total_bonus;

		// Only the ones digit of the login count is compared: with 23 logins, cells with index 0,
		// 1 and 2 are marked complete.
		int total_login_one = total_login % 10;
		if( total_login_one > index )
		{
			m_bComp = true;
		}

		//DailyBonus に Type 1 or Tpye 2 のどちらかしかない場合
		//展開されている日付に TotalBonus がなく,
		//DailyBonus が Kirara と スタックアイテムの場合
		//判定が効かないのでその対策.
		bool coinOrKirara = daily_bonus.Select( bonus => bonus.item_info.type ).All( bonusType => bonusType == 1 || bonusType == 2 );
		// The total check requires a non-empty array but the daily check does not; All is true on
		// an empty sequence, so a day with neither daily nor total bonus reaches the coin_kizuna
		// branch.
		bool isTotalCoinOrkirara = total_bonus.Length > 0 && total_bonus.Select( bonus => bonus.item_info.type ).All( bonusType => bonusType == 1 || bonusType == 2 );

		// Total bonus takes priority over daily bonus; types 1 and 2 show the coin_kizuna object
		// instead of an icon, while other types show the first item's icon and an x-count such as
		// x5.
		if( isTotalCoinOrkirara )
		{
			coin_kizuna.SetActive(true);
			countLabel.gameObject.SetActive(false);
		}
		else if( 1 <= total_bonus.Length )
		{
			itemIconController.gameObject.SetActive( true );

			itemIconController.UpdateIcon( total_bonus[0].item_info, null, false );
			if( total_bonus[0].item_info.type != 2 && total_bonus[0].item_info.type != 1 )
			{
				ActivateCountLabel( total_bonus[0].item_info.num );
			}
		}
		else if( coinOrKirara )
		{
			coin_kizuna.SetActive(true);
			countLabel.gameObject.SetActive(false);
		}
		else if( 1 <= daily_bonus.Length )
		{
			itemIconController.gameObject.SetActive( true );

			itemIconController.UpdateIcon( daily_bonus[0].item_info, null, false );
			if( daily_bonus[0].item_info.type != 2 && daily_bonus[0].item_info.type != 1 )
			{
				ActivateCountLabel( daily_bonus[0].item_info.num );
			}
		}
	}

	public void ActivateCountLabel( int count )
	{
		countLabel.text = string.Format( "x{0}", count.ToString() );
	}

	public void Play()
	{
		if(m_bComp)
		{
			PlayComplete();
		}
	}

	public void PlayStamp()
	{
		stmp.SetActive( true );

		Animation an = GetComponent<Animation>();
		an.Play();
	}

	public bool PlayCheck()
	{
		Animation an = GetComponent<Animation>();
		if( an.isPlaying == true )
		{
			return true;
		}
		return false;
	}

	private void PlayComplete()
	{
		Animation an = GetComponent<Animation>();
		AnimationClip clip = an.clip;
		AnimationState state = an[clip.name];
		// Setting the time to the clip length makes Play jump to the final frame, showing the
		// finished stamp without replaying it.
		state.time = clip.length;
		state.speed = 1.0f;
		an.Play();
	}
	
	public void AnimEvent_SoundPlay()
	{
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.HANYOU02);
	}
}
