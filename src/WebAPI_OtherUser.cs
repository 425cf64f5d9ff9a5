using MiniJSON;

/// <summary>他ユーザープロフィール取得API</summary>
public class HttpOtherUserProfileReq : WebAPIRequestBase 
{
	/// <summary>ユーザー登録ID</summary>
	public int uid = int.MinValue;

}


/// <summary>他ユーザープロフィール取得API</summary>
public class HttpOtherUserProfileRes : WebAPIResponseBase 
{
	/// <summary>他ユーザー情報</summary>
	public FriendInfo other_user_info;

	/// <summary>最終使用デッキのユニット情報</summary>
	public UnitDataInfo[] last_deck_unit_info_list;

	/// <summary>最終使用デッキ情報</summary>
	public DeckDataInfo last_deck_info;

}
