/*
 * Drives a CPU-controlled player on a randomized timer. Initialize stores the player's UserStatus
 * and draws the first delay. Exec, called repeatedly, counts the delay down by the battle delta
 * time. When the delay runs out, Exec splits the deck into units still in hand and units already
 * on the field. It sends a set packet placing one random hand unit on a random flag that accepts
 * its job; when nothing is placed, it plays HP-based voice lines for the fielded units, tracking
 * each unit's voice stage in its CpuState.
 */
using UnityEngine;
using System.Collections.Generic;

public class CpuController
{
	/// <summary>
	/// Per-unit voice stage; None means the unit has not yet been greeted.
	/// </summary>
	public enum CpuViceState
	{
		Normal,
		Pinch,
		None,
	}

	private UserStatus myStatus;
	/// <summary>
	/// Seconds until the next decision, redrawn in [actCounterMin, actCounterMax] each time it runs
	/// out.
	/// </summary>
	private float actCounter = 0;
	private float actCounterMin = 10;
	private float actCounterMax = 20;

	private int counter = 3;

	public CpuController()
	{
	}

	public void Initialize( UserStatus stat )
	{
		if( FieldComm.isMockBattle() )
		{
			// Mock battles decide every 2–4.5 seconds instead of 10–20.
			actCounterMin = 2;
			actCounterMax = 4.5f;
		}
		myStatus = stat;
		actCounter = UnityEngine.Random.Range( actCounterMin, actCounterMax );
	}

	public void Exec()
	{
		// Outside the Generate and Battle enemy modes the timer does not advance at all.
		if( EnemyManager.Get().GetMode() != EnemyManager.eMode.Generate
			&& EnemyManager.Get().GetMode() != EnemyManager.eMode.Battle ){
			return;
		}

		actCounter -= BattleManager.Get().GetDeltaTime();
		if( actCounter > 0 ){
			return;
		}

		actCounter = UnityEngine.Random.Range( actCounterMin, actCounterMax );

		List<UnitDataInfo> handList = new List<UnitDataInfo>();
		List<UnitController> unitList = new List<UnitController>();


		foreach( UnitDataInfo info in myStatus.userInfo.deck_info )
		{
			// A deck entry with no live Player unit for its id is treated as still in hand.
			UnitController unit = BattleManager.Get().GetUnit( eUnitType.Player, info.unit_player_data_id );
			if( unit == null )
			{
				// 手駒
				handList.Add( info );
				continue;
			}
			unitList.Add( unit );
		}

		if( handList.Count > 0 )
		{
			// 配置
			UnitDataInfo info = handList[UnityEngine.Random.Range( 0, handList.Count )];

			PlayerMstUnit stUnit = DataManager.unit.GetPlayerUnit( info.unit_player_mst_id );

			List<FlagController> canList = new List<FlagController>();
			List<FlagController> list = StageManager.Get().GetFlagControllerList();
			foreach( FlagController flag in list )
			{
				if( !flag.CanSet() ) continue;
				if( !flag.point.CheckJob( (eUnitJob)stUnit.unit_info.job ) ) continue;
				canList.Add( flag );
			}
			if( canList.Count > 0 )
			{
				FlagController flag = canList[UnityEngine.Random.Range( 0, canList.Count )];

				// Placing a unit uses up the turn and skips voices; if no flag accepts the job,
				// control falls through to the voice check.
				BattlePacketManager.Get().SendUnitSetPacket( flag, myStatus, info );
				return;
			}
		}

		// ボイス
		CheckCpuVoice( unitList );
	}

