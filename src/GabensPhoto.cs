/*
 * Shows a photo in a quest message window when a living, standing player within usable distance
 * uses the item. Both paths return false.
 */
using UnityEngine;

public class GabensPhoto : ItemUsable
{
    public Sprite photo;

    public override bool Use(Player sender)
    {
        if (sender.isDead || Vector3.Distance(sender.transform.position, transform.position) > usableDistance || !sender.control.standed)
            return false;

        BackgroundSound.instance.PlaySound("MouseClick");
        GUICanvasSoul.Instance.InstQuestMessageWindow(null, photo, false, "Dialog:S11TheDoor:WindowScientistsPhoto");
        return false;
    }
}
