using System.Collections.Generic;
using UnityEngine;

//  プレイヤー管理クラス
public class PlayerManager : MonoBehaviour {
	/// <summary>
	/// Reset to 4 before each recomputation and lowered by every human seat with a smaller number,
	/// so it ends as the minimum; it stays 4 when no human seat qualifies.
	/// </summary>
	int						host_no;					// ホスト番号(ルーム番号最小)
	GoalLife				goalLife;					// ゴールHP
	/// <summary>
	/// Kept within 0..BattleDefine.ManaMax by the clamp in AddMana.
	/// </summary>
	int						mana;						// 現在存在するマナ数（分数だが分子で持つ）

	float					counter;					// 汎用カウンタ

	// 戦闘報告用に取っておくデータ
	int minLife;			// 最低HP（クリア時のHP）
	int deadNum;			// 死亡回数
	int skillNum;			// スキル使用回数
	int bossSkillNum;		// ボスの(スキル攻撃が)Hit回数
	bool isBossSkillFinish;	// ボスの必殺スキルが命中したか
	/// <summary>
	/// Largest single desc.damage dealt by a unit of the local player, against any target, kept in
	/// SetAttackInfo.
	/// </summary>
	int maxDamage;			// ユニットが男気由来で最も与えたダメージ
	/// <summary>
	/// Each negative AddMana call adds its magnitude here, e.g. AddMana(-3, ...) adds 3; refunds
	/// and gains never reduce it.
	/// </summary>
	int usedMana;			// マナ使用総量
	/// <summary>
	/// Overwritten by every boss death in AddDeadInfo, so the last boss to die decides the value.
	/// </summary>
	float bossTime;			// ボス撃破までの時間
	int partsDestroyedNum;	// 天空城の追加パーツ破壊総回数

	// リソース
	Material				unitCircleMaterial;			// ユニット円のマテリアル色変更用

	// LOAD
	public List<PanelSlotInfo>		slotList = new List<PanelSlotInfo>();			// スロット
	/// <summary>
	/// Seat i corresponds to player number i+1; a null entry means the seat is empty and is skipped
	/// by every loop over the seats.
	/// </summary>
	UserStatus[]					userList = new UserStatus[4];				// プレイヤー一覧
	/// <summary>
	/// Indexed by (int)eTreasureBoxType, so box type values must stay below 11.
	/// </summary>
	int[]							treasureNum = new int[11];					// 入手した宝箱数
	/// <summary>
	/// Receives the dataId of every enemy death except bomb misfires, and is sent as
	/// defeat_enemy_list.
	/// </summary>
	List<long>						defeatList = new List<long>();				// 倒した敵一覧

	//===============================================================================================
	//===============================================================================================
	//===============================================================================================
	//===============================================================================================
	static private PlayerManager	_inst = null;
	/// <summary>
	/// Returns null until some instance has run Awake.
	/// </summary>
	static public PlayerManager		Get() { return _inst; }


	//===============================================================================================
	//===============================================================================================
	//===============================================================================================
	void Awake() {
		// Only the first instance to wake registers itself; later instances are never returned by
		// Get.
		if (_inst == null) {
			_inst = this;
		}
	}

	//===============================================================================================
	//	ユーザデータ初期化
	//===============================================================================================
	public void InitUserData() {
		// Resetting to 4 makes the loop below compute the host from scratch.
		host_no = 4;
		for ( int i=0; i<4; i++ ) {
			UserStatus user = null;
			// The lookup takes the 1-based player number, hence i+1.
			BattleUserInfo userInfo = DataManager.battle.GetBattleUserInfo( i+1 );
			if ( userInfo != null ) {
				// 通常プレイヤーあり
				user = new UserStatus();
				user.userInfo = userInfo;
				user.status = (int)eUserStatus.OnBattle;
				user.cpuController = null;
				// The host is the lowest room_user_data_no among human seats, e.g. humans numbered
				// 2 and 3 give host_no 2; mock CPU seats never change it.
				if ( userInfo.room_user_data_no < host_no ) {
					host_no = userInfo.room_user_data_no;
				}
			} else if ( FieldComm.isMockBattle() ) {
				// Fieldでのモックバトル時は職ごとの固定2Pを行う
				user = new UserStatus();
				user.userInfo = DataManager.battle.battle_cpu_info[ i ];
				user.status = (int)eUserStatus.OnBattle;
				user.cpuController = new CpuController();
				// Initialize receives the UserStatus, so userInfo and status are filled in before
				// the call.
				user.cpuController.Initialize( user );
			}
			userList[i] = user;
		}
		// マルチ時は各プレイヤーの状態を反映
		if ( BattleManager.Get().IsMulti() ) {
			// Solo battles skip the per-player status panel refresh.
			InterfaceManager.Get().panelUserStatus.UpdateUserStatus();
		}
	}

