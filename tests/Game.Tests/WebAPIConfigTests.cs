using Xunit;

public class WebAPIConfigTests
{
	[Fact]
	public void RequestUrlJoinsBaseAndPathWithOneSlash()
	{
		Assert.Equal(WebAPIConfig.WebServerUrl + "/login/register", WebAPIConfig.GetWebRequestUrl("login/register"));
	}
}
