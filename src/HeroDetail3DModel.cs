/*
 * Init stores the anchor. LoadModel clears any previous model, builds the motion list from the
 * unit's motion info and starts loading the asset bundle. When loading finishes, the model is
 * placed at the anchor and shown only if SetActiveModel(true) was called. m_bActive is remembered,
 * so a call made during loading still applies. PlayNextMotion steps through the list and wraps
 * back to the first motion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ヒーロー詳細の3Dモデル. 読み込んでアンカー位置に置き, 待機モーションとタッチで次のモーションを再生する.
/// </summary>
public class HeroDetail3DModel : MonoBehaviour
{
	private Vector3 m_Anchor;
	private GameObject m_Model;
	private Animation m_Animation;
	private List<string> m_MotionList = new List<string>();
	private int m_iMotionIdx = 0;
	private bool m_bActive = false;
	private bool m_bLoaded = false;

	public void Init( Vector3 anchor )
	{
		m_Anchor = anchor;
	}

	public void LoadModel( PlayerMstUnit playerMst )
	{
		DestroyModel();

		// 待機を先頭に, タッチで順に再生するモーション
		m_MotionList.Clear();
		m_iMotionIdx = 0;
		MotionInfo motion = DataManager.unit.GetMotionInfo( playerMst.unit_info.motion_mst_id );
		if( motion != null ) {
			// Empty names are skipped, so the list may hold fewer than four entries, and index 0
			// is the idle motion only if wait_normal is set.
			foreach( string name in new string[] { motion.wait_normal, motion.atk_normal, motion.win, motion.damage } ) {
				if( !string.IsNullOrEmpty( name ) ) {
					m_MotionList.Add( name );
				}
			}
		}

		StartCoroutine( LoadProc( playerMst.GetModelName() ) );
	}

	private IEnumerator LoadProc( string path )
	{
		ResourceData data = Singleton<ResourceManager>.GetInstance().LoadAssetbundle( path );
		while( !data.m_is_ready ) {
			yield return null;
		}

		m_Model = (GameObject)Instantiate( data.m_data as GameObject, m_Anchor, Quaternion.identity );
		m_Animation = m_Model.GetComponentInChildren<Animation>();
		// Applies the active state that was requested while the model was loading.
		m_Model.SetActive( m_bActive );
		m_bLoaded = true;
		if( m_bActive ) {
			PlayIdleMotion();
		}
	}

	public bool IsModelLoaded()
	{
		return m_bLoaded;
	}

	public void SetActiveModel( bool b )
	{
		m_bActive = b;
		if( m_Model != null ) {
			m_Model.SetActive( b );
		}
	}

	public void PlayIdleMotion()
	{
		m_iMotionIdx = 0;
		PlayMotion();
	}

	public void PlayNextMotion()
	{
		if( m_MotionList.Count == 0 ) {
			return;
		}
		// Wraps around: with three motions the index goes 1, 2, 0, 1.
		m_iMotionIdx = (m_iMotionIdx + 1) % m_MotionList.Count;
		PlayMotion();
	}

	private void PlayMotion()
	{
		if( m_Animation == null || m_MotionList.Count == 0 ) {
			return;
		}
		m_Animation.Play( m_MotionList[m_iMotionIdx] );
	}

	public void DestroyModel()
	{
		// Stopping the coroutines first keeps a load that is still running from creating a model
		// after this clear.
		StopAllCoroutines();
		if( m_Model != null ) {
			Destroy( m_Model );
		}
		m_Model = null;
		m_Animation = null;
		m_bLoaded = false;
	}
}
