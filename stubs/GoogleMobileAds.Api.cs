// Stand-in for the banner and interstitial ad service (no ads are fetched): an ad is loaded at once,
// and an interstitial is spent once shown.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
        public static readonly AdSize IABBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    // the events that both kinds of ad raise
    public class Ad
    {
        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdOpened;
        public event EventHandler<EventArgs> AdClosing;
        public event EventHandler<EventArgs> AdClosed;
        public event EventHandler<EventArgs> AdLeftApplication;
        protected bool loaded;

        /// <summary>
        /// AdLoaded is raised at once inside this call and no request is sent, so AdFailedToLoad
        /// never fires here. The real SDK loads over the network and raises its events later.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            loaded = true;
            AdLoaded?.Invoke(this, EventArgs.Empty);
        }

        protected void Open()
        {
            AdOpened?.Invoke(this, EventArgs.Empty);
            AdClosing?.Invoke(this, EventArgs.Empty);
            AdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class BannerView : Ad
    {
        AdPosition position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.position = position;
        }

        public void Show()
        {
            Debug.Log("banner " + position + " shown");
        }

        public void Hide()
        {
            Debug.Log("banner " + position + " hidden");
        }
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            Debug.Log("interstitial shown");
            loaded = false;
            Open();
        }
    }
}
