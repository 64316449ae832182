using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Starts Google Mobile Ads with appId and keeps the shared rewarded-video instance.
/// </summary>
public class AdMob : MonoBehaviour
{
    public string appId;
    public string adsUId;
    

    private RewardBasedVideoAd rewardBasedVideoAd;
    // Use this for initialization
    void Start()
    {
        // Must run before ads are requested.
        MobileAds.Initialize(appId);

        this.rewardBasedVideoAd = RewardBasedVideoAd.Instance;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
