public enum RewardType
{
}
