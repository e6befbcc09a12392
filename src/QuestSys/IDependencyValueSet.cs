namespace QuestSys
{
    /// <summary>
    /// A dependency whose value is chosen at run time (by the host) and set from the save or the
    /// network.
    /// </summary>
    public interface IDependencyValueSet
    {
        void SetValue(string value);
    }
}
