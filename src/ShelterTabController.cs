/*
 * Shelter tab showing the shelter's level and icon above a grid of skill branches: one row per
 * branch, with a header and one icon per skill, under a row of column titles. SetActive builds the
 * grid lazily through Init. Init leaves the tab hidden until the local player, skill system,
 * canvas, shelter building and matching skill tree all exist, and retries on the next activation.
 * UpdateData then refills headers, icons and titles in the order they were created. SetSleeping
 * switches between the wake window and this tab; waking reopens the tab and player death closes
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShelterTabController : MonoBehaviour, ITabController
{
    public string Name { get { return _tabNameID.T().ToUpper(); } }
    public TabType TabType { get { return BrandNewUI.Shelter; } }

    [SerializeField] private string _tabNameID;
    [Header("Prefabs")]
    [SerializeField] private GameObject _skillBranchPrefab;
    [SerializeField] private GameObject _skillBranchHeaderPrefab;
    [SerializeField] private GameObject _skillPrefab;
    [SerializeField] private GameObject _skillColumnTitlePrefab;
    [Header("UI Elements")]
    [SerializeField] private Text _shelterLevelText;
    [SerializeField] private RectTransform _skillsTitleLayout;
    [SerializeField] private RectTransform _skillsLayout;
    [SerializeField] private Image _shelterIcon;

    private readonly List<SkillBranchHeader> _headers = new List<SkillBranchHeader>();
    private readonly List<SkillIconShelter> _skills = new List<SkillIconShelter>();
    private readonly List<SkillColumnTitle> _columnTitles = new List<SkillColumnTitle>();

    private bool _isInit = false;
    private Player _player;
    private SkillTree _skillTree;
    private Building _shelter;
    private GUICanvasSoul _canvas;
    private int _maxLevel;

    public void SetActive(bool active)
    {
        // Init runs first and short-circuits on false, so UpdateData never runs against an unbuilt
        // grid.
        if (active && Init())
        {
            UpdateData();
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private bool Init()
    {
        // Once built, the grid is reused and later activations only refresh its data.
        if (_isInit) return true;

        if (Player.local == null
            || SkillSystem.instance == null
            || GUICanvasSoul.Instance == null)
        {
            return false;
        }

        _player = Player.local;
        _canvas = GUICanvasSoul.Instance;

        var shelterInfo = _player.buildings.GetShelter();
        // Every failed check returns before any prefab is instantiated or event subscribed, so a
        // later call can build the grid from scratch.
        if (shelterInfo == null) return false;

        var objectData = ObjectData.Get(shelterInfo.uid);
        if (objectData == null) return false;

        _shelter = objectData.model != null
            ? objectData.model.GetComponent<Building>()
            : null;

        if (_shelter == null) return false;

        _skillTree = SkillSystem.instance.trees.FirstOrDefault(t => t.id == TabType.ID);
        if (_skillTree == null) return false;

        foreach (var skillBranch in _skillTree.branches)
        {
            var branch = Instantiate(_skillBranchPrefab, _skillsLayout).GetComponent<RectTransform>();
            var header = Instantiate(_skillBranchHeaderPrefab, branch).GetComponent<SkillBranchHeader>();
            _headers.Add(header);

            int j = 0;
            foreach (var skill in skillBranch.skills)
            {
                j++;
                // _maxLevel ends as the longest branch's skill count; e.g. branches of 3 and 5
                // skills give 5 column titles.
                _maxLevel = _maxLevel >= j ? _maxLevel : j;
                
                // Icons go into one flat list in branch order, which UpdateData walks with a
                // single running index.
                var skillIcon = Instantiate(_skillPrefab, branch).GetComponent<SkillIconShelter>();
                _skills.Add(skillIcon);
            }
        }

        for (int i = 1; i <= _maxLevel; i++)
        {
            var skillColumn = Instantiate(_skillColumnTitlePrefab, _skillsTitleLayout).GetComponent<SkillColumnTitle>();
            _columnTitles.Add(skillColumn);
        }

        GUICanvasSoul.Instance.GameInterface.WakeWindow.onWake += Wake;
        _player.onDie += OnDeath;

        _isInit = true;
        return true;
    }

    private void UpdateData()
    {
        if (!_isInit) return;

        var skillsIndex = 0;
        var shelterLevel = 0;
        var shelterInfo = _player.buildings.GetShelter();
        shelterLevel = shelterInfo == null ? 0 : shelterInfo.level;
        _shelterLevelText.text = shelterLevel.ToString();
        _shelterIcon.sprite = _shelter.image;

        int i = 0;

        foreach (var skillBranch in _skillTree.branches)
        {
            var exp = _player.experiences[skillBranch.type];
            _headers[i].Init(exp.name, skillBranch.icon, (int)exp.points, exp.progress);

            int j = 0;
            foreach (var skill in skillBranch.skills)
            {
                j++;
                var learned = 0;
                if (_player.learned.ContainsKey(skill))
                {
                    learned = _player.learned[skill];
                }

                // A skill is marked locked when its column j is above the shelter level, e.g. at
                // level 2 the third skill of every branch is locked. The third argument says
                // whether the branch has points to spend.
                _skills[skillsIndex].Init(skill.icon, learned, (int)exp.points > 0, j > shelterLevel);
                skillsIndex++;
            }

            i++;
        }

        for (int column = 1; column <= _maxLevel; column++)
        {
            // Titles are stored from index zero while columns count from one.
            _columnTitles[column - 1].Init(column, shelterLevel);
        }
    }

    private void Awake()
    {
        SetActive(false);
    }

    private void Close()
    {
        GUICanvasSoul.Instance.GameInterface.CloseBrandNewUI();
    }

    public void SetSleeping(bool active)
    {
        _canvas.isSleeping = active;

        if (active)
        {
            _canvas.GameInterface.WakeWindow.StartSleep();
            _canvas.GameInterface.BrandNewUI.Close();
        }
        else
        {
            // Only the most recently opened window over the shelter is closed before the tab
            // reopens.
            if (_canvas.AreThereWindowsOverShelter())
            {
                _canvas.CloseLastOpenedWindow();
            }

            _canvas.GameInterface.BrandNewUI.Open(TabType);
        }

        // The shelter's smoke follows the sleeping state.
        _shelter.Smoke(active);
        BackgroundSound.instance.PlaySound("MouseClick");
    }

    public void Packup()
    {
        _shelter.Packup();
        Close();
    }

    private void Wake()
    {
        SetSleeping(false);
    }

    private void OnDeath()
    {
        Close();
    }
}
