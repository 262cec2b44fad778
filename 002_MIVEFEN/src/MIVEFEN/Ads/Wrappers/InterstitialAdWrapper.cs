/*
 * Wraps one interstitial ad: Create builds the placement and hooks its callbacks, Load requests
 * it, and TryShow displays it once it is ready. Readiness is asked of the SDK placement on each
 * call rather than kept in a field. Callback notifications are queued on the pending action queue
 * instead of being raised directly.
 */
using System;
using GoogleMobileAds.Api;
using MIVEFEN.Ads.Internal;
using MIVEFEN.Networking;

namespace MIVEFEN.Ads.Wrappers
{
    public class InterstitialAdWrapper
    {
        public InterstitialAd placement;

        public event Action<string> AdLoadSuccessEvent;
        public event Action<string, string> AdLoadFailEvent;
        public event Action<string> AdClosedEvent;

        public string id;
        public bool IsInitialized()
        {
            return initialized;
        }

        /// <summary>
        /// Ignored after the first call, so the id and the queue cannot be replaced.
        /// </summary>
        public void Create(string id, IBlockingQueue<Action> pendingActionQueue)
        {
            if (!initialized)
            {
                this.id = id;
                placement = new InterstitialAd(id);
                placement.OnAdLoaded += OnAdLoaded;
                placement.OnAdFailedToLoad += OnAdFailedToLoad;
                placement.OnAdClosed += OnAdClosed;
                this.pendingActionQueue = pendingActionQueue;
                initialized = true;
            }
        }

        public void Load()
        {
            // Skips the request when Create has not run, when the SDK reports the ad loaded, or
            // when a request is still pending.
            if (!initialized || IsLoaded() || IsLoading())
            {
                return;
            }

            // Cleared only by the loaded or failed callback; if neither arrives, Load stays
            // blocked.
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
            placement.LoadAd(adRequest);
        }

        public bool IsLoading()
        {
            return initialized && isLoading;
        }

        public bool IsLoaded()
        {
            // The initialized check comes first, so placement is never touched before Create.
            return initialized && placement.IsLoaded();
        }

        public bool TryShow()
        {
            // Returns false without showing anything when the ad is not ready.
            if (IsLoaded())
            {
                placement.Show();
                return true;
            }

            return false;
        }

        private void OnAdClosed(object sender, EventArgs e)
        {
            if (AdClosedEvent != null)
            {
                // The handler runs on the SDK callback path; enqueueing defers the subscriber call
                // to the queue consumer.
                pendingActionQueue.Enqueue(() =>
                {
                    AdClosedEvent(id);
                });
            }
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
                // Null args become the text nullmessage, and the string is captured before
                // enqueueing.
                var msg = e == null ? "nullmessage" : e.Message;
                pendingActionQueue.Enqueue(() =>
                {
                    AdLoadFailEvent(id, msg);
                });
            }
        }

        private bool initialized;
        private bool isLoading;
        private IBlockingQueue<Action> pendingActionQueue;
    }
}
