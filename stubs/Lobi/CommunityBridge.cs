// Stand-in for the Lobi SDK (CommunityBridge): opening the official Lobi community does nothing here.
public class CommunityBridge
{
	public static void officialCommunityHandler()
	{
	}
}
