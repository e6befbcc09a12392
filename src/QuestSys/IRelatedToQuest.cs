namespace QuestSys
{
    /// <summary>
    /// Lets holders report the id of the quest they belong to.
    /// </summary>
    public interface IRelatedToQuest
    {
        string GetQuestId();
    }
}
