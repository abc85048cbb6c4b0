// Plain stand-in for the mobile ads SDK and its Vungle mediation extras, not the SDK itself: an ad
// loads at once, a shown ad is watched to the end, and each ad shown prints one line.
using System;
using GoogleMobileAds.Api.Mediation;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// This does nothing here, unlike the SDK, which starts its ad services.
        /// </summary>
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddMediationExtras(MediationExtras extras) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class Reward : EventArgs
    {
    }

    /// <summary>A loaded banner shows until it is hidden or destroyed.</summary>
    public class BannerView
    {
        bool loaded;
        public bool shown { get; private set; }

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Show();
        }

        public void Show()
        {
            if (loaded && !shown)
                Console.WriteLine("[ads] banner shown");
            shown = loaded;
        }

        public void Hide() => shown = false;

        public void Destroy() => loaded = shown = false;
    }

    public class InterstitialAd
    {
        bool loaded;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) => loaded = true;

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            Console.WriteLine("[ads] interstitial shown");
            // Close events fire before Show returns here; in the SDK they come later, once the
            // user closes the ad.
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() => loaded = false;
    }

    /// <summary>One object for the whole run; a shown video rewards, then closes.</summary>
    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        bool loaded;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public static RewardBasedVideoAd Instance => instance ?? (instance = new RewardBasedVideoAd());

        internal static void NewRun() => instance = null;

        public void LoadAd(AdRequest request, string adUnitId) => loaded = true;

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            Console.WriteLine("[ads] rewarded video shown");
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace GoogleMobileAds.Api.Mediation
{
    public abstract class MediationExtras
    {
    }
}

namespace GoogleMobileAds.Api.Mediation.Vungle
{
    public class VungleRewardedVideoMediationExtras : MediationExtras
    {
        public void SetAllPlacements(string[] placements) { }
    }

    public class VungleInterstitialMediationExtras : MediationExtras
    {
        public void SetAllPlacements(string[] placements) { }
    }
}
