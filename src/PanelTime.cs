/*
 * Counts elapsed time from Time.deltaTime, shows it as mm:ss.ss and stops at 59:59.99;
 * FormatSeconds also stores the shown value in seconds for GetTime_Displayed.
 */
using UnityEngine;

public class PanelTime : MonoBehaviour {

	public UILabel lbl_Time;

	bool m_bIsMax = false;
	double m_dCounter = 0;
	float m_fTimeDisplay = 0f;

	public void Reset()
	{
		m_dCounter = 0;
		m_bIsMax = false;

		if (lbl_Time != null) {
			lbl_Time.text = "00:00.00";
		}
	}

	public void UpdateAndIterate()
	{
		if (m_bIsMax == false) {
			m_dCounter += Time.deltaTime;
		}
		
		if (lbl_Time != null) {
			string sTime = FormatSeconds (m_dCounter);
			lbl_Time.text = sTime;
			//タイマーが59:59.99なら、progressバーの拡大が振り切れな異常に拡大できないようにする
			if (sTime == "59:59.99") {
				m_bIsMax = true;
				m_dCounter = 60*60;
				m_fTimeDisplay = 3600f;
			}
		}
	}

	/// <summary>
	/// Example: 125.456 gives minutes 2 and 5.456 seconds, truncated to 5.45, so "02:05.45" with a
	/// displayed value of 125.45; 60 minutes or more is capped at 59:59.99. Every call overwrites
	/// m_fTimeDisplay, including from GetTime_String.
	/// </summary>
	public string FormatSeconds(double dSeconds)
	{
		//タイマー秒数を、プログレスバーとタイム表示用の文字列に置き換えるメソッド。
		
		int seconds = (int)dSeconds;
		float floatSeconds = (float)dSeconds;
		int minutes = 0;
		float displayFloatSeconds = 0f;
		
		minutes = seconds / 60;
		seconds -= minutes * 60;
		floatSeconds %= 60;		// 60秒ごとに0に戻す
		
		
		// progressバーの値設定用
		// 60分超過してないなら、通常処理
		if( minutes <= 59 ){
			displayFloatSeconds = floatSeconds;
		}
		// 60分超過してるなら、秒数が00にリセットされるのを抑止、59分59秒99表示にする
		else {
			minutes = 59;
			displayFloatSeconds = 59.99f;
		}
		
		// つじつまを合わせる
		int intSeconds = (int)(displayFloatSeconds * 100.0f);
		float adjustedFloatSeconds = intSeconds * 0.01f;
		
		//プログレスバー表示用の変数を格納する
		m_fTimeDisplay = minutes * 60 + adjustedFloatSeconds;
		
		//タイマー表示用の文字列を作る
		string text = string.Empty;
		text = minutes.ToString ("D2") + ":" + string.Format ("{0:00.00}", adjustedFloatSeconds);
		return text;
	}

	public double GetTime_Seconds()
	{
		return m_dCounter;
	}
	public string GetTime_String()
	{
		string text = this.FormatSeconds (m_dCounter);
		return text;
	}
	public float GetTime_Displayed()
	{
		return m_fTimeDisplay;
	}

}