	//===============================================================================================
	//	ユーザ情報を取得
	//===============================================================================================
	public UserStatus GetUserData( long room_user_data_id ) {
		// Linear search over the four seats; returns null for an unknown ID, which IsCpu then
		// counts as CPU.
		foreach ( UserStatus user in userList ) {
			if ( user != null && user.userInfo.room_user_data_id == room_user_data_id ) {
				return user;
			}
		}
		return null;
	}
	// バトル結果送信時の取得
	public UserStatus GetUserDataByIndex( int idx ) {
		// idx must lie in 0..3 because userList has exactly four seats.
		return userList[idx];
	}

	//===============================================================================================
	//	ユーザデータ削除（切断通知）
	//===============================================================================================
	public void RemoveData( long room_user_data_id ) {
		// Once the Result sequence is reached, departures no longer change the roster that is sent
		// with the result.
		if ( BattleManager.Get().GetSequence() >= BattleManager.eSeq.Result ) {
			return;
		}
		// The host is recomputed in the same pass; the replaced seat is excluded because its
		// cpuController is set before the check below.
		host_no = 4;
		for ( int i=0, max=userList.Length; i<max; i++ ) {
			if ( userList[i] != null ) {
				if ( userList[i].userInfo.room_user_data_id == room_user_data_id ) {
					// CPUを挿入する
					InterfaceManager.Get().CreateAutoComment( InterfaceManager.eAutoComment.Exit, userList[i].userInfo.room_user_data_id );
					userList[i].userInfo = DataManager.battle.battle_cpu_info[ i ];
					userList[i].status = (int)eUserStatus.OnBattle;
					userList[i].cpuController = new CpuController();
					userList[i].cpuController.Initialize( userList[i] );
					// キャラクタ情報を更新
					List<UnitController> list = BattleManager.Get().GetUnitList( eUnitType.Player, true, false );
					foreach ( UnitController unit in list ) {
						if ( unit.parameter.userId == room_user_data_id ) {
							unit.parameter.userId = userList[i].userInfo.room_user_data_id;
						}
					}
				}
				// Only human seats can become host, whether or not they matched the departing ID.
				if ( userList[i].cpuController == null && userList[i].userInfo.room_user_data_no < host_no ) {
					host_no = userList[i].userInfo.room_user_data_no;
				}
			}
		}
		// The panel is refreshed even when no seat matched the ID.
		InterfaceManager.Get().panelUserStatus.UpdateUserStatus();
	}

	//===============================================================================================
	//	ユーザデータ更新
	//===============================================================================================
	public void UpdateData( PacketUserStatus[] statList ) {
		// Same Result guard as RemoveData, so late status packets leave the result roster alone.
		if ( BattleManager.Get().GetSequence() >= BattleManager.eSeq.Result ) {
			return;
		}
		host_no = 4;
		bool bUpdate = false;
		// Only seats that are currently human are checked; empty seats and CPU seats are never
		// changed by a packet.
		for ( int i=0; i<4; i++ ) {
			if ( userList[i] != null && userList[i].cpuController == null ) {
				PacketUserStatus userStatus = null;
				// Packet entries are matched by 1-based seat number; if several carry the same
				// number, the last one wins.
				foreach ( PacketUserStatus us in statList ) {
					if ( us.no == i + 1 ) {
						userStatus = us;
					}
				}
				if ( userStatus != null ) {
					userList[i].status = userStatus.s;
					// Here the host is taken from the packet's seat number, not from
					// room_user_data_no as in InitUserData and RemoveData.
					if ( userStatus.no < host_no ) {
						host_no = userStatus.no;
					}
				} else {
					// CPUを挿入する
					long old_room_user_data_id = userList[i].userInfo.room_user_data_id;
					userList[i].userInfo = DataManager.battle.battle_cpu_info[ i ];
					userList[i].status = (int)eUserStatus.OnBattle;
					userList[i].cpuController = new CpuController();
					userList[i].cpuController.Initialize( userList[i] );
					// キャラクタ情報を更新
					List<UnitController> list = BattleManager.Get().GetUnitList( eUnitType.Player, true, false );
					foreach ( UnitController unit in list ) {
						if ( unit.parameter.userId == old_room_user_data_id ) {
							unit.parameter.userId = userList[i].userInfo.room_user_data_id;
						}
					}
					// Marks that a CPU replaced someone, the only case in which the panel is
					// refreshed below.
					bUpdate = true;
				}
			}
		}
		if ( bUpdate ) {
			InterfaceManager.Get().panelUserStatus.UpdateUserStatus();
		}
	}

	//===============================================================================================
	//===============================================================================================
	public bool IsOwn( long userid ) {
		// Compares against the local client's room user ID.
		return DataManager.room.room_user_data_id == userid;
	}

	public bool IsCpu( long userid ) {
		UserStatus user = GetUserData( userid );
		// Unknown IDs count as CPU: an ID found in no seat makes GetUserData return null, and that
		// returns true.
		return (user == null || user.cpuController != null);
	}

	//  ホスト判定	2017.1.15
	public bool IsHost() {
		// The local client is host when its room number equals the recomputed host_no, e.g.
		// host_no 2 and local number 2.
		return DataManager.room.room_user_data_no == host_no;
	}

