/*
 * Keeps a list of asset bundle loads keyed by player master ID. Load resolves a resource name and
 * starts the load through ResourceManager, IsLoadingAny and IsCached poll each entry's ready flag,
 * and GetTexture casts an entry's loaded data to a Texture.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DramaResourceManager : MonoBehaviour
{
	private class ResInfo
	{
		public int _playerMstID;
		public ResourceData _resData;
	}
	private List<ResInfo> m_ResDataList = new List<ResInfo>();

	public static DramaResourceManager Create()
	{
		var go = new GameObject("DramaResourceManager");
		var res = go.AddComponent<DramaResourceManager>();
		return res;
	}

	public bool IsLoadingAny()
	{
		foreach(var elem in m_ResDataList)
		{
			// Any entry that is not ready makes this true; an empty list returns false.
			if(elem._resData.m_is_ready == false)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsCached(int playerMstID)
	{
		var target = m_ResDataList.Find((p)=>p._playerMstID == playerMstID);
		return target != null && target._resData.m_is_ready;
	}

	/// リソースのロード
	public void Load(int playerMstID)
	{
		var info = new ResInfo();
		info._playerMstID = playerMstID;

		var resName = string.Empty;
		// The three character types named here get their texture name from CommonUtil; every other
		// ID is looked up as a player unit.
		if(playerMstID == (int)eCharactorType.HERO ||
		   playerMstID == (int)eCharactorType.BABY ||
		   playerMstID == (int)eCharactorType.DADA)
		{
			resName = CommonUtil.GetCharaTextureName((eCharactorType) playerMstID);
		}
		else
		{
			PlayerMstUnit playerMstUnit = DataManager.unit.GetPlayerUnit(playerMstID);
			resName = playerMstUnit.GetImageAllName();
		}
		
		ResourceData resData 
			= Singleton<ResourceManager>.GetInstance().LoadAssetbundle(
				resName, null, eResourceTag.None, true);
		
		info._resData = resData;
		
		// Each call appends a new entry, even for an ID already listed; lookups use Find, which
		// returns the first match.
		m_ResDataList.Add(info);
	}

	public Texture GetTexture(int playerMstID)
	{
		var target = m_ResDataList.Find((p)=>p._playerMstID == playerMstID);
		// A found entry is returned whatever its ready flag; IsCached is the call that also checks
		// readiness.
		if(target != null)
		{
			UnityEngine.Object obj = target._resData.m_data;
			return (Texture)obj;
		}
		Debug.LogError("Hey! Assetbundle has NOT loaded yet!!! playerMStID=" + playerMstID);
		return null;
	}
}
