/*
 * Holds a serialized HowToPlay prefab and creates one child instance of it on demand.
 */
using UnityEngine;

public class HowToPlayWindowHolder : PrefabHolder<HowToPlay> { }
