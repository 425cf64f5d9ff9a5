/*
 * When the object wakes, fills the texture slots from the evolution-event hero ids in
 * UnitMergeSceneController. Each id gives a player unit, and that unit's image name is loaded as
 * an asset bundle. Slot i receives the texture for id i.
 */
using UnityEngine;

/// <summary>
/// 進化イベントのデザイン貼り込み
/// </summary>
public class DesignPatternEvoEvent : MonoBehaviour 
{
  public UITexture[] m_UITexArr;
  
  void Awake()
  {
    ResourceManager rmInstance = Singleton<ResourceManager>.GetInstance();
    
    int[] mst_hero_ids = UnitMergeSceneController.s_EvoEventMstHeroIDArr;
    
    for( int i = 0 ; mst_hero_ids.Length > i ; ++i )
    {
      PlayerMstUnit  hero_info = DataManager.unit.GetPlayerUnit( mst_hero_ids[ i ] );
      // 立ち絵テクスチャを書き込む
      string sStandingFileName = hero_info.GetImageAllName();
			ResourceData data = rmInstance.LoadAssetbundle( sStandingFileName, null, eResourceTag.None );
			m_UITexArr[ i ].mainTexture = (Texture)data.m_data;
    }
  }
}
