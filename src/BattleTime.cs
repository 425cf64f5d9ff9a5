/*
 * Totals a battle's clear time. CalculateAllTime rebuilds the death penalty from the two counters,
 * takes the timer panel's displayed time as the elapsed time, and stores their sum in dTime_Total.
 */
using UnityEngine;

public class BattleTime
{
	public double dTime_Elapsed;	//経過時間
	public double dTime_Total;		//合計時間

	public BattleTime()
	{
	}
	
	
	/// <summary>
	/// Index 0 is never read. The n-th unit death adds entry n, and deaths past the end of the
	/// table reuse the last entry.
	/// </summary>
	public static float[] pPENALTY_ADDTIME = new float[]{ 0.0f, 10.0f, 15.0f, 20.0f,25.0f, 30.0f, 40.0f, 45.0f };
	public static float fPENALTY_ADDTIME_HERMES = 5.0f;

	//ペナルティによる加算値を計算する
	public double dTime_Penalty = 0;
	public int sUnitDeadNum;		// ユニット撃滅ペナルティ、何回目か
	public int sHermesDeadNum;		// アレース撃滅ペナルティ、何回目か

	private void CalculatePenalty()
	{
		//ペナルティ計算
		// ユニット撃滅
		dTime_Penalty = 0;
		// Example: sUnitDeadNum = 3 adds 10 + 15 + 20 = 45. With 9 deaths, entries 1 to 7 give 185
		// and the two extra deaths add 45 each, for 275.
		for (int i=1; i<=sUnitDeadNum; i++)
		{
			if (i < pPENALTY_ADDTIME.Length)
			{
				dTime_Penalty += pPENALTY_ADDTIME[i];
			}
			else
			{
				int idx = pPENALTY_ADDTIME.Length - 1;
				dTime_Penalty += pPENALTY_ADDTIME[idx];
			}
		}

		// アレース撃滅
		for (int j=0; j<sHermesDeadNum; j++)
		{
			dTime_Penalty += fPENALTY_ADDTIME_HERMES;
		}
	}

	public void CalculateAllTime()
	{
		//ペナルティを計算する
		CalculatePenalty();

		//表示されているタイムを取得
		if (InterfaceManager.Get().panelTime != null) {
			// Without a time panel, the previous dTime_Elapsed is kept.
			dTime_Elapsed = InterfaceManager.Get().panelTime.GetTime_Displayed();
		}

		//合計時間確定
		dTime_Total = dTime_Elapsed + dTime_Penalty;
	}
}
