/*
 * Holds a PauseUI prefab and creates one child instance of it on demand.
 */
using UnityEngine;

public class PauseUIHolder : PrefabHolder<PauseUI> { }
