using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class shares its name with UnityEngine.Resources, so calls to Resources inside the project
/// resolve here and go through the cache.
/// </summary>
public class Resources
{
	
	//キャッシュ用辞書
	private static Dictionary<string, UnityEngine.Object> cache = new Dictionary<string, UnityEngine.Object>();
	
	public static  void clearResourcesLoadObject()
	{
		cache.Clear();
	}
	
	//(default version)Resources.Loadのキャッシュ付き読み込み
	public static Object Load(string path)
	{
		//キャッシュに無かったら読み込ませる
		if(cache.ContainsKey(path)==false)
		{
			// A failed load stores null, and that null is returned for this path until the cache
			// is cleared.
			cache[path] = UnityEngine.Resources.Load(path);
		}
		return cache[path];
	}
	//(systemtype version)のキャッシュ付き読み込み
	public static Object Load(string path,System.Type systemTypeInstance)
	{
		string key = path + "\0" + systemTypeInstance;
		//キャッシュに無かったら読み込ませる
		if(cache.ContainsKey(key)==false)
		{
			// The cache key combines the path and the type, so each type requested for a path
			// is cached separately.
			cache[key] = UnityEngine.Resources.Load(path,systemTypeInstance);
		}
		return cache[key];
	}
	
	public static ResourceRequest LoadAsync(string path)
	{
		return UnityEngine.Resources.LoadAsync(path);
	}

	public static Object[]FindObjectsOfTypeAll(System.Type type)
	{
		return UnityEngine.Resources.FindObjectsOfTypeAll(type);
	}

	// Unity の Resoucers.UnloadUnusedAssets は内部でResources.Load したリソースは解放してくれないので、ラッパーメソッドを作りました。
	public static void UnloadUnusedAssets()
	{
		// The cache must be emptied first, because its references would otherwise keep the assets
		// loaded.
		clearResourcesLoadObject();
		UnityEngine.Resources.UnloadUnusedAssets();
	}
}
