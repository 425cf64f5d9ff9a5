/*
 * LoadAndSetTexture turns a master id and texture type into one path per texture, increments a
 * request counter and starts a coroutine. The coroutine loads every path through _HeroResMgr when
 * one is set, or through ResourceManager directly. It waits until every resource is ready and then
 * assigns the textures only if its request number is still the latest.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ヒーロー画像を読み込んで UITexture に貼る. 読み込み中に別のヒーローを頼まれたら後の方だけ貼る.
/// </summary>
public class HeroResourceController : MonoBehaviour
{
	public enum TexType
	{
		Icon,		// アイコン
		DeckStrip,	// デッキ帯 ([0] 帯, [1] 影)
		All,		// 全身 (全てのテクスチャに同じ画像)
	}

	// 有れば読み込みと解放をまとめてもらう
	public HeroResourceManager _HeroResMgr { get; set; }

	private int m_iRequestNo = 0;

	public void LoadAndSetTexture( int mstID, UITexture tex, TexType type = TexType.All )
	{
		LoadAndSetTexture( mstID, new UITexture[] { tex }, type );
	}

	public void LoadAndSetTexture( int mstID, UITexture[] texArr, TexType type = TexType.All )
	{
		PlayerMstUnit mst = DataManager.unit.GetPlayerUnit( mstID );
		// An unknown master id logs a warning, does not change the counter and leaves the textures
		// as they are.
		if( mst == null ) {
			Debug.LogWarning( "unit mst not found id=" + mstID );
			return;
		}

		string[] pathArr = new string[texArr.Length];
		for( int i = 0; i < texArr.Length; i++ ) {
			switch( type ) {
			case TexType.Icon:
				pathArr[i] = mst.GetImageIconName();
				break;
			case TexType.DeckStrip:
				// For deck strips the first texture gets the strip image and every later texture
				// gets the B image.
				pathArr[i] = (i == 0) ? mst.GetImageDeckName() : mst.GetImageDeckBName();
				break;
			default:
				pathArr[i] = mst.GetImageAllName();
				break;
			}
		}

		// For example, if requests 1 and 2 are made before 1 has loaded, request 1 finishes, sees
		// 2 and exits without touching the textures.
		m_iRequestNo++;
		StartCoroutine( LoadProc( m_iRequestNo, pathArr, texArr ) );
	}

	private IEnumerator LoadProc( int requestNo, string[] pathArr, UITexture[] texArr )
	{
		ResourceData[] dataArr = new ResourceData[pathArr.Length];
		for( int i = 0; i < pathArr.Length; i++ ) {
			dataArr[i] = (_HeroResMgr != null)
				? _HeroResMgr.Load( pathArr[i] )
				: Singleton<ResourceManager>.GetInstance().LoadAssetbundle( pathArr[i] );
		}

		for( int i = 0; i < dataArr.Length; i++ ) {
			// Waits on each resource in turn; the whole set must be ready before anything is
			// assigned.
			while( !dataArr[i].m_is_ready ) {
				yield return null;
			}
		}

		// 後から別の画像を頼まれていたら貼らない
		if( requestNo != m_iRequestNo ) {
			yield break;
		}

		for( int i = 0; i < texArr.Length; i++ ) {
			// Null entries are skipped, though their paths were still loaded.
			if( texArr[i] == null ) {
				continue;
			}
			texArr[i].mainTexture = dataArr[i].m_data as Texture;
			texArr[i].enabled = true;
		}
	}
}
