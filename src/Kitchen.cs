/*
 * A Terminal that, when usable by the sender, activates and opens the auto-kitchen interface.
 */
using UnityEngine;

class Kitchen : Terminal
{
	public override bool Use(Player sender)
	{
		if (CanBeUsedBy(sender))
		{
			ActivateActive();
			GUICanvasSoul.Instance.InstAutoKitchen();
            return true;
		}
		return false;
	}


}
