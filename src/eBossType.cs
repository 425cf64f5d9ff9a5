// EnemyInfo.boss_type の値(0:ボスでない 1:ゲートから出る通常ボス)
public static class eBossType
{
	public const int big = 2;
	public const int wall = 3;
}
