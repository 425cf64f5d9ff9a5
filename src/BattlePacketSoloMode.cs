/*
 * Answers battle request packets locally so a solo battle can run without a server. The
 * constructor maps each request name to a builder in the inherited m_func_list. Each builder takes
 * the request packet and returns a one-element array holding its reply. Replies are filled from
 * the request's own fields, from the current room and user in DataManager, or with fixed success
 * values. The set, move and return builders also update BattleManager's m_CacheFlagList, the flag
 * ids currently held, which the move builder checks before it accepts a destination.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SocketSvrTestApp;
using Util = GuildUtil;

public class BattlePacketSoloMode : PacketClientData
{
	public BattlePacketSoloMode()
	{
		// Each entry routes a request name to the builder for its reply. Note that unitPositionReq
		// goes to the set builder and unitReturnReq goes to the unset builder.
		m_func_list.Add( "battleStartReq",		new GeneratePacketFunc( CreateBattleStart ) );
		m_func_list.Add( "pingReq",				new GeneratePacketFunc( CreatePing ) );
		m_func_list.Add( "clearReq",			new GeneratePacketFunc( CreateClear ) );
		m_func_list.Add( "continueConfirmReq",	new GeneratePacketFunc( CreateContinueConfirm ) );
		m_func_list.Add( "continueReq",			new GeneratePacketFunc( CreateContinue ) );
		m_func_list.Add( "unitPositionReq",		new GeneratePacketFunc( CreateUnitSetResponse ) );
		m_func_list.Add( "unitMoveReq",			new GeneratePacketFunc( CreateUnitMoveResponse ) );
		m_func_list.Add( "unitUnionReq",		new GeneratePacketFunc( CreateUnitUnionResponse ) );
		m_func_list.Add( "unitReturnReq",		new GeneratePacketFunc( CreateUnitUnsetResponse ) );
		m_func_list.Add( "unitActReq",			new GeneratePacketFunc( CreateUnitActionResponse ) );
		m_func_list.Add( "unitReactionReq",		new GeneratePacketFunc( CreateUnitReactionResponse ) );

		m_func_list.Add( "goalActReq",			new GeneratePacketFunc( CreateGoalActionResponse ) );
	}

	/// <summary>
	/// バトル開始パケットの作成
	/// </summary>
	/// <returns>The battle start.</returns>
	/// <param name="data">Data.</param>
	private PacketBase[] CreateBattleStart( PacketBase data )
	{
		BattleStartRetPacket retPacket = new BattleStartRetPacket();

		// Result 0 is written unconditionally, so a solo battle start reports the same result
		// every time.
		retPacket.result = 0;

		return new PacketBase[]{ retPacket };
	}
	/// <summary>
	/// ピングパケットの作成
	/// </summary>
	/// <returns>The ping.</returns>
	/// <param name="data">Data.</param>
	private PacketBase[] CreatePing( PacketBase data )
	{
		daRoomInfo room = DataManager.room;
		PingRetPacket retPacket = new PingRetPacket();
		// The ping reply lists exactly one user, the local player from the current room, and fixes
		// its state to the Start client state.
		retPacket.u = new PacketUserStatus[]{ new PacketUserStatus() };
		retPacket.u[0].id = room.room_user_data_id;
		retPacket.u[0].no = room.room_user_data_no;
		retPacket.u[0].s = (int)BattleNetworkManager.eClientState.Start;
		return new PacketBase[]{ retPacket };
	}
	/// <summary>
	/// クリアパケット作成
	/// </summary>
	/// <returns>The clear.</returns>
	/// <param name="data">Data.</param>
	private PacketBase[] CreateClear( PacketBase data )
	{
		// Builders rely on receiving the matching request type; with any other type the as cast
		// gives null, and reading bs_no throws NullReferenceException.
		ClearPacket sendData = data as ClearPacket;
		ClearRetPacket retPacket = new ClearRetPacket();
		//仮返答
		retPacket.bs_no = sendData.bs_no;
		// bs_no is echoed from the request, while is_quest_clear is fixed at 0 in this reply.
		retPacket.is_quest_clear = 0;
		return new PacketBase[]{ retPacket };
	}
	/// <summary>
	/// コンティニューの確認
	/// </summary>
	/// <returns>The continue confirm.</returns>
	/// <param name="data">Data.</param>
	private PacketBase[] CreateContinueConfirm( PacketBase data )
	{
		ContinueConfirmRetPacket retPacket = new ContinueConfirmRetPacket();
		retPacket.result = 0;
		// The confirm reply carries only the local player's room ids, uid and name in a single
		// continue_user_data.
		retPacket.continue_user_data = new PacketContinueUserData();
		retPacket.continue_user_data.room_user_data_id = DataManager.room.room_user_data_id;
		retPacket.continue_user_data.room_user_no = DataManager.room.room_user_data_no;
		retPacket.continue_user_data.uid = DataManager.user.uid;
		retPacket.continue_user_data.name = DataManager.user.name;
		return new PacketBase[]{ retPacket };
	}
	/// <summary>
	/// コンティニュー
	/// </summary>
	/// <returns>The continue.</returns>
	/// <param name="data">Data.</param>
	private PacketBase[] CreateContinue( PacketBase data )
	{
		ContinueRetPacket packet = new ContinueRetPacket();
		packet.result = 0;
		packet.user_data = new PacketContinueUserData[]{ new PacketContinueUserData() };
		packet.user_data[0].room_user_data_id = DataManager.room.room_user_data_id;
		packet.user_data[0].room_user_no = DataManager.room.room_user_data_no;
		packet.user_data[0].uid = DataManager.user.uid;
		packet.user_data[0].name = DataManager.user.name;
		// The one user entry is marked with is_continue 1, continue_uid names the same local uid,
		// and battle_start is set to 1.
		packet.user_data[0].is_continue = 1;
		packet.continue_uid = DataManager.user.uid;
		packet.battle_start = 1;
		return new PacketBase[]{ packet };
	}

	/// <summary>
	/// 旗移動レスポンス作成
	/// </summary>
	/// <returns>The unit move response.</returns>
	/// <param name="data">Data.</param>
	private PacketBase[] CreateUnitMoveResponse( PacketBase data )
	{
		UnitMovePacket sendData = data as UnitMovePacket;
		UnitMoveRetPacket recvData = new UnitMoveRetPacket();

		recvData.flag_mst_id = sendData.flag_mst_id;
		recvData.move_flag_mst_id = sendData.move_flag_mst_id;

		// A move is accepted only if the destination id is not already cached: the source id is
		// removed, the destination added, and result is 0. Otherwise result is 1 and the cache is
		// untouched. For example, cache {3,5} with move 3→7 becomes {5,7}; move 3→5 returns 1 and
		// stays {3,5}.
		if(BattleManager.Get().m_CacheFlagList.Contains(sendData.move_flag_mst_id) == false)
		{
			//旗情報書き換え
			BattleManager.Get().m_CacheFlagList.Remove(sendData.flag_mst_id);
			BattleManager.Get().m_CacheFlagList.Add(sendData.move_flag_mst_id);
			recvData.result = 0;
		}
		else
		{
			recvData.result = 1;
		}

		return new PacketBase[]{ recvData };
	}
	/// <summary>
	/// 旗合体レスポンス作成
	/// </summary>
	/// <returns>The unit union response.</returns>
	/// <param name="data">Data.</param>
	private PacketBase[] CreateUnitUnionResponse( PacketBase data )
	{
		UnitUnionPacket sendData = data as UnitUnionPacket;
		UnitUnionRetPacket recvData = new UnitUnionRetPacket();

		// The union reply only echoes the request's four fields; it sets no result and leaves the
		// flag cache alone.
		recvData.flag_mst_id = sendData.flag_mst_id;
		recvData.combo = sendData.combo;
		recvData.target_unit = sendData.target_unit;
		recvData.exec_unit = sendData.exec_unit;

		return new PacketBase[]{ recvData };
	}
	private PacketBase[] CreateUnitSetResponse( PacketBase data )
	{
		UnitSetPacket sendData = data as UnitSetPacket;
		UnitSetRetPacket retPacket = new UnitSetRetPacket();
		retPacket.flag_mst_id = sendData.flag_mst_id;
		retPacket.uid = DataManager.user.uid;
		retPacket.room_user_data_id = DataManager.room.room_user_data_id;
		retPacket.room_user_no = DataManager.room.room_user_data_no;
		retPacket.unit_data = sendData.unit_data;
		// Result is SUCCEED regardless of the cache; the flag id is added only when absent, so
		// repeating a set for the same flag leaves one entry.
		retPacket.result = (int)PacketResultType.SUCCEED;

		if(BattleManager.Get().m_CacheFlagList.Contains(sendData.flag_mst_id) == false)
		{
			//旗情報書き換え
			BattleManager.Get().m_CacheFlagList.Add(sendData.flag_mst_id);
		}

		return new PacketBase[]{ retPacket };
	}
	private PacketBase[] CreateUnitUnsetResponse( PacketBase data )
	{
		UnitUnsetPacket sendData = data as UnitUnsetPacket;
		UnitUnsetRetPacket retPacket = new UnitUnsetRetPacket();
		retPacket.flag_mst_id = sendData.flag_mst_id;
		retPacket.result = (int)PacketResultType.SUCCEED;
		retPacket.uid = DataManager.user.uid;
		retPacket.room_user_data_id = DataManager.room.room_user_data_id;
		retPacket.unit_data = sendData.unit_data;
		// Removal happens only when the id is cached, so unsetting an uncached flag still reports
		// SUCCEED. Unlike the set reply, this one fills no room_user_no.
		if(BattleManager.Get().m_CacheFlagList.Contains(sendData.flag_mst_id) == true)
		{
			//旗情報書き換え
			BattleManager.Get().m_CacheFlagList.Remove(sendData.flag_mst_id);
		}
		return new PacketBase[]{ retPacket };
	}
	/// <summary>
	/// ゴール更新処理レスポンス
	/// </summary>
	/// <returns>The goal action response.</returns>
	/// <param name="data">Data.</param>
	private PacketBase[] CreateGoalActionResponse( PacketBase data )
	{
		GoalActionPacket sendData = data as GoalActionPacket;
		GoalActionRetPacket retPacket = new GoalActionRetPacket();
		// The goal reply echoes goal_hp from the request and sets nothing else.
		retPacket.goal_hp = sendData.goal_hp;
		return new PacketBase[]{ retPacket };
	}

	private PacketBase[] CreateUnitActionResponse( PacketBase data )
	{
		UnitActionPacket sendData = data as UnitActionPacket;
		UnitActionRetPacket retPacket = new UnitActionRetPacket();
		retPacket.b = sendData.b;
		// Fields b and a are echoed from the request; c carries the SUCCEED code, and id and no
		// come from the current room.
		retPacket.c = (int)PacketResultType.SUCCEED;
		retPacket.id = DataManager.room.room_user_data_id;
		retPacket.no = DataManager.room.room_user_data_no;
		retPacket.a = sendData.a;
		return new PacketBase[]{ retPacket };
	}
	private PacketBase[] CreateUnitReactionResponse( PacketBase data )
	{
		UnitReactionPacket sendData = data as UnitReactionPacket;
		UnitReactionRetPacket retPacket = new UnitReactionRetPacket();
		retPacket.unit_data = sendData.unit_data;
		retPacket.reaction_mst_id = sendData.reaction_mst_id;
		// unit_data and reaction_mst_id are echoed, with result fixed at SUCCEED.
		retPacket.result = (int)PacketResultType.SUCCEED;
		return new PacketBase[]{ retPacket };
	}
}
