/*
 * Loads a new interstitial ad on each RequestInterstitial call and shows it only once loading has
 * finished. ShowInterstitial needs a request first, because the ad field starts out null.
 */
using UnityEngine;
using GoogleMobileAds.Api;

namespace Bumperball.Services
{
	public class AdMob 
	{
		private static InterstitialAd interstitial;

		public static void RequestInterstitial()
		{
			string unitId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
			interstitial = new InterstitialAd( unitId );
			AdRequest request = new AdRequest.Builder().Build();
			interstitial.LoadAd( request );
		}

		public static void ShowInterstitial()
		{
			if( interstitial.IsLoaded() )
			{
				interstitial.Show();
			}
		}
	}
}
