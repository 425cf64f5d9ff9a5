/*
 * Finds the first ParticleSystem on this object or below it at Start. Each frame, if that system
 * does not loop, bAutoDestroy is set and its time has reached its duration, it is stopped and this
 * whole GameObject is destroyed. bZeroRotation keeps the world rotation at identity every frame.
 */
using UnityEngine;
/*
 パーティクルオブジェクト以下のParticleSystemを自動的に見つけます。

 ループしないパーティクルでbAutoDestroyがtrueの場合、
 再生時間を過ぎたら停止してオブジェクトを消滅させます。
 */
public class OmniAutoParticle : MonoBehaviour
{
	public bool		bAutoDestroy = false;
	public bool		bZeroRotation = false;
	
	ParticleSystem	m_pParticleRoot;
	
	public	void	 Start()
	{
		// Searched only once; if nothing is found, Update just logs every frame.
		m_pParticleRoot = FindParticle( transform );
	}
	
	public void Update()
	{
		// Particleの属性を検査
		if( m_pParticleRoot == null )
		{
			Debug.Log("[OMNIAUTOPARTICLE] ParticleSystem not found!!!");
			return;
		}
		
		// loop処理と非ループ処理で場合分け
		if( !m_pParticleRoot.loop && ( bAutoDestroy && m_pParticleRoot.time >= m_pParticleRoot.duration ) )
		{
			m_pParticleRoot.Stop();
			
			// 消滅させましょう、
			Object.Destroy( transform.gameObject );
			
			return;
		}
		
		if( bZeroRotation )
		{
			Vector3 angle = transform.rotation.eulerAngles;
			// Setting the world rotation to identity every frame keeps the effect upright however
			// its parent turns.
			Quaternion rotation = Quaternion.Euler(new Vector3( 0.0f, 0.0f, 0.0f ));
			transform.rotation = rotation;
		}
	}
	
	// パーティクルの場所
	ParticleSystem FindParticle( Transform pRoot )
	{
		// Checks this transform before its children, then searches each child depth-first and
		// returns the first match.
		if( pRoot.GetComponent<ParticleSystem>() )
		{
			return pRoot.GetComponent<ParticleSystem>();
		}
		
		foreach( Transform child in pRoot )
		{
			ParticleSystem pParticleSystem = FindParticle( child );
			if( pParticleSystem != null )
			{
				return pParticleSystem;
			}
		}
		
		return null;
		
	}
	
}
