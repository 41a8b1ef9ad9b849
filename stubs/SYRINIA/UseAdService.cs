// Stand-in for the ad network service (not the service itself): no ad is shown here; each request
// is printed, and a rewarded video counts as watched at once.
using UnityEngine;

public class UseAdService : MonoBehaviour
{
    public void ShowNewInterstitial()
    {
        Debug.Log("[ads] interstitial would show");
    }

    public void ShowTapDaqCrossPromo()
    {
        Debug.Log("[ads] cross promo would show");
    }

    /// <summary>
    /// Reports the video as watched through the ad callback, as the network does at its end.
    /// </summary>
    public void ShowRewardedVideo()
    {
        Debug.Log("[ads] rewarded video watched");
        EventManager.OnRewardedVideoCompleted();
    }
}
