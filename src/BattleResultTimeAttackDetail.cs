/*
 * Time-attack result detail popup. Create loads the prefab under a parent; Awake runs during that
 * instantiation and starts the open tween, after which Create stores the result, installs
 * OnClickClose as the back-button handler and fills the labels. Closing plays the tween back, then
 * restores the saved back handler and destroys the popup.
 */
using UnityEngine;
using System;

public class BattleResultTimeAttackDetail : MonoBehaviour
{

	public UITweener m_tw = null;
	public GameObject m_close_btn = null;
	public UILabel m_hermes_damage = null;
	public UILabel m_dead_num = null;
	public UILabel m_old_best_record = null;
	private HttpBattleResultRes m_result = null;
	private Action m_android_back_callback = null;


	void Awake()
	{
		// アニメの再生
		DispModePopup( true );
	}

	public static BattleResultTimeAttackDetail Create( GameObject parent ,HttpBattleResultRes result )
	{
		GameObject resource			= Resources.Load( "2D/Prefab/BattleResult/TimeAttackDetail" ) as GameObject;
		GameObject gameObject		= NGUITools.AddChild( parent, resource );
		BattleResultTimeAttackDetail component = gameObject.GetComponent<BattleResultTimeAttackDetail>();
		component.m_result = result;
		component.m_android_back_callback = ApePlugin.ButtonInterface.GetBackBtnCallback();
		ApePlugin.ButtonInterface.SetBackBtnCallback( component.OnClickClose );
		// 開く音再生
		SoundManager sound = Singleton<SoundManager>.GetInstance();
		sound.PlaySE( eSound.WINDOW_OPEN01 );
         component.Setting();
         return component;
     }


	private void Setting(){
		// Life damage adds 5 s per point for 0 to 3; any other value shows no penalty.
		string dmg = "+ 00:00.00";
		string dead = "+ 00:00.00";
		// ダメージ
		switch (m_result.goal_life_damage) {
		case 0:
			dmg = "+ 00:00.00";
			break;
		case 1:
			dmg = "+ 00:05.00";
			break;
		case 2:
			dmg = "+ 00:10.00";
			break;
		case 3:
			dmg = "+ 00:15.00";
			break;
		default:
			dmg = "+ 00:00.00";
			break;
		}
		// 撃破時間
		if (BattleManager.Get ().getBattleTime ().sUnitDeadNum >= 8) {
			// From 8 defeats on, the penalty is 185 s (the 03:05 of 7 defeats) plus 45 s for each
			// defeat beyond 7, e.g. 9 defeats give 185 + 90 = 275 s.
			dead = "+ " + FieldComm.GetTimeAttackStr(185.0f + (45.0f * ((float)BattleManager.Get ().getBattleTime ().sUnitDeadNum-7.0f)));
		}else 
		{
			switch (BattleManager.Get ().getBattleTime ().sUnitDeadNum) 
			{
			// Below 8, penalties follow a fixed table growing by 10, 15, 20, 25, 30, 40 and 45 s
			// per step; negative counts show none.
			case 0:
				dead = "+ 00:00.00"; 
				break;
			case 1:
				dead = "+ 00:10.00";
				break;
			case 2:
				dead = "+ 00:25.00";
				break;
			case 3:
				dead = "+ 00:45.00";
				break;
			case 4:
				dead = "+ 01:10.00";
				break;
			case 5:
				dead = "+ 01:40.00";
				break;
			case 6:
				dead = "+ 02:20.00";
				break;
			case 7:
				dead = "+ 03:05.00";
				break;
			default:
				dead = "+ 00:00.00";
				break;
			}
		}

		m_hermes_damage.text	= dmg;
		m_dead_num.text			= dead;
		// Previous best time from the server result, formatted by FieldComm.
		m_old_best_record.text	= FieldComm.GetTimeAttackStr(m_result.old_record_time);



	}





	/// <summary>
 	/// 閉じるボタンハンドラ
 	/// </summary>
     public void OnClickClose(){
         DispModePopup(false);
     }


	/// <summary>
	/// ポップアップ演出開始
	/// ポップアップ出現と消去を行います
	/// </summary>
	/// <param name="b_disp">ポップアップの出し入れ指定。</param>
	private void DispModePopup( bool b_disp )
	{
		//開閉アニメ中ならここで終わりにする(多重押下防止)
		if( m_tw.enabled )
			return ;
		
		// アニメ開始
		m_tw.Play ( b_disp );
		// onFinished is reassigned on each call that gets past the guard, so the handler matches
		// the latest direction; only a close restores the back handler and destroys the object.
		m_tw.onFinished = ( UITweener result ) => {
			//出現処理では無い場合
			if( !b_disp )
			{
				//閉じる音再生
				SoundManager sound = Singleton<SoundManager>.GetInstance();
				sound.PlaySE( eSound.WINDOW_CLOSE );
				//バックボタンを戻す。
				ApePlugin.ButtonInterface.SetBackBtnCallback( m_android_back_callback );
				Destroy( this.gameObject );
			}
		};
	}
}
