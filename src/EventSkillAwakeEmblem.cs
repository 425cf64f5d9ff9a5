/*
 * Lights one emblem after a delay: PlayAnim starts a coroutine that waits, activates m_AwakeObj
 * and then plays the Animation component on it.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// スキルレベルアップ演出の紋章1つ. PlayAnim で少し待ってから点灯アニメを出す.
/// </summary>
public class EventSkillAwakeEmblem : MonoBehaviour
{
	public GameObject m_AwakeObj;		// 点灯した紋章(アニメーション付き)

	public void PlayAnim( float delay )
	{
		StartCoroutine( PlayProcess( delay ) );
	}

	private IEnumerator PlayProcess( float delay )
	{
		// WaitForSeconds counts scaled time, so the delay stretches or shrinks with
		// Time.timeScale.
		yield return new WaitForSeconds( delay );
		m_AwakeObj.SetActive( true );
		Animation anim = m_AwakeObj.GetComponent<Animation>();
		anim.Play();
	}
}
