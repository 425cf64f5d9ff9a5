// 共闘専用リード君ドラマプレイヤー

using UnityEngine;
using System;

public class FieldSpAreaLeadShamBattelDramaPlayer : MonoBehaviour
{
	/// <summary>
	/// Start lasts until the drama waits for a trigger. ButtonTapWait lasts until a sham banner tap
	/// sets Finish from outside.
	/// </summary>
	public enum eStep
	{
		None = -1,   //!< なし

		Start = 0,   //!< スタート
		ButtonTapWait,  //!< ダイアログ後のボタンタップ待ち
		Finish,      //!< 終了
	}

	// メンバ変数 ===========================================================
	private DramaManager	m_drama_manager = null;				//!< ドラママネージャー
	/// <summary>
	/// Banner the drama raises so it can be tapped while the drama runs.
	/// </summary>
	private GameObject		m_target_area_button = null;		//!< 遷移ターゲットに指定するボタン情報
	/// <summary>
	/// Back-button handler restored when the drama finishes.
	/// </summary>
	private System.Action	m_callback = null;					//!< 通常時のコールバック

	private eStep			m_step = eStep.None;				//!< ステップ

	// プロパティ ===========================================================
	public eStep Step
	{
		get { return this.m_step; }
		set	{ this.m_step = value; }
	}

	// 関数 =================================================================
	public static bool IsNecessaryDramaPlay( )
	{
		return FieldComm.IsLeadShamBattle();
	}

	/// <summary>
	/// Creates a bare GameObject carrying this component with the step set to Start. The drama does
	/// not begin until DramaPlay is called.
	/// </summary>
	public static FieldSpAreaLeadShamBattelDramaPlayer Create()
	{
		
		GameObject gameObject							= new GameObject();
		FieldSpAreaLeadShamBattelDramaPlayer    script	= gameObject.AddComponent< FieldSpAreaLeadShamBattelDramaPlayer >();

		// ステップ初期化
		script.Step										= FieldSpAreaLeadShamBattelDramaPlayer.eStep.Start;
		
		return	script;
	}

	public void SetObject( System.Action callback, GameObject obj_target_area_button )
	{
		this.m_callback					= callback;
		this.m_target_area_button		= obj_target_area_button;
	}

	/// <summary>
	/// Starts the drama and disables the back button until Finish restores the stored callback.
	/// </summary>
	public void DramaPlay()
	{
		m_drama_manager						= DramaManager.Create();
		m_drama_manager._EnableDebugCmdArr	= false;

		m_drama_manager.Play( 1007 );	// リード君チュートリアル・対人戦編 ステップ2上部

		// バックキー制御
		ApePlugin.ButtonInterface.SetBackBtnCallback( null );
	}

	/// <summary>
	/// 毎フレーム更新
	/// </summary>
	private void Update()
	{
		// Nothing runs before DramaPlay has created the manager.
		if( null == this.m_drama_manager )
		{
			return;
		}

		switch( this.m_step )
		{
			case FieldSpAreaLeadShamBattelDramaPlayer.eStep.Start:
			{
				if( this.m_drama_manager._IsWaitTrigger )
				{
					// The target banner is raised once, as soon as the drama waits, and the step
					// then waits for the tap.
					this.m_drama_manager.SetLayerAndZ( this.m_target_area_button );
					this.m_step	=	FieldSpAreaLeadShamBattelDramaPlayer.eStep.ButtonTapWait;
				}
			}
			break;
			case FieldSpAreaLeadShamBattelDramaPlayer.eStep.ButtonTapWait:
			{
				// ドラマ中のボタンタップで終了させる
			}
			break;
			// Cleanup runs once: the drama is deleted, the back callback is restored and this
			// object is destroyed.
			case FieldSpAreaLeadShamBattelDramaPlayer.eStep.Finish:
			{
				// ドラマデリート
				DramaManager.Delete();
				
				// バックキー制御
				ApePlugin.ButtonInterface.SetBackBtnCallback( this.m_callback );
				
				// このオブジェクトを消す
				GameObject.Destroy( this.gameObject );
			}
			break;
		}
	}
}
