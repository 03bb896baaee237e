// Stand-in for the Appodeal ads SDK: the rewarded video's listener (RewardsAds implements it).
namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoFinished();
    }
}
