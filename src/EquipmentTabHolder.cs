/*
 * Binds PrefabHolder to EquipmentTabController with no members of its own.
 */
using UnityEngine;

public class EquipmentTabHolder : PrefabHolder<EquipmentTabController> 
{
}
