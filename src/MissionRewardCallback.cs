// ミッション報酬を受け取った時: 次のミッション
public delegate void MissionRewardCallback(MissionCatalogInfo info, daMission next);
