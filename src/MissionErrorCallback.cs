// ミッション報酬受け取りに失敗した時
public delegate void MissionErrorCallback(MissionCatalogInfo info);
