/*
 * Holds a StartGameWindow prefab and creates one child instance of it on demand.
 */
using UnityEngine;

public class StartGameWindowHolder : PrefabHolder<StartGameWindow> { }
