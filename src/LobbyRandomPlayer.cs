/*
 * Displays one lobby slot. Init sets its fixed room user number, and only the presence of user
 * data decides whether the slot counts as joined. SetUserInfo stores the data and calls SetActive,
 * which shows a joined slot with the per-number user colour and a full-size face, or an empty slot
 * in grey with a half-size face.
 */
using UnityEngine;

/// <summary>
/// ロビーランダムプレイヤー
/// </summary>
public class LobbyRandomPlayer : MonoBehaviour {
	public Transform		 	m_player_face;	// キャラアイコン
	public UISprite				m_player_sprite;// キャラ色
	public Color				m_non_player_color = new Color(0.3f,0.3f,0.3f,1.0f);	// 未入場色
	private PacketLobbyPlayerData	m_user_data;	// ユーザー情報

	private int	m_user_no;	// ユーザー番号
	
	void Awake(){
	}

	public void Init( int room_user_no ){
		m_user_no = room_user_no;
		this.SetActive(false);
	}

	public void SetUserInfo( PacketLobbyPlayerData user_data ){
		m_user_data = user_data;
		//参加してるか
		bool is_join = ( m_user_data != null );
		this.SetActive(is_join);
	}

	public bool IsEntry()
	{
		return (m_user_data != null);
	}

	public int GetRoomUserNo()
	{
		return m_user_no;
	}

    public PacketLobbyPlayerData GetUserData()
    {
        return m_user_data;
    }

	/// <summary>
	/// Changes only the appearance, so the manager's mock battle can make a slot look joined while
	/// IsEntry still returns false.
	/// </summary>
	public void SetActive( bool active ){
		//参加している
		if( active ){
			//キャラカラー
			m_player_sprite.color = BattleDefine.GetUserColor(eUserColorType.Default,m_user_no);
			m_player_face.localScale = new Vector3(1.0f,1.0f,1.0f);
        }
		//参加していない
		else{
			//未参加色
			m_player_sprite.color = m_non_player_color;
			m_player_face.localScale = new Vector3(0.5f,0.5f,1.0f);
		}
    }
}
