// GUIポップアップを閉じた時
public delegate void PopupCallback(int result);
