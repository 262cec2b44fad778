/*
 * Adds game rules on top of AdManagerBase. These are a start-up wait for the entry interstitial
 * capped at five seconds, an in-game interstitial after every two counted games, and
 * rewarded-video state forwarded to InstantVideo. Init must run first, so the base gets its IDs
 * and its load and close events reach the handlers here.
 */
using UnityEngine;
using System.Collections;
using MIVEFEN.Ads;


public class AdManager : AdManagerBase<AdManager>
{
	public int gameCounter = 0;
	private int gameCounterToShowAd = 2;
	private float snrTime = 5f;
	private float waitedTime;
	
	private string interstitialEntryId;
	private string interstitialId;
	private string rewardedId;

	private bool rewardedVideoReady = false;
	private bool earnedReward;

	private static string LogTag { get { return "[AdManager]"; } }

	public void Init()
	{
		Init (interstitialEntryId, interstitialId, rewardedId);
	
		AdManagerBase<AdManager>.RewardedVideoLoadedEvent += RewardedVideoReceived;
		AdManagerBase<AdManager>.RewardedVideoClosedEvent += RewardedVideoDismissed;
		AdManagerBase<AdManager>.InterstitialClosedEvent += InterstitialDismissed;
	}

	public void MarkSceneLoaded()
	{
		waitedTime = 0f;
		StartCoroutine("WaitForInterstitialLoad");
	}

	private IEnumerator WaitForInterstitialLoad()
	{
		while(!IsReady())
		{
			waitedTime += Time.deltaTime;
			yield return null;
		}
	}

	/// <summary>
	/// Ads count as enabled unless the saved flag equals 1.
	/// </summary>
	public override bool AdsEnabled
	{
		get { return PrefsManager.prefsContainer.MoPubAdsEnabled != 1; }
	}

	public bool IsConnected()
	{
		return true;
	}

	public bool IsRewardedVideoReady()
	{
		return rewardedVideoReady;
	}

	void RewardedVideoReceived()
	{
		if(InstantVideo.instance)
		{
			InstantVideo.instance.SetHasAd(true);
			rewardedVideoReady = true;
		}
	}

	/// <summary>
	/// earnedReward ignores repeat dismissals for one second. The first dismissal forwards the
	/// result and schedules UnlockReward to clear the guard.
	/// </summary>
	void RewardedVideoDismissed(bool canEarnReward)
	{
		if(InstantVideo.instance)
		{
			InstantVideo.instance.SetHasAd(false);
			rewardedVideoReady = false;

			if(!earnedReward)
			{
				earnedReward = true;
				InstantVideo.HandleShowResult(canEarnReward);
				Invoke("UnlockReward", 1f);
			}
		}
	}

	public void UnlockReward()
	{
		earnedReward = false;
	}

	void InterstitialDismissed()
	{
		if(Global.interstitialWait)
		{
			Global.interstitialWait = false;
		}

		if(GameInterface.instance != null)
		{
			GameInterface.instance.HideGuiBlend();
		}
	}


	public bool CameBackFromGame()
	{
		return TryShowIngame();
	}

	public void IncrementGameCounter()
	{
		gameCounter++;
	}

	/// <summary>
	/// Lets the entry flow go on once ads are off, the entry interstitial is cached, or more than
	/// snrTime seconds have passed since MarkSceneLoaded.
	/// </summary>
	public bool IsReady()
	{
		return !AdsEnabled || waitedTime > snrTime || this.IsEntryInterstitialCached();
	}

	public bool CanShowIngame()
	{
		return gameCounter >= gameCounterToShowAd && AdsEnabled && this.IsGameInterstitialCached();
	}

	/// <summary>
	/// A successful show resets gameCounter. For example, a counter of 2 qualifies, and after a
	/// reset the next show needs two more IncrementGameCounter calls.
	/// </summary>
	public bool TryShowIngame()
	{
		if(CanShowIngame())
		{
			bool result = TryShowGameInterstitial();
			if (result)
				gameCounter = 0;

			return result;
		}
		return false;
	}

	public bool CanShowEntry()
	{
		return AdsEnabled && this.IsEntryInterstitialCached();
	}

	public bool TryShowEntry()
	{
		return CanShowEntry() && TryShowEntryInterstitial();
	}
}
