using System;
using UnityEngine;
using MIVEFEN.Ads.Internal;
using MIVEFEN.Ads.Wrappers;
using MIVEFEN.Networking;

namespace MIVEFEN.Ads
{
    /// <summary>
    /// One ad manager per game, made by Create and kept across scenes. It owns an entry
    /// interstitial (shown while the game loads), a game interstitial (between races), a rewarded
    /// video and an optional banner. The ad callbacks may come from another thread, so the
    /// wrappers queue them and Update runs them on the main thread.
    /// </summary>
    public abstract class AdManagerBase<T> : MonoBehaviour where T : AdManagerBase<T>
    {
        public static event Action InterstitialClosedEvent;
        public static event Action RewardedVideoLoadedEvent;
        /// <summary>
        /// True when the player watched far enough to earn the reward.
        /// </summary>
        public static event Action<bool> RewardedVideoClosedEvent;

        private static T instance;

        public static T Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Seconds before a failed load is asked for again.
        /// </summary>
        public float retryLoadDelay = 10f;

        private BlockingQueue<Action> pendingActions = new BlockingQueue<Action>();

        private InterstitialAdWrapper entryInterstitial = new InterstitialAdWrapper();
        private InterstitialAdWrapper gameInterstitial = new InterstitialAdWrapper();
        private RewardedVideoWrapper rewardedVideo = new RewardedVideoWrapper();
        private BannerAdWrapper banner = new BannerAdWrapper();

        private bool loaderFinished;

        /// <summary>
        /// Only the first call makes the manager; later calls keep the existing one.
        /// </summary>
        public static void Create()
        {
            if (instance != null)
            {
                return;
            }

            GameObject go = new GameObject(typeof(T).Name);
            DontDestroyOnLoad(go);
            instance = go.AddComponent<T>();
        }

        /// <summary>
        /// Interstitials and the banner show only while this is true; rewarded videos are the
        /// player's choice and load regardless.
        /// </summary>
        public virtual bool AdsEnabled
        {
            get { return true; }
        }

        protected virtual void Awake()
        {
            instance = (T)this;
        }

        protected virtual void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        protected virtual void Update()
        {
            Action action = pendingActions.DequeueNonBlocking();
            while (action != null)
            {
                action();
                action = pendingActions.DequeueNonBlocking();
            }
        }

        public void Init(string entryInterstitialId, string gameInterstitialId, string rewardedId)
        {
            entryInterstitial.Create(entryInterstitialId, pendingActions);
            entryInterstitial.AdClosedEvent += OnInterstitialClosed;
            entryInterstitial.AdLoadFailEvent += OnLoadFailed;

            gameInterstitial.Create(gameInterstitialId, pendingActions);
            gameInterstitial.AdClosedEvent += OnInterstitialClosed;
            gameInterstitial.AdLoadFailEvent += OnLoadFailed;

            rewardedVideo.Create(rewardedId, pendingActions);
            rewardedVideo.AdLoadSuccessEvent += OnRewardedVideoLoaded;
            rewardedVideo.AdClosedEvent += OnRewardedVideoClosed;
            rewardedVideo.AdLoadFailEvent += OnLoadFailed;

            LoadAds();
        }

        public void InitBanner(string id, Vector2 size, BannerPosition pos)
        {
            banner.Create(id, size, pos, pendingActions);
            banner.LoadFailEvent += OnLoadFailed;

            LoadAds();
        }

        /// <summary>
        /// The entry interstitial is no longer needed; interstitials between races start loading.
        /// </summary>
        public void MarkLoaderFinished()
        {
            loaderFinished = true;
            LoadAds();
        }

        public bool IsTablet()
        {
            return AdHelper.IsTablet();
        }

        public bool IsEntryInterstitialCached()
        {
            return entryInterstitial.IsLoaded();
        }

        public bool IsGameInterstitialCached()
        {
            return gameInterstitial.IsLoaded();
        }

        public bool IsRewardedVideoCached()
        {
            return rewardedVideo.IsLoaded();
        }

        public bool IsBannerLoaded()
        {
            return banner.IsLoaded();
        }

        public bool IsBannerVisible()
        {
            return banner.IsVisible();
        }

        public void SetBannerVisibility(bool visible)
        {
            banner.SetVisibility(visible && AdsEnabled);
        }

        public bool TryShowEntryInterstitial()
        {
            return AdsEnabled && !loaderFinished && entryInterstitial.TryShow();
        }

        public bool TryShowGameInterstitial()
        {
            return AdsEnabled && gameInterstitial.TryShow();
        }

        public bool TryShowRewardedVideo()
        {
            return rewardedVideo.TryShow();
        }

        /// <summary>
        /// Asks for every ad that is wanted now and not loaded or loading yet. Also run by name
        /// (Invoke) to retry after a failed load.
        /// </summary>
        protected void LoadAds()
        {
            rewardedVideo.Load();

            if (!AdsEnabled)
            {
                return;
            }

            if (loaderFinished)
            {
                gameInterstitial.Load();
            }
            else
            {
                entryInterstitial.Load();
            }
            banner.Load();
        }

        private void OnInterstitialClosed(string id)
        {
            if (InterstitialClosedEvent != null)
            {
                InterstitialClosedEvent();
            }
            LoadAds();
        }

        private void OnRewardedVideoLoaded(string id)
        {
            if (RewardedVideoLoadedEvent != null)
            {
                RewardedVideoLoadedEvent();
            }
        }

        private void OnRewardedVideoClosed(string id, bool rewarded)
        {
            if (RewardedVideoClosedEvent != null)
            {
                RewardedVideoClosedEvent(rewarded);
            }
            LoadAds();
        }

        private void OnLoadFailed(string id, string message)
        {
            Debug.Log("[AdManagerBase] load failed " + id + ": " + message);
            CancelInvoke("LoadAds");
            Invoke("LoadAds", retryLoadDelay);
        }
    }
}
