// Stand-in for Unity Ads' UnityEngine.Advertisements namespace: PlatformManager imports it and calls nothing of it (rewarded ads go through RewardedAdService), so only the result kinds are here.
namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }
}
