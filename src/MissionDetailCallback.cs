// ミッション詳細を開く時 (bAuto: 自動で開いた時 true)
public delegate void MissionDetailCallback(MissionCatalogInfo info, bool bAuto);
