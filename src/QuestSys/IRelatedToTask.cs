namespace QuestSys
{
    /// <summary>
    /// Lets holders report the id of the task they belong to.
    /// </summary>
    public interface IRelatedToTask
    {
        string GetTaskId();
    }
}
