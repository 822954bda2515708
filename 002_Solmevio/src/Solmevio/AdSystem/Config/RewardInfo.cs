/*
 * Plain data holder pairing a reward name with an integer value, used as an ad event's Reward.
 */
namespace Solmevio.AdSystem.Config
{
    public class RewardInfo
    {
        public RewardInfo()
        {
        }

        public string Name
        {
            get;
            set;
        }

        public int Value
        {
            get;
            set;
        }
    }
}
