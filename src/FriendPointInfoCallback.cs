// フレンドポイント情報から呼び出し元へ: 状態 (FriendPointRewardDialog.eStatus) とフレンド
public delegate void FriendPointInfoCallback(int status, FriendInfo friend_info);
