/*
 * Controls one flag on the stage. It places the flag from its point data, tracks the unit set on
 * it, hides the flag model while the flag is occupied, and answers whether the flag can be set or
 * moved. It also shows a skill-combo display that times out, a danger icon that follows the flag
 * on screen, and an appeal tween. Update runs the combo timer, keeps both overlays over the flag,
 * and drops the flag id from BattleManager's cache once its unit is dead.
 */
using UnityEngine;

/// <summary>
/// 旗のコントロール
/// </summary>
public class FlagController : MonoBehaviour {
	//=========================================================================
	// クラス定義
	//=========================================================================
	public enum eStatus {
		Standby = 0,		// 待機
		Waiting,			// 特定条件待ち（左右クリック等）
	};

	//=========================================================================
	// メンバ変数
	//=========================================================================
	public GameObject				flagModel;			//	旗のモデルObject
	public FlagPoint				point = null;		//	旗位置情報
	public UnitController			controller = null;	//	設置ユニット
	/// <summary>
	/// Standby is the only state in which the flag can be set or moved; Waiting is entered while a
	/// side click is awaited.
	/// </summary>
	public eStatus					status = 0;

	public TweenScale				apealTweener;

	private Transform				rootTransform = null;
	private Transform				flagTransform = null;
	/// <summary>
	/// Holds the renderer's shared material, so SetFlagColor changes every renderer that shares it.
	/// </summary>
	public Material					flagMaterial = null;

	// スキルコンボ情報
	private int						skillCombo = 0;		//	スキルコンボ数
	/// <summary>
	/// Seconds left on the current combo, counted down with battle time.
	/// </summary>
	private float					skillTime = 0f;
	private StatusCombo				statusCombo = null;

	// 現在の警告アイコンのTransform
	private Transform				icon2D = null;		//	警告アイコン

	//=========================================================================
	// Unity定義
	//=========================================================================
	private void Awake() {
		rootTransform = transform;
		flagTransform = flagModel.transform;
		flagMaterial = flagModel.GetComponent<Renderer>().sharedMaterial;
		status = eStatus.Standby;
		skillCombo = 0;
		skillTime = 0f;
		statusCombo = null;
		icon2D = null;
		apealTweener.Play (false);
	}

	// Use this for initialization
	public void Initialize( FlagPoint data ) {
		point = data;
		controller = null;
		status = eStatus.Standby;
		// 座標設定
		rootTransform.position = new Vector3( point.posx, point.posy, StageManager.Get().OffsetZFlag );
	}

	// Update is called once per frame
	void Update () {
		// スキルコンボ中の場合
		if ( skillCombo > 0 ) {
			// 今この旗を操作しているプレイヤーがいなくなったら、おかしいウェーブ進行中は強制解除
			if ( controller == null ||
				 controller.GetState() == eUnitState.Dead ||
				 EnemyManager.Get().GetMode() == EnemyManager.eMode.Interval ) {
				// A combo is cancelled when its unit is gone or dead, or while the enemy waves are
				// in their interval.
				InitSkillCombo();
			}
			// 実行可能時間を経過した場合
			else {
				skillTime -= BattleManager.Get().GetDeltaTime();
				if ( skillTime <= 0f ) {
					InitSkillCombo();
				}
				else if ( statusCombo != null ) {
					statusCombo.UpdatePosition(flagTransform.position);
				}
			}
		}

		// ゲームパッド下ボタンの通知アイコン位置を更新
		if ( icon2D != null ) {
			Vector3 pos = CameraManager.Get().WorldToGUI( flagTransform.position );
			// Only x and y follow the flag, so the icon keeps its own GUI depth.
			icon2D.position = new Vector3( pos.x, pos.y, icon2D.position.z );
		}

		// 表示されているユニットが死亡していたらキャッシュStatusを消す
		if ((controller != null) && controller.IsAlive() == false )
		{
			// Runs every frame while the dead unit stays assigned; the Contains check makes later
			// frames do nothing.
			if (BattleManager.Get().m_CacheFlagList.Contains(point.flag_mst_id))
			{
				BattleManager.Get().m_CacheFlagList.Remove(point.flag_mst_id);
			}
		}
	}

	public void SetUnitController( UnitController unit ) {
		controller = unit;
		status = eStatus.Standby;

		// ユニットをトラップとして旗が消滅する時もあるのでそのケア
		flagModel.SetActive( controller == null );
	}

	/// <summary>
	/// ゲームパッド下ボタンを押して左右クリック待ちの状態
	/// </summary>
	public void SetWaiting( bool flag ) {
		status = flag ?  eStatus.Waiting : eStatus.Standby;
	}

	/// <summary>
	/// スキル実行可能情報を無効化
	/// </summary>
	private void InitSkillCombo() {
		skillTime = 0f;
		skillCombo = 0;
		if ( statusCombo != null ) {
			statusCombo.Dismiss();
			statusCombo = null;
		}
	}

	public void SetSkillCombo( int combo ) {
		// Setting the same combo again refreshes neither the timer nor the display.
		if ( skillCombo == combo ) {
			return;
		}
		
		skillCombo = combo;
		// Any other value restarts the timer and replaces the display with a new one under the
		// indicator panel.
		skillTime = BattleDefine.SkillComboTime;
		if ( statusCombo != null ) {
			statusCombo.Dismiss();
			statusCombo = null;
		}
		GameObject prefab = ( Resources.Load( "2D/Battle/Prefab/BattleStatusCombo" ) as GameObject );
		GameObject obj = NGUITools.AddChild(InterfaceManager.Get().panelIndicator, prefab);
		obj.transform.localScale = prefab.transform.localScale;
		statusCombo = obj.GetComponent<StatusCombo>();
		statusCombo.Initialize(combo, skillTime, true);
	}

	public void SetDangerIcon( bool enable ) {
		if ( icon2D != null ) {
			// The current icon is destroyed first, so at most one is created at a time.
			GameObject.Destroy( icon2D.gameObject );
		}
		if ( enable ) {
			GameObject prefab = ( Resources.Load( "2D/Battle/Prefab/BattleBossDanger" ) as GameObject );
			GameObject obj = NGUITools.AddChild( InterfaceManager.Get().panelIndicator, prefab );
			icon2D = obj.transform;
			Vector3 pos = CameraManager.Get().WorldToGUI( flagTransform.position );
			icon2D.position = new Vector3( pos.x, pos.y, icon2D.position.z );
		}
	}

	/// <summary>
	/// 画面へのアピールアイコン
	/// </summary>
	public void SetApeal(bool enable)
	{
		apealTweener.Play (enable);
	}

	/// <summary>
	/// 現在のスキルコンボを取得
	/// </summary>
	public int GetSkillCombo() {
		return skillCombo;
	}

	/// <summary>
	/// 旗を移動できる状態！
	/// </summary>
	public bool CanMove() {
		if ( status != eStatus.Standby ) {
			return false;
		}
		if ( controller == null ) {
			return false;
		}
		// Moving also needs the unit to belong to the local player and to report IsTargeted.
		if ( !PlayerManager.Get().IsOwn( controller.parameter.userId ) ) {
			return false;
		}
		if ( controller.IsTargeted() == false) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// 旗を設置できる状態！
	/// </summary>
	public bool CanSet() {
		if ( status != eStatus.Standby ) {
			return false;
		}
		if ( controller != null ) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// 旗の色変更
	/// </summary>
	public void SetFlagColor( UnityEngine.Color col ) {
		flagMaterial.color = col;
	}
	public Transform GetRootTransform() {
		return rootTransform;
	}
};
