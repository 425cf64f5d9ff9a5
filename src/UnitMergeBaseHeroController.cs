/*
 * Shows a base unit chosen for merging, with its texture, parameters and up to ten material icons,
 * and decides whether the merge button is enabled. Init must run first, because it creates the
 * icon slots and fetches the resource controller that Refresh uses. Refresh redraws the icons only
 * when the material ID list has changed. It then recomputes the merge button, the skill-up chance
 * marker and the error or warning message from the merge confirmation response and the user's
 * money. Icon taps store the slot index in _Index before calling the item callback.
 */
using UnityEngine;
using System;

//============================
//
//ユニット合成ベースヒーロー
//
//============================
public class UnitMergeBaseHeroController : MonoBehaviour
{
	///////////////////////////////////////////////////
	// Public field
	///////////////////////////////////////////////////
	private const int ITEM_MAX = 10;

	public UITexture m_Texture;
	public GameObject m_MiniIconRoot;

	public UnitMergeBaseInfo		m_UnitMergeBaseInfo;
	public GameObject 				m_btnMerge;
	public GameObject 				m_goSkillupChance;
	public HeroErrorMessageController m_HeroErrorMsgCtr;

	/// <summary>
	/// Slot index of the last tapped material icon, from 0 to ITEM_MAX - 1; only OnClickMiniIcon
	/// sets it.
	/// </summary>
	public int	_Index
	{
		get;
		private set;
	}

	private System.Action				m_MergeCallback;
	private System.Action				m_ItemCallback;
	private long						m_BaseHeroID;
	private long[]						m_ItemIdArr;
	private UnitIconController[]		m_MiniIconCtrArr;
	private HeroResourceController		m_ResCtr;

	public void Init(System.Action mergeCallback, System.Action itemCallback)
	{
		m_MergeCallback = mergeCallback;
		m_ItemCallback = itemCallback;
		m_UnitMergeBaseInfo.CreateWindow();
		m_MiniIconCtrArr = new UnitIconController[ITEM_MAX];
		for (int i = 0; i < ITEM_MAX; i++)
		{
			UnitIconController ctr = UnitIconController.Create();
			// Lays the slots out in two rows of five centered on the root: slot 0 sits at (-236,
			// -40) and slot 7 at (0, -200).
			float px = (i % 5 - 2) * 118f;
			float py = (i / 5) * -160f - 40f;
			WidgetUtil.Set.Parent(ctr.gameObject, m_MiniIconRoot, new Vector3(px, py));
			ctr.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
			ctr.Init(i, OnClickMiniIcon);
			ctr.RefreshEmpty(UnitIconController.EmptyMode.Merge);
			ctr._EnableCallback = true;
			m_MiniIconCtrArr[i] = ctr;
		}
		// Merge stays disabled until a Refresh finds materials, a response and enough money.
		UnitSceneUtil.SetEnableBtn(m_btnMerge.gameObject, false);
		m_ResCtr = this.GetComponent<HeroResourceController>();
	}

