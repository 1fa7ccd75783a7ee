// Stand-ins for the ad network (AdsManager), analytics (TrackingManager) and the billing store:
// the calls the game makes, with a switch and a call for the network side of the ads.
using System;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    public enum AdsVideoEndError { None }

    public event Action<bool> OnOfferRewardAvaiable;

    /// <summary>Whether the network has a video loaded.</summary>
    public bool videoLoaded = true;
    private int offerDiamonds;

    public bool IsVideoAvaiable() => videoLoaded;

    /// <summary>The video plays to its end.</summary>
    public bool ShowVideo(Action<AdsVideoEndError> onEnd)
    {
        if (!videoLoaded) return false;
        onEnd(AdsVideoEndError.None);
        return true;
    }

    public bool IsOfferWallAvaiable() => offerDiamonds > 0;

    public bool ShowOfferWall(Action<int> onReward)
    {
        if (offerDiamonds <= 0) return false;
        int diamonds = offerDiamonds;
        offerDiamonds = 0;
        onReward(diamonds);
        OnOfferRewardAvaiable?.Invoke(false);
        return true;
    }

    /// <summary>The network side: an offer reward of this many diamonds now waits.</summary>
    public void ReceiveOfferReward(int diamonds)
    {
        offerDiamonds += diamonds;
        OnOfferRewardAvaiable?.Invoke(true);
    }
}

public class TrackingManager : MonoBehaviour
{
    public void TrackEvent(string eventName, string param, string value) => Debug.Log("[Tracking] " + eventName + " " + param + "=" + value);
}

/// <summary>The store answers unpaid; only a test's own call may make it answer paid.</summary>
public static class BillingStore
{
    internal static bool answerPaid;

    public static void Purchase(string productId, Action<bool> onResult)
    {
        Debug.Log("[Billing] " + productId + (answerPaid ? " paid" : " unpaid"));
        onResult(answerPaid);
    }
}
