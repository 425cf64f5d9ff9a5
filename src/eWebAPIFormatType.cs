/// <summary>
/// WebAPI リクエストの送信フォーマット (WebAPIRequestBase.Format). 既定は Json.
/// </summary>
public enum eWebAPIFormatType
{
	Json = 0,
	messagepack,
}
