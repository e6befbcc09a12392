/*
 * When a permitted player uses it, it runs the base Active behaviour, opens the training progress
 * window and reports success.
 */
using UnityEngine;

namespace Hub
{
    public class TrainingTerminal : Terminal
    {
        public override bool Use(Player sender)
        {
            if (!CanBeUsedBy(sender))
            {
                return false;
            }
            base.ActivateActive();
            GUICanvasSoul.Instance.InstTrainingProgressWindow();
            return true;
        }
    }
}
