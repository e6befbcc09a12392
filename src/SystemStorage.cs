/*
 * Asset referencing the data assets. Load publishes each one as the static instance of its type,
 * which must happen before code such as Prefab reads PrefabStorage.instance.
 */
using UnityEngine;

[CreateAssetMenu( fileName = "SystemStorage", menuName = "Data/System storage", order = 0 )]
public class SystemStorage : ScriptableObject
{
	public PrefabStorage prefabSystem;
	public SkillSystem skillSystem;
	public WorldData worldData;
	public RespawnData respawnData;
	public AchievementData achievementData;

	public void Load()
	{
		PrefabStorage.instance = prefabSystem;
		SkillSystem.instance = skillSystem;
		WorldData.instance = worldData;
		RespawnData.Instance = respawnData;
		AchievementData.Instance = achievementData;
	}
}
