// Stand-in for the Google Mobile Ads Unity plugin's BannerView, InterstitialAd and
// RewardBasedVideoAd (GoogleMobileAds.Api); not the real library. Loading succeeds at once,
// showing completes at once (a rewarded video always rewards). Every request and show is counted
// in AdLog for tests.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// What the ad stand-ins were asked to do, in order ("load:unitId", "show:unitId", ...).
	/// </summary>
	public static class AdLog
	{
		public static List<string> calls = new List<string>();
	}

	public class BannerView
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdClosed;

		public string AdUnitId { get; private set; }
		public AdSize Size { get; private set; }
		public AdPosition Position { get; private set; }
		public bool Visible { get; private set; }

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			AdUnitId = adUnitId;
			Size = adSize;
			Position = position;
			Visible = true;
		}

		public void LoadAd(AdRequest request)
		{
			AdLog.calls.Add("banner load:" + AdUnitId);
			if (OnAdLoaded != null)
				OnAdLoaded(this, EventArgs.Empty);
		}

		public void Show()
		{
			AdLog.calls.Add("banner show:" + AdUnitId);
			Visible = true;
		}

		public void Hide()
		{
			AdLog.calls.Add("banner hide:" + AdUnitId);
			Visible = false;
		}
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdClosed;

		public string AdUnitId { get; private set; }
		private bool loaded;

		public InterstitialAd(string adUnitId)
		{
			AdUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			AdLog.calls.Add("interstitial load:" + AdUnitId);
			loaded = true;
			if (OnAdLoaded != null)
				OnAdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		/// <summary>
		/// Shows the loaded ad, which closes at once; the ad is used up.
		/// </summary>
		public void Show()
		{
			if (!loaded)
				return;
			AdLog.calls.Add("interstitial show:" + AdUnitId);
			loaded = false;
			if (OnAdClosed != null)
				OnAdClosed(this, EventArgs.Empty);
		}
	}

	public class RewardBasedVideoAd
	{
		private static RewardBasedVideoAd instance;

		public static RewardBasedVideoAd Instance {
			get {
				if (instance == null)
					instance = new RewardBasedVideoAd();
				return instance;
			}
		}

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		private string loadedUnitId;

		private RewardBasedVideoAd()
		{
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			AdLog.calls.Add("rewarded load:" + adUnitId);
			loadedUnitId = adUnitId;
			if (OnAdLoaded != null)
				OnAdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded()
		{
			return loadedUnitId != null;
		}

		/// <summary>
		/// Plays the loaded video to the end at once: rewarded, then closed.
		/// </summary>
		public void Show()
		{
			if (loadedUnitId == null)
				return;
			AdLog.calls.Add("rewarded show:" + loadedUnitId);
			loadedUnitId = null;
			if (OnAdRewarded != null)
				OnAdRewarded(this, new Reward());
			if (OnAdClosed != null)
				OnAdClosed(this, EventArgs.Empty);
		}
	}
}
