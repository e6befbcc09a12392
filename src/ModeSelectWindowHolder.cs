/*
 * Holds a ModeSelectWindow prefab and creates one child instance of it on demand.
 */
using UnityEngine;

public class ModeSelectWindowHolder : PrefabHolder<ModeSelectWindow> { }