	//  ホスト代行判定	2017.1.15
	public bool IsHostControll( long userid ) {
		// True only on the host for IDs that are CPU-owned or unknown, i.e. the units this client
		// must act for.
		return IsHost() && IsCpu(userid);
	}

	// ユーザーID取得
	public List<int> GetUserUID() {
		// Only human seats contribute a uid; CPU seats are left out, and the list becomes
		// clear_uid_list in the result request.
		List<int> uidList = new List<int>();
		foreach (UserStatus user in userList) {
			if (user != null && user.cpuController == null) {
				uidList.Add( user.userInfo.uid );
			}
		}
		return uidList;
	}

	//===============================================================================================
	//	更新処理
	//===============================================================================================
	void Update () {
		// 注：BattleManagerが先に更新されていることを前提に作成
		//		     (ユニット生成処理などは主にBattleManagerが実行していてCpuController内からも使われているため)
		if ( BattleManager.Get().GetSequence() == BattleManager.eSeq.Battle ) {
			// CPU controllers run only on the host, so on non-host clients their Exec is not
			// called here.
			if ( IsHost() ) {
				// CPUコントローラの更新
				foreach ( UserStatus user in userList ) {
					if ( user != null && user.cpuController != null ) {
						user.cpuController.Exec();
					}
				}
			}
		}

		// Player円のマテリアル色
		if ( unitCircleMaterial != null ) {
			// At time scale 2, freq becomes 0.5 and halves how fast battle time advances the
			// pulse; scales at or below 1 leave freq at 1.
			float freq = 1.0f;
			if ( BattleManager.Get().GetTimeScale() > 1.0f ) {
				freq /= BattleManager.Get().GetTimeScale();
			}
			Color color = StageManager.Get().GetCharaColor( eUnitType.Player ) * 0.5f;
			// |sin(π·t·freq)| has period 1/freq, so alpha swings between 0.5 and 1.0: at freq 1 it
			// is 1.0 at t=0.5 and 0.5 at t=1; the RGB is half the stage's player color.
			color.a = 0.5f + 0.5f * Mathf.Abs( Mathf.Sin( Mathf.PI * BattleManager.Get().GetBattleTime() * freq ) );
			unitCircleMaterial.color = color;
		}
	}


	//===============================================================================================
	//	必要リソースのロード リクエスト送信
	//===============================================================================================
	public void RequestLoadPlayer() {
		// ユーザーのデッキを取得してプレイヤーのロードと能力分ロードを行う
		foreach ( BattleUserInfo info in DataManager.battle.battle_user_info ) {
			// 2Pのデッキ情報はIcon画像のみ必要なのでフラグで制御
			bool bFirst = true;
			// Deck entries may be null and are skipped.
			for ( int j=0, max=info.deck_info.Length; j<max; j++ ) {
				UnitDataInfo unitInfo = info.deck_info[j];
				if ( unitInfo != null ) {
					// キャラクター
					UnitFactory.RequestLoadUnit( eUnitType.Player, unitInfo.unit_player_mst_id, unitInfo.skill_level, eResourceTag.None );
					// Resource 使用リソース設定
					PlayerMstUnit unit = DataManager.unit.GetPlayerUnit( unitInfo.unit_player_mst_id );
					// The local player gets icon, deck image and special voice; other players get
					// icon and voice, plus the deck image for their first non-null unit only.
					if ( IsOwn( info.room_user_data_id ) ){
						// 自分キャラ（使用するリソース全部）
						Singleton<ResourceManager>.GetInstance().ReqLoadAssetbundle( unit.GetImageIconName(), null, eResourceTag.None );			// アイコン
						Singleton<ResourceManager>.GetInstance().ReqLoadAssetbundle( unit.GetImageDeckName(), null, eResourceTag.None );			// デッキ
						if ( !string.IsNullOrEmpty( unit.GetVoiceSpName() ) ) {
							Singleton<ResourceManager>.GetInstance().ReqLoadAssetbundle( unit.GetVoiceSpName(), null, eResourceTag.None );			// ボイス
						}
					} else {
						// 他プレイヤー（アイコング＆ボイス　のみ必要）
						Singleton<ResourceManager>.GetInstance().ReqLoadAssetbundle( unit.GetImageIconName(), null, eResourceTag.None );			// アイコン
						if ( !string.IsNullOrEmpty( unit.GetVoiceSpName() ) ) {
							Singleton<ResourceManager>.GetInstance().ReqLoadAssetbundle( unit.GetVoiceSpName(), null, eResourceTag.None );		// ボイス
						}
						// Woker2Pの為
						if ( bFirst ) {
							// bFirst is reset per user, so each other player gets exactly one deck
							// image, from the first non-null entry.
							Singleton<ResourceManager>.GetInstance().ReqLoadAssetbundle( unit.GetImageDeckName(), null, eResourceTag.None );			// デッキ
							bFirst = false;
						}
					}
				}
			}
		}
		// CPU decks are loaded only when the CPU list exists, and their entries are used without a
		// null check.
		if ( DataManager.battle.battle_cpu_info != null ) {
			foreach ( BattleUserInfo info in DataManager.battle.battle_cpu_info ) {
				foreach ( UnitDataInfo unitInfo in info.deck_info ) {
					// キャラクター	ホストCPUは必要ないが調整コスト抑えるためにロードさせておく
					UnitFactory.RequestLoadUnit( eUnitType.Player, unitInfo.unit_player_mst_id, unitInfo.skill_level, eResourceTag.None );
					// Resourceアイコン
					PlayerMstUnit unit = DataManager.unit.GetPlayerUnit( unitInfo.unit_player_mst_id );
					Singleton<ResourceManager>.GetInstance().ReqLoadAssetbundle( unit.GetImageIconName(), null, eResourceTag.None );
					// フィールドでのモックCPUの為だけに追加
					if ( FieldComm.isMockBattle() && info.deck_info[0].Equals(unitInfo) && !unit.IsComUnit() ) {
						Singleton<ResourceManager>.GetInstance().ReqLoadAssetbundle( unit.GetImageDeckName(), null, eResourceTag.None );
					}
				}
			}
		}
	}

