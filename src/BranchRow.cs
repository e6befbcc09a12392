/*
 * Builds one row of skill icons for a skill branch and keeps its point counter and learned-skill
 * state in step with the local player. Initialize must run first: it caches the branch's
 * Experience, sets the branch icon, progress fill and point text, and creates one SkillIcon per
 * skill under the given row. UpdateState records the first level skills as learned in the player's
 * dictionary and refreshes every icon. Learn spends a point, adds the skill and reruns UpdateState
 * with the stored level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BranchRow : MonoBehaviour
{

    public SkillIcon iconPrefab;
    public Image icon;
    public Image progress;
    public Text points;

    private RectTransform mySkillRow;
    private List<SkillIcon> icons;

    private int level;

    private Color normal;
    private Color disabled;

    private string path = "Textures/Interface/Buildings/UI/";

    public SkillBranch myBranch { get; private set; }
    public Experience experience { get; private set; }

    public bool isLearning { get; set; }

    public void Initialize(SkillBranch _branch, RectTransform _myRow) {
        isLearning = false;
        normal = Singleton<ColorSystem>.GetInstance().GetColor("orange");
        disabled = new Color(1, 1, 1, 0.5f);
        myBranch = _branch;
        mySkillRow = _myRow;
        icon.sprite = Resources.Load<Sprite>(path + _branch.type.ToString());
        experience = Player.local.experiences[_branch.type];
        progress.fillAmount = experience.progress;
        points.text = experience.points.ToString();
        // Points use the orange colour while at least one remains and half-transparent white at
        // zero.
        points.color = (int)experience.points > 0 ? normal : disabled;
        icons = new List<SkillIcon>();
        foreach (Skill skill in _branch.skills) {
            SkillIcon itemIcon = Instantiate(iconPrefab);
            itemIcon.transform.SetParent(mySkillRow, false);
            // The third argument is true only for the branch's first skill.
            itemIcon.Initialize(this, skill, skill == _branch.skills[0]);
            icons.Add(itemIcon);
        }
    }

    public void UpdateState(int level) {
        this.level = level;
        // level must not exceed the icon count, or icons[i] throws. For example, level 2 adds the
        // first two skills with value 0 unless they are already present.
        for (int i = 0; i < level; i++)
        {
            if (!Player.local.learned.ContainsKey(icons[i].skill))
            {
                Player.local.learned.Add(icons[i].skill, 0);
            }
        }
        foreach (SkillIcon itemIcon in icons) {
            itemIcon.UpdateState();
        }
    }

    public void Learn(Skill skill) {
        experience.points--;
        points.text = experience.points.ToString();
        points.color = (int)experience.points > 0 ? normal : disabled;
        Player.local.AddSkill(skill);
        UpdateState(level);
    }

}
