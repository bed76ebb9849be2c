/*
 * Wraps the Google Mobile Ads banner and interstitial objects behind a single instance that
 * survives scene loads. RequestBanner builds and loads a bottom smart banner and a top IAB banner
 * from the same unit id. RequestInterstitial builds and loads a full-screen ad. The show and hide
 * methods act on those objects, so they must follow the matching request call or they hit a null
 * field. The event handlers only log what the ad objects report.
 */
using UnityEngine;
using System;

public class GoogleAdsController : MonoBehaviour
{

	private GoogleMobileAds.Api.BannerView bannerView = null;
	private GoogleMobileAds.Api.InterstitialAd interstitial = null;

    private GoogleMobileAds.Api.BannerView bannerViewTop = null;

    public static GoogleAdsController instance = null;
    /// <summary>
    /// Keeps the first instance; any later copy destroys its own object, so callers reach the ads
    /// through the static field from any scene.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
            Destroy(gameObject);

        DontDestroyOnLoad(gameObject);
    }

    public void RequestBanner()
    {
        string adUnitId = "YOUR_BANNER_AD_UNIT_ID";

        // Only the bottom banner gets event handlers; the top banner loads without any logging.
        this.bannerView = new GoogleMobileAds.Api.BannerView(adUnitId, GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Bottom);
        this.bannerView.AdLoaded += this.HandleAdLoaded;
        this.bannerView.AdFailedToLoad += this.HandleAdFailedToLoad;
        this.bannerView.AdOpened += this.HandleAdOpened;
        this.bannerView.AdClosing += this.HandleAdClosing;
        this.bannerView.AdClosed += this.HandleAdClosed;
        this.bannerView.AdLeftApplication += this.HandleAdLeftApplication;
        this.bannerView.LoadAd(this.createAdRequest());

        this.bannerViewTop = new GoogleMobileAds.Api.BannerView(adUnitId, GoogleMobileAds.Api.AdSize.IABBanner, GoogleMobileAds.Api.AdPosition.Top);
        this.bannerViewTop.LoadAd(this.createAdRequest());
    }

    /// <summary>
    /// These only show or hide banners that are already loaded; Runner hides the bottom one and
    /// shows the top one when the end panel opens, unless ads are turned off.
    /// </summary>
    public void ShowBanner()
    {
        this.bannerView.Show();
    }

    public void HideBanner()
    {
        this.bannerView.Hide();
    }

    public void ShowBannerTop()
    {
        this.bannerViewTop.Show();
    }

    public void HideBannerTop()
    {
        this.bannerViewTop.Hide();
    }

    /// <summary>
    /// Each call makes a new interstitial object and starts loading it.
    /// </summary>
    public void RequestInterstitial()
    {
        string adUnitId = "INSERT_ANDROID_INTERSTITIAL_AD_UNIT_ID_HERE";

        this.interstitial = new GoogleMobileAds.Api.InterstitialAd(adUnitId);
        this.interstitial.AdLoaded += this.HandleInterstitialLoaded;
        this.interstitial.AdFailedToLoad += this.HandleInterstitialFailedToLoad;
        this.interstitial.AdOpened += this.HandleInterstitialOpened;
        this.interstitial.AdClosing += this.HandleInterstitialClosing;
        this.interstitial.AdClosed += this.HandleInterstitialClosed;
        this.interstitial.AdLeftApplication += this.HandleInterstitialLeftApplication;

        this.interstitial.LoadAd(this.createAdRequest());
    }

    // Returns an ad request that marks the simulator as a test device.
    private GoogleMobileAds.Api.AdRequest createAdRequest()
    {
        return new GoogleMobileAds.Api.AdRequest.Builder()
            .AddTestDevice("SIMULATOR").Build();
    }

    /// <summary>
    /// Shows the ad only once loading has finished; otherwise it just logs and does not start a new
    /// load.
    /// </summary>
    public void ShowInterstitial()
    {
        if (this.interstitial.IsLoaded())
        {
            this.interstitial.Show();
        }
        else
        {
            print("ELLAZO: Interstitial is not ready yet.");
        }
    }

    // Event handlers

    public void HandleAdLoaded(object sender, EventArgs args)
    {
        print("ELLAZO: HandleAdLoaded event received.");
    }

    public void HandleAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
    {
        print("ELLAZO: HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleAdOpened(object sender, EventArgs args)
    {
        print("ELLAZO: HandleAdOpened event received");
    }

    void HandleAdClosing(object sender, EventArgs args)
    {
        print("ELLAZO: HandleAdClosing event received");
    }

    public void HandleAdClosed(object sender, EventArgs args)
    {
        print("ELLAZO: HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
        print("ELLAZO: HandleAdLeftApplication event received");
    }

    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        print("ELLAZO: HandleInterstitialLoaded event received.");
    }

    public void HandleInterstitialFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
    {
        print("ELLAZO: HandleInterstitialFailedToLoad event received with message: " + args.Message);
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        print("ELLAZO: HandleInterstitialOpened event received");
    }

    void HandleInterstitialClosing(object sender, EventArgs args)
    {
        print("ELLAZO: HandleInterstitialClosing event received");
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        print("ELLAZO: HandleInterstitialClosed event received");
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        print("ELLAZO: HandleInterstitialLeftApplication event received");
    }
}
