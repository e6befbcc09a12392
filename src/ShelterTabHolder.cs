/*
 * Binds PrefabHolder to ShelterTabController with no members of its own.
 */
using UnityEngine;

public class ShelterTabHolder : PrefabHolder<ShelterTabController>
{
}
