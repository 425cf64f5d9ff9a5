/*
 * Result codes for SDK API calls, where zero is success and 100 and above are errors.
 */
namespace Kayac.Lobi.SDK
{
	public enum APIStatusCode
	{
		Success = 0,
		NetworkError = 100,
		ResponseError = 101,
		FatalError = 102,
	}
}
