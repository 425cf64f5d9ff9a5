// Stand-in for the Lobi SDK (Kayac.Lobi.SDK.LobiCoreAPIBridge): no account can be made; the callback is answered
// with a failure.
namespace Kayac.Lobi.SDK
{
	public class LobiCoreAPIBridge
	{
		public static void SignupWithBaseName( string gameObjectName, string callbackMethodName, string baseName, string encryptedExId, string iv )
		{
			LobiCoreBridge.AnswerNotAvailable( gameObjectName, callbackMethodName );
		}
	}
}
