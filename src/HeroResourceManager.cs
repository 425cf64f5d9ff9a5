/*
 * Load records each distinct resource it fetches. UnloadResouces deletes the cached copies of
 * ready entries once the count passes a limit, and OnDestroy forces a full release.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ユニット画面でヒーロー画像のリソースを読み込み, 溜まったら解放する.
/// </summary>
public class HeroResourceManager : MonoBehaviour
{
	private List<ResourceData> m_LoadedList = new List<ResourceData>();

	// 読み込み (キャッシュにあればそれを返す). 返した直後はまだ読み込み中のことがある.
	public ResourceData Load( string path )
	{
		ResourceData data = Singleton<ResourceManager>.GetInstance().LoadAssetbundle( path );
		// Contains keeps the same cached object from being listed twice.
		if( !m_LoadedList.Contains( data ) ) {
			m_LoadedList.Add( data );
		}
		return data;
	}

	/// <summary>
	/// 読み込んだ数が criteria を超えたら (bForce なら必ず) 読み込み済みのものを解放する.
	/// 読み込み中のものは残す.
	/// </summary>
	public void UnloadResouces( int criteria, bool bForce )
	{
		// For example, with criteria 20, 20 entries are kept and a 21st triggers a release.
		if( !bForce && m_LoadedList.Count <= criteria ) {
			return;
		}
		ResourceManager resMgr = Singleton<ResourceManager>.GetInstance();
		m_LoadedList.RemoveAll( data => {
			// Entries still loading stay in the list and can be released by a later call.
			if( !data.m_is_ready ) {
				return false;
			}
			resMgr.DeleteCache( data );
			return true;
		} );
	}

	void OnDestroy()
	{
		// Criteria 0 with force releases every ready entry; entries still loading are not
		// released.
		UnloadResouces( 0, true );
	}
}
