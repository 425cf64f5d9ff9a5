/// <summary>
/// 画面フェードの種類 (SystemScreen).
/// </summary>
public enum eFadeType
{
	FadeIn = 0,
	FadeOut,
}
