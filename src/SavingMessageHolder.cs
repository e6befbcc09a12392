/*
 * Holds a SavingMessage prefab and creates one child instance of it on demand.
 */
using UnityEngine;

public class SavingMessageHolder : PrefabHolder<SavingMessage> { }
