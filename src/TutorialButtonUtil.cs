/*
 * A coroutine that requests an asset bundle, yields each frame until it is ready, then sets it as
 * the UITexture's texture.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// チュートリアルのボタンで共通の処理.
/// </summary>
public static class TutorialButtonUtil
{
	// 画像を読み込んで貼る
	public static IEnumerator LoadTexture( UITexture tex, string path )
	{
		ResourceData data = Singleton<ResourceManager>.GetInstance().LoadAssetbundle( path );
		while( !data.m_is_ready ) {
			yield return null;
		}
		tex.mainTexture = data.m_data as Texture;
	}
}
