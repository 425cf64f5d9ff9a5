/*
 * Starts a coroutine on the given owner that requests a texture from an asset bundle, polls each
 * frame until it is ready, then sets it as the material's main texture.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ResourceManager を使う補助処理
/// </summary>
public static class ResourceManagerUtil
{
	/// <summary>
	/// テクスチャをアセットバンドルから非同期に読み込み、読み込めたらマテリアルに設定する.
	/// 読み込みは owner のコルーチンで待つ.
	/// </summary>
	public static void LoadTextureAsync( MonoBehaviour owner, string path, Material material, eResourceTag tag )
	{
		owner.StartCoroutine( LoadTextureProcess( path, material, tag ) );
	}

	private static IEnumerator LoadTextureProcess( string path, Material material, eResourceTag tag )
	{
		ResourceData data = Singleton<ResourceManager>.GetInstance().LoadAssetbundle( path, null, tag, true );
		while( !data.m_is_ready )
		{
			yield return 0;
		}
		// With a null material the load still completes, but nothing is assigned.
		if( material != null )
		{
			material.mainTexture = data.m_data as Texture;
		}
	}
}
