// Stand-in for the ad service (AdsManager, BannerPosition, ETModel.AdsHandler): no ad is ever
// shown. Nothing is ready unless a test's own call sets it; a played ad counts as finished at once.
using System;

public enum BannerPosition
{
    Top,
    Bottom,
}

public static class AdsManager
{
    public static bool LongVideoReady;
    public static bool ShortVideoReady;
    public static bool InterstitialReady;

    public static bool LongVideoHasReady() => LongVideoReady;

    public static bool ShortVideoHasReady() => ShortVideoReady;

    public static bool InterstitiwisHasReady() => InterstitialReady;

    public static void PlayLongVideo(Action onFinish) => Play("long video", onFinish);

    public static void PlayShortVideo(Action onFinish) => Play("short video", onFinish);

    public static void PlayInterstitiwis(Action onFinish) => Play("interstitial", onFinish);

    static void Play(string kind, Action onFinish)
    {
        UnityEngine.Debug.Log("Ads: " + kind + " played");
        onFinish?.Invoke();
    }

    public static void PlayBanner(BannerPosition position) => UnityEngine.Debug.Log("Ads: banner at " + position);

    public static void StopBanner() => UnityEngine.Debug.Log("Ads: banner stopped");
}

namespace ETModel
{
    /// <summary>The ad service's component on the scene; it holds nothing.</summary>
    public class AdsHandler : Component
    {
    }
}
