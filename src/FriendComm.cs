/*
 * Wraps the friend WebAPI calls. SearchById sends a search id. The four uid operations share Send,
 * which posts the uid to the URL for that operation. On an OK response Send replaces
 * DataManager.friend before the callback runs, so the callback already sees the updated data.
 */
using System;

/// <summary>
/// フレンド関連のWebAPI呼び出し. 応答は成否にかかわらずそのままコールバックへ渡す
/// (呼び出し側が IsOk() や検索結果を見て処理を分ける). 成功した操作の応答は新しいフレンドデータで、
/// 呼び出し側はそれ (DataManager.friend) で一覧を作り直す.
/// </summary>
public static class FriendComm
{
	// ID検索
	public static void SearchById(string search_id, Action<HttpFriendDataRes> callback)
	{
		HttpFriendSearchReq req = new HttpFriendSearchReq();
		req.search_id = search_id;
		// The search result is not stored; only the callback receives it.
		WebAPIRequest.Request<HttpFriendDataRes>(GlobalDefine.FriendSearchIdURL, req, (response) => {
			callback(response as HttpFriendDataRes);
		});
	}

	// フレンド解除
	public static void FriendDissolve(int friend_uid, Action<daFriend> callback)
	{
		Send(GlobalDefine.FriendDissolve, friend_uid, callback);
	}

	// フレンドリクエスト拒否
	public static void FriendReject(int friend_uid, Action<daFriend> callback)
	{
		Send(GlobalDefine.FriendReject, friend_uid, callback);
	}

	// フレンドリクエスト承認
	public static void FriendAccept(int friend_uid, Action<daFriend> callback)
	{
		Send(GlobalDefine.FriendAcceptURL, friend_uid, callback);
	}

	// フレンドリクエスト申請
	public static void FriendRequest(int friend_uid, Action<daFriend> callback)
	{
		Send(GlobalDefine.FriendSendURL, friend_uid, callback);
	}

	static void Send(string url, int friend_uid, Action<daFriend> callback)
	{
		HttpFriendReq req = new HttpFriendReq();
		req.friend_uid = friend_uid;
		WebAPIRequest.Request<daFriend>(url, req, (response) => {
			if (response.IsOk()) {
				// Only OK responses overwrite the cached friend data; a failure leaves the
				// previous data in place.
				DataManager.friend = response as daFriend;
			}
			// This runs on failure as well, and the as-cast gives null if the response is not a
			// daFriend.
			callback(response as daFriend);
		});
	}
}

// 相手を指定するフレンド操作のリクエスト
public class HttpFriendReq : WebAPIRequestBase
{
	public int friend_uid;
}

// フレンドID検索のリクエスト
public class HttpFriendSearchReq : WebAPIRequestBase
{
	public string search_id;
}
