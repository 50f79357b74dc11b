// Stand-in for the ad and analytics SDK: there is no ad network here, so no rewarded ad is ever
// ready, and every other call prints one line with its arguments.
using UnityEngine;

public class RiseSdk
{
    public static readonly RiseSdk Instance = new RiseSdk();

    public bool HasRewardAd()
    {
        return false;
    }

    public void CloseBanner()
    {
        Debug.Log("RiseSdk CloseBanner");
    }

    public void ShowAd(string tag)
    {
        Debug.Log("RiseSdk ShowAd " + tag);
    }

    public void UM_bonus(string item, int num, double price, int trigger)
    {
        Debug.Log("RiseSdk UM_bonus " + item + " " + num + " " + price + " " + trigger);
    }

    public void TrackEvent(string category, string action, string label)
    {
        Debug.Log("RiseSdk TrackEvent " + category + " " + action + " " + label);
    }

    public void UM_use(string item)
    {
        Debug.Log("RiseSdk UM_use " + item);
    }

    public void UM_failLevel(string level)
    {
        Debug.Log("RiseSdk UM_failLevel " + level);
    }

    public void UM_finishLevel(string level)
    {
        Debug.Log("RiseSdk UM_finishLevel " + level);
    }
}
