/*
 * Handles one fuel tank in a three-step car task. Activation finds the first unfinished step,
 * reports that tank's quest event, then performs itself in Broken, whose handler destroys the
 * object.
 */
using UnityEngine;

public class Q14FuelTankTerminal : Terminal
{
    protected override void ActivateActive()
    {
        // Steps run 1 to 3 and the loop stops at the first unfinished one: with step 1 done and
        // step 2 open, it sends Q14FuelTank02. If all three are done, nothing happens.
        for (int i = 1; i <= 3; i++)
        {
            if (!QuestSystem.GetInstance().IsTaskCompleted("S14Car", "S14Task2-" + i))
            {
                // Only the first step also marks the side quest and the garage as reached and
                // starts the player's thought.
                if (i == 1)
                {
                    QuestSystem.GetInstance().NotifyEvent(TaskDependency.DependencyType.Reached, "SideQuest-14", false, false);
                    QuestSystem.GetInstance().NotifyEvent(TaskDependency.DependencyType.Reached, "S14Garage", false, false);
                    MindSystem.Think("S14FirstFuelTank", this.m_Player, true, false, null);
                }
                QuestSystem.GetInstance().NotifyEvent(TaskDependency.DependencyType.QuestEvent, "Q14FuelTank0" + i, false, false);
                State = TerminalState.Broken;
                base.Perform(true);
                return;
            }
        }
    }

    public override void ActivateBroken()
    {
        StopAllCoroutines();
        Destroy(gameObject);
    }
}
