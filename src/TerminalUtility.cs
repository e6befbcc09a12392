/// <summary>
/// Removes the Generator quest item when the quest system holds one and reports whether it did.
/// </summary>
public static class TerminalUtility
{
    public static bool ConsumeGenerator ()
    {
        QuestSystem questSystem = QuestSystem.GetInstance ();

        if (questSystem.CheckQuestItem ("Generator"))
        {
            questSystem.RemoveQuestItem ("Generator", true);
            return true;
        }

        return false;
    }
}
