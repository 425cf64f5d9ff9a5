// Stand-in for the Lobi SDK (Kayac.Lobi.SDK.LobiChatBridge): there is no chat screen; group creation is answered
// with a failure.
namespace Kayac.Lobi.SDK
{
	public class LobiChatBridge
	{
		public enum GroupListType
		{
			Private,
		}

		public static void SetGameProfileListener( string gameObjectName, string callbackMethodName )
		{
		}

		public static void PresentGroupListWithGroupListType( GroupListType type )
		{
		}

		public static void CreateGroupWithGroupExId( string gameObjectName, string callbackMethodName, string groupExId, string groupName )
		{
			LobiCoreBridge.AnswerNotAvailable( gameObjectName, callbackMethodName );
		}
	}
}
