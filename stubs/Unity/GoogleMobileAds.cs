// Stand-in for the Google Mobile Ads plug-in: Initialize records the app id; no ad is ever shown.
namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static string appId;

        public static void Initialize(string appId) { MobileAds.appId = appId; }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
    }
}
