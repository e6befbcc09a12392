/*
 * Holds a NewBattleSystemHint prefab and creates one child instance of it on demand.
 */
using UnityEngine;

public class NewBattleSystemHintHolder : PrefabHolder<NewBattleSystemHint> { }
