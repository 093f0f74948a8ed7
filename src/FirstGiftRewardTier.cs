/// <summary>
/// A time gap paired with the gift reward for that tier.
/// </summary>
public class FirstGiftRewardTier
{
    public int timeGap;

    public int giftReward;

    public FirstGiftRewardTier(int _timeGap, int _giftReward)
    {
        this.timeGap = _timeGap;
        this.giftReward = _giftReward;
    }
}
