/*
 * Opens the workbench window for any player CanBeUsedBy accepts, without changing the terminal's
 * state.
 */
using UnityEngine;

namespace Hub
{
    public class Workbench : Terminal
    {
        public override bool Use(Player sender)
        {
            if (!CanBeUsedBy(sender))
            {
                return false;
            }
            GUICanvasSoul.Instance.InstWorkbenchWindow();
            return true;
        }
    }
}
