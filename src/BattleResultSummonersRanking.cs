/*
 * Popup that shows a point total with an OK action. Create loads the prefab under a parent, Setup
 * fills the label and handler, Show plays both tweens in or out and swaps the back-button
 * callback, and ReserveDestroy removes the popup once the window tween has stopped.
 */
using UnityEngine;
using System;
using System.Collections;
using ApePlugin;

public class BattleResultSummonersRanking : MonoBehaviour
{
	[SerializeField]
	UITweener			windowTweener		= null;
	[SerializeField]
	UITweener			backgroundTweener	= null;
	[SerializeField]
	UILabel				pointLabel			= null;

	Action				onClickOk			= null;
	Action				callbackAction		= null;


	public static BattleResultSummonersRanking Create( GameObject parent )
	{
		GameObject resource			= Resources.Load( "2D/BattleResult/Prefab/BattleResultSummonersRanking" ) as GameObject;
		GameObject gameObject		= NGUITools.AddChild( parent, resource );
		BattleResultSummonersRanking component = gameObject.GetComponent<BattleResultSummonersRanking>();
		return component;
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup( int point, Action onClickOk )
	{
		// Points get thousands grouping inside a yellow NGUI color tag, e.g. 12345 becomes
		// [FFFF00]12,345[-]pt under comma grouping.
		pointLabel.text	= string.Format( "[FFFF00]{0:#,0}[-]pt", point );
		this.onClickOk	= onClickOk;
	}

	/// <summary>
	/// OKボタンタップ時
	/// </summary>
	public void OnClickOk()
	{
		if( onClickOk != null )
		{
			onClickOk();
		}
	}

	/// <summary>
	/// 表示
	/// </summary>
	public void Show( bool isShow )
	{
		// Calls made while either tween is still running are dropped, and so is their back-button
		// swap.
		if( windowTweener.enabled || backgroundTweener.enabled )
		{
			return;
		}

		// アニメ開始
		windowTweener.Play( isShow );
		backgroundTweener.Play( isShow );

		SoundManager soundManager	= Singleton<SoundManager>.GetInstance();
		if( isShow )
		{
			// 開く
			soundManager.PlaySE( eSound.WINDOW_OPEN01 );
			// ボタン押下可能に
			callbackAction				= ButtonInterface.GetBackBtnCallback();
			// Saves the previous back-button handler so a later Show(false) can put it back.
			ButtonInterface.SetBackBtnCallback( OnClickOk );
		}
		else
		{
			// 閉じる
			soundManager.PlaySE( eSound.WINDOW_CLOSE );
			// ボタン押下可能に
			ButtonInterface.SetBackBtnCallback( callbackAction );
		}
	}

	/// <summary>
	/// 消去を予約する
	/// </summary>
	public void ReserveDestroy( Action callback )
	{
		StartCoroutine( reserveDestroy( callback ) );
	}
	private IEnumerator reserveDestroy( Action callback )
	{
		while( windowTweener.enabled )
		{
			yield return 0;
		}

		DestroyObject( gameObject );
		callback();
	}
}
