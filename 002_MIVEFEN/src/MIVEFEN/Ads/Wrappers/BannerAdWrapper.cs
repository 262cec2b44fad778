/*
 * Wraps one Google Mobile Ads banner and tracks its load and visibility state. Create must run
 * first; until then every other call returns early or reports false. The SDK callbacks update the
 * flags at once, but they hand subscriber notifications to the shared pending action queue as
 * closures, so listeners run only when whoever drains that queue dequeues them.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using MIVEFEN.Ads.Internal;
using MIVEFEN.Networking;

namespace MIVEFEN.Ads.Wrappers
{
    public class BannerAdWrapper
    {
        public BannerView placement;

        public event Action<string> LoadSuccessEvent;
        public event Action<string, string> LoadFailEvent;
        public event Action<string> ClosedEvent;

        public string id;
        public bool IsInitialized()
        {
            return initialized;
        }

        /// <summary>
        /// Only the first call takes effect, so later calls with a different id or size are
        /// ignored. The size floats are truncated to int and pos is cast straight to AdPosition, so
        /// their numeric values must line up.
        /// </summary>
        public void Create(string id, Vector2 size, BannerPosition pos, IBlockingQueue<Action> pendingActionQueue)
        {
            if (!initialized)
            {
                this.id = id;
                placement = new BannerView(id, new AdSize((int) size.x, (int) size.y), (AdPosition) pos);
                placement.OnAdLoaded += OnAdLoaded;
                placement.OnAdFailedToLoad += OnAdFailedToLoad;
                placement.OnAdClosed += OnAdClosed;
                this.pendingActionQueue = pendingActionQueue;
                initialized = true;
            }
        }

        public void Load()
        {
            // A load that is in flight or already done is not restarted. isLoaded is never cleared
            // in this class, so after one success every further call returns here.
            if (!initialized || IsLoaded() || IsLoading())
            {
                return;
            }

            // Set before LoadAd so that a second Load issued before the callback arrives is
            // rejected.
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
            return initialized && isLoaded;
        }

        public bool IsVisible()
        {
            return initialized && visible;
        }

        public void SetVisibility(bool visible)
        {
            if (!initialized)
            {
                return;
            }
            if (visible)
            {
                placement.Show();
            }
            else
            {
                placement.Hide();
            }

            // Recorded after Show or Hide. It starts true, so IsVisible reports true for a fresh
            // banner.
            this.visible = visible;
        }

        private void OnAdClosed(object sender, EventArgs e)
        {
            // Subscribers are checked when the callback fires; if none are attached, nothing is
            // queued and the notification is lost.
            if (ClosedEvent != null)
            {
                pendingActionQueue.Enqueue(() =>
                {
                    ClosedEvent(id);
                });
            }
        }

        private void OnAdLoaded(object sender, EventArgs e)
        {
            isLoading = false;
            isLoaded = true;
            if (LoadSuccessEvent != null)
            {
                pendingActionQueue.Enqueue(() =>
                {
                    LoadSuccessEvent(id);
                });
            }
        }

        private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
        {
            isLoading = false;
            if (LoadFailEvent != null)
            {
                // The message is read now so the queued closure does not hold the event args; null
                // args give the text nullmessage.
                var msg = e == null ? "nullmessage" : e.Message;
                pendingActionQueue.Enqueue(() =>
                {
                    LoadFailEvent(id, msg);
                });
            }
        }

        private bool initialized;
        private bool isLoading;
        private bool isLoaded;
        private bool visible = true;
        private IBlockingQueue<Action> pendingActionQueue;
    }
}
