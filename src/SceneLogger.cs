/*
 * Logs each scene change as one entry in SceneLog.txt, with its time, native memory figures and
 * cached resource counts per tag from ResourceManager.
 */
using UnityEngine;

public class SceneLogger : Logger 
{
	public SceneLogger() : base()
	{
		m_file = "SceneLog.txt";
	}

	public void AddLog(string prev_scene, string next_scene, float elapsed_time)
	{
		int mem_size = NativePlugin.GetUsedMemorySize();
		int smem_size = NativePlugin.GetSystemMemorySize();
		
		// Dividing by 1024 twice turns 52428800 into 50.00 with f2 formatting.
		float heap_mb = (float)mem_size/1024f/1024f;
		string log = "[" + prev_scene + "] →[" + next_scene + "]\n";
		log += "time:" + elapsed_time + "\n";
		
		log += "using heap mem:" + heap_mb.ToString("f2") + "\n";
		
		log += "mem_size :" + heap_mb.ToString("f2") + "\n";
        log += "smem_size:" + smem_size.ToString("f2") + "\n";

        // Counts are read from the ResourceManager singleton at the moment of logging, one line
        // per tag.
        ResourceManager res_mgr = Singleton<ResourceManager>.GetInstance();
        log += "タグ無しキャッシュ数:" + res_mgr.GetNumCacheResources(eResourceTag.None) + "\n";
        log += "サウンドキャッシュ数:" + res_mgr.GetNumCacheResources(eResourceTag.Sound) + "\n";
        log += "ユニットアイコンキャッシュ数:" + res_mgr.GetNumCacheResources(eResourceTag.UnitIcon) + "\n";
        log += "パーティーキャッシュ数:" + res_mgr.GetNumCacheResources(eResourceTag.Party) + "\n";
        log += "旧パーティーキャッシュ数:" + res_mgr.GetNumCacheResources(eResourceTag.PartyOld);
		
		Add(log);
	}
}
