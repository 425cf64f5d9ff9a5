/*
 * Shows a combo count and an optional time bar above a flag. Initialize sets the count and fills
 * the bar. UpdatePosition maps the flag's world position into GUI space and keeps the label's own
 * depth. Update drains the bar using battle delta time.
 */
using UnityEngine;

/// <summary>
/// スキルコンボ数の表示(旗の上、カットイン).
/// </summary>
public class StatusCombo : MonoBehaviour
{
	public UILabel		lblCombo;		// コンボ数
	public UISlider		sliderTime;		// 残り時間
	public Transform	myTransform;

	private float		timeMax;
	private float		timeLeft;

	/// <summary>
	/// combo: 表示するコンボ数  time: 表示する残り時間  bShowTime: 残り時間バーを出すか
	/// </summary>
	public void Initialize( int combo, float time, bool bShowTime )
	{
		if( myTransform == null )
		{
			myTransform = transform;
		}
		lblCombo.text = combo.ToString();
		timeMax = time;
		timeLeft = time;
		sliderTime.gameObject.SetActive( bShowTime );
		sliderTime.sliderValue = 1.0f;
	}

	/// <summary>
	/// 旗のワールド座標に合わせる.
	/// </summary>
	public void UpdatePosition( Vector3 worldPos )
	{
		Vector3 pos = CameraManager.Get().WorldToGUI( worldPos );
		myTransform.position = new Vector3( pos.x, pos.y, myTransform.position.z );
	}

	public void Dismiss()
	{
		Destroy( gameObject );
	}

	void Update()
	{
		// A time of zero or less leaves the bar untouched and avoids dividing by zero.
		if( timeMax <= 0.0f || BattleManager.Get() == null )
		{
			return;
		}
		// Clamped at 0 so the bar stops when empty. Example: 3 s max with 1.5 s left shows 0.5.
		timeLeft = Mathf.Max( timeLeft - BattleManager.Get().GetDeltaTime(), 0.0f );
		sliderTime.sliderValue = timeLeft / timeMax;
	}
}