	//===============================================================================================
	//	バトル開始準備
	//===============================================================================================
	public void ReadyBattle() {
		// スロットの初期化
		goalLife = new GameObject( "goalLife" ).AddComponent<GoalLife>();
		// The goal object is created per call, and minLife starts from the same goal_hp so
		// SetGoalHp can only lower it.
		goalLife.Initialize( DataManager.battle.goal_hp );
		// 記録用のデータ初期化
		minLife = DataManager.battle.goal_hp;
		mana = DataManager.battle.initial_mana;

		// 自プレイヤーのデータ作成
		foreach ( BattleUserInfo playerInfo in DataManager.battle.battle_user_info ) {
			// Slots are built only for the local player; the slot index is the deck position j, so
			// null entries leave gaps in the indices but not in slotList.
			if ( IsOwn( playerInfo.room_user_data_id ) ) {
				// 自分が操作できるプレイヤーユーザー
				for ( int j=0, max=playerInfo.deck_info.Length; j<max; j++ ) {
					UnitDataInfo unitInfo = playerInfo.deck_info[j];
					if ( unitInfo != null ) {
						// スロットの作成
						PanelSlotInfo slot = NGUITools.AddChild( InterfaceManager.Get().panelUnitBase, Resources.Load( "2D/Battle/Prefab/BattleSlot" ) as GameObject ).GetComponent<PanelSlotInfo>();
						slot.Initialize( j, unitInfo );
						slotList.Add( slot );
					}
				}
			}
		}
	}

	//===============================================================================================
	//	バトル開始
	//===============================================================================================
	public void StartBattle() {
	}


	//===============================================================================================
	//===============================================================================================
	// 右フラグからユニット作成
	public UnitController CreatePlayer( FlagController flag, int unitid, long userid, long dataid, int hp,int maxhp, int atk, int def, int grade ) {
		// Each player unit is a fresh UnitBase instance under PlayerRoot, named after its dataid.
		GameObject go = Instantiate( Resources.Load( "Stage/Prefabs/UnitBase" ) ) as GameObject;
		go.name = "UnitPlayer:" + dataid;
		go.transform.parent = BattleManager.Get().PlayerRoot.transform;
		UnitController unit = go.GetComponent<UnitController>();
		unit.Initialize( eUnitType.Player, unitid, userid, dataid );
		// ステータスはパケットから
		unit.InitPlayer( flag, hp, maxhp, atk, def, grade );
		// Flagの設定
		if ( flag != null ) {
			// flag may be null, in which case the unit is not bound to any flag.
			flag.SetUnitController( unit );
		}

		// 移動演出
		if ( IsOwn(userid) ) {
			// If no slot matches the dataid, the landing state, mana cost, slot update and mission
			// count are all skipped, but the voice still plays.
			PanelSlotInfo slot = GetSlotInfoByDataId( dataid );
			if ( slot != null ) {
				unit.mySlot = slot;
				DragUnit dragUnit = slot.GetDragUnit();
				// 出撃状態へ
				unit.SetState(eUnitState.Landing, new object[]{ StateLanding.eMode.Throwing, dragUnit.GetModelPosition(), dragUnit.modelTransform.lossyScale.x, true } );
				// The negative cost takes AddMana's clamp branch: it lowers mana, adds to usedMana
				// and spawns one flying effect per mana point toward the unit's screen position.
				AddMana( -unit.parameter.mana_cost, true, CameraManager.Get().WorldToGUI(unit.myTransform.position) );
				// スロットの状態を設定
				slot.SetUnitController( unit, PanelSlotInfo.eStatus.InField );

				// 連続出撃管理
				UnitDataInfo unitInfo = slot.GetUnitDataInfo();
				// The unit's job from master data selects the mission counter that gets advanced.
				UnitMstInfo unitMst = DataManager.unit.GetUnit( eUnitType.Player, unitInfo.unit_player_mst_id );
				if ( BattleManager.Get() != null ) {
					// 職業別の処理
					BattleManager.Get().MisionIterateLaunchUnit( (eUnitJob)unitMst.job );
				}
			}

			// ボイス再生
			Singleton<SoundManager>.GetInstance().PlaySE( eSound.POITTO_VOICE );
		} else {
			// リモートプレイヤー	上から落ちてくる
			Vector3 posLand = Quaternion.Euler( 0.0f, 0.0f, UnityEngine.Random.Range( -90.0f, 90.0f ) ) * (new Vector3( 0.0f, 5.0f, 0.0f ));
			posLand += CameraManager.Get().GetCameraPosition();
			unit.SetState(eUnitState.Landing, new object[]{ StateLanding.eMode.Throwing, posLand, 2.0f, true } );
		}

		// ターン開始オートコメント
		InterfaceManager.Get().CreateAutoComment( InterfaceManager.eAutoComment.CreatePlayer, userid, unit );

		// チュートリアル
		BattleManager.Get().battleTutorial.CallBattleTrigger( BattleTutorial.eTriggerId.UNIT_SET );

		return unit;
	}

