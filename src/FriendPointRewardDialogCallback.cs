// フレンドポイント報酬ダイアログを閉じた時: 状態 (FriendPointRewardDialog.eStatus) とフレンド
public delegate void FriendPointRewardDialogCallback(int status, FriendInfo friend_info);
