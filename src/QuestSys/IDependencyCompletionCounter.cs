namespace QuestSys
{
    /// <summary>
    /// The count of events a dependency has received; saved and sent to joining players.
    /// </summary>
    public interface IDependencyCompletionCounter
    {
        ushort TimesCompleted { get; set; }
    }
}
