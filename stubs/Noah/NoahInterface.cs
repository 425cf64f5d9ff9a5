// Stand-in for the Noah ad SDK (NoahPlugin.NoahInterface): no ad server here, so it is never connected and has
// no banner or offer to show; the show/close calls do nothing.
using UnityEngine;

namespace NoahPlugin
{
	public class NoahInterface : MonoBehaviour
	{
		public void Init()
		{
		}

		public bool IsConnected()
		{
			return false;
		}

		public bool GetBannerFlag()
		{
			return false;
		}

		public bool GetOfferFlag()
		{
			return false;
		}

		public void ShowBanner()
		{
		}

		public void CloseBanner()
		{
		}

		public void ShowReview()
		{
		}

		public void ShowOffer( string user_id )
		{
		}
	}
}
