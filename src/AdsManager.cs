using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Requests the banner and the interstitial with the ad unit ids set in the scene. Kept across scene
/// loads: a second copy, brought when the menu loads again, removes itself.
/// </summary>
public class AdsManager : MonoBehaviour
{
    public static AdsManager instance;

    public string BannerAdUnitId;
    public string InterstitialAdUnitId;

    BannerView bannerView;
    InterstitialAd interstitial;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        bannerView = new BannerView(BannerAdUnitId, AdSize.Banner, AdPosition.Bottom);
        bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
        bannerView.LoadAd(new AdRequest.Builder().Build());
        RequestInterstitial();
    }

    void RequestInterstitial()
    {
        interstitial = new InterstitialAd(InterstitialAdUnitId);
        interstitial.OnAdFailedToLoad += HandleAdFailedToLoad;
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void ShowBanner()
    {
        bannerView.Show();
    }

    public void HideBanner()
    {
        bannerView.Hide();
    }

    // The next interstitial is requested as soon as one is shown.
    public void ShowInterstitial()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            RequestInterstitial();
        }
    }

    void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("Ad failed to load: " + args.Message);
    }
}
