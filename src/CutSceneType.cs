/// <summary>
/// カットシーンのアニメの始まり方.
/// </summary>
public enum CutSceneStartType
{
	Normal = 0,		// そのまま再生
}

/// <summary>
/// カットシーンのアニメの終わり方.
/// </summary>
public enum CutSceneEndType
{
	End = 0,		// 再生を止める
	NextPlay,		// 続けて nextIndex を再生
	ClickNextPlay,	// クリックで nextIndex を再生
}
