namespace Craft
{
    /// <summary>
    /// Recipe categories, one tab each in the workshop and the workbench.
    /// </summary>
    public enum CraftType
    {
        Tools,
        Weapons,
        Armor,
        Medicine,
        Food
    }
}
