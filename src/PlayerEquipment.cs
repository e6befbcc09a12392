/*
 * Inspector context-menu helper that finds child transforms by name substring and assigns them to
 * the base Equipment arm and palm slots.
 */
using UnityEngine;

public class PlayerEquipment : Equipment
{
    [SerializeField]
    private string rightArm;
    [SerializeField]
    private string rightHand;
    [SerializeField]
    private string leftHand;

    //show in Inspector
    [ContextMenu("SetEquipment")]
    void SetEquipment()
    {
        Transform[] objects = this.GetComponentsInChildren<Transform>();
        foreach (Transform tr in objects)
        {
            // The else-if chain gives each transform to the first matching slot only; a later
            // match overwrites an earlier one.
            if (tr.name.Contains(rightArm))
            {
                armRight = tr;
            }
            else
            if (tr.name.Contains(rightHand))
            {
                palmRight = tr;
            }
            else
            if (tr.name.Contains(leftHand))
            {
                palmLeft = tr;
            }
        }
    }
}
