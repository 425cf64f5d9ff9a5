using MiniJSON;


/// <summary>チュートリアル導入API</summary>
public class HttpTutorialIntroRes : WebAPIResponseBase 
{
	/// <summary>チュートリアルステップ</summary>
	public int tutorial_step = int.MinValue;

}


/// <summary>チュートリアル戦闘API</summary>
public class HttpTutorialBattleRes : WebAPIResponseBase 
{
	/// <summary>ユニット情報</summary>
	public UnitDataInfo[] unit_info;

	/// <summary>無償魔石</summary>
	public int crystal = int.MinValue;

}


/// <summary>チュートリアル名前登録API</summary>
public class HttpTutorialNameEntryRes : WebAPIResponseBase 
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

}

/// <summary>チュートリアル名前登録API</summary>
public class HttpTutorialNameEntryReq : WebAPIRequestBase 
{
	/// <summary>あなたの名前(デフォルト値:ユーザ名)</summary>
	public string name;

}
