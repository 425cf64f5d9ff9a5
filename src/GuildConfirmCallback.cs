// ギルド確認ポップアップで決定した時
public delegate void GuildConfirmCallback(GuildCommonPopUpInfo popup);
