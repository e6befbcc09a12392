/*
 * Holds an OptionsWindow prefab and creates one child instance of it on demand.
 */
using UnityEngine;

public class OptionsWindowHolder : PrefabHolder<OptionsWindow> { }
