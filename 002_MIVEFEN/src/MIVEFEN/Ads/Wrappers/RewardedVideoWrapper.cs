/*
 * Wraps the SDK's shared rewarded-video singleton and reports, on close, whether a reward was
 * earned. TryShow clears hasRewarded, OnAdRewarded sets it, and OnAdClosed takes a snapshot and
 * then clears it, so each show reports its own outcome. As in the other wrappers, subscriber
 * notifications go through the pending action queue rather than being raised from the callbacks.
 */
using System;
using GoogleMobileAds.Api;
using MIVEFEN.Ads.Internal;
using MIVEFEN.Networking;

namespace MIVEFEN.Ads.Wrappers
{
    public class RewardedVideoWrapper
    {
        public RewardBasedVideoAd placement;

        public event Action<string> AdLoadSuccessEvent;
        public event Action<string, string> AdLoadFailEvent;
        public event Action<string, bool> AdClosedEvent;

        public string id;
        public bool IsInitialized()
        {
            return initialized;
        }

        public void Create(string id, IBlockingQueue<Action> pendingActionQueue)
        {
            if (!initialized)
            {
                this.id = id;
                // RewardBasedVideoAd.Instance is one shared object, so the id is not bound here
                // but passed on each LoadAd. Every wrapper whose Create runs attaches its own
                // handlers to that same instance.
                placement = RewardBasedVideoAd.Instance;
                placement.OnAdLoaded += OnAdLoaded;
                placement.OnAdFailedToLoad += OnAdFailedToLoad;
                placement.OnAdClosed += OnAdClosed;
                placement.OnAdRewarded += OnAdRewarded;
                this.pendingActionQueue = pendingActionQueue;
                initialized = true;
            }
        }

        public void Load()
        {
            if (!initialized || IsLoaded() || IsLoading())
            {
                return;
            }

            isLoading = true;

            AdRequest.Builder reqBuilder = new AdRequest.Builder();
            if (AdHelper.testModeEnabled)
            {
                foreach (var device in AdHelper.testDevices)
                {
                    reqBuilder.AddTestDevice(device);
                }
            }
            AdRequest adRequest = reqBuilder.Build();
            // The ad unit id travels with the request because the placement is shared.
            placement.LoadAd(adRequest, id);
        }

        public bool IsLoading()
        {
            return initialized && isLoading;
        }

        public bool IsLoaded()
        {
            return initialized && placement.IsLoaded();
        }

        public bool TryShow()
        {
            if (IsLoaded())
            {
                // Cleared before Show so that a reward from an earlier show cannot carry into this
                // one.
                hasRewarded = false;
                placement.Show();
                return true;
            }

            return false;
        }

        private void OnAdRewarded(object sender, Reward e) 
        {
            hasRewarded = true;
        }

        private void OnAdClosed(object sender, EventArgs e)
        {
            if (AdClosedEvent != null)
            {
                // Copied to a local because the field is reset below, before the queued closure
                // runs.
                var hasRewardedTmp = hasRewarded;
                pendingActionQueue.Enqueue(() =>
                {
                    AdClosedEvent(id, hasRewardedTmp);
                });
            }
            // Reset even when there are no subscribers, so the next show starts from false.
            hasRewarded = false;
        }

        private void OnAdLoaded(object sender, EventArgs e)
        {
            isLoading = false;
            if (AdLoadSuccessEvent != null)
            {
                pendingActionQueue.Enqueue(() =>
                {
                    AdLoadSuccessEvent(id);
                });
            }
        }

        private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
        {
            isLoading = false;
            if (AdLoadFailEvent != null)
            {
                var msg = e == null ? "nullmessage" : e.Message;
                pendingActionQueue.Enqueue(() =>
                {
                    AdLoadFailEvent(id, msg);
                });
            }
        }

        private bool initialized;
        private bool hasRewarded;
        private bool isLoading;
        private IBlockingQueue<Action> pendingActionQueue;
    }
}
