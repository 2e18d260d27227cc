// Stand-in for Google Mobile Ads: no ad network. A load succeeds at once with a blank ad (an empty ad
// unit id fails), and showing or hiding writes one line.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdSize
    {
        Banner,
    }

    public enum AdPosition
    {
        Bottom,
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public abstract class Ad
    {
        readonly string kind;
        readonly string adUnitId;
        protected bool loaded;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        protected Ad(string kind, string adUnitId)
        {
            this.kind = kind;
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = !string.IsNullOrEmpty(adUnitId);
            if (!loaded)
            {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No ad unit id for the " + kind });
            }
        }

        protected void Say(string what)
        {
            if (loaded)
            {
                Console.WriteLine("ad: " + kind + " " + what);
            }
        }
    }

    public class BannerView : Ad
    {
        /// <summary>
        /// Size and position are ignored here. In Google Mobile Ads they set the banner's
        /// dimensions and where it sits on screen.
        /// </summary>
        public BannerView(string adUnitId, AdSize size, AdPosition position) : base("banner", adUnitId)
        {
        }

        public void Show()
        {
            Say("shown");
        }

        public void Hide()
        {
            Say("hidden");
        }
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId) : base("interstitial", adUnitId)
        {
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            Say("shown");
        }
    }
}
