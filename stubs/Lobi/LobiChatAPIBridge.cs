// Stand-in for the Lobi SDK (Kayac.Lobi.SDK.LobiChatAPIBridge): chat group calls, each answered with a failure.
namespace Kayac.Lobi.SDK
{
	/// <summary>
	/// Unlike the Lobi SDK, these calls post, part, kick, update, hand over leadership or delete
	/// nothing; the group, user and text arguments are ignored.
	/// </summary>
	public class LobiChatAPIBridge
	{
		public static void PostChatWithGroupExternalId( string gameObjectName, string callbackMethodName, string groupExId, string message, string imagePath )
		{
			LobiCoreBridge.AnswerNotAvailable( gameObjectName, callbackMethodName );
		}

		public static void PartGroupWithExternalId( string gameObjectName, string callbackMethodName, string groupExId )
		{
			LobiCoreBridge.AnswerNotAvailable( gameObjectName, callbackMethodName );
		}

		public static void KickUserWithExternalId( string gameObjectName, string callbackMethodName, string groupExId, string userExId )
		{
			LobiCoreBridge.AnswerNotAvailable( gameObjectName, callbackMethodName );
		}

		public static void UpdateGroupWithExternalId( string gameObjectName, string callbackMethodName, string groupExId, string name, string description )
		{
			LobiCoreBridge.AnswerNotAvailable( gameObjectName, callbackMethodName );
		}

		public static void ChangeLeaderWithExternalId( string gameObjectName, string callbackMethodName, string groupExId, string userExId )
		{
			LobiCoreBridge.AnswerNotAvailable( gameObjectName, callbackMethodName );
		}

		public static void DeleteGroupWithExternalId( string gameObjectName, string callbackMethodName, string groupExId )
		{
			LobiCoreBridge.AnswerNotAvailable( gameObjectName, callbackMethodName );
		}
	}
}
