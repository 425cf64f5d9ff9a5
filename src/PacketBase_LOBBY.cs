// ロビーで使うパケット(送信 ...Req / 受信 ...Res)

public class PacketLbItemEffectData
{
	public int effect_type = 0;		// eItemEffectType
	public int effect_value = 0;
	public long start_date = 0;
	public long end_date = 0;
}

/// <summary>
/// One lobby member. GetPlayerData matches on room_user_no.
/// </summary>
public class PacketLobbyPlayerData
{
	public long room_user_data_id = 0;
	public int room_user_no = 0;
	public int uid = 0;
	public string name = string.Empty;
	/// <summary>
	/// int.MinValue のままならチケット情報なし.
	/// </summary>
	public int ex_ticket = int.MinValue;
	public long ex_ticket_updated = long.MinValue;
	public PacketLbItemEffectData[] item_effect_data_list = null;
}

public class PacketLbVoiceData
{
	public string voice = string.Empty;
	public long time = 0;
}

/// <summary>
/// The Req/Res classes set only cmdKey in their constructors; their public fields are the message
/// body.
/// </summary>
public class LobbyPingPacket : PacketBase
{
	public LobbyPingPacket() : base()
	{
		cmdKey = "lobbyPingReq";
	}
}

public class LobbyPingRetPacket : PacketBase
{
	public int host_room_user_no = 0;
	public int elapsed_sec = 0;		// ロビーができてからの経過秒
	/// <summary>
	/// The array may be null or hold null entries, and GetPlayerData tolerates both.
	/// </summary>
	public PacketLobbyPlayerData[] user_data = null;
	public LobbyPingRetPacket() : base()
	{
		cmdKey = "lobbyPingRes";
	}

	/// <summary>
	/// 指定番号のプレイヤー情報. いなければ null.
	/// </summary>
	public PacketLobbyPlayerData GetPlayerData( int room_user_no )
	{
		// A missing list gives null instead of throwing, the same result as a number that isn't
		// found.
		if( user_data == null )
			return null;
		// This is a linear scan, and if two entries share a number the first one wins.
		foreach( PacketLobbyPlayerData data in user_data )
		{
			if( data != null && data.room_user_no == room_user_no )
				return data;
		}
		return null;
	}
}

public class LobbyEnterRetPacket : PacketBase
{
	public PacketLobbyPlayerData user_data = null;
	public LobbyEnterRetPacket() : base()
	{
		cmdKey = "lobbyEnterRes";
	}
}

public class LobbyExitPacket : PacketBase
{
	public LobbyExitPacket() : base()
	{
		// 他のメンバーには playerCloseRes(CloseRetPacket) が届く
		cmdKey = "lobbyExitReq";
	}
}

/// <summary>
/// The standby request and response carry nothing beyond cmdKey.
/// </summary>
public class BattleStandbyPacket : PacketBase
{
	public BattleStandbyPacket() : base()
	{
		cmdKey = "battleStandbyReq";
	}
}

public class BattleStandbyRetPacket : PacketBase
{
	public BattleStandbyRetPacket() : base()
	{
		cmdKey = "battleStandbyRes";
	}
}

/// <summary>
/// The member is identified by both room_user_data_id and room_user_no. The response class carries
/// the same two fields next to the deck list.
/// </summary>
public class LbDeckPacket : PacketBase
{
	// デッキを知りたいメンバー
	public long room_user_data_id = 0;
	public int room_user_no = 0;
	public LbDeckPacket() : base()
	{
		cmdKey = "lbDeckReq";
	}
}

public class LbDeckDataRetPacket : PacketBase
{
	public long room_user_data_id = 0;
	public int room_user_no = 0;
	public UnitDataInfo[] deck_unit_data_list = null;
	public LbDeckDataRetPacket() : base()
	{
		cmdKey = "lbDeckRes";
	}
}

public class LbVoicePacket : PacketBase
{
	/// <summary>
	/// The request starts with an empty voice entry so the caller can set voice and time directly.
	/// The response field starts as null instead.
	/// </summary>
	public PacketLbVoiceData lb_voice_data = new PacketLbVoiceData();
	public LbVoicePacket() : base()
	{
		cmdKey = "lbVoiceReq";
	}
}

public class LbVoiceRetPacket : PacketBase
{
	/// <summary>
	/// The speaker is identified by room_user_data_id, room_user_no and uid.
	/// </summary>
	public long room_user_data_id = 0;
	public int room_user_no = 0;
	public int uid = 0;
	public PacketLbVoiceData lb_voice_data = null;
	public LbVoiceRetPacket() : base()
	{
		cmdKey = "lbVoiceRes";
	}
}
