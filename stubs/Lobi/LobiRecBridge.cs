// Stand-in for the Lobi SDK (Kayac.Lobi.SDK.LobiRecBridge): recording is not supported here (IsSupported is
// false); settings, capturing and the post screens do nothing.
namespace Kayac.Lobi.SDK
{
	public class LobiRecBridge
	{
		public enum LiveWipeStatus
		{
			None,
		}

		public static bool IsSupported()
		{
			return false;
		}

		public static void SetMicEnable( bool enabled ) {}
		public static void SetMicVolume( float volume ) {}
		public static void SetGameSoundVolume( float volume ) {}
		public static void SetLiveWipeStatus( LiveWipeStatus status ) {}
		public static void SetPreventSpoiler( bool prevent ) {}
		public static void SetCapturePerFrame( int frames ) {}

		public static void StartCapturing()
		{
		}

		public static void StopCapturing()
		{
		}

		public static void PresentLobiPost( string title, string postDescrition, long postScore, string postCategory, string prepareMetaData )
		{
		}

		public static void PresentLobiPlay( string userExId, string category, bool letsplay, string metaJson )
		{
		}
	}
}
