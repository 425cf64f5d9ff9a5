// フレンドリストの項目を押した時: その項目のフレンド
public delegate void FriendCallback(FriendInfo friend_info);
