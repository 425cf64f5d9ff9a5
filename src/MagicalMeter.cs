/*
 * Animates the magical gauge bar, its tip particle and a three-digit counter. Init loads the
 * current and maximum values from DataManager and redraws, both in Start and whenever
 * GachaResultViewComplete fires. StartGaugeAnime stores the caller and the amount to add, and the
 * animator's events come back through OnAniComplete. There, gaugeAni starts a per-frame coroutine
 * toward the new target, and end hands control back to GachaUIContent.StartGachaAnime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲージアニメ
/// </summary>
public class MagicalMeter : MonoBehaviour {

	private const int BAR_IMAGE_W = 400;

	/// <summary>
	/// Set in Start, so GetInstance returns null before the meter has started.
	/// </summary>
	private static MagicalMeter instance;

	public Animator meterAnimator;

	public UISprite bar;

	public GameObject barParticle;

	public GameObject completeEffect;

	public UISprite[] numbers;

	public GameObject numberParticle;

	public UILabel migicalValueMaxLabel;

	private SoundManager soundManager;
	
	private GachaUIContent gachaUIContent;
		
	// 増加するゲージの値
	private int addMagicalValue = 0;

	private float magicalValueMax = 0;

	private float magicalValue = 0;

	// アニメを止める時の値
	private float stopMagicalValue = 0;

	// アニメじゅうか
	private bool isPlaying = false;

	#region dnd
	void Start(){
		instance = this;
		AppEventDispatcher.GetInstance().GachaResultViewComplete += Init;
		soundManager = Singleton<SoundManager>.GetInstance();
		Init();
	}
	
	void OnDestroy(){
		AppEventDispatcher.GetInstance().GachaResultViewComplete -= Init;
	}
	#endregion

	public static MagicalMeter GetInstance() {
		return instance;
	}

	public void SetNumbersParticleVisible(bool isVisible) {
		numberParticle.SetActive(isVisible);
	}

	/// <summary>
	/// ゲージアニメ開始
	/// </summary>
	/// <param name="addMagicalValue">Add magical value.</param>
	public void StartGaugeAnime(GachaUIContent gachaUIContent, int addMagicalValue) {
		this.gachaUIContent = gachaUIContent;
		this.addMagicalValue = addMagicalValue;

		// Zero or a negative amount skips the animation and goes straight to the end step.
		if (this.addMagicalValue > 0){
			meterAnimator.SetTrigger("GaugeAni");
		}
		else{
			OnAniComplete("end");
		}
	}

	/// <summary>
	/// アニメ終了
	/// </summary>
	/// <param name="aniId">アニメイベント識別文字列</param>
	public void OnAniComplete(string aniId) {
		switch (aniId){
		// アニメ開始時のSE
		case "firstSE":
			soundManager.PlaySE(eSound.CHARGE);
			break;

		// ゲージアニメ終了時
		case "gaugeAni":
			InitBarAnime();
			break;

		// 全アニメ終了時
		case "end":
			gachaUIContent.StartGachaAnime();
			break;

		default:
			Debug.Log(new object[]{"該当なし"});
			break;
		}
	}

	/// <summary>
	/// バーとパーティクルの初期化
	/// </summary>
	private void InitBarAnime() {
		// A second call while the bar still moves only raises the target, and the running
		// coroutine keeps its speed. Example: value 80, max 100 and add 30 give a target clamped
		// to 100 and a step of 0.5 per frame, so the bar fills in 40 frames.
		stopMagicalValue += addMagicalValue;
		if(stopMagicalValue > magicalValueMax){
			stopMagicalValue = magicalValueMax;
		}

		if(!isPlaying){
			isPlaying = true;
			barParticle.SetActive(true);
			float v = addMagicalValue / 60f;
			StartCoroutine(doBarAnime(v));
		}

		soundManager.PlaySE(eSound.STATUS_UP);
	}

	/// <summary>
	/// 画面の初期化
	/// </summary>
	private void Init(){
		// マジカルゲージ数および最大値を取得
		magicalValueMax = DataManager.user.gacha_info.magical_gauge_max;
		magicalValue = DataManager.user.gacha_info.magical_gauge;
		if(stopMagicalValue > magicalValueMax){
			stopMagicalValue = magicalValueMax;
		}
		stopMagicalValue = magicalValue;
		isPlaying = false;

		bool flag = DataManager.user.gacha_info.magical_defined_flag;
		completeEffect.SetActive(flag);

		migicalValueMaxLabel.text = "/" + magicalValueMax;

		barParticle.SetActive(false);
		ShowBar();
		ShowMagicalNumber();
	}

	private IEnumerator doBarAnime(float v) {
		while(isPlaying){
			magicalValue += v;
			// Snapping to the target makes the final value exactly equal to it, which lets the
			// check after the loop compare against the maximum.
			if(magicalValue >= stopMagicalValue){
				magicalValue = stopMagicalValue;
				isPlaying = false;
			}
			
			ShowBar();
			ShowBarEffect();
			ShowMagicalNumber();

			yield return null;
		}

		// 最大値の場合マイルダMAXのSEを鳴らす
		if(magicalValue == magicalValueMax){
			soundManager.PlaySE(eSound.CHALLENGE_EVOLUTION);
		}
	}

	/// <summary>
	/// 現在のゲージを表示
	/// </summary>
	private void ShowBar() {
		float per = magicalValue / magicalValueMax;
		bar.fillAmount = per;
	}

	/// <summary>
	/// ゲージの先端
	/// </summary>
	private void ShowBarEffect() {
		float per = magicalValue / magicalValueMax;
		// Example: a half-full gauge puts the particle at x = 200 within the 400-wide bar.
		float barX = BAR_IMAGE_W * per;

		Vector3 v = barParticle.transform.localPosition;
		barParticle.transform.localPosition = new Vector3(barX, v.y, v.z);
	}

	private void ShowMagicalNumber() {
		int digit_count = 3;
		// Pads with two zeros and keeps the last three characters: 7 gives 007, 45 gives 0045 and
		// then 045, and 1234 shows 234.
		string str_num = "00" + ((int)magicalValue);
		int top_num = str_num.Length - digit_count;

		for (int i = 0; i < digit_count; i++)
		{
			string num = str_num.Substring(top_num + i, 1);
			numbers[i].spriteName ="num_" + num;
		}
	}
}
