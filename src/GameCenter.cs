/*
 * Fetches the local player's name, id and underage flag through Unity's Social API and caches them
 * after the first successful authentication.
 */
using System;
using UnityEngine;

/// <summary>
/// GameCenterのユーザー情報を格納するクラス
/// </summary>
public class GameCenterUserData
{
	public string	m_user_name		= string.Empty;	// ニックネーム
	public string	m_user_id		= string.Empty;	// ユーザー固有ID
	public bool		m_underage		= true;			// 未成年かどうか
}

/// <summary>
/// GameCenter連携クラス
/// </summary>
public class SocialGameCenter : MonoBehaviour
{
	private GameCenterUserData		m_user_data	= null;	// GameCenterのユーザー情報

	void Awake()
	{
		gameObject.name = GetType().ToString();
	}

	/// <summary>
	/// GameCenterのユーザー情報取得
	/// </summary>
	public void GetUserData( Action<GameCenterUserData> callback )
	{
		// Once the data is cached, later calls answer at once without authenticating again. After
		// a failure the cache stays null, this call's callback receives null, and the next call
		// tries again.
		if( m_user_data != null ) {
			callback( m_user_data );
			return;
		}

		Social.localUser.Authenticate( (bool success) =>
		{
			if( success ) {
				m_user_data				= new GameCenterUserData();
				m_user_data.m_user_name	= Social.localUser.userName;
				m_user_data.m_user_id	= Social.localUser.id;
				m_user_data.m_underage	= Social.localUser.underage;
			}

			if( callback != null ) {
				callback( m_user_data );
			}
		} );
	}
}
