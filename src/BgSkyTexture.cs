/*
 * Coroutine that loads the configured background texture bundle, waits frame by frame until it is
 * ready and assigns it, then loads the sky texture and assigns it to every sky widget; IsSetBg
 * turns true only after both.
 */
using UnityEngine;
using System.Collections;

public class BgSkyTexture : MonoBehaviour
{
	/// <summary>
	/// 起動時から使うBGはプレファブにセットしていてください。
	/// </summary>
	[SerializeField]
	UITexture m_bg;
	[SerializeField]
	UITexture[] m_bgSky;
	[SerializeField]
	eBgType m_type = eBgType.Home;

	/// <summary>
	/// False until Start finishes both loads; callers poll it through IsSetBg.
	/// </summary>
	bool m_bSetTexture;

	IEnumerator Start(){
		m_bSetTexture = false;
		var bgLoad = Singleton<ResourceManager>.GetInstance().LoadAssetbundle( CommonUtil.GetBgTextureName(m_type),null,eResourceTag.None,true);

		//ロード完了を待つ
		while( bgLoad.m_is_ready == false)
		{			
			yield return 0;
		}
		//BGﾃｸｽﾁｬの設定
		m_bg.mainTexture = bgLoad.m_data as Texture;

		bgLoad = Singleton<ResourceManager>.GetInstance().LoadAssetbundle( CommonUtil.GetBgTextureName(eBgType.Sky),null,eResourceTag.None,true);

		//ロード完了を待つ
		while( bgLoad.m_is_ready == false)
		{			
			yield return 0;
		}

		foreach(var tex in m_bgSky){
			//BGﾃｸｽﾁｬの設定
			tex.mainTexture = bgLoad.m_data as Texture;
		}
		m_bSetTexture = true;

		yield break;
	}

	public bool IsSetBg(){
		return m_bSetTexture;
	}
}