	//===============================================================================================
	//	ユニット撤去
	//	・左にドラッグ、別のユニットと入れ替えの時に旧ユニットの後始末
	//===============================================================================================
	public void UnsetPlayer( FlagController flag ) {
		// A flag with no unit is left unchanged.
		if ( flag.controller==null ) {
			return;
		}
		// Only units with a slot are returned to their slot and refunded; a positive return_cost
		// takes AddMana's effect branch, which does not change mana directly.
		PanelSlotInfo slot = flag.controller.mySlot;
		if ( slot != null ) {
			DragUnit dragUnit = slot.TransfarDragUnit( );
			if ( dragUnit != null ) {
				// ユニットは自分のスロットに帰す
				dragUnit.ReturnSlot( slot );
			}
			slot.SetStatus( PanelSlotInfo.eStatus.InSlotAlive );
			AddMana( flag.controller.parameter.return_cost, true, flag.controller.gauge.GetPosition() );
		}
		// ユニットを消す
		flag.controller.Dismiss();
		flag.SetUnitController( null );
	}

	//===============================================================================================
	//	ユニット移動
	//===============================================================================================
	public void MovePlayer( FlagController fromFlag, FlagController toFlag ) {
		// The source position and scale are captured before the swap and are used only for the
		// remote player's landing animation.
		Vector3 fromSlotPos = fromFlag.controller.myTransform.position;
		float fromSlotScale = fromFlag.controller.parameter.scale;
		toFlag.SetUnitController( fromFlag.controller );
		fromFlag.SetUnitController( null );
		toFlag.controller.InitPlayer( toFlag, -1, -1, -1, -1, -1 );
		// Only the local owner pays move_cost; the move always lands with the final flag false,
		// unlike CreatePlayer's true.
		if ( IsOwn(toFlag.controller.parameter.userId ) ) {
			// マナ操作
			AddMana( -toFlag.controller.parameter.move_cost, true, CameraManager.Get().WorldToGUI(toFlag.controller.myTransform.position) );
			// マイユニット移動アニメ
			PanelSlotInfo slot = toFlag.controller.mySlot;
			if ( slot != null ) {
				DragUnit dragUnit = slot.GetDragUnit( );
				// 移動元のスロットに戻る
				toFlag.controller.SetState(eUnitState.Landing, new object[]{ StateLanding.eMode.Throwing, dragUnit.GetModelPosition(), dragUnit.modelTransform.lossyScale.x, false } );
				slot.SetStatus( PanelSlotInfo.eStatus.InField );
			}

			// ボイス再生	マイユニットだけ
			Singleton<SoundManager>.GetInstance().PlaySE( eSound.POITTO_VOICE );
		} else {
			// リモートプレイヤー
			toFlag.controller.SetState(eUnitState.Landing, new object[]{ StateLanding.eMode.Throwing, fromSlotPos, fromSlotScale, false } );
		}

		// チュートリアル
		BattleManager.Get().battleTutorial.CallBattleTrigger( BattleTutorial.eTriggerId.UNIT_MOVE );
	}

