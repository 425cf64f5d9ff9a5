// Stand-in for the Lobi SDK (Kayac.Lobi.SDK): Lobi is not available here. Calls do nothing; a call that names a
// callback (game object name, method name) is answered on that object with a failure, as the native side does.
using UnityEngine;

namespace Kayac.Lobi.SDK
{
	public class LobiCoreBridge
	{
		public static void PrepareExternalId( string encryptedExId, string iv, string baseName )
		{
		}

		/// <summary>
		/// Answers the callback with the failure JSON ({"status_code":100,...}, see APIStatusCode).
		/// </summary>
		internal static void AnswerNotAvailable( string gameObjectName, string callbackMethodName )
		{
			GameObject go = GameObject.Find( gameObjectName );
			if( go == null )
				return;

			string json = "{\"status_code\":" + (int)APIStatusCode.NetworkError + ",\"message\":\"Lobi is not available\"}";
			go.SendMessage( callbackMethodName, json );
		}
	}
}
