// ミッション達成ポップアップを閉じた時
public delegate void MissionSuccessPopupCallback(bool result);
