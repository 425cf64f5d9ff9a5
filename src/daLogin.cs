/*
 * Holds the login state for this device: OS and play type, device identifiers, and the tokens and
 * keys used for HTTP requests, the socket entry and the lobby server. Each token lives in a
 * private backing field. Its property runs VariableProvisionUtil.StringProvision on the way in and
 * again on the way out, so no caller outside the class reads or writes the raw field.
 */
using UnityEngine;

/// <summary>
/// ログインデータ。
/// </summary>
public class daLogin
{
	/// <summary>
	/// 各種OSタイプ。
	/// </summary>
	public int	os_type;

	/// <summary>
	/// 登録されているPlayデータの種類。
	/// </summary>
	public int	play_type;

	/// <summary>
	/// Playデータが登録されている端末のID情報。
	/// </summary>
	public IdInfo	id_info = new IdInfo();

	/// <summary>
	/// OSが提供する端末認証ID。
	/// </summary>
	public string	device_token = string.Empty;

	/// <summary>
	/// PlayのハードID。
	/// </summary>
	public string	pw_hwid = string.Empty;

	/// <summary>
	/// device_name and os_version are plain public strings with no provisioning step, unlike the
	/// token fields that follow.
	/// </summary>
	public string	device_name = string.Empty;

	public string	os_version = string.Empty;

	/// <summary>
	/// Backing fields for the properties below. They start as empty strings, and within this class
	/// they are reached only through those properties.
	/// </summary>
	string	m_http_token = string.Empty;

	string	m_consumer_key = string.Empty;

	string	m_consumer_secret = string.Empty;

	string	m_access_token_key = string.Empty;

	string	m_access_token_secret = string.Empty;

	string	m_local_cache_token = string.Empty;

	/// <summary>
	/// ログイントークン。(Httpヘッダとリクエストパラメータ共通)
	/// </summary>
	string	m_http_login_token = string.Empty;

	string	m_socket_entry_token = string.Empty;

	/// <summary>
	/// lobbyサーバのキー・イニシャルベクトル
	/// </summary>
	string	m_lobbi_key_iv = string.Empty;

	/// <summary>
	/// LobbiサーバのId
	/// </summary>
	string	m_lobbi_id = string.Empty;

	/// <summary>
	/// コンシューマキー。
	/// </summary>
	public string	consumer_key
	{
		// A value written and then read back has gone through StringProvision twice, once in the
		// setter and once in the getter. The same holds for every token property in this class.
		get { return VariableProvisionUtil.StringProvision(m_consumer_key); }
		set { m_consumer_key = VariableProvisionUtil.StringProvision(value); }
	}

	/// <summary>
	/// コンシューマシークレット。
	/// </summary>
	public string	consumer_secret
	{
		get { return VariableProvisionUtil.StringProvision(m_consumer_secret); }
		set { m_consumer_secret = VariableProvisionUtil.StringProvision(value); }
	}

	/// <summary>
	/// コンシューマアセスストークン・キー。
	/// </summary>
	public string	access_token_key
	{
		get { return VariableProvisionUtil.StringProvision(m_access_token_key); }
		set { m_access_token_key = VariableProvisionUtil.StringProvision(value); }
	}

	/// <summary>
	/// コンシューマアセスストークン・シークレット。
	/// </summary>
	public string	access_token_secret
	{
		get { return VariableProvisionUtil.StringProvision(m_access_token_secret); }
		set { m_access_token_secret = VariableProvisionUtil.StringProvision(value); }
	}

	public string	local_cache_token
	{
		get { return VariableProvisionUtil.StringProvision(m_local_cache_token); }
		set { m_local_cache_token = VariableProvisionUtil.StringProvision(value); }
	}

	/// <summary>
	/// ログイントークン。(Httpヘッダとリクエストパラメータ共通)
	/// </summary>
	public string	http_login_token
	{
		get { return VariableProvisionUtil.StringProvision(m_http_login_token); }
		set { m_http_login_token = VariableProvisionUtil.StringProvision(value); }
	}

	public string	socket_entry_token
	{
		get { return VariableProvisionUtil.StringProvision(m_socket_entry_token); }
		set { m_socket_entry_token = VariableProvisionUtil.StringProvision(value); }
	}

	/// <summary>
	/// Httpヘッダのトークン。
	/// </summary>
	public string	http_token
	{
		get { return VariableProvisionUtil.StringProvision(m_http_token); }
		set { m_http_token = VariableProvisionUtil.StringProvision(value); }
	}

	/// <summary>
	/// lobbyサーバのキー・イニシャルベクトル
	/// </summary>
	public string lobbi_key_iv
	{
		get { return VariableProvisionUtil.StringProvision(m_lobbi_key_iv); }
		set { m_lobbi_key_iv = VariableProvisionUtil.StringProvision(value); }
	}

	/// <summary>
	/// LobbiサーバのId
	/// </summary>
	public string lobbi_id
	{
		get { return VariableProvisionUtil.StringProvision(m_lobbi_id); }
		set { m_lobbi_id = VariableProvisionUtil.StringProvision(value); }
	}
}
