namespace QuestSys
{
    /// <summary>
    /// What QuestParse sets on a task read from the quest list.
    /// </summary>
    public interface ISerializedTask
    {
        TaskDependency ActivationDependency { get; set; }
        TaskDependency CompleteDependency { get; set; }
    }
}