	//===============================================================================================
	//===============================================================================================
	public void UnionPlayer( UnitController toUnit, int unitid, long userid, long dataid, int hp,int maxhp, int grade, int combo ) {
		// The combo is reported to the max-combo mission before the union is staged.
		if ( BattleManager.Get() != null ) {
			// 戦闘報告用 合体最大コンボ
			BattleManager.Get().MissionUpdateMaxCombo( combo );
		}

		// Defaults to ThrowFlag for an existing unit other than the target; it becomes ThrowAway
		// for a unit created below and Normal when the unit unites with itself.
		StateSpecial.eSpecialType type = StateSpecial.eSpecialType.ThrowFlag;

		// スキルユニットが生成されていなかったら生成（他プレイヤーのスキルを見る場合は未生成・死亡ユニット）
		UnitController unit = BattleManager.Get().GetUnit( eUnitType.Player, dataid );
		// A missing unit (another player's undeployed or dead unit) is built here without a flag
		// and with -1 attack and defense.
		if ( unit == null ) {
			// 右フラグからユニット作成
			GameObject go = Instantiate( Resources.Load( "Stage/Prefabs/UnitBase" ) ) as GameObject;
			go.name = "UnitPlayer:" + dataid;
			go.transform.parent = BattleManager.Get().PlayerRoot.transform;
			unit = go.GetComponent<UnitController>();
			unit.Initialize( eUnitType.Player, unitid, userid, dataid );
			unit.InitPlayer( null, hp,maxhp, -1,-1, grade );
			PanelSlotInfo slot = GetSlotInfoByDataId( dataid );
			if ( slot != null ) {
				unit.mySlot = slot;
			}
			type = StateSpecial.eSpecialType.ThrowAway;
		} else if ( unit == toUnit ) {
			// 自分に合体
			type = StateSpecial.eSpecialType.Normal;
		}

		// ユニット同士は合体対象と認識しておく（残留思念化の回避）
		unit.throwingUnit = toUnit;
		toUnit.throwingUnit = unit;

		// それぞれに処理分け

		// オブジェクトが常に裏から
		Vector3 fromSlotPos = unit.myTransform.position;
		float fromSlotScale = unit.parameter.scale;
		unit.MoveTo( toUnit.myTransform.position, -1.0f );

		// どこに送るかの演出
		PanelSlotInfo slotObj = unit.mySlot;
		// Only units with a local slot spend skill_cost and advance skillNum and the skill
		// missions, so remote players' unions cost this client nothing.
		if ( slotObj != null ) {
			DragUnit dragUnit = slotObj.GetDragUnit( );
			fromSlotPos = dragUnit.GetModelPosition( );
			fromSlotScale = dragUnit.modelTransform.lossyScale.x;
			slotObj.SetUnitController( unit, PanelSlotInfo.eStatus.InSkill );
			// スキル回数
			skillNum ++;
			// 使用マナ
			AddMana( -unit.parameter.skill_cost, true, CameraManager.Get().WorldToGUI(toUnit.myTransform.position) );
			BattleManager.Get().MissionUpdateSkillCost( unit.parameter.skill_cost );

			// スキル使用回数	戦場の習志イベント用
			BattleManager.Get().MissionIterateSkillCount();
		}

		// スキルコンボの設定
		toUnit.SetSkillCombo( combo );

		// The Special state receives the union type, start position, start scale and combo.
		unit.SetState(eUnitState.Special, new object[]{ type, fromSlotPos, fromSlotScale, combo } );

		// スキル使用オートコメント
		InterfaceManager.Get().CreateAutoComment( InterfaceManager.eAutoComment.SkillTo, unit.parameter.userId, unit, toUnit, combo );

		// チュートリアル
		BattleManager.Get().battleTutorial.CallBattleTrigger( BattleTutorial.eTriggerId.UNIT_SPECIAL );
	}

	//===============================================================================================
	//	コンティニュー処理
	//===============================================================================================
	public void ExecContinue() {
		// ゴールを満タンに
		goalLife.ExecContinue();

		// 倒れたユニットを復活
		List<UnitController> list = BattleManager.Get().GetUnitList( eUnitType.Player, true, true );
		foreach ( UnitController unit in list ) {
			unit.ExecContinue();
		}

		// 墓石を消す
		foreach ( PanelSlotInfo slot in slotList ) {
			slot.ExecContinue();
		}

		// マナを最大へ
		AddMana( BattleDefine.ManaMax, false, Vector3.zero );
	}


	//===============================================================================================
	//	区画クリア時のボーナス処理
	//===============================================================================================
	public void ExecSectionBonus( int sectionCnt ) {
	}


	//===============================================================================================
	//	ソロ時用の処理で敵を検知したら縮小してる奴を復帰レンズを縮小した所から出せるユニットを出す
	//===============================================================================================
	public void ExecSoloMode()
	{
		// Only waiting slots change: those holding a unit go back to InField with isOperated set,
		// and the others become InSlotAlive.
		foreach ( PanelSlotInfo slot in slotList ) {
			if ( slot.GetStatus() == PanelSlotInfo.eStatus.InSlotWaiting ) {
				if ( slot.GetUnitController() != null ) {
					//スロット上にフィールドへ登場していたユニットが居る場合(縮小している場合)はそのまま出す！
					slot.SetStatus( PanelSlotInfo.eStatus.InField );
					slot.GetUnitController().parameter.isOperated = true;
				} else {
					//スロット上のフィールドへ登場していないユニットの場合(復帰レンズなどで生き返った場合)はまだ出せる状態の奴として扱う！
					slot.SetStatus( PanelSlotInfo.eStatus.InSlotAlive );
				}
			}
		}
	}

	//===============================================================================================
	//	ゴール攻撃通知
	//===============================================================================================
	public void GoalAttacked() {
		// The goal HP, the hit sound and the goal's visual damage are all updated, and the Hermes
		// penalty time is advanced on every hit.
		goalLife.SetDamage();
		Singleton<SoundManager>.GetInstance().PlaySE( eSound.CRYSTAL_DAMAGE_01 );
		StageManager.Get().GetGoalController().SetDamage();

		// Buff処理
		BattleManager.Get().IteratePenaltyTime_Hermes();
	}

