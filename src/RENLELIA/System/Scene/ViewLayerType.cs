/*
 * Display layers for scene views, numbered from 0 (UI) to 8 (DebugUI).
 */
namespace RENLELIA.System.Scene
{
	/// <summary>
	/// 表示レイヤー種別
	/// </summary>
	public enum ViewLayerType
	{
		UI = 0,
		GUI = 1,
		Front3D = 2,
		Front2D = 3,
		OverFront3D = 4,
		OverFront2D = 5,
		Tutorial2D = 6,
		System = 7,
		DebugUI = 8,
	}
}
