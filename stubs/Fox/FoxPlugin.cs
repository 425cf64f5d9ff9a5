// Stand-in for the F.O.X ad-tracking SDK (FoxPlugin): conversions are not sent anywhere.
public class FoxPlugin
{
	public static void sendConversion( string url, string buid )
	{
	}
}
