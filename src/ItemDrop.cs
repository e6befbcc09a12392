/*
 * Rolls whether an item drops, given the drop type, the player's active effects and the local
 * player's learned skills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class ItemDrop {
    public string id;
    [Range(0, 100), Header("For type 'Item', learned skills not affected on chance, otherwise extra chance will be added")]
    public int chance;
    public DropType type;
    [Header("Value for 'Droppable' type")]
    public int huntLvlForDrop;

    public bool IsDropped(List<Effect> effects)
    {
        if (type == DropType.Item)
        {
            // Range(0, 100) yields 0–99, so a chance of 30 succeeds on 30 of 100 rolls; later
            // rules never apply to this type.
            return chance > UnityEngine.Random.Range(0, 100);
        }
        if (type == DropType.Droppable && !effects.Any(e => e.id == id + "Drop"))
        {
            return false;
        }
        if (type == DropType.Droppable)
        {
            // A matching skill below huntLvlForDrop blocks the drop; with no matching skill the
            // roll goes on.
            foreach (KeyValuePair<Skill, int> item in Player.local.learned)
            {
                if (item.Key.id == id + "Drop" && item.Value < huntLvlForDrop)
                {
                    return false;
                }
            }
        }
        bool isBoneKnifeEffect = effects.Any(e => e.id == DropType.BoneKnife.ToString());
        if (type == DropType.BoneKnife && !isBoneKnifeEffect)
            return false;
        
        bool isMasterEffect = effects.Any(e => e.id == id + "Master");
        if (isMasterEffect)
        {
            foreach (KeyValuePair<Skill, int> item in Player.local.learned)
            {
                if (item.Key.id == id + "Master")
                {
                    // Each skill level adds 20% of chance with integer division: chance 40 at
                    // level 2 gives 40 + 16 = 56. Without a matching skill the code falls through.
                    int curPowerPercent = item.Value * 20;
                    float percent = (chance * curPowerPercent / 100);
                    return chance + percent > UnityEngine.Random.Range(0, 100);
                }
            }
        }

        // Chance doubles when a BoneKnife effect is present and the type is not BoneKnife: 30
        // becomes 60.
        return (type == DropType.BoneKnife || !isBoneKnifeEffect ? 1 : 2) * chance > UnityEngine.Random.Range(0, 100);
    }
}