	private void CheckCpuVoice( List<UnitController> unitList )
	{
		foreach( UnitController unit in unitList )
		{
			Vector3 pos = new Vector3( unit.myTransform.position.x, unit.myTransform.position.y + 1.0f, -120.0f );
			float hpRate = (float)unit.parameter.hpReal/(float)unit.parameter.hpMax;

			// ノーマル
			if( unit.CpuState == CpuViceState.None )
			{
				unit.CpuState = CpuViceState.Normal;

				if( UnityEngine.Random.value < 0.3f )
				{
					InterfaceManager.Get().SetPlaceVoice( unit.parameter.userId, "yorosiku", pos );
				}
				continue;
			}

			// ピンチ
			if( unit.CpuState != CpuViceState.Pinch && hpRate < 0.4f )
			{
				unit.CpuState = CpuViceState.Pinch;
				InterfaceManager.Get().SetPlaceVoice( unit.parameter.userId, "pinch", pos );
				continue;
			}
			if( unit.CpuState == CpuViceState.Pinch )
			{
				if( UnityEngine.Random.value < 0.2f )
				{
					InterfaceManager.Get().SetPlaceVoice( unit.parameter.userId, "pinch", pos );
				}
				// 上がったら戻す
				if( hpRate > 0.6f )
				{
					unit.CpuState = CpuViceState.Normal;
					InterfaceManager.Get().SetPlaceVoice( unit.parameter.userId, "GOODJOB", pos );

					continue;
				}
			}
		}
	}

	private void CheckCpuSkill( List<UnitDataInfo> handList )
	{
		if( handList.Count == 0 ){
			return;
		}

		// 起動回数
		counter = Mathf.Max( 0, counter -= 1 );
		if( counter > 0 ) return;

		// 味方リスト
		List<FlagController> useList = new List<FlagController>();
		List<FlagController> list = StageManager.Get().GetFlagControllerList();
		foreach( FlagController flag in list ){

			// 合体済み
			if( flag.CanSet() ) continue;
			if( flag.controller == null ) continue;

			float rate = (float)flag.controller.parameter.hpReal/(float)flag.controller.parameter.hpMax;
			if( rate < 0.3f +UnityEngine.Random.value*0.3f ){
				useList.Add( flag );
			}
		}
		if( useList.Count == 0 ){
			return;
		}
		FlagController rentFlag = useList[UnityEngine.Random.Range( 0, useList.Count )];
		if( rentFlag.controller == null ){
			return;
		}

		if( rentFlag.controller.state == null ){
			return;
		}
		// A chosen unit in the None or Wait state cancels this attempt without resetting counter.
		switch( rentFlag.controller.state.myState ){
		case eUnitState.None:
		case eUnitState.Wait:
			return;
		default:
			break;
		}

		UnitDataInfo handInfo = handList[UnityEngine.Random.Range( 0, handList.Count )];

		// どんな合体でも召喚はする
		PlayerMstUnit stUnit = DataManager.unit.GetPlayerUnit( handInfo.unit_player_mst_id );
		if( stUnit == null ){
			return;
		}
		ActiveSkillInfo skill = DataManager.skill.GetActiveSkillBySetID(stUnit.unit_info.activeskill_set_id, handInfo.skill_level);
		if( skill == null )
		{					
			return;
		}

		Debug.Log( "CPUスキル発動" );
		BattlePacketManager.Get().SendUnitUnionPacket( rentFlag.controller, handInfo );
	
		// The integer Range(3, 6) gives 3, 4 or 5 calls before the next attempt.
		counter = UnityEngine.Random.Range( 3, 6 );
		// ボイス
		if( UnityEngine.Random.value < 0.7f )
		{
			// In 70% of cases the unit's callPV_GOODJOB method is called by name after one second.
			rentFlag.controller.Invoke( "callPV_GOODJOB", 1f );
		}
	}

	private void callPV( UnitController uc, string msg )
	{
		// Uses the same position as CheckCpuVoice: one unit above the unit, at z -120.
		Vector3 vec = new Vector3( uc.myTransform.position.x, uc.myTransform.position.y + 1.0f, -120.0f );
		InterfaceManager.Get().SetPlaceVoice( uc.parameter.userId, msg, vec );
	}


}
