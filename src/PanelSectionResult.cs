/*
 * Fills the result cards for the top attack and support units. SetResultData scans every deck
 * entry of every battle user for the given unit player data id. On a match it colours the card
 * with that user's colour, labels it YOU or by player number, and loads the unit's icon, name,
 * frame and rarity. With no match it hides the user icon and rarity and shows placeholder text.
 * PanelStageClear calls the same static method on its own cards.
 */
using System;
using UnityEngine;

/**
 * セクション終了画面
 */
[Serializable]
public class SectionResultData
{
	public UISprite[] sprColorList;
	public UISprite sprUserIcon;	// KARIBU/YOU とかみたいな上のテキスト
	public UILabel lblUserName;

	public UITexture texUnitIcon;
	public UILabel lblUnitName;
	public UISprite sprUnitFrame;
	public UISprite sprUnitRarity;
}

public class PanelSectionResult
	: MonoBehaviour
{
	public enum eResultType
	{
		Attack,
		Support,
	}

	public SectionResultData[] resultData;

	private Animation myAnim;


	private void Awake()
	{
		myAnim = GetComponent<Animation>();
	}

	/**
	 * 初期化
	 */
	public void Initialize(long attack_data_id, long support_data_id)
	{
		// resultData is indexed by enum value, Attack 0 and Support 1, so the inspector array
		// needs at least two entries in that order.
		SetResultData(resultData[(int)eResultType.Attack], attack_data_id);
		SetResultData(resultData[(int)eResultType.Support], support_data_id);
	}

	/**
	 * ユニット情報設定
	 */
	public static void SetResultData(SectionResultData data, long unit_player_data_id)
	{
		bool bRankIn = false;

		// The loops do not stop at a match, so if the id appears more than once the last match
		// fills the card.
		foreach( BattleUserInfo user in DataManager.battle.battle_user_info )
		{
			foreach (UnitDataInfo info in user.deck_info)
			{
				if (info != null && info.unit_player_data_id == unit_player_data_id)
				{
					bRankIn = true;

					PlayerMstUnit unit = DataManager.unit.GetPlayerUnit(info.unit_player_mst_id);

					//------------------------------------------------------------------------------
					// ユーザー情報
					//------------------------------------------------------------------------------
					// カラー
					Color color = BattleDefine.GetUserColor(eUserColorType.Default, user.room_user_data_no);
					foreach( UISprite spr in data.sprColorList )
					{
						spr.color = color;
					}

					// アイコン
					if( PlayerManager.Get().IsOwn(user.room_user_data_id) )
					{
						data.sprUserIcon.spriteName = "YOU";
					}
					else
					{
						// For example, room_user_data_no 2 gives the sprite name 2P.
						data.sprUserIcon.spriteName = user.room_user_data_no.ToString() + "P";
					}
					data.sprUserIcon.MakePixelPerfect();

					// 名前
					data.lblUserName.text = user.name;

					//------------------------------------------------------------------------------
					// ユニット情報
					//------------------------------------------------------------------------------
					// アイコン
					ResourceData resData = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(unit.GetImageIconName(), null, eResourceTag.None, true);
					data.texUnitIcon.mainTexture = (Texture)resData.m_data;

					// 名前
					data.lblUnitName.text = unit.unit_info.name;

					// フレーム
					data.sprUnitFrame.spriteName = UnitSceneUtil.getIconRarityFrameName((UnitRarity)unit.rarity);

					// レアリティ
					data.sprUnitRarity.spriteName = UnitSceneUtil.getFrameRarityName((UnitRarity)unit.rarity);
					data.sprUnitRarity.MakePixelPerfect();
				}
			}
		}

		if( bRankIn==false )
		{
			data.sprUserIcon.gameObject.SetActive(false);
			data.sprUnitRarity.gameObject.SetActive(false);

			data.lblUserName.text = "該当者なし";
			data.lblUnitName.text = string.Empty;
		}
	}
	
	/**
	 * 終了判定
	 */
	public bool IsEnd()
	{
		// Counts as finished once the panel's Animation component has stopped playing.
		return !myAnim.isPlaying;
	}

	/**
	 * 完了通知
	 */
	public void Dismiss()
	{
		Destroy(gameObject);
	}
}
