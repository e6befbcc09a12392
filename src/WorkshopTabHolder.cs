/*
 * Binds PrefabHolder to WorkshopTabController with no members of its own.
 */
using UnityEngine;

public class WorkshopTabHolder : PrefabHolder<WorkshopTabController> 
{
}
