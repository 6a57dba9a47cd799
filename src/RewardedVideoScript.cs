using UnityEngine;

/// <summary>
/// Plays a rewarded video through AdsManager's own coroutine, which reports the result.
/// </summary>
public class RewardedVideoScript : MonoBehaviour
{
    public void ShowRewardedVideo()
    {
        GetComponent<AdsManager>().StartCoroutine("ShowRewardedAd");
    }
}
