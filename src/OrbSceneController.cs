/*
 * Shows a draw's results as a grid of unit icons and reveals them one at a time. initialize builds
 * one icon per ResultOrbInfo. Each OrbOpenEvent call reveals the icon at m_PlayList with a smoke
 * effect. A known unit moves the index on at once. A new unit's texture, model and motions are
 * loaded into DataManager's Event fields, and DetailUnitEvent later opens its detail window and
 * moves on once that window is gone. Skip shows every icon, and close destroys the object and
 * resets the gacha data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OrbSceneController : MonoBehaviour
{
	public enum eSceneEvent
	{
		OrbOpen,
		GetEvent,
		DetailUnit
	}

	public Transform m_Root;

	[SerializeField]
	private UITexture m_bg;

	public UIGrid m_UnitTable;

	/// <summary>
	/// Static flag that is true while ReqLoadProcess waits for its requests.
	/// </summary>
	public static bool m_bLoading;

	private List<UnitIconController> m_UnitIconList = new List<UnitIconController>();

	/// <summary>
	/// Index of the next result to reveal; set to 999 by skip so that OrbOpenEvent returns at once.
	/// </summary>
	private int m_PlayList;

	/// <summary>
	/// Replaced by the result count in initialize.
	/// </summary>
	private int m_MaxPlayList = 10;

	/// <summary>
	/// Reset to zero whenever an icon is revealed or a detail window closes.
	/// </summary>
	private float m_SceneTime;

	private GameObject m_GetEventObject;

	private bool m_IsGetEvent;

	private GameObject m_DetailWindow;

	/// <summary>
	/// True from opening a detail window until that window is found destroyed.
	/// </summary>
	private bool m_IsDetailWindow;

	private ResultOrbInfo[] m_ResultOrbInfo;

	private void Start()
	{
		ApePlugin.ButtonInterface.SetBackBtnCallback(new Action(OnClickClose));
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.GACHA_RESULT, null);
	}

	/// <summary>
	/// Queues the full image for type-0 units and the icon for every unit, without waiting;
	/// ReqLoadProcess does the same and then waits.
	/// </summary>
	public static void OrbResultReqLoadUnit(ResultOrbInfo[] result_orb_info)
	{
		ResourceManager instance = Singleton<ResourceManager>.GetInstance();
		for (int i = 0; i < result_orb_info.Length; i++)
		{
			ResultOrbInfo resultOrbInfo = result_orb_info[i];
			PlayerMstUnit playerUnit = DataManager.unit.GetPlayerUnit(resultOrbInfo.unit_player_mst_id);
			if (playerUnit.type == 0)
			{
				instance.ReqLoadAssetbundle(playerUnit.GetImageAllName(), null, eResourceTag.None, true);
			}
			instance.ReqLoadAssetbundle(playerUnit.GetImageIconName(), null, eResourceTag.None, true);
		}
	}

	private IEnumerator ReqLoadProcess(ResultOrbInfo[] result_orb_info)
	{
		OrbSceneController.m_bLoading = true;
		ResourceManager resMgr = Singleton<ResourceManager>.GetInstance();
		for (int i = 0; i < result_orb_info.Length; i++)
		{
			ResultOrbInfo orbInfo = result_orb_info[i];
			PlayerMstUnit playerMst = DataManager.unit.GetPlayerUnit(orbInfo.unit_player_mst_id);
			if (playerMst.type == 0)
			{
				resMgr.ReqLoadAssetbundle(playerMst.GetImageAllName(), null, eResourceTag.None, true);
			}
			resMgr.ReqLoadAssetbundle(playerMst.GetImageIconName(), null, eResourceTag.None, true);
		}
		// m_bLoading is cleared only after IsDataRequest reports no pending requests, checked once
		// per frame.
		while (resMgr.IsDataRequest())
		{
			yield return 0;
		}
		OrbSceneController.m_bLoading = false;
	}

	public void SetBgTexture(UITexture texture)
	{
		m_bg.mainTexture = texture.mainTexture;
	}

	public void initialize(ResultOrbInfo[] orbInfo)
	{
		// A null array builds no icons. Each icon is named by its index, parented to m_Root,
		// reacts only to holds (which open details) and shows its new flag; repositionNow then
		// lays out the grid.
		m_ResultOrbInfo = orbInfo;
		if (m_ResultOrbInfo != null)
		{
			m_MaxPlayList = m_ResultOrbInfo.Length;
			for (int i = 0; i < m_ResultOrbInfo.Length; i++)
			{
				UnitIconController unitIconController = UnitIconController.CreateWithNewIcon();
				PlayerMstUnit playerUnit = DataManager.unit.GetPlayerUnit(m_ResultOrbInfo[i].unit_player_mst_id);
				unitIconController.Init(i, null, OnHoldIcon);
				unitIconController.EnableCallback(false);
				unitIconController.EnableHoldCallback(true);
				unitIconController.name = i.ToString();
				unitIconController.transform.parent = m_Root;
				unitIconController.transform.localPosition = new Vector3(0f, 0f, -1f);
				unitIconController.transform.localScale = new Vector3(1f, 1f, 1f);
				WidgetUtil.Set.Layer(unitIconController.transform, "Front2D");
				UnitDataInfo unitDataByDataId = DataManager.user.GetUnitDataByDataId(m_ResultOrbInfo[i].unit_player_data_id);
				unitIconController.Refresh(unitDataByDataId, "GetOld");
				unitIconController.EnableNew(m_ResultOrbInfo[i].is_new);
				m_UnitIconList.Add(unitIconController);
			}
			m_UnitTable.repositionNow = true;
		}
	}

	public void OrbOpenEvent()
	{
		// Stops once every result has been revealed or skip has moved the index past the end.
		if (m_PlayList >= m_MaxPlayList)
		{
			return;
		}
		ResultOrbInfo resultOrbInfo = m_ResultOrbInfo[m_PlayList];
		m_UnitIconList[m_PlayList].gameObject.SetActive(true);
		GameObject smoke = UnityEngine.Object.Instantiate(Resources.Load("Effect/Prefabs/OrbSmoke")) as GameObject;
		smoke.transform.parent = m_UnitIconList[m_PlayList].transform;
		smoke.transform.localPosition = new Vector3(0f, -10f, -10f);
		smoke.transform.localScale = new Vector3(0.5f, 0.7f, 1f);
		WidgetUtil.Set.Layer(smoke.transform, "Front2D");
		// A known unit advances right away. A new unit leaves m_PlayList in place so that
		// DetailUnitEvent can handle that same entry.
		if (!resultOrbInfo.is_new)
		{
			m_PlayList++;
		}
		else
		{
			PlayerMstUnit playerUnit = DataManager.unit.GetPlayerUnit(resultOrbInfo.unit_player_mst_id);
			ResourceManager instance = Singleton<ResourceManager>.GetInstance();
			DataManager.EventGetUnitMstID = playerUnit.unit_player_mst_id;
			// Type-0 units also get motions. Only non-null clip names are loaded, each from
			// "Motion/" + bone_name + "_" + clip.
			if (playerUnit.type == 0)
			{
				DataManager.EventUnitTexture = instance.LoadAssetbundle(playerUnit.GetImageAllName(), null, eResourceTag.None, true);
				DataManager.EventUnitModel = instance.LoadAssetbundle(playerUnit.GetModelName(), null, eResourceTag.None, true);
				MotionInfo motionInfo = DataManager.unit.GetMotionInfo(playerUnit.unit_info.motion_mst_id);
				if (motionInfo != null)
				{
					DataManager.EventUnitMotion = new List<ResourceData>();
					string str = "Motion/" + motionInfo.bone_name + "_";
					if (motionInfo.ready != null)
					{
						DataManager.EventUnitMotion.Add(instance.LoadAssetbundle(str + motionInfo.ready, null, eResourceTag.None, true));
					}
					if (motionInfo.atk_normal != null)
					{
						DataManager.EventUnitMotion.Add(instance.LoadAssetbundle(str + motionInfo.atk_normal, null, eResourceTag.None, true));
					}
					if (motionInfo.win != null)
					{
						DataManager.EventUnitMotion.Add(instance.LoadAssetbundle(str + motionInfo.win, null, eResourceTag.None, true));
					}
					if (motionInfo.wait_normal != null)
					{
						DataManager.EventUnitMotion.Add(instance.LoadAssetbundle(str + motionInfo.wait_normal, null, eResourceTag.None, true));
					}
					if (motionInfo.move != null)
					{
						DataManager.EventUnitMotion.Add(instance.LoadAssetbundle(str + motionInfo.move, null, eResourceTag.None, true));
					}
				}
			}
			else
			{
				DataManager.EventUnitTexture = instance.LoadAssetbundle(playerUnit.GetImageAllName(), null, eResourceTag.None, true);
				DataManager.EventUnitModel = instance.LoadAssetbundle(playerUnit.GetModelName(), null, eResourceTag.None, true);
			}
		}
		m_SceneTime = 0f;
		m_UnitTable.repositionNow = true;
	}

	private void DetailUnitEvent()
	{
		// Does nothing while m_GetEventObject is set.
		if (!(m_GetEventObject == null))
		{
			return;
		}
		if (!m_IsDetailWindow)
		{
			ResultOrbInfo resultOrbInfo = m_ResultOrbInfo[m_PlayList];
			UnitDetailWindowController unitDetailWindowController = UnitDetailWindowController.Create();
			m_DetailWindow = unitDetailWindowController.gameObject;
			unitDetailWindowController.initialize(resultOrbInfo.unit_player_data_id, null);
			m_IsDetailWindow = true;
		}
		// A destroyed Unity object compares equal to null, so once the user closes the window the
		// index advances and the flag resets.
		if (m_IsDetailWindow && m_DetailWindow == null)
		{
			m_PlayList++;
			m_IsDetailWindow = false;
			m_SceneTime = 0f;
		}
	}

	private void OnClickOK(GameObject sender)
	{
		base.gameObject.SetActive(false);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void OnClickSkip(GameObject sender)
	{
		// 999 puts the index past the end of any shorter result list, so no further reveals or
		// detail windows run.
		for (int i = 0; i < m_ResultOrbInfo.Length; i++)
		{
			m_UnitIconList[i].gameObject.SetActive(true);
		}
		m_PlayList = 999;
	}

	private void OnClickClose()
	{
		// Also registered as the back-button action in Start. Unlike OnClickOK, it resets the
		// gacha data and cleans memory.
		base.gameObject.SetActive(false);
		UnityEngine.Object.Destroy(base.gameObject);
		DataManager.InitGachaData();
		CommonUtil.CleanMemory();
	}

	private void OnHoldIcon(int id)
	{
		// id is the icon index given in Init. When the detail window finishes, the callback
		// re-reads the unit's data and updates that icon's lock mark.
		UnitDetailWindowController unitDetailWindowController = UnitDetailWindowController.Create();
		unitDetailWindowController.initialize(m_ResultOrbInfo[id].unit_player_data_id, delegate
		{
			UnitDataInfo unitDataByDataId = DataManager.user.GetUnitDataByDataId(m_ResultOrbInfo[id].unit_player_data_id);
			m_UnitIconList[id].SetActiveLockIcon(UnitSceneUtil.IsLock(unitDataByDataId));
		});
	}
}
