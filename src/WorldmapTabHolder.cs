/*
 * Binds PrefabHolder to WorldmapTabController with no members of its own.
 */
using UnityEngine;

public class WorldmapTabHolder : PrefabHolder<WorldmapTabController>
{
}
