using UnityEngine;

public class CharacterAnime : MonoBehaviour {
	
	public Animation charaAnime;
	private string playAime;

	// Use this for initialization
	void Awake () {
		
	}
	
	void Start () {
		this.loopWin();
	}
	/// <summary>
	/// １回だけ勝利アニメーション
	/// </summary>
	void onceWin()
	{
		charaAnime.Play( eUnitMotion.Win.ToString() );
		charaAnime[eUnitMotion.Win.ToString()].wrapMode = WrapMode.Once;
	}
	/// <summary>
	/// ループする勝利アニメーション
	/// </summary>
	void loopWin()
	{
		charaAnime.Play( eUnitMotion.Win.ToString() );
	}
	/// <summary>
	/// 勝利アニメーションストップ
	/// </summary>
	void stopWin()
	{
		charaAnime.Stop( eUnitMotion.Win.ToString() );
	}
	/// <summary>
	/// 攻撃アニメーション
	/// </summary>
	void onceAttack()
	{
		charaAnime.Play( eUnitMotion.AttackNormal.ToString() );
	}
	
	
	
	/// <summary>
	/// 戦闘アニメーション
	/// </summary>
	void loopBattle()
	{
		// Despite the name, Ready is set to play once rather than loop.
		charaAnime.Play (eUnitMotion.Ready.ToString());
		charaAnime[eUnitMotion.Ready.ToString()].wrapMode = WrapMode.Once;
	}
	
	/// <summary>
	/// 戦闘アニメーションストップ
	/// </summary>
	void stopBattle()
	{
		charaAnime.Stop( eUnitMotion.Ready.ToString() );
	}
}
