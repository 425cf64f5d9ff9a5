/*
 * Checks that a request's send data parses back through the response parser, and how the parser
 * reports failures as result codes. The theory sets the two static NetworkConfig switches for each
 * case and restores them in finally, so later tests see the earlier settings.
 */
using Xunit;

/// <summary>The client's wire format: what WebAPIRequestBase sends, WebAPIDataParser reads back.</summary>
public class WireTests
{
	/// <summary>
	/// Declares the request's three fields, so a request body read as a response gives them back.
	/// </summary>
	public class EchoRes : WebAPIResponseBase
	{
		public string my_id;
		public string password;
		public string uuid;
	}

	[Theory]
	[InlineData(true, eWebAPIFormatType.Json)]
	[InlineData(false, eWebAPIFormatType.Json)]
	[InlineData(true, eWebAPIFormatType.messagepack)]
	public void RequestRoundTripsThroughTheResponseParser(bool encryption, eWebAPIFormatType format)
	{
		bool was_encryption = NetworkConfig.HttpEncryption, was_messagepack = NetworkConfig.HttpUseMessagePack;
		NetworkConfig.HttpEncryption = encryption;
		NetworkConfig.HttpUseMessagePack = format == eWebAPIFormatType.messagepack;
		try
		{
			const string key = "0123456789abcdef";
			var request = new HttpDataMigrationReq { my_id = "100000001", password = "transfer123", uuid = "device-1", Format = format };
			string sent = request.GetSendData(key);
			// The send data is Base64; decoded, the password is readable only when encryption is
			// off.
			string on_wire = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(sent));
			Assert.Equal(!encryption, on_wire.Contains("transfer123"));

			var response = new HttpResponse { m_text = sent, m_secret_key = key, m_status = eHttpStatus.Ok };
			var echo = (EchoRes)WebAPIDataParser.ExecParse(response, typeof(EchoRes));

			Assert.Equal(("100000001", "transfer123", "device-1"), (echo.my_id, echo.password, echo.uuid));
		}
		finally
		{
			NetworkConfig.HttpEncryption = was_encryption;
			NetworkConfig.HttpUseMessagePack = was_messagepack;
		}
	}

	[Fact]
	public void AnAnswerUnderAnotherKeyIsAParseFailure()
	{
		string sent = new HttpDataMigrationReq { my_id = "1" }.GetSendData("0123456789abcdef");
		var response = new HttpResponse { m_text = sent, m_secret_key = "fedcba9876543210", m_status = eHttpStatus.Ok };
		// Under a different key, parsing returns a response with result -2.
		Assert.Equal(-2, ((WebAPIResponseBase)WebAPIDataParser.ExecParse(response, typeof(EchoRes))).result);
	}

	[Theory]
	[InlineData(eHttpStatus.Maintenance, -4)]
	[InlineData(eHttpStatus.ServiceClose, -5)]
	[InlineData(eHttpStatus.DerivedConnectionFail, -100)]
	public void HttpStatusGivesItsResultCode(eHttpStatus status, int result)
	{
		// Only the status is set, so the expected code comes from the status alone.
		var response = new HttpResponse { m_status = status };
		Assert.Equal(result, ((WebAPIResponseBase)WebAPIDataParser.ExecParse(response, typeof(EchoRes))).result);
	}
}
