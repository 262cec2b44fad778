/*
 * Configures the interstitial, rewarded and banner ad units on top of AdManagerBase and adds
 * timing rules for when ads may show. After a scene loads, a coroutine counts waited time until
 * the entry interstitial is cached or a 5 second limit passes. IsReady then lets the caller go on
 * either way. The in-game interstitial is held back until gameCounter reaches gameCounterToShowAd,
 * and the count is reset only after a successful show.
 */
using System.Collections;
using UnityEngine;

namespace MIVEFEN.Ads.Example
{
	public class AdManagerExample : AdManagerBase<AdManagerExample> {
		public int gameCounter = 0;
		
		private int gameCounterToShowAd = 3;
		
		/// <summary>
		/// Seconds to wait for the entry interstitial before IsReady gives up waiting and returns
		/// true anyway.
		/// </summary>
		private float snrTime = 5f;
		private float waitedTime = 0f;

		//Replace with your interstitial ad unit Id in Admob
		string interstitialId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

		//Replace with your rewarded ad unit Id in Admob
		string rewardedId = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";

		//Replace with your banner ad unit Id in Admob
		string bannerId = "ca-app-pub-XXXXXXXXXXXXXXXX/ZZZZZZZZZZ";

		/// <summary>
		/// Banner sizes in points; the tablet size is chosen at Init when IsTablet reports a
		/// tablet.
		/// </summary>
		Vector2 bannerPhoneSize = new Vector2(320, 50);
		Vector2 bannerTabletSize = new Vector2(728, 90);
		
		public void Init() {
			
			// The same interstitial id is passed for both of the first two arguments, so both
			// interstitial slots use one ad unit.
			Init(interstitialId, interstitialId, rewardedId);

			InitBanner(bannerId, IsTablet() ? bannerTabletSize : bannerPhoneSize, MIVEFEN.Ads.BannerPosition.Bottom);
		}

		/// <summary>
		/// Resets the wait clock before starting the coroutine, so the 5 second limit counts from
		/// this call.
		/// </summary>
		public void MarkSceneLoaded() {

			waitedTime = 0f;
			// The coroutine is started by its string name, so renaming WaitForInterstitialLoad
			// without updating this string stops the wait clock from running.
			StartCoroutine( "WaitForInterstitialLoad" );
		}

		IEnumerator WaitForInterstitialLoad() {
			while (!IsReady()){
				
				waitedTime += Time.deltaTime;
				yield return null;
			}
		}

		/// <summary>
		/// True as soon as any one condition holds: ads are disabled, more than snrTime seconds
		/// have passed, or the entry interstitial is cached.
		/// </summary>
		public bool IsReady() {
			return !AdsEnabled || waitedTime > snrTime || IsEntryInterstitialCached();
		}


		public void GameFinished() {
			gameCounter++;

		}

		public bool CanShowIngame() {
			return gameCounter >= gameCounterToShowAd && AdsEnabled && IsGameInterstitialCached();
		}

		/// <summary>
		/// For example, with gameCounter at 3 and a cached ad, a successful show resets the count
		/// to 0. A failed show leaves it at 3, so the next call tries again.
		/// </summary>
		public bool TryShowIngame() {
			if( CanShowIngame() ) {
				bool result = TryShowGameInterstitial();
				if( result )
					gameCounter = 0;
				return result;
			}
			return false;
		}

		public bool CanShowEntry() {
			return AdsEnabled && IsEntryInterstitialCached();
		}

		public bool TryShowEntry() {
			return CanShowEntry() && TryShowEntryInterstitial();
		}
	}
}