	//===============================================================================================
	//	ゴールHP設定
	//===============================================================================================
	public void SetGoalHp( int hp ) {
		goalLife.SetHp( hp );
		// minLife can only fall, so it keeps the lowest HP reported.
		minLife = Mathf.Min( minLife, hp );
	}

	//===============================================================================================
	//	マナを追加
	//	・魅力通常値カウントアップにのみ対応
	//===============================================================================================
	public void AddMana( int val, bool isMove, Vector3 pos2d ) {
		// Positive values with isMove only launch an effect toward the gauge position for mana+val
		// and leave mana untouched here; every other call changes mana directly.
		if ( val > 0 && isMove ) {
			// スコアUI上に引数で指定したマナの数値を描画
			ManaEffect effect = new GameObject().AddComponent<ManaEffect>();
			effect.Initialize( val, pos2d, InterfaceManager.Get().panelBattleInfo.GetManaPosition( mana + val ), 0.0f );
			effect.gameObject.transform.parent = BattleManager.Get().EffectRoot.transform;
		} else {
			// マナの値をクランプしておく
			mana = Mathf.Clamp( mana + val, 0, BattleDefine.ManaMax );
			InterfaceManager.Get().panelBattleInfo.SetMana( mana, val, isMove, pos2d );

			if ( val < 0 ) {
				// 戦闘報告用
				usedMana -= val;

				if ( isMove ) {
					// マナ消費エフェクト
					for ( int j=0; j < -val; j++ ) {
						// With mana 5 and val -2, mana becomes 3 and two effects start at gauge
						// positions 4 and 5, delayed 0 and 0.1 seconds, flying to pos2d.
						ManaEffect effect = new GameObject().AddComponent<ManaEffect>();
						effect.Initialize( 0, InterfaceManager.Get().panelBattleInfo.GetManaPosition( mana + 1 + j), pos2d, j * 0.1f );
						effect.gameObject.transform.parent = BattleManager.Get().EffectRoot.transform;
					}
				}
				if ( BattleManager.Get() != null ) {
					// 職業別の処理
					int cost = Mathf.Abs(val);
					// cost equals -val here; the mission counter receives the positive amount.
					BattleManager.Get().MissionIterateUsedMana(cost);
				}
			}
		}
	}

	//===============================================================================================
	//	宝箱を拾った
	//===============================================================================================
	public void AddTreasure( eTreasureBoxType boxType ) {
		// The count is kept per box type and the panel shows the new total.
		treasureNum[(int)boxType] ++;
		InterfaceManager.Get().panelBattleInfo.SetTreasure( boxType, treasureNum[(int)boxType] );
	}

	//===============================================================================================
	//	死亡情報の登録  戦闘報告用
	//===============================================================================================
	public void AddDeadInfo( UnitController unit ) {
		// A player death counts toward deadNum only for the local player's units, but every player
		// death gets an auto comment.
		if ( unit.parameter.type == eUnitType.Player ) {
			// プレイヤーデータ
			if ( IsOwn(unit.parameter.userId) ) {
				// 死んだ回数カウント		2016.09.24
				deadNum ++;
			}
			// 死亡オートコメント
			InterfaceManager.Get().CreateAutoComment( InterfaceManager.eAutoComment.Dead, unit.parameter.userId, unit );
		} else {
			// エネミーデータ
			if ( unit.parameter.isBombDead == false ) {
				// 倒した敵 爆破不発は除く
				defeatList.Add( unit.parameter.dataId );
			}
			// Each boss death overwrites bossTime with that unit's stayTime.
			if ( unit.parameter.enemyInfo.IsBoss() ) {
				// ボス撃破までの時間	クリア時に出現したインスタンスもリストに含まれていた場合は注意が必要
				bossTime = unit.parameter.stayTime;
			}
		}
	}

	//===============================================================================================
	//	ダメージ処理時に情報を取得する為に敵データ化関数を呼ぶ
	//===============================================================================================
	public void SetAttackInfo( UnitController attacker, UnitController target, AttackDesc desc, int preHpView ) {
		// 戦闘報告用 男気による活躍数値の検出
		bool isPlayerEffect = attacker != null && attacker.parameter.type == eUnitType.Player && Get().IsOwn(attacker.parameter.userId);

		// ボスの必殺スキル命中回数（プレイヤーが受けての、ドラゴン天空城や捕食ドラゴンは対象外、本流はCPUボスのみ）
		if ( attacker != null && attacker.parameter.type == eUnitType.Enemy && attacker.parameter.enemyInfo.IsBoss() &&
			target.parameter.type == eUnitType.Player && Get().IsOwn(target.parameter.userId) ) {
		    // A boss enemy hitting a local player unit with a Special or SpLong attack counts once
		    // per call.
		    if ( desc.attackType == eAttackType.Special || desc.attackType == eAttackType.SpLong ) {
		        bossSkillNum ++;
		    }
		}

		// ボスをスキルで倒した場合
		if ( target.parameter.type == eUnitType.Enemy && target.parameter.enemyInfo.IsBoss() && preHpView > 0 && target.parameter.hpView <= 0 ) {
			if ( isPlayerEffect && ( desc.attackType == eAttackType.Special || desc.attackType == eAttackType.SpLong ) ) {
	            isBossSkillFinish = true;
			} else {
				isBossSkillFinish = false;
			}
		}

		// 男気ダメージ
		if ( isPlayerEffect ) {
			// Keeps the largest single hit by the local player's units, whatever the target.
			maxDamage = Mathf.Max( maxDamage, desc.damage );
		}
	}

