using MiniJSON;

/// <summary>(旧)メインユニット設定API</summary>
public class HttpUserMainUnitRequest : WebAPIResponseBase 
{
	/// <summary>メインにしたいユニットのプレイヤーデータID</summary>
	public long unit_player_data_id = int.MinValue;

}


/// <summary>(旧)メインユニット設定API</summary>
public class HttpUserMainUnitRes : WebAPIResponseBase 
{
	/// <summary>メインユニットのプレイヤーデータID</summary>
	public long main_unit_player_data_id = int.MinValue;

}


/// <summary>ユーザプロフィール設定API:リクエスト</summary>
public class HttpUserProfileRequest : WebAPIRequestBase 
{
	/// <summary>あなたの名前(デフォルト値:ユーザ名)</summary>
	public string name;

	/// <summary>プレイ時間_1(プレイする時間帯にtrueを返す)</summary>
	public bool play_time_1;

	/// <summary>プレイ時間_2(プレイする時間帯にtrueを返す)</summary>
	public bool play_time_2;

	/// <summary>プレイ時間_3(プレイする時間帯にtrueを返す)</summary>
	public bool play_time_3;

	/// <summary>あなたのひとこと</summary>
	public string comment;

	/// <summary>エンブレムマスタID</summary>
	public int emblem_mst_id = int.MinValue;

}


/// <summary>ユーザプロフィール設定API:レスポンス</summary>
public class HttpUserProfileRes : WebAPIResponseBase 
{
	/// <summary>あなたの名前(デフォルト値:ユーザ名)</summary>
	public string name;

	/// <summary>プレイ時間_1(プレイする時間帯にtrueを返す)</summary>
	public bool play_time_1;

	/// <summary>プレイ時間_2(プレイする時間帯にtrueを返す)</summary>
	public bool play_time_2;

	/// <summary>プレイ時間_3(プレイする時間帯にtrueを返す)</summary>
	public bool play_time_3;

	/// <summary>あなたのひとこと</summary>
	public string comment;

	/// <summary>エンブレムマスタID</summary>
	public int emblem_mst_id = int.MinValue;

}


/// <summary>ユーザー名とパスワード登録API : パスワード設定</summary>
public class HttpUserPasswordReq : WebAPIRequestBase 
{
	/// <summary>パスワード</summary>
	public string password;

}


/// <summary>ユーザー名とパスワード登録API : レスポンス</summary>
public class HttpUserPasswordRes : WebAPIResponseBase 
{
	/// <summary>ユーザーデータ移行用コードの有効期限</summary>
	public long limit_date = long.MinValue;

	/// <summary>ユーザーデータ移行用コードの発行要求情報(暗号化済)</summary>
	public string ex_id_encrypted = string.Empty;

	/// <summary>ユーザーデータ移行用コードの発行要求情報(encryptの初期化ベクトルに使用)</summary>
	public string iv = string.Empty;

}


/// <summary>ユーザーデータ移行用コードの取得API : レスポンス</summary>
public class HttpUserDataTransitionRes : WebAPIResponseBase 
{
	/// <summary>ユーザーデータ移行用コードの発行要求情報(暗号化済)</summary>
	public string ex_id_encrypted = string.Empty;

	/// <summary>ユーザーデータ移行用コードの発行要求情報(encryptの初期化ベクトルに使用)</summary>
	public string iv = string.Empty;

}


/// <summary>初回チュートリアル進行状況の更新API</summary>
public class HttpUpdateFirstTutorialReq : WebAPIRequestBase 
{
	/// <summary>更新対象ビット番号(ビットが立つ値ではなくビットの何番目かを送信する)</summary>
	public long first_tutorial_bit_num = long.MinValue;

}


/// <summary>初回チュートリアル進行状況の更新API</summary>
public class HttpUpdateFirstTutorialRes : WebAPIResponseBase 
{
	/// <summary>初回チュートリアル進行状況ビット列</summary>
	public long first_tutorial_bits = long.MinValue;

}


/// <summary>クライアント設定保存API</summary>
public class HttpUserSettingRequest : WebAPIRequestBase 
{
	/// <summary>プッシュ通知: チャット や フレンド申請など</summary>
	public bool is_push_chat;

	/// <summary>プッシュ通知: スタミナ 回復通知</summary>
	public bool is_push_stamina;

	/// <summary>プッシュ通知: ゲーム内情報</summary>
	public bool is_push_info;

}


/// <summary>クライアント設定保存API</summary>
public class HttpUserSettingRes : WebAPIResponseBase 
{
	/// <summary>プッシュ通知: チャット や フレンド申請など</summary>
	public bool is_push_chat;

	/// <summary>プッシュ通知: スタミナ 回復通知</summary>
	public bool is_push_stamina;

	/// <summary>プッシュ通知: ゲーム内情報</summary>
	public bool is_push_info;

}
