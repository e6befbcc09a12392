namespace QuestSys
{
    public interface IReward
    {
        /// <summary>
        /// Callers that omit the tier get the item for tier 0.
        /// </summary>
        string GetRewardItemId(ushort basicRewardTier = 0);
    }
}
