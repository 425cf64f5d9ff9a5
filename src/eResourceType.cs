/// <summary>
/// ダウンロードするリソースの形式. PerPlatform はプラットフォーム別のフォルダから取る.
/// </summary>
public enum eResourceType
{
	AssetBundle = 0,
	Binary,
	BinaryPerPlatform,
	Text,
	TextPerPlatform,
}
