/// <summary>
/// システム共通の値
/// </summary>
public static class BaseSystemManager
{
	/// <summary>
	/// ヒーロー枠拡張 (HeroboxExtendDialog). 呼び出し元シーンと1回の拡張数.
	/// </summary>
	public static class SMVarHeroBoxExtend
	{
		/// <summary>
		/// Aliases for the SceneDefine scene constants, so a caller scene ID held as a string
		/// compares equal to them; changing SceneDefine changes these too.
		/// </summary>
		public const string JumpSceneID_Home		= SceneDefine.SceneHome;
		public const string JumpSceneID_Gacha		= SceneDefine.SceneGacha;
		public const string JumpSceneID_FieldStage	= SceneDefine.SceneFieldStage;
		public const string JumpSceneID_Shop		= SceneDefine.SceneShop;

		public const int increase_hero_num = 5;	// クリスタル1個で +5
	}
}
