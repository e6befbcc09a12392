/*
 * Asset data for skill trees: each tree holds branches, and each branch pairs an experience type
 * and level thresholds with its skills.
 */
using UnityEngine;
using System;

[CreateAssetMenu(fileName = "Skills", menuName = "Data/Skills", order = 1)]
public class SkillSystem : ScriptableObject
{
    private static SkillSystem _instance;

    public SkillTree[] trees;

    private const string SYSTEM_PATH = "Assets/Data/Skills.asset";
    /// <summary>
    /// A plain static slot that stays null until assigned; Building.hasSkills reads it.
    /// </summary>
    public static SkillSystem instance
    {
        get { return _instance; }
        set { _instance = value; }
    }
}

[Serializable]
public class Skill
{
    public string id;
    public BonusType bonus;
    public Sprite icon;
    public int levels = 4;

    public const string ICON_PATH = "Assets/Textures/Interface/Skills/";
}

[Serializable]
public class SkillBranch
{
    public ExperienceType type;
    public int[] levels;
    public Skill[] skills;
    public Sprite icon;
}

[Serializable]
public class SkillTree
{
    public string id;
    public SkillBranch[] branches;
}