	public void Refresh(long baseID, long[] itemIdArr, HttpUnitMergeConfirmRes response)
	{
		var dataInfo = DataManager.user.GetUnitDataByDataId(baseID);
		// A base ID missing from user data asserts and returns early, leaving the previous display
		// untouched.
		DebugUtils.Assert(dataInfo != null,
					  string.Format("UnitDataInfo is null uniqueID={0}", baseID));
		if (dataInfo == null)
		{
			return;
		}
		m_ResCtr.LoadAndSetTexture(dataInfo.unit_player_mst_id, m_Texture);

		m_BaseHeroID = baseID;
		m_UnitMergeBaseInfo.RefreshHeroParam(dataInfo, response);
		// itemIdArr must hold at most ITEM_MAX IDs, since each ID fills a fixed icon slot; slots
		// past its length are reset to empty.
		if (IsNeedRefresh(itemIdArr))
		{
			m_ItemIdArr = itemIdArr;
			int size = (itemIdArr != null) ? itemIdArr.Length : 0;
			var unitInfo = DataManager.user.unit_info;
			for (int i = 0; i < size; i++)
			{
				long heroID = itemIdArr[i];
				UnitDataInfo unit = Array.Find(unitInfo, p => p.unit_player_data_id == heroID);
				this.m_MiniIconCtrArr[i].Refresh(unit);
			}
			//以下はダミー
			for (int i = size; i < ITEM_MAX; i++)
			{
				this.m_MiniIconCtrArr[i].RefreshEmpty(UnitIconController.EmptyMode.Merge);
			}
		}
		bool isEnableMerge = false;
		if (itemIdArr != null && itemIdArr.Length >= 1 && response != null)
		{
			// Merge is enabled when the cost does not exceed the user's money: with 500 money, a
			// cost of 500 enables it and 501 disables it.
			if (response.merg_money <= DataManager.user.virtual_money)
			{
				isEnableMerge = true;
			}
		}
		UnitSceneUtil.SetEnableBtn(m_btnMerge.gameObject, isEnableMerge);

		bool isSkillupChance = false;
		if (itemIdArr != null && itemIdArr.Length >= 1)
		{
			// Material data IDs are converted to master IDs, which the skill-up check takes
			// together with the base unit data.
			int[] materials = new int[itemIdArr.Length];
			for (int i = 0; i < itemIdArr.Length; i++)
			{
				var unit = DataManager.user.GetUnitDataByDataId(itemIdArr[i]);
				materials[i] = unit.unit_player_mst_id;
			}
			isSkillupChance = UnitSceneUtil.IsSkillupChance(dataInfo, materials);
		}
		m_goSkillupChance.SetActive(isSkillupChance);

		RefreshErrorMsg(response, dataInfo);
	}

	void RefreshErrorMsg(HttpUnitMergeConfirmRes response, UnitDataInfo baseHeroDataInfo)
	{
		// Messages are chosen in order: no response hides the message, too little money shows an
		// error, a base unit at or above its max level shows a warning, and otherwise the message
		// is hidden.
		if (response == null)
		{
			m_HeroErrorMsgCtr.Hide();
			return;
		}
		if (response.merg_money > DataManager.user.virtual_money)
		{
			string errorMsg = "お金が足りません";
			m_HeroErrorMsgCtr.SetErrorMessage(errorMsg);
			return;
		}

		PlayerMstUnit pMstUnit = DataManager.unit.GetPlayerUnit(baseHeroDataInfo.unit_player_mst_id);
		if (baseHeroDataInfo.level >= pMstUnit.GetMaxLv())
		{
			string warningMsg = "レベルMAXですがよろしいですか？";
			m_HeroErrorMsgCtr.SetWarningMessage(warningMsg);
			return;
		}

		m_HeroErrorMsgCtr.Hide();
		return;
	}

	/// <summary>
	/// 表示内容にマテリアルの変更があるかチェック
	/// </summary>
	/// <description>
	/// マテリアルを外した時も再描画が必要。
	/// </description>
	public bool IsNeedRefresh(long[] itemIdArr)
	{
		// Order matters: the same IDs in a different order count as a change, as does adding or
		// removing a material.
		if (itemIdArr == null && m_ItemIdArr == null)
		{
			//変更なし
			return false;
		}
		if ((itemIdArr == null && m_ItemIdArr != null)
			|| (itemIdArr != null && m_ItemIdArr == null))
		{
			//変更あり
			return true;
		}

		if (itemIdArr.Length != m_ItemIdArr.Length)
		{
			//変更あり
			return true;
		}
		int size = itemIdArr.Length;
		for (int i = 0; i < size; i++)
		{
			if (itemIdArr[i] != m_ItemIdArr[i])
			{
				//変更あり
				return true;
			}
		}
		//変更なし
		return false;
	}

	void Awake()
	{
		// Hidden on wake so no message shows before the first Refresh.
		m_HeroErrorMsgCtr.Hide();
	}

	///////////////////////////////////////////////////
	// Private method
	///////////////////////////////////////////////////
	void OnClickMerge()
	{
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_1);

		if (m_MergeCallback != null)
		{
			m_MergeCallback();
		}
	}

	void OnClickMiniIcon(int idx)
	{
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_1);

		// Stored before the callback runs, so the callback can read which slot was tapped.
		_Index = idx;
		if (m_ItemCallback != null)
		{
			m_ItemCallback();
		}
	}
}