	//===============================================================================================
	//	ドラゴン天空城追加パーツ破壊時に呼ばれる
	//===============================================================================================
	public void AddPartsDestroyed() {
		partsDestroyedNum ++;
	}
	//===============================================================================================
	//===============================================================================================
	public void SetUnitCircleMaterial( Material orgMaterial) {
		// The first material passed in is kept and later calls are ignored.
		if ( unitCircleMaterial == null ) {
			unitCircleMaterial = orgMaterial;
		}
	}

	//===============================================================================================
	//	ゴールHP取得
	//===============================================================================================
	public int GetGoalHp() {
		return goalLife.GetHp();
	}
	public float GetGoalHpRate() {
		// Plain ratio of current to max HP, e.g. 30/100 gives 0.3.
		return (float)goalLife.GetHp() / (float)goalLife.GetHpMax();
	}

	// ゼロ維持のHP	ユニット出撃／移動/入れ替え/合体 制限用
	public float GetGoalHpRateNonZero() {
		// Subtracting 1 from both maps HP 1 to 0.0 and full HP to 1.0, e.g. hp 51 of 101 gives
		// 50/100 = 0.5.
		float hp = goalLife.GetHp() - 1.0f;
		float hpMax = goalLife.GetHpMax() - 1.0f;
		return hp / hpMax;
	}

	//	マナ取得
	public int GetMana() {
		return mana;
	}

	//===============================================================================================
	// スロット情報を dataidが合致するか調査して返す
	// スロット情報がなかったらnull
	//===============================================================================================
	public PanelSlotInfo GetSlotInfoByDataId( long dataid ) {
		foreach ( PanelSlotInfo slot in slotList ) {
			// Empty slots are skipped before their data is read; the first slot with a matching
			// dataid is returned.
			if ( slot.GetStatus() != PanelSlotInfo.eStatus.Empty ) {
				if ( slot.GetUnitDataInfo().unit_player_data_id == dataid ) {
					return slot;
				}
			}
		}
		return null;
	}

	//===============================================================================================
	//	戦闘結果送信リクエスト作成
	//===============================================================================================
	public HttpBattleResultReq CreateBattleResultReq(List<MissionClient> ClientMissions) {
 		HttpBattleResultReq request = new HttpBattleResultReq();
		request.room_data_id				= DataManager.room.room_data_id;
		request.room_user_data_id			= DataManager.room.room_user_data_id;
		// Only human seats are listed, and clear_user_num is derived from that list's length.
		request.clear_uid_list				= GetUserUID().ToArray();		// 報酬有りの参加者ユーザー一覧
		request.clear_user_num				= request.clear_uid_list.Length;
		request.defeat_enemy_list			= defeatList.ToArray();		// 倒した敵一覧
		request.dead_num					= deadNum;					// 死亡回数
		request.skill_num					= skillNum;					// スキル使用回数
		request.goal_life					= minLife;					// 最低HP（クリア時のHP）
		request.play_time					= BattleManager.Get().GetBattleTime();
		request.boss_skill_damaged_num		= bossSkillNum;				// ボスの（スキル攻撃）Hit回数
		request.is_boss_skill_finish		= isBossSkillFinish;		// ボスのスキル攻撃最終Hitしたかどうか
		request.max_damage_num				= maxDamage;				// ユニットが男気由来で最も与えたダメージ
		request.used_mana					= usedMana;					// マナ使用総量
		request.play_boss_time				= bossTime;					// ボス撃破までの時間
		request.parts_destroyed_num			= partsDestroyedNum;		// 天空城の追加パーツ破壊総回数

		//クローン情報
		request.my_attack					= EnemyManager.Get().GetClearResult().my_attack;
		request.my_support					= EnemyManager.Get().GetClearResult().my_support;

		// With no client missions, mission_report is left unset.
		if (ClientMissions.Count > 0) {
			request.mission_report = new MissionReportSingle[ClientMissions.Count];
			for (int i=0; i<request.mission_report.Length; i++) {
				request.mission_report[i] = new MissionReportSingle();

				request.mission_report[i].CreateFromClient( ClientMissions[i] );
			}
		}

		// バトル時間
		BattleTime battleTime = BattleManager.Get().GetBattleTimeResult();
		// The battle timer's double values are narrowed to float for the request.
		request.time_original				= (float)battleTime.dTime_Elapsed;
		request.time_total					= (float)battleTime.dTime_Total;
		request.time_penalty				= (float)battleTime.dTime_Penalty;

		return request;
	}
}
