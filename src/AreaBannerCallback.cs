// エリアバナーを押した時: 押されたバナー
public delegate void AreaBannerCallback(AreaBannerInfo area_banner_info);
