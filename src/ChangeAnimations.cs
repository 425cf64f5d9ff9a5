/*
 * Plays the clip on anime named animeName plus animaNumber padded to two digits, and does so once
 * at Start when isAuto is set.
 */
using UnityEngine;

public class ChangeAnimations : MonoBehaviour {
	
	public string animeName;
	public Animation anime;
	public bool isAuto;
	public int animaNumber = 1;

	// Use this for initialization
	void Start () {
		
		if(isAuto){
			ChangeAnimation();
		}
		
	}
	/// <summary>
	/// アニメーションを再生する
	/// </summary>
	void ChangeAnimation(){
		Debug.Log(animeName + animaNumber.ToString().PadLeft(2, '0'));
		// For example, animeName "Open" with animaNumber 3 plays "Open03", while a three-digit
		// number is used unpadded.
		anime.Play(animeName + animaNumber.ToString().PadLeft(2, '0'));
	}
}
